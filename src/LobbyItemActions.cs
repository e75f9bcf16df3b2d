/// <summary>
/// ロビーの小物(吹き出し・チャット表示)への要求(QuestTask宛て)
/// </summary>
public static class LobbyItemActions
{
	public enum Message : ushort
	{
		POP_EXCEPT_SINGLE = 40210,
		/// <summary>
		/// SET_IN_GROUP_CHAT and SET_IN_MAIN_CHAT take the next values implicitly, 40211 and 40212.
		/// </summary>
		SET_IN_GROUP_CHAT,
		SET_IN_MAIN_CHAT,
	}
}
