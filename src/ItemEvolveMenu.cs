/// <summary>
/// 進化画面のメニュー
/// </summary>
public static class ItemEvolveMenu
{
	/// <summary>
	/// 進化画面のUIから進化タスクへのメッセージ
	/// </summary>
	public enum ItemEvolveTageUIMessage : ushort
	{
		TapBaseItemSelectIcon = 10030,	// 進化するベースアイテムを選択
	}
}
