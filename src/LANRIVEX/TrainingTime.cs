/*
 * Loads per-stage wait times for training phases from a stage CSV and answers lookups by tier and
 * phase. The constructor reads every data row into TrainingTimeDetail records grouped by the tier
 * id in column 0, and GetTime searches those groups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX
{
	namespace Tables
	{

		public class TrainingTimeDetail
		{

			public TrainingTimeDetail (string[] line)
			{
				// Column 0 is the tier key, read by the caller, so the phase is column 1 and the
				// wait time is column 2.
				int i = 1;
				phase_type = (eTIPSPHASE) byte.Parse (line [i++]);
				// Parses with the invariant culture, so a period is always the decimal separator.
				wait_time = float.Parse (line [i++], System.Globalization.CultureInfo.InvariantCulture);
			}

			public eTIPSPHASE phase_type { get; private set; }

			public float wait_time { get; private set; }

			public override string ToString ()
			{
				return string.Format ("[TrainingTimeDetail: phase_type={0}, wait_time={1}]", phase_type, wait_time);
			}
		}

		public class TrainingTime
		{
			private Dictionary<byte, List<TrainingTimeDetail>> TrainingTimeList = new Dictionary<byte, List<TrainingTimeDetail>> ();

			public TrainingTime (ushort stageid)
			{
				LoadFromCSV (stageid);
			}

			/// <summary>
			/// Returns the wait_time of the first matching detail in file order, or 0 when the tier
			/// or phase is absent. For example, rows (2,1,1.5) and (2,1,3.0) give 1.5 for tier 2
			/// and phase value 1.
			/// </summary>
			public float GetTime (byte tierid, eTIPSPHASE phasetype)
			{
				if (!TrainingTimeList.ContainsKey (tierid)) {
					return 0f;
				}
				if (!TrainingTimeList [tierid].Exists ((TrainingTimeDetail tmp) => {
					return tmp.phase_type == phasetype;
				})) {
					return 0f;
				}
				return TrainingTimeList [tierid].Find ((TrainingTimeDetail tmp) => {
					return tmp.phase_type == phasetype;
				}).wait_time;
			}

			private void LoadFromCSV (ushort stageid)
			{
				// The stage string appears twice in the path: once as the folder name and once
				// after the te prefix.
				string filepath = "Data/Stages/" + NyIDParser.StageStringFromID (stageid) + "/te" + NyIDParser.StageStringFromID (stageid);
				var textAsset = DataloadManager.LoadAsTextAsset(filepath, false);
				if (textAsset == null) {
					TriLogger.LogError ("Text loading failure: " + filepath);
					// A failed load leaves the dictionary empty, so every GetTime call then
					// returns 0.
					return;
				}

				var split1 = textAsset.text.Split (new char[] { '\n' });

				for (int i = 0; i < split1.Length; i++) {
					// The line cleanup matches TableCSVLoader, but there is no header handling:
					// every line with a comma whose first cell is not // or + is parsed as data.
					string line = split1 [i].Replace ("\r", string.Empty).Replace ("\n", string.Empty).Replace ("\t", string.Empty).Replace (" ", string.Empty);
					string[] split2 = line.Split (new char[]{ ',' });

					if (split2.Length >= 2) {
						if (split2 [0] == "//" || split2 [0] == "+") {
							continue; // column Information or comment
						}
						TrainingTimeDetail tmp = new TrainingTimeDetail (split2);
						byte key = byte.Parse (split2 [0]);
						// Rows that share a tier id are appended to one list in file order.
						if (TrainingTimeList.ContainsKey (key)) {
							TrainingTimeList [key].Add (tmp);
						} else {
							List<TrainingTimeDetail> add = new List<TrainingTimeDetail> ();
							add.Add (tmp);
							TrainingTimeList.Add (key, add);
						}
					}
				}
			}
			// ここからデバッグ用
			public override string ToString ()
			{
				string rttn = string.Empty;

				foreach (var pair in TrainingTimeList) {
					rttn += "[" + pair.Key + ",";
					foreach (var tmp in pair.Value) {
						rttn += tmp.ToString () + ",";
					}
					rttn += "]";
				}
				return rttn;
			}
		}
	}
}
