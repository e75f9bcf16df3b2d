namespace LANRIVEX.Task
{
	/// <summary>
	/// ページ切り替え
	/// </summary>
	public static class PageChangerTask
	{
		public enum ePAGE : ushort
		{
			EQUIPMENT_EVOLVE_ITEM_SORT,	// アイテムソートを進化用に
		}
	}
}
