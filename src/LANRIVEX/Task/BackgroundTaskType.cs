namespace LANRIVEX.Task
{
	/// <summary>
	/// 進化画面の一覧と詳細から進化タスクへのメッセージ
	/// </summary>
	public static class BackgroundTaskType
	{
		public const ushort ItemListChangeSortTab	= 10010;	// 一覧のクラス絞り込みを変更
		public const ushort GetEvolveItemInfo		= 10020;	// 選択中のアイテムを進化する
	}
}
