/// <summary>
/// 文字列ID(リザルトのレベルアップ表示)。
/// The string table these index is not part of the code; no caller names their ids, so they are
/// numbered in listed order.
/// </summary>
public enum eText : uint
{
	BattleResult_000,
	BattleResult_001,
	BattleResult_002,
	BattleResult_003,
	BattleResult_004,
}
