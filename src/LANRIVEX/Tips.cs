/*
 * Picks tip messages from the strings_tips_jp table: common tips filtered by player level, or tips
 * tied to a stage and stage state, with common tips as the fallback. Each public call loads the
 * table again through GetTipsHolder, splits every row itself and finds columns by header name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace LANRIVEX
{
	namespace Tables
	{
		public class Tips
		{
			public Tips()
			{
			}

			/// <summary>
			/// Returns the common tips for this level in random order.
			/// </summary>
			public static List<string> GetCommonTips(int playerLevel) {
				ParamHolder<ushort> tipsCsv = GetTipsHolder();
				return Shuffle(GenerateCommonTips(tipsCsv, playerLevel));
			}

			/// <summary>
			/// Tipsの情報が存在するCSVに接続する
			/// </summary>
			/// <returns>tipsのあるCSVへのConnection</returns>
			private static ParamHolder<ushort> GetTipsHolder()
			{
				var tipsCSV = new ParamHolder<ushort>();
				tipsCSV.LoadFromCSV("Data/System/", "strings_tips_jp");
				return tipsCSV;
			}

			/// <summary>
			/// CSVから共通tipsを生成
			/// </summary>
			/// <returns>共通tipsのリスト</returns>
			/// <param name="tipsCsv">Tipsのあるcsv</param>
			/// <param name="playerLevel">ユーザーのレベル</param>
			private static List<string> GenerateCommonTips(ParamHolder<ushort> tipsCsv, int playerLevel = 0){
				List<string> commonTips = new List<string>();
				foreach (KeyValuePair<ushort, string> entry in tipsCsv.lineDict) {
					string[] columns = entry.Value.Split(',');
					// Cells are parsed with Parse, so a non-numeric stage_id or level cell throws
					// FormatException.
					ushort stage_id = ushort.Parse(columns[tipsCsv.ColumnIndexOf("stage_id")]);
					// stage_id != 0の時は共通tipsではない
					if (stage_id != (ushort)0) {
						continue;
					}
					int user_level_bottom = int.Parse(columns [tipsCsv.ColumnIndexOf ("user_lv_bottom")]);
					int user_level_top = int.Parse(columns [tipsCsv.ColumnIndexOf ("user_lv_top")]);
					// ユーザのレベルが規定範囲外の時は除外
					if ( playerLevel < user_level_bottom || user_level_top < playerLevel ){
						continue;
					}
					string tipsMessage = columns[tipsCsv.ColumnIndexOf("tips_message")].Replace ("\\n", "\n" );
					commonTips.Add(tipsMessage);
				}

				return commonTips;
			}

			/// <summary>
			/// リストをシャッフルする
			/// </summary>
			/// <returns>シャッフルしたリスト</returns>
			/// <param name="tips">シャッフルしたいリスト</param>
			private static List<string> Shuffle(List<string> tips){
				// Moves a random remaining element into the result until none are left, so every
				// order is equally likely and the input list ends up empty.
				List<string>ret = new List<string>();
				while(tips.Count != 0){
					// Random.Range with int arguments excludes the upper bound, so rand is always
					// a valid index from 0 to Count-1.
					int rand = UnityEngine.Random.Range (0, tips.Count);
					ret.Add (tips [rand]);
					tips.RemoveAt (rand);
				}
				return ret;
			}

			/// <summary>
			/// Tipsの状態 -> 対応する整数
			/// </summary>
			public enum eSTAGESTATE:byte
			{
				NONE = 0,
				START = 1,
				WIN = 2,
				LOSE = 3,
				/// <summary>
				/// BATTLE and MAINSTORY share START's value of 1, so a tip filed under any one of
				/// them matches all three.
				/// </summary>
				BATTLE = START,
				MAINSTORY = START,
			};

			/// <summary>
			/// BossのTipsをCSVから引っ張ってきて、Tipsのリストを返す
			/// </summary>
			/// <param name="stageId">今いるBossのID</param>
			/// <param name="stageState">BossのStage状態</param>
			/// <param name="playerLevel">ユーザーのレベル（共通Tips生成用）</param>
			public static List<string> GetBossTips(ushort stageId, Tips.eSTAGESTATE stageState, int playerLevel){
				ParamHolder<ushort> tipsCsv = GetTipsHolder();
				return GenerateBossTips(tipsCsv, stageId, stageState, playerLevel);
			}

			/// <summary>
			/// BossのTipsのリストを作る
			/// </summary>
			/// <returns>Tipsが詰まったリスト</returns>
			/// <param name="tipsCsv">BossのTipsがかかれてるCSV</param>
			/// <param name="stageId">今いるbossのstageId</param>
			/// <param name="stateState">何のために発生したtipsなのか(talked_time or end)</param>
			/// <param name="playerLevel">ユーザーのレベル</param>
			private static List<string> GenerateBossTips(ParamHolder<ushort> tipsCsv, ushort stageId, Tips.eSTAGESTATE stateState, int playerLevel){
				List<string> bossTips = new List<string>();
				// The state is compared with the boss_flag column as a raw byte; for example, WIN
				// matches rows whose boss_flag is 2.
				byte stateByte = (byte)stateState;
				foreach (KeyValuePair<ushort, string> entry in tipsCsv.lineDict) {
					string[] columns = entry.Value.Split(',');
					ushort stage_id = ushort.Parse(columns[tipsCsv.ColumnIndexOf("stage_id")]);
					byte boss_flag = byte.Parse(columns[tipsCsv.ColumnIndexOf ("boss_flag")]);
					// bossのstageId、boss_flagが現在の情報と一致しない場合は除外
					if (stage_id != stageId || boss_flag != stateByte) {
						continue;
					}
					string tipsMessage = columns[tipsCsv.ColumnIndexOf("tips_message")].Replace ("\\n", "\n" );
					bossTips.Add(tipsMessage);
				}
				// Bossが見つからない場合は共通Tipsを返す
				if (bossTips.Count == 0){
					// The fallback common tips are returned in table order; only the
					// stage-specific list is shuffled.
					return GenerateCommonTips(tipsCsv, playerLevel);
				}
				return Shuffle(bossTips);
			}
		}
	}
}
