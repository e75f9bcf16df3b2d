/*
 * Builds a fixed table of scenario effects, grouped into screen and character lists. Each entry is
 * parsed from an underscore-separated id string. The constructor takes the asset path from
 * NyIDParser and reads the draw order and link type from fields 2 and 3 of the string. Get
 * searches G.scenarioEffectDataHolder, which has the same dictionary-of-lists shape as the result
 * of MakeTable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX
{
	namespace Tables
	{
		public class ScenarioEffect
		{
			public enum eEFFECT_TYPE : byte
			{
				NONE = 0,
                SCREEN = 1,
                CHARACTER = 2,
			};
			public enum eLINKTYPE : byte
			{
				SCREEN = 0,
                CHARACTER_BODY = 1,
                CHARACTER_FACE = 2,
			};

			/// <summary>
			/// When effect_id is null or empty, isFrontDraw stays false and linkType stays SCREEN.
			/// Otherwise the string needs at least four underscore-separated parts. For example,
			/// "14_016_0_2_1" gives part 2 = "0", so isFrontDraw is true, and part 3 = "2", which
			/// becomes CHARACTER_FACE.
			/// </summary>
			public ScenarioEffect( byte id, string effect_id)
            {
                this.id = id;
                effect_path = NyIDParser.ScenarioEffectPathFromString(effect_id);
				if (!string.IsNullOrEmpty(effect_id))
				{
					string[] id_params = effect_id.Split('_');
					isFrontDraw = byte.Parse(id_params[2]) == 0;
					linkType = (eLINKTYPE)byte.Parse(id_params[3]);
				}
            }

            public byte id
            {
                get;
                private set;
            }
            public string effect_path
			{
				get;
				private set;
			}
			public bool isFrontDraw
            {
                get;
                private set;
            }
			public eLINKTYPE linkType
			{
				get;
				private set;
			}

			public static Dictionary<eEFFECT_TYPE, List<ScenarioEffect>> MakeTable()
            {
                // Ids restart at 1 in each list, so an id is unique only within its effect type.
                Dictionary<eEFFECT_TYPE, List<ScenarioEffect>> result = new Dictionary<eEFFECT_TYPE, List<ScenarioEffect>>();

				// NOTE: フィールド表現
				// |0| 01_氷パーティクル   01_ice.nse           01_ice
				// |0| 02_雪パーティクル   02_snow.nse          02_snow
				// |0| 03_土パーティクル   03_dust.nse          03_dust
				// |0| 04_噴水パーティクル 04_fountain.nse      04_fountain
				// |0| 05_滝パーティクル   05_wateriffall.nse   05_wateriffall
				// |0| 06_蝶               06_butterfly.nse     06_butterfly
				// |0| 07_木の葉           07_leaf.nse          07_leaf
				// |0| 08_火の粉           08_firerain.nse      08_firerain
				// |0| 09_草火            09_grassfire.nse     09_grassfire
                // |0| 10_びり緑         10_shinynehf.nse     10_shinyeghf
                List<ScenarioEffect> field = new List<ScenarioEffect>()
				{
					new ScenarioEffect(1, "14_001_0_0_0"),
                    new ScenarioEffect(2, "14_002_0_0_0"),
                    new ScenarioEffect(3, "14_003_0_0_0"),
                    new ScenarioEffect(4, "14_004_0_0_0"),
                    new ScenarioEffect(5, "14_005_0_0_0"),
                    new ScenarioEffect(6, "14_006_0_0_0"),
                    new ScenarioEffect(7, "14_007_0_0_0"),
                    new ScenarioEffect(8, "14_008_0_0_0"),
                    new ScenarioEffect(9, "14_009_0_0_0"),
                    new ScenarioEffect(10,"14_010_0_0_0"),
				};
				// NOTE: キャラクター表現
				// |0| 01_流星                      01_3s_1.nse               01_3s_1
				// |0| 02_粉降る         03_4s                02_4s
				// |0| 03_粉上がる       04_4s                03_4s
				// |0| 04_粉塗す         05_4s_1              04_4s_1
				// |0| 05_粉剥がす       06_4s_1              05_4s_1
				List<ScenarioEffect> character = new List<ScenarioEffect>()
				{
					new ScenarioEffect(1, "14_013_1_1_1"),
					new ScenarioEffect(2, "14_014_0_2_0"),
					new ScenarioEffect(3, "14_015_0_2_0"),
					new ScenarioEffect(4, "14_016_0_2_1"),
					new ScenarioEffect(5, "14_017_0_2_1"),
				};

				// Only SCREEN and CHARACTER get entries; NONE has no list.
				result.Add(eEFFECT_TYPE.SCREEN, field);
                result.Add( eEFFECT_TYPE.CHARACTER, character);
                return result;
            }

            /// <summary>
            /// The dictionary indexer throws KeyNotFoundException if the type has no list in the
            /// holder. List.Find returns null when no entry has the requested id.
            /// </summary>
            public static ScenarioEffect Get(eEFFECT_TYPE type , byte id)
            {
				return G.scenarioEffectDataHolder[type].Find( (item) => item.id == id );
            }
        }
	}
}
