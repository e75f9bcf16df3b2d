/*
 * An item icon for the sell screen: a tap posts its item to the ItemSell task as a selection, and
 * equipped items cannot be tapped.
 */
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using UnityEngine;

public class SellSelectItemIconComponent : ItemIconComponent
{
	public override void OnItemButton()
	{
		G.taskScheduler.PostMessage(TaskType.ItemSell, ItemMultipleSellTask.MessageID_SelectSellItem, currentItemInfo);
    }

    //装着中はボタンを押せない
    protected override void SetEnableButton(ItemInfo info)
    {
		GetComponent<UIButton>().isEnabled = info.IsEquiped() == false;
    }

    
}
