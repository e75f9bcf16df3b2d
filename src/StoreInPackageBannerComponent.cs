/*
 * Shows one package content row from a PackageItem: an item icon, its name, a basic count and an
 * optional bonus count. SetupByGameObjectData binds named children to fields and the button to
 * PushBanner, which hands the PackageItem from the last Setup to OnPushBanner.
 */
using System;
using UnityEngine;

public class StoreInPackageBannerComponent : GameObjectListComponentBase
{
    private MultipleItemIconComponent itemIcon;
    private UnityEngine.GameObject bonusRoot;
    private UILabel itemNameLabel;
    private UILabel basicCountLabel;
    private UILabel bonusCountLabel;
    private LANRIVEX.Task.StoreItemData.PackageItem data;
    public Action<LANRIVEX.Task.StoreItemData.PackageItem> OnPushBanner;

    public static UnityEngine.GameObject LoadPrefab()
    {
        // Resources.Load returns null for a missing path, and the as cast gives null for an asset
        // that is not a GameObject.
        return UnityEngine.Resources.Load("UI/Common/Component/pre_Grp_store_banner_s") as UnityEngine.GameObject;
    }

    private void PushBanner()
    {
        if (OnPushBanner != null)
        {
            OnPushBanner(data);
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
		if (obj.name == "node0")
        {
            // A MultipleItemIconComponent is added at runtime on node0 and its existing children
            // removed, so the icon content comes only from Setup.
            this.itemIcon = obj.obj.AddComponent<MultipleItemIconComponent>();
            this.itemIcon.gameObject.DestroyAllChildren();
        }
        else if (obj.name == "node1")
        {
            this.bonusRoot = obj.obj;
        }
        else if (obj.name == "text0")
        {
            this.itemNameLabel = obj.obj.GetComponent<UILabel>();
        }
        else if (obj.name == "text1")
        {
            this.basicCountLabel = obj.obj.GetComponent<UILabel>();
        }
        else if (obj.name == "text2")
        {
            this.bonusCountLabel = obj.obj.GetComponent<UILabel>();
        }
        else if (obj.name == "button0")
        {
            UIButton button = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(button.onClick, new EventDelegate.Callback(PushBanner));
        }
    }

    public void Setup(LANRIVEX.Task.StoreItemData.PackageItem itemData)
    {
        this.data = itemData;
        // The icon is cleared first; Item wins over Stack and Stack over Jewel, and if all three
        // are null the icon stays cleared and the name label keeps its earlier text.
        this.itemIcon.Clear();
        if (itemData.Item != null)
        {
            this.itemIcon.Setup(itemData.Item);
            this.itemNameLabel.text = itemData.Item.Master.name_str_id;
        }
        else if (itemData.Stack != null)
        {
            this.itemIcon.Setup(itemData.Stack);
            this.itemNameLabel.text = EtcItemData.Get(itemData.Stack.MasterStackedItemId).name_str_id;
        }
        else if (itemData.Jewel != null)
        {
            this.itemIcon.Setup(itemData.Jewel);
            this.itemNameLabel.text = itemData.Jewel.Master.name;
        }
        // The bonus node shows only for a non-zero bonus, but its label is formatted either way,
        // so a bonus of 0 is written as "0".
        this.bonusRoot.SetActive(itemData.BonusCount != 0u);
        this.bonusCountLabel.text = LANRIVEX.Tables.String.Format(393843u, new object[]
        {
            itemData.BonusCount.ToString("#,0")
        });
        this.basicCountLabel.text = LANRIVEX.Tables.String.Format(393844u, new object[]
        {
            itemData.BasicCount.ToString("#,0")
        });
    }
}
