/*
 * An item list that attaches EnhanceBaseSelectItemIconComponent to each icon it creates, while
 * sort-tab handling simply defers to the base list.
 */
using LANRIVEX;
using LANRIVEX.ItemUI;
using LANRIVEX.Tables;
using UnityEngine;

public class EnhanceBaseSelectItemListComponent : ItemListPanelComponent, IItemListPanelComponent
{
    protected override ItemIconComponent SetItemIconComponent(GameObject icon)
    {
        return icon.AddComponent<EnhanceBaseSelectItemIconComponent>();
    }
    
    public override void OnSelectedSortTab(eCLASS type)
    {
        base.OnSelectedSortTab(type);
    }
}
