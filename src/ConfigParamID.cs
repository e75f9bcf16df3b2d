/// <summary>
/// configテーブル(G.configParamHolder)のID
/// </summary>
public enum ConfigParamID : uint
{
	/// <summary>スタミナ回復に使う石の数</summary>
	QUEST_RECOVERY_STONE = 4098,
	/// <summary>剣技の疲労倍率（スキルレベル 1-2, 3-6, 7-9, 10-）</summary>
	BASE_U32_040 = 4136,
	BASE_U32_041 = 4137,
	BASE_U32_042 = 4138,
	BASE_U32_043 = 4139,
}
