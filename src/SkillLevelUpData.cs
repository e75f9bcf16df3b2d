using System;
using System.Collections.Generic;
using Belterio.Serialization;

/// <summary>
/// スキルレベルマスターのデータです。
/// </summary>
public class SkillLevelUpData : IMasterData
{
	public const string FileName = "skilllvup";
	private const byte PARAMETER_UP_NUM = 2;

	/// <summary>
	/// The key is Id as decimal text.
	/// </summary>
	public string Key {
		get{ return this.Id.ToString (); }
	}

	/// <summary>
	/// レベルスキルの識別子を取得します
	/// </summary>
	/// <value>レベルスキルの識別子</value>
	public uint Id { get; private set; }

	/// <summary>
	/// ステータスアップのLv値を取得します
	/// </summary>
	/// <value>Lv値</value>
	public ushort Level { get; private set; }

	/// <summary>
	/// ステータスアップのメインサブ判断を取得します
	/// </summary>
	/// <value>bの値</value>
	public bool Main { get; private set; }

	/// <summary>
	/// パラメータアップ情報の一覧を取得します
	/// </summary>
	/// <value>The parameter up datas.</value>
	public List<ParameterUpData> ParameterUpDatas{ get; private set; }

	/// <summary>
	/// スキルの説明文を取得します。
	/// </summary>
	/// <value>The Discription.</value>
	public string Discription{ get; private set; }

	/// <summary>
	/// 行情報を解析する
	/// </summary>
	/// <returns><c>true</c>, if parse was successful, <c>false</c> otherwise.</returns>
	/// <param name="line">解析する行.</param>
	public bool Parse (string line)
	{
		if (line.StartsWith ("//")) {
			return false;
		}
		string[] parts = line.Split (',');
		// Columns: id, level, main flag, two type/value pairs, description. A non-numeric value in
		// a numeric column throws rather than returning false.
		if (parts.Length < 8) {
			return false;
		}

		this.Id = uint.Parse (parts [0]);
		this.Level = ushort.Parse (parts [1]);
		// A flag of 0 makes Main true; any other value makes it false.
		this.Main = byte.Parse (parts [2]) == 0 ? true : false;

		this.ParameterUpDatas = new List<ParameterUpData> ();
		for (byte i = 0; i < PARAMETER_UP_NUM; i++) {
			ParameterUpData set = new ParameterUpData ();
			// Pair i reads columns 3+2i and 4+2i: i=0 gives 3 and 4, i=1 gives 5 and 6.
			set.type = (ePARAM_UP_TYPE)byte.Parse (parts [3 + 2 * i]);
			set.value = ushort.Parse (parts [4 + 2 * i]);

			this.ParameterUpDatas.Add (set);
		}
		// Only column 7 is kept, so description text after a further comma is dropped.
		this.Discription = parts [7];

		return true;
	}

	/// <summary>
	/// 文字列としての表現を返す
	/// </summary>
	/// <returns>文字列としての表現</returns>
	public override string ToString ()
	{
		return string.Empty;
	}
}
