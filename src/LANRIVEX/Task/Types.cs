namespace LANRIVEX.Task {
	public delegate void ChannelMembersReceivedCallback(System.Collections.Generic.IList<string> memeberFriendCodes);
	public delegate void ChatMessageReceivedCallback(string friend_code, string name, uint hairCode, uint faceCode, string msg, eCHAT_MESSAGE_TYPE type, uint time);
	public delegate void ExteriorsReceivedCallback(System.Collections.Generic.IDictionary<string, Exterior> exteriors);

	/// <summary>
	/// A sub state remembers which state and message to return to, so Back can restore the caller.
	/// </summary>
	public interface ITaskSubState {
		TaskType TaskType { get; }
		ushort SubStateType { get; }
		ushort BackMessageId { get; }
		ushort BackedState { get; }
		void Initialize(TaskType type, ushort subType, ushort backedState, ushort backMessageId);
		void Back();
	}


	public delegate void OnJoinChannelDelegate(WebSocketClient webSocketClient);

	/// <summary>
	/// A skill and its level, passed as one value when a detail window opens.
	/// </summary>
	public struct SkillDetailWindowData
	{
		public LANRIVEX.Tables.Skill skill;
		public byte level;
	}

	/// <summary>
	/// Byte backed; new task kinds go at the end so stored or sent values keep their meaning.
	/// </summary>
	public enum TaskType : byte
	{
		None,
		Broadcast,
		StartupTask,
		NetworkTask,
		LoadTask,
		ChatTask,
		TitleTask,
		StageTask,
		StageChangeTask,
		StartupBundleTask,
		CharacterMenuTask,
		CharacterEquipTask,
		HeaderFooterTask,
		ItemEnhance,
		ItemEvolve,
		ItemSell,
		EvolveItemInventory,
		JewelEnhancementTask,
		FeatureGuideTask,
		UnreadRewordTask,
		ArenaUnreadRewordTask,
		ResultTask,
		GachaTask,
		OptionTask,
		CommonUI,
		Background,
		CharacterCreateTask,
		QuestTask,
		LoginTask,
		ScenarioTask,
		StoreTask,
		DebugWindowTask,
		LoadingUITask,
		CompanyTask,
	}
}
