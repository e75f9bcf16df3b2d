/*
 * Loads scenario talk lines through TableCSVLoader and groups them into lists by scenario_id,
 * keeping row order. Each row becomes one Scenario: scene and background ids, a display priority,
 * and three Character slots (left, right, centre). The row also carries effect, shake and fade
 * codes, the speaker and message, and voice, sound-effect and BGM ids. The nested enums give the
 * byte codes that those columns are cast into.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX
{
	namespace Tables {

        public class Scenario
		{
			/// <summary>
			/// シナリオに登場するチュートリアルの仲間キャラクター（バトルでのLocalNpcID: 左レーン4-6、右レーン7-9）
			/// </summary>
			public enum ePLAYER_CID : byte
			{
				kakuduka_jounin = 4,
				kakuduka_doctor = 5,
				kakuduka_jumper = 7,
			}

			// NOTE: 状態 or タイミング
			// 立ち絵・背景 -> 0, テキストスクロール中 -> 1, テキスト停止後
			public enum eSCREEN_EFFECT_PLAY : byte
			{
				NONE,
				ONCE, // 1回再生して止める
				MESSAGE_END, // テキストスクロール停止後に削除
				CHARACTER_END, // キャラクターのアニメーション停止後に削除
				REMOVE, // このフレームのスクリーンエフェクトの状態をリセット
			};

			// 表示優先順位
			public enum ePRIORITY : byte
			{
				NONE,
				LEFT , //左よりを優先
				RIGHT , // 右よりを優先
			};

			// 立ち絵登場演出
			// 現在表示されているキャラクターが引数と同じキャラクターだったら何も起こらない
			public enum eENTRANCE : byte
			{
				NONE,
				INSTANT,
				LEFT,
				RIGHT,
				UNDER, // バトル演出からの流用、左端から2/3入った所に移動
				INSTANT_REVERCE, // 立ち絵の左右を反転
				LEFT_REVERCE,
				RIGHT_REVERCE,
				UNDER_REVERCE,
			};
			public enum eFADE : byte
			{
				NONE,
				BLACK_OUT,
				BLACK_IN,
				WHITE_OUT,
				WHITE_IN,
			};
			public enum eSHAKE_EFFECT : byte
			{
				NONE,
				SMALL, //小
				LARGE, //大
			};

			/// <summary>
			/// The three Character objects are created here because LoadData fills them in place
			/// and does not create them.
			/// </summary>
			public Scenario()
			{
				left	= new Character();
				right	= new Character();
				center	= new Character();
			}

			public ushort scene_id
			{
				get;
				protected set;
			}
			public ushort background_id
			{
				get;
				protected set;
			}
			public ePRIORITY priority
			{
				get;
				protected set;
			}

			public Character left
			{
				get;
				protected set;
			}
			public Character right
			{
				get;
				protected set;
			}
			public Character center
			{
				get;
				protected set;
			}

            public byte effect_code
            {
				get;
				protected set;
            }
            public eSHAKE_EFFECT shake_code
            {
				get;
				protected set;
            }
			public eFADE fade_code
            {
				get;
				protected set;
            }
			public string talking_character_name
            {
				get;
				protected set;
            }
			public string message
            {
				get;
				protected set;
            }
            public ushort voice_id
            {
				get;
				protected set;
            }
			public ushort se_id
			{
				get;
				protected set;
			}
            public ushort bgm_id
            {
				get;
				protected set;
            }

            /// <summary>
            /// Returns null when the table at Data/Tables/scenario_talk fails to load, so callers
            /// must check before use.
            /// </summary>
            public static Dictionary<ushort, List<Scenario>> LoadFromCsv()
			{
				string name = "Data/Tables/scenario_talk";
				TableCSVLoader loader = new TableCSVLoader();
				if (!loader.LoadTable(name))
				{
					return null;
				}
                return LoadFromCsv(loader);
            }

            /// <summary>
            /// Same as the file-based loader, but reads an already loaded TextAsset. It likewise
            /// returns null when the table cannot be read.
            /// </summary>
            public static Dictionary<ushort, List<Scenario>> LoadFromTextAsset(TextAsset scenarioAsset)
            {
                TableCSVLoader loader = new TableCSVLoader();
                if (!loader.LoadTable(scenarioAsset))
                {
                    return null;
                }
                return LoadFromCsv(loader);
            }

            /// <summary>
            /// Reads one row per pass and calls MoveNextLine only after the row is stored. Rows
            /// that share a scenario_id go into one list even when they are not next to each other:
            /// ids 3, 3, 5, 3 give 3 -&gt; [row1, row2, row4] and 5 -&gt; [row3].
            /// </summary>
            private static Dictionary<ushort, List<Scenario>> LoadFromCsv( TableCSVLoader loader)
            {
                Dictionary<ushort, List<Scenario>> dat = new Dictionary<ushort, List<Scenario>>();
                while (!loader.IsDone())
                {
                    ushort key = loader.ToUShort("scenario_id");
                    Scenario val = new Scenario();
                    val.LoadData(loader);
                    List<Scenario> val_list;
                    if (dat.TryGetValue(key, out val_list))
                    {
                        val_list.Add(val);
                    }
                    else
                    {
                        val_list = new List<Scenario>();
                        val_list.Add(val);
                        dat.Add(key, val_list);
                    }
                    loader.MoveNextLine();
                }

                return dat;
            }

			/// <summary>
			/// Reads the current loader row by column name, so column order in the CSV does not
			/// matter here. Enum columns are cast without range checks.
			/// </summary>
			public void LoadData(TableCSVLoader loader)
			{
				scene_id = loader.ToUShort("scene_id");
				background_id = loader.ToUShort("background_id");
				priority = (ePRIORITY)loader.ToByte("priority");
                // Each slot reads its own columns named with the slot as a prefix, such as
                // left_char_id or center_char_entrance.
                left.LoadCharacter( "left" , loader );
                right.LoadCharacter( "right" , loader );
                center.LoadCharacter("center", loader);
                effect_code = loader.ToByte("effect_code");
				shake_code = (eSHAKE_EFFECT)loader.ToByte("shake_code");
                fade_code = (eFADE)loader.ToByte("fade_code");
				talking_character_name = loader.ToString("talking_character_name");
				message = ConvertMessage( loader.ToString("message") );
				voice_id = loader.ToUShort("voice_id");
				se_id = loader.ToUShort("se_id");
				bgm_id = loader.ToUShort("bgm_id");
			}

			/// <summary>
			/// Turns the two-character sequence backslash-n in the CSV text into a real newline, so
			/// "A\nB" written in the table shows as two lines.
			/// </summary>
			private static string ConvertMessage(string baseMessage)
			{
				return baseMessage.Replace("\\n", "\n");
			}

            public class Character
            {
                public Character()
                {
                }

                public uint char_id
                {
                    get;
                    protected set;
                }
                public eENTRANCE char_entrance
                {
                    get;
                    protected set;
                }
                public byte char_effect
                {
                    get;
                    protected set;
                }
                public eSCREEN_EFFECT_PLAY char_effect_play
                {
                    get;
                    protected set;
                }
				public bool is_chara_shake
				{
					get;
					protected set;
				}
				/// <summary>
				/// Builds every column name as place + suffix, so place must be one of the prefixes
				/// used in the table, such as "left", "right" or "center".
				/// </summary>
				public void LoadCharacter(string place, TableCSVLoader loader)
				{
					char_id = loader.ToUint(place + "_char_id");
					char_entrance = (eENTRANCE)loader.ToByte(place + "_char_entrance");
					char_effect = loader.ToByte(place + "_char_effect");
					char_effect_play = (eSCREEN_EFFECT_PLAY)loader.ToByte(place + "_char_effect_play");
					// Any nonzero byte in the shake column counts as true.
					is_chara_shake = 0 != loader.ToByte(place + "_char_shake");
				}
			}
		};
	}
}
