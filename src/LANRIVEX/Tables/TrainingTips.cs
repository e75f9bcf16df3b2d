/*
 * Loads a stage's tips CSV into lists grouped by tier id and serves them filtered by phase and
 * sorted by page. LoadFromCSV strips each row and hands its fields to TrainingTipsDetail, and
 * GetTips then reads the grouped dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace LANRIVEX.Tables {
	public class TrainingTipsDetail {
		public eTIPSPHASE phase_type { get; private set; }
		public byte page_no { get; private set; }
		public eTIPSPOSITION position { get; private set; }
		public uint tips_id { get; private set; }
		public float tips_show_time { get; private set; }
		public byte image_id { get; private set; }

		/// <summary>
		/// Field 0 is the tier id, which the caller reads, so parsing starts at field 1 and takes
		/// phase, page, position, tips id, show time and image id in that order. A non-numeric
		/// field throws.
		/// </summary>
		public TrainingTipsDetail(string[] line) {
			int index = 1;
			this.phase_type = (eTIPSPHASE)byte.Parse(line[index++]);
			this.page_no = byte.Parse(line[index++]);

			this.position = (eTIPSPOSITION)byte.Parse(line[index++]); 
			this.tips_id = uint.Parse(line[index++]);
			// Invariant culture makes a value such as 2.5 parse the same under any system locale.
			this.tips_show_time = float.Parse(line[index++], CultureInfo.InvariantCulture);
			this.image_id = byte.Parse(line[index++]);
		}

		public override string ToString () {
			return string.Format ("[TrainingTipsDetail: phase_type={0}, page_no={1}, position={2}, tips_id={3}, tips_show_time={4}, image_id={5}]", phase_type, page_no, position, tips_id, tips_show_time, image_id);
		}
	}

	public class TrainingTips {
		private Dictionary<byte, List<TrainingTipsDetail>> TrainingTipsList = new Dictionary<byte, List<TrainingTipsDetail>>();
		
		public TrainingTips(ushort stageid) {
			LoadFromCSV(stageid);
		}

		/// <summary>
		/// Returns a new list on each call, empty when the tier or phase is absent. OrderBy is
		/// stable, so tips that share a page keep their file order.
		/// </summary>
		public List<TrainingTipsDetail> GetTips(byte tierid, eTIPSPHASE phasetype) {
			if (!TrainingTipsList.ContainsKey(tierid)) return new List<TrainingTipsDetail>();
			if (!TrainingTipsList[tierid].Exists((tmp) => tmp.phase_type == phasetype)) return new List<TrainingTipsDetail>();

			return TrainingTipsList[tierid].Where<TrainingTipsDetail>((tmp) => tmp.phase_type == phasetype).OrderBy((tmp) => tmp.page_no).ToList<TrainingTipsDetail>();
		}

		private void LoadFromCSV(ushort stageid) {
			// The path is Data/Stages/<stage>/ot<stage>, with both parts built from the same stage
			// string.
			string fName = "Data/Stages/" + NyIDParser.StageStringFromID(stageid) + "/ot" + NyIDParser.StageStringFromID(stageid);
			TextAsset csv = DataloadManager.LoadAsTextAsset(fName, false);
			// A missing file only logs, which leaves the dictionary empty, so GetTips returns
			// empty lists.
			if (csv == null) {
				TriLogger.LogError("Text loading failure: " + fName);
				return ;
			}

			string[] lines = csv.text.Split("\n"[0]);
			foreach (string l in lines) {
				// Every space is removed, including spaces inside fields, before the line is split
				// on commas.
				string edit = l.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty).Replace(" ", string.Empty);
				string[] codes = edit.Split(","[0]);
				
				// Blank and one-field lines are skipped, as are lines whose first field is exactly
				// // or +.
				if (codes.Length < 2) continue;
				if (codes[0] == "//" || codes[0] == "+") continue;

				TrainingTipsDetail tipsDetail = new TrainingTipsDetail(codes);
				byte tierid = byte.Parse(codes[0]);

				if (TrainingTipsList.ContainsKey(tierid)) {
					TrainingTipsList[tierid].Add(tipsDetail);				
				} else {
					List<TrainingTipsDetail> newTipsDetail = new List<TrainingTipsDetail>();
					newTipsDetail.Add(tipsDetail);
					TrainingTipsList.Add(tierid, newTipsDetail);
				}
			}			 
		}
		public override string ToString () {
			string buf = string.Empty;
			foreach (KeyValuePair<byte, List<TrainingTipsDetail>> kv in TrainingTipsList) {
				buf += "["+kv.Key+",";
				foreach (TrainingTipsDetail tmp in kv.Value) {
					buf += tmp.ToString()+",";
				}
				buf += "]";
			}
			
			return buf;
		}
	}
}
