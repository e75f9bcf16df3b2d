/*
 * Shows eight status effect values of an item, one labeled child object per status. Setup maps
 * child entry names to status types, and SetItemInfo writes each value from the item master into
 * that child's "current" label and hides its "diff" label. Only the single-argument SetItemInfo is
 * overridden, so comparison data is ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Tables;

/// <summary>
/// 汎用ステータス情報
/// 
/// </summary>
public class ItemOtherStatusComponent : ItemInfoComponent
{
    /// <summary>各状態異常、スキル、元素値などの情報</summary>
    private Dictionary<byte /* Item.eStatus */, GameObject> statusObjects = new Dictionary<byte, GameObject>();

    public override void SetItemInfo(ItemInfo info)
    {
        var item = info.Master;

        SetParams(Item.eStatus.Blood, item.bleed);
        SetParams(Item.eStatus.Poison, item.poison);
        SetParams(Item.eStatus.Sleep, item.sleep);
        SetParams(Item.eStatus.Stun, item.stun);
        SetParams(Item.eStatus.Vaporize, item.vaporize);
        SetParams(Item.eStatus.StatusDown, item.status_down);
        SetParams(Item.eStatus.ElementDown, item.element_down);
        SetParams(Item.eStatus.BlockHeal, item.block_heal);
    }

    private void SetParams(Item.eStatus type, byte value)
    {
		GameObject obj = statusObjects[(byte)type];

        // A child without an object list, or without "current" or "diff", is skipped for that
        // part.
        if (obj == null)
            return;

        var objList = obj.GetComponent<Art_GameObjectList>();
        if (objList == null)
            return;

        // 現在
        var existsStateOneObj = objList.FindByName("current");
        if (existsStateOneObj != null)
        {
            existsStateOneObj.GetComponent<UILabel>().text 
                = (value == 0 ? string.Empty : "+") + value.ToString() + "%";
        }

        // 比較 -> but not support scenario, so invalid
        var existsStateDiffObj = objList.FindByName("diff");
        if (existsStateDiffObj != null)
        {
            // The label component is disabled, so no comparison value is ever shown.
            existsStateDiffObj.GetComponent<UILabel>().enabled = false;
        }
    }	

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "blood":
                statusObjects.Add((byte)Item.eStatus.Blood, obj.obj);
                break;
            case "sleep":
                statusObjects.Add((byte)Item.eStatus.Sleep, obj.obj);
                break;
            case "stun":
                statusObjects.Add((byte)Item.eStatus.Stun, obj.obj);
                break;
            case "poison":
                statusObjects.Add((byte)Item.eStatus.Poison, obj.obj);
                break;
            // Child names differ from status names here: "ability" is StatusDown and "element" is
            // ElementDown.
            case "ability":
                statusObjects.Add((byte)Item.eStatus.StatusDown, obj.obj);
                break;
            case "element":
                statusObjects.Add((byte)Item.eStatus.ElementDown, obj.obj);
                break;
            case "vaporize":
                statusObjects.Add((byte)Item.eStatus.Vaporize, obj.obj);
                break;
            case "blockheal":
                statusObjects.Add((byte)Item.eStatus.BlockHeal, obj.obj);
                break;
        }
    }
}
