/// <summary>
/// ロビー画面(QuestTask)への要求
/// </summary>
public static class TopUI
{
	public static class MainLogic
	{
		public enum eRequest : ushort
		{
			SetLock = 40200,
			/// <summary>
			/// SetLock_ForQuest takes the next value implicitly, 40201.
			/// </summary>
			SetLock_ForQuest,
		}
	}
}
