/*
 * Names the message IDs of the equipment setting task; its single member has the value 0.
 */
namespace LANRIVEX.Task
{
	/// <summary>
	/// 装備設定(TaskType.EquipmentSetting)
	/// </summary>
	public static class EquipmentSetting
	{
		public enum MessageId : ushort
		{
			EVOLVEITEM_INVENTORY_TASK_INITIALIZE,	// 進化アイテム一覧の初期化(bool)
		}
	}
}
