/*
 * Runs one equipment-change panel that shows the items that can go into a chosen slot.
 * OnInitialize creates the UIManager, MakeUI uses it to load the panel prefab and attach the
 * component, and Open and Close then drive that component, so the calls must come in that order.
 * Open records the current item, slot and class. It then fills the panel with the items that
 * CharacterUtil returns for that slot's region and class.
 */
using UnityEngine;
using static LANRIVEX.Utils.Equipment;
using Tables = LANRIVEX.Tables;

public class CharacterEquipSelectEquipChangeController
{
    private const string prefabName = "UI/Common/Component/pre_Pnl_EquipChange";

    private UIManager uiManager;

    private CharacterEquipSelectEquipChangeComponent equipChangeComponent;
    private ushort pnlId;

    public ItemInfo CurrentEquipmentItemInfo { get; private set; }
    public Tables.eCLASS CurrentClassCode { get; private set; }

    public RegionSlot SelectedRegionSlot { get; set; }

    public bool IsEnable { get; private set; }

    public void OnInitialize()
    {
        this.uiManager = new UIManager();
        // IsEnable follows Open and Close only; it does not reflect the animation state.
        this.IsEnable = false;
    }

    public void MakeUI()
    {
        this.pnlId = this.uiManager.addPanel(prefabName);

        this.equipChangeComponent = this.uiManager.getTransform(this.pnlId).gameObject.AddComponent<CharacterEquipSelectEquipChangeComponent>();
    }

    public void Open(ItemInfo currentItemInfo, RegionSlot regionSlot, Tables.eCLASS classcode)
    {
        this.IsEnable = true;
        this.CurrentEquipmentItemInfo = currentItemInfo;
        this.SelectedRegionSlot = regionSlot;
        this.CurrentClassCode = classcode;
        
        // The open animation starts before SetData, so the panel is filled with the new item list
        // in the same call.
        this.equipChangeComponent.PlayAnimation(CharacterEquipSelectEquipChangeComponent.eAnimationType.Open);
        this.equipChangeComponent.SetData(currentItemInfo, regionSlot, CharacterUtil.GetEquipItems(this.SelectedRegionSlot.Region, classcode));
    }

    public void Close()
    {
        this.IsEnable = false;
        // Close leaves the stored item, slot and class in place, so the next Open overwrites them.
        this.equipChangeComponent.PlayAnimation(CharacterEquipSelectEquipChangeComponent.eAnimationType.Close);
    }

    public void OnFinalize()
    {
        this.uiManager.cleanUp();
    }
}
