/// <summary>
/// 文言テーブル(G.stringsParamHolder / LANRIVEX.Tables.String)のID（バトルリザルト）
/// </summary>
public enum eText : uint
{
	/// <summary>
	/// Values are 330000 plus the suffix: BattleResult_004 is 330004.
	/// </summary>
	BattleResult_000 = 330000,	///< 変化の区切り（例: 「→」）
	BattleResult_001 = 330001,	///< レベルアップの行末
	BattleResult_002 = 330002,	///< スタミナ最大値の行頭
	BattleResult_003 = 330003,	///< スタミナ最大値の行末
	BattleResult_004 = 330004,	///< スタミナ全回復
}
