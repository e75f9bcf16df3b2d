/// <summary>
/// 画面(GUI)への要求のメッセージID
/// </summary>
public static class MessageCommands
{
	public static class GUI
	{
		public static class OPTION
		{
			public static class OVERLAY
			{
				/// <summary>メニューの入力よけを出す・消す(bool)</summary>
				public const ushort SET_ACTIVE = 10030;
			}
		}
	}
}
