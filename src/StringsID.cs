/// <summary>
/// 文字列テーブル(strings_jp)のID
/// </summary>
public enum StringsID : uint
{
	/// <summary>
	/// The values are explicit and leave gaps; each QUEST_ name ends in its value's last three
	/// digits.
	/// </summary>
	QUEST_148 = 900148,
	QUEST_149 = 900149,
	QUEST_151 = 900151,
	QUEST_153 = 900153,
	QUEST_157 = 900157,
	QUEST_158 = 900158,
	MESSAGE_48 = 900248,
	MISSION_COMMON_01 = 900301,
}
