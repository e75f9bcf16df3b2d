/// <summary>
/// アイテム施設のメニュー
/// </summary>
public static class ItemFacilityMenu
{
	/// <summary>
	/// アイテム施設(TaskType.ItemFacility)へのメッセージ
	/// </summary>
	public enum ItemFacilityUIMessage : ushort
	{
		SetOutGame,	// アウトゲーム表示の切り替え(bool)
	}
}
