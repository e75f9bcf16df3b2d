/*
 * Turns comma-separated text into a list of PathData, one entry for each line that holds at least
 * three fields.
 */
using System;
using System.Collections.Generic;

public class PathDataReader
{
	public static List<PathData> ReadPathData (string data)
	{	//データ解析
		List<PathData> ret = new List<PathData> ();

		string[] lines = data.Split ('\n');
		foreach (string line_ in lines) {
			// Every space, tab and carriage return is removed, so the line " 1.5, 3, 0.25\r"
			// becomes "1.5,3,0.25".
			string line = line_.Replace ("\r", string.Empty).Replace ("\n", string.Empty).Replace ("\t", string.Empty).Replace (" ", string.Empty);
			line = ParseUtil.TrimComment (line);
			string[] arg = line.Split (',');
			// Blank or short lines are skipped, and any fields after the third are ignored.
			if (arg.Length < 3) {
				continue;
			}
			// A field that fails to parse throws, which ends the whole read with no partial list
			// returned.
			PathData index = new PathData (float.Parse (arg [0]), ushort.Parse (arg [1]), float.Parse (arg [2]));
			ret.Add (index);
		}

		return ret;
	}
}
