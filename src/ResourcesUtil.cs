/*
 * Reads a table CSV from Data/Tables by name and returns its lines with whitespace removed,
 * skipping any line that starts with "//" or "+".
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcesUtil
{
	//テーブルCSVを取得する
	public static List<string> LoadCSVLines (string name)
	{	//総合テーブルCSVを読み込む
		// Stays empty if the asset was not loaded, so callers get an empty list rather than null.
		List<string> ret = new List<string> ();

		TextAsset csv = DataloadManager.LoadAsTextAsset ("Data/Tables/" + name, false);
		if (csv != null) {	//条件分岐には#if!UNITY_EDITORを使わない(Debug.Logになるから)
			foreach (string line_ in csv.text.Split('\n')) {
				// Every space is removed too, so " 1, a b\r" becomes "1,ab"; blank lines are kept
				// as empty strings.
				string line = line_.Replace ("\r", string.Empty).Replace ("\n", string.Empty).Replace ("\t", string.Empty).Replace (" ", string.Empty);
				if (line.StartsWith ("//") || line.StartsWith ("+")) {
					continue;
				}
				ret.Add (line);
			}
		}

		return ret;
	}
}
