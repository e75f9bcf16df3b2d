/*
 * Reads a tutorial preset table keyed by a byte NPC id, builds one TutorialPreset per row, and
 * groups the presets into three lanes by id range.
 */
using System.Collections.Generic;
using LANRIVEX.Units;

namespace LANRIVEX.Tables {
	/// <summary>
	/// tutorial preset table
	/// </summary>
	public class TutorialPreset {
		/// <summary>
		/// The row key of the table; its range decides the lane in LoadFromCsv.
		/// </summary>
		public byte localNpcID;
		public uint max_hp;
		public uint atk;
		public uint def;
		public ushort accuracy;
		public ushort evasion;
		public ushort critical;
		public ushort critical_damage_probability;
		public ushort technique;
		public ushort technique_accuracy;
		public List<ushort> skill_lists;
		public string player_name;
		public uint weapon;
		public uint hair;
		public uint head;
		public uint face;
		public uint body;

		/// <summary>
		/// チュートリアルプリセットCSVを読み込む
		/// </summary>
		/// <returns>The from csv.</returns>
		/// <param name="filename">Filename.</param>
		public static Dictionary<eLANETYPE, List<TutorialPreset>> LoadFromCsv(string filename) {
			var typeHolder = new ParamHolder<byte>();
			// Loads Data/<filename> into a holder whose lineDict is keyed by the first column.
			typeHolder.LoadFromCSV("Data/", filename);

			Dictionary<eLANETYPE, List<TutorialPreset>> tutorialPresets = new Dictionary<eLANETYPE, List<TutorialPreset>>();
			List<TutorialPreset> ditPreset = new List<TutorialPreset>();
			List<TutorialPreset> boarPreset = new List<TutorialPreset>();
			List<TutorialPreset> satPreset = new List<TutorialPreset>();

			foreach (var pair in typeHolder.lineDict) {
				TutorialPreset item = new TutorialPreset();

				// Column 0 is the key, so stats start at column 1. The reads below must match the
				// CSV layout: three uint stats, six ushort stats, two skill ids, a name and five
				// appearance ids, 17 columns in all.
				int index = 1;
				item.localNpcID = pair.Key;
				item.max_hp = typeHolder.Param<uint>(pair.Key, index++);
				item.atk = typeHolder.Param<uint>(pair.Key, index++);
				item.def = typeHolder.Param<uint>(pair.Key, index++);
				item.accuracy = typeHolder.Param<ushort>(pair.Key, index++);
				item.evasion = typeHolder.Param<ushort>(pair.Key, index++);
				item.critical = typeHolder.Param<ushort>(pair.Key, index++);
				item.critical_damage_probability = typeHolder.Param<ushort>(pair.Key, index++);
				item.technique = typeHolder.Param<ushort>(pair.Key, index++);
				item.technique_accuracy = typeHolder.Param<ushort>(pair.Key, index++);

				item.skill_lists = new List<ushort>();
				for(byte size = 0; size < 2; size++) {
					item.skill_lists.Add(typeHolder.Param<ushort>(pair.Key, index++));
				}

				item.player_name = typeHolder.Param<string>(pair.Key, index++);
				item.weapon = typeHolder.Param<uint>(pair.Key, index++);
				item.hair = typeHolder.Param<uint>(pair.Key, index++);
				item.head = typeHolder.Param<uint>(pair.Key, index++);
				item.face = typeHolder.Param<uint>(pair.Key, index++);
				item.body = typeHolder.Param<uint>(pair.Key, index++);

				// Ids 1-3 go to CENTER, 4-6 to LEFT and 7-9 to RIGHT; a row with any other id is
				// parsed but not returned.
				if(item.localNpcID >= 1 && item.localNpcID <= 3) { ditPreset.Add(item); }
				if(item.localNpcID >= 4 && item.localNpcID <= 6) { boarPreset.Add(item); }
				if(item.localNpcID >= 7 && item.localNpcID <= 9) { satPreset.Add(item); }
			}

			// A lane with no rows gets no key, so callers must check before indexing; for example,
			// a table with only ids 1-3 yields only CENTER.
			if(ditPreset.Count > 0) {tutorialPresets.Add(eLANETYPE.CENTER, ditPreset);}
			if(boarPreset.Count > 0) {tutorialPresets.Add(eLANETYPE.LEFT, boarPreset);}
			if(satPreset.Count > 0) {tutorialPresets.Add(eLANETYPE.RIGHT, satPreset);}

			return tutorialPresets;
		}
	}
}
