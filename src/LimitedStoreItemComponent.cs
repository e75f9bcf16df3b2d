/*
 * Shows one entry of a store package as an icon plus a colored caption, and hides it again on
 * request. SetupByGameObjectData caches the icon holder and caption label from the prefab that
 * LoadPrefab returns. Setup then fills them from whichever of the package's Item, Stack or Jewel
 * is set, and Clear deactivates the object.
 */
using UnityEngine;

public class LimitedStoreItemComponent : GameObjectListComponentBase
{
    private MultipleItemIconComponent itemIcon;

    private UILabel nameLabel;

    public static GameObject LoadPrefab()
    {
        return Resources.Load("UI/Common/Component/pre_Grp_item_list") as GameObject;
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            #region スイッチケース文
            case "node0":
                {
                    // The icon component is added at runtime and the node's existing children are
                    // destroyed, so the icon starts from an empty node.
                    itemIcon = obj.obj.AddComponent<MultipleItemIconComponent>();
                    itemIcon.gameObject.DestroyAllChildren();
                    break;
                }
            case "text0":
                {
                    nameLabel = obj.obj.GetComponent<UILabel>();
                    break;
                }
            #endregion
        }
    }

    /// <summary>
    /// アイテムの表示情報を登録する
    /// </summary>
    /// <param name="item">表示するアイテム情報</param>
    public void Setup(LANRIVEX.Task.StoreItemData.PackageItem item)
    {
        // The highlight color code is looked up again on every call and passed as the first format
        // argument of each caption.
        var strColor = G.ArtParams.FindOtherColorData("STATUS_PICKUP").ToNGUILabelColorCode;

        gameObject.SetActive(true);
        // Only the first non-null of Item, Stack and Jewel is used; if all three are null the
        // object is still activated but keeps its previous icon and caption.
        if (item.Item != null)
        {
            itemIcon.Setup(item.Item);
            // Counts use the "#,0" format, so 12345 is shown with group separators, as 12,345
            // under a comma-grouping culture.
            nameLabel.text = LANRIVEX.Tables.String.Format(393848u, strColor, item.Item.Master.name_str_id, item.BasicCount.ToString("#,0"));
        }
        else if (item.Stack != null)
        {
            itemIcon.Setup(item.Stack);
            // Stone-type stacks show basic and bonus counts instead of a name; other stacks take
            // their name id from EtcItemData.
            if (EtcItemData.IsStoneType(item.Stack.MasterStackedItemId))
            {
                nameLabel.text = LANRIVEX.Tables.String.Format(393847u, strColor, item.BasicCount.ToString("#,0"), item.BonusCount.ToString("#,0"));
            }
            else
            {
                var unitData = EtcItemData.Get(item.Stack.MasterStackedItemId);
                nameLabel.text = LANRIVEX.Tables.String.Format(393849u, strColor, unitData.name_str_id, item.BasicCount.ToString("#,0"));
            }
        }
        else if (item.Jewel != null)
        {
            itemIcon.Setup(item.Jewel);
            nameLabel.text = LANRIVEX.Tables.String.Format(393848u, strColor, item.Jewel.Master.name, item.BasicCount.ToString("#,0"));
        }
    }

    /// <summary>
    /// アイテムを非表示にする
    /// </summary>
    public void Clear()
    {
        gameObject.SetActive(false);
    }
}
