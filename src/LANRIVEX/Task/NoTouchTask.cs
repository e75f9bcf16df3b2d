namespace LANRIVEX.Task
{
	/// <summary>
	/// 入力よけ(TaskType.NoTouch)
	/// </summary>
	public static class NoTouchTask
	{
		public const ushort MessageID_RemoveTask = 10000;	// 入力よけを外す
	}
}
