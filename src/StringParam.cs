/// <summary>
/// 文字列テーブル (G.stringsParamHolder) のID
/// </summary>
public static class StringParam
{
	public static class ID
	{
		/// <summary>
		/// Each value matches the number in its name, for example 85550 for
		/// Param0000085550_itemsell_text05.
		/// </summary>
		public const uint Param0000085550_itemsell_text05 = 85550u;
		public const uint Param0000085551_itemsell_text06 = 85551u;
		public const uint Param0000085552_itemsell_text07 = 85552u;
		public const uint Param0000393316_component_tabitem_sell__text_03 = 393316u;
	}
}
