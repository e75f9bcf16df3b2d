/// <summary>
/// configテーブル(G.configParamHolder)のID
/// </summary>
public enum ConfigParamID : uint
{
	/// <summary>スタミナ回復に使う石の数</summary>
	QUEST_RECOVERY_STONE = 4098,
}
