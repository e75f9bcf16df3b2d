/*
 * Base type for components that display an item: both SetItemInfo overloads do nothing here, and
 * subclasses override the ones they support. The setup overrides only pass through to
 * GameObjectListComponentBase.
 */
using LANRIVEX.Tables;
using UnityEngine;

/// <summary>アイテムインフォ表示する基本用のクラス</summary>
public class ItemInfoComponent : GameObjectListComponentBase
{
    /// <summary>アイテム情報を設定する</summary>
    public virtual void SetItemInfo(ItemInfo info)
    {
    }

    /// <summary>アイテム情報と比較するアイテムステータスを設定する</summary>
    public virtual void SetItemInfo(ItemInfo info, ItemBattleStatus before, ItemBattleStatus after)
    {
    }

    public override void SetupByGameObjectList(Art_GameObjectList objList)
    {
        base.SetupByGameObjectList(objList);
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
    }
}
