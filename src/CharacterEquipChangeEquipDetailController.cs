/*
 * Drives the equipment-change detail panel. OnInitialize makes the UI manager, and MakeUI loads
 * the panel and adds its component. Open and Close play the panel's animations and keep IsEnable
 * and the chosen item, and OnFinalize cleans the manager up. MakeUI must run after OnInitialize
 * and before Open or Close, because those two use the component it makes. The OK button posts a
 * change-equip message to the equip task with no payload.
 */
using static LANRIVEX.Utils.Equipment;
using Tables = LANRIVEX.Tables;

/// <summary>
/// Holds the equip-change detail panel: shows the chosen item against the slot and, on OK, asks the
/// equip task to change the equipment.
/// </summary>
public class CharacterEquipChangeEquipDetailController
{
	private const string prefabName = "UI/Common/Component/pre_Pnl_EquipChangeDetail";

	private UIManager uiManager;

	private CharacterEquipChangeDetailComponent detailComponent;

	public ItemInfo SelectedEquipmentItemInfo { get; private set; }

	public bool IsEnable { get; private set; }

	public void OnInitialize()
	{
		this.uiManager = new UIManager();
		this.IsEnable = false;
	}

	public void MakeUI()
	{
		ushort pnlId = this.uiManager.addPanel(prefabName);
		this.detailComponent = this.uiManager.getTransform(pnlId).gameObject.AddComponent<CharacterEquipChangeDetailComponent>();
		this.detailComponent.PushOK = () =>
		{
			G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CharacterEquipTask, LANRIVEX.Task.CharacterEquipTask.MessageID_ChangeEquip, null);
		};
	}

	public void Open(ItemInfo itemInfo, RegionSlot regionSlot, Tables.eCLASS classcode)
	{
		this.IsEnable = true;
		this.SelectedEquipmentItemInfo = itemInfo;
		this.detailComponent.PlayAnimation(CharacterEquipChangeDetailComponent.eAnimationType.Open);
		this.detailComponent.SetData(regionSlot, itemInfo, classcode);
	}

	public void Close()
	{
		this.IsEnable = false;
		this.detailComponent.PlayAnimation(CharacterEquipChangeDetailComponent.eAnimationType.Close);
	}

	public void OnFinalize()
	{
		this.uiManager.cleanUp();
	}
}
