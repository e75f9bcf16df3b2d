using System;
using System.Collections.Generic;

namespace LANRIVEX.Tables {
	[Serializable]
	public class UserBaseData {
		public byte level;							// ユーザレベル。これが同じ行の bac-owner と同じ値になっているのは、ユーザレベルアップの度に、bac のデータも変更していくためである。
		public uint user_next_level_exp;			// ユーザレベルアップに必要な経験値
		public uint user_total_next_level_exp;		// ユーザレベルアップに必要な総経験値
		public ushort max_stamina;					// スタミナ　最大値
		public byte max_cost;						// 合成コスト 最大値

		/// <summary>
		/// 引数にヘッダ行から取得した各カラムの情報とデータの行を与えて、ユーザー基本データのインスタンスを作る
		/// </summary>
		/// <param name="headerColumns">ヘッダ行から取得した各カラムの情報</param>
		/// <param name="codes">this row's data from master text file</param>
		public UserBaseData(Dictionary<string, int> headerColumns, string[] codes) {
			// The level column is looked up under the empty header name, i.e. the unnamed key
			// column.
			this.level = byte.Parse(codes[headerColumns[string.Empty]]);
			this.user_next_level_exp = uint.Parse(codes[headerColumns["user_next_level_exp"]]);
			this.max_stamina = ushort.Parse(codes[headerColumns["max_stamina"]]);
			this.max_cost = byte.Parse(codes[headerColumns["max_cost"]]);
		}

		/// <summary>
		///  ユーザーのレベルから、そのレベルのデータを得る。
		/// </summary>
		/// <returns>The from user level.</returns>
		/// <param name="level">Level.</param>
		public static UserBaseData Get(byte level) {
			// Falls back to level 1 for an undefined level, so level 1 must exist or this throws.
			return G.userBaseDataHolder.ContainsKey(level) ?
				G.userBaseDataHolder[level] :
				G.userBaseDataHolder[1];
		}

		/// <summary>
		/// 現在の貴族レベル（ユーザーレベル）に対するパラメータが、定義されていないかどうかを返す。
		/// </summary>
		/// <returns><c>true</c>, if level cap was ised, <c>false</c> otherwise.</returns> 
		/// <param name="level">判定したい現在のユーザーレベル</param>
		public static bool IsLevelCap(byte level) {
			return !G.userBaseDataHolder.ContainsKey(level);
		}

		public static Dictionary<byte, UserBaseData> LoadFromCsv() {
			var csvData = new ParamHolder<byte>();
			csvData.LoadFromCSV("userbasedata");

			var result = new Dictionary<byte, UserBaseData>();

			// Running sum across rows: with next-level exp 10, 20, 30 the totals become 10, 30,
			// 60. This relies on lineDict yielding rows in ascending level order.
			var userReachExp = (uint)0;

			foreach(var line in csvData.lineDict) {
				var parse = line.Value.Split(',');
				var key = byte.Parse(parse[0]);
				var data = new UserBaseData(csvData.headerColumns, parse);

				// レベルアップに必要な貴族経験値は積算する
				userReachExp += data.user_next_level_exp;

				data.user_total_next_level_exp = userReachExp;
				
				result.Add(key, data);
			}

			return result;
		}
	}
}
