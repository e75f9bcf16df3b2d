/*
 * Fills an item outline panel: icon, name, current and maximum level, experience gauge and
 * remaining experience, and an optional class icon. Setup stores labels and sprites by entry name
 * and creates the icon from a prefab loaded on first use. SetItemInfo needs every part except the
 * class icon to have been found.
 */
using LANRIVEX.Tables;
using UnityEngine;

/// <summary>
/// アイテム＆ジェム詳細画面のパネルリスト用
/// </summary>
public class ItemOutlineComponent : ItemInfoComponent
{
    /// <summary>
    /// The class code is not padded, so code 3 gives "txt_job_3".
    /// </summary>
    private const string classIconNameFormat = "txt_job_{0}";
    
    /// <summary>全アイテムアイコン共通素材</summary>
    private UnityEngine.GameObject _itemIconPrefab;

    private ItemIconComponent itemIcon;
    private UILabel itemName;

    private UILabel itemCurrentLevel;
    private UILabel itemLimitLevel;

    private UILabel itemProperLevel;

    private UISprite expGauge;
    private UILabel expLabel;

    private UISprite classIcon;


    /// <summary>全アイテムアイコン共通素材</summary>
    private GameObject ItemIconPrefab
    {
        get
        {
            // Loaded once and kept for this instance; later calls reuse it.
            if (_itemIconPrefab == null)
                _itemIconPrefab = Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Equip") as GameObject;

            return _itemIconPrefab;
        }
    }

    public override void SetItemInfo(ItemInfo info)
    {
        // アイコン情報
        itemIcon.Initialize(info);

        // The name string id is shown as it is, without lookup.
        itemName.text = info.Master.name_str_id;

        // レベル
        itemCurrentLevel.text = info.Level.ToString();
        itemLimitLevel.text = "/" + ItemInfoExtentions.GetMaxLevelCurrentEvolve(info).ToString();
        expGauge.fillAmount = ItemInfoExtentions.GetCurrentExpRatio(info);
        // Shows experience still needed: 120 needed with 45 held shows "75".
        expLabel.text = (ItemInfoExtentions.GetNeedNextLevelExp(info) - info.Exp).ToString();

        // 対象クラスアイコン
        if (classIcon != null)
        {
            var currentCode = (byte)info.Master.GetClassCode();
            // A class code of 0 clears the sprite name so no class icon is drawn.
            classIcon.spriteName = currentCode == 0 ? string.Empty : string.Format(classIconNameFormat, currentCode);
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "item_Icon":// アイテムアイコン
                // The prefab copy becomes a child of the "item_Icon" object, and the added
                // component serves as the icon SetItemInfo initializes.
                itemIcon = NGUITools.AddChild(obj.obj, ItemIconPrefab).AddComponent<EnhanceDetailItemIconComponent>();
                break;
            case "current_level":// 現在の兵器のレベル
                itemCurrentLevel = obj.obj.GetComponent<UILabel>();
                break;
            case "max_level":// 兵器の最大レベル
                itemLimitLevel = obj.obj.GetComponent<UILabel>();
                break;
            case "proper_level":// 兵器の適正レベル
                itemProperLevel = obj.obj.GetComponent<UILabel>();
                break;
            case "exp_label":// 次のレベルまでの経験値
                expLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "exp_gauge":// 次のレベルまでの経験値ゲージ
                expGauge = obj.obj.GetComponent<UISprite>();
                break;
            case "item_name":// 兵器名
                itemName = obj.obj.GetComponent<UILabel>();
                break;
            case "icon0":// クラスアイコン
                classIcon = obj.obj.GetComponent<UISprite>();
                break;
        }
    }
}
