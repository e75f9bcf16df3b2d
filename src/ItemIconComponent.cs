using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item icon component.This control prefab in the UI(ex: Item list).
/// </summary>
[RequireComponent(typeof(UIButtonLongTapComponent))]
public class ItemIconComponent : GameObjectListComponentBase, IItemInfomation
{
    /// <summary>
    /// The rarity star name format to use sprite except EVOLVED MAX.
    /// </summary>
    private const string RarityStarNameFormat = "ico_starRankYerrow_{0}";

    /// <summary>
    /// The rarity star name format to use sprite with EVOLVED MAX.
    /// </summary>
    private const string EvolvedMaxRarityStarNameFormat = "ico_starRankRed_{0}";

    /// <summary>
    /// Texture path for empty status on this.
    /// </summary>
    private const string EmptyTexturePath = "ItemIcons/00/ic_none";

    /// <summary>
    /// The small skill icon name format.
    /// </summary>
    private const string SmallSkillIconNameFormat = "ico_skills_small_{0}_{1}";

    /// <summary>
    /// The small skill icon name format.
    /// </summary>
    private const string EvolveMarkNameFormat = "ico_skills_small_{0}_{1}";

    /// <summary>
    /// Texture of icon image.
    /// </summary>
    protected UITexture iconTexture;

    /// <summary>
    /// Icon of background.
    /// </summary>
    protected UISprite iconBG;

    /// <summary>
    /// Icon of skill.
    /// </summary>
    protected UISprite skillIcon;

    /// <summary>
    /// The item button.
    /// </summary>
    private UIButton itemButton;

    /// <summary>
    /// Disabled together with the button in SetActiveButton so taps stop reaching it.
    /// </summary>
    private BoxCollider itemButtonCollider;

    /// <summary>
    /// The cover sprite.Hide this for looks.
    /// </summary>
    private UISprite coverSprite;

    /// <summary>
    /// The status sprite.This sprite display by status like [equiped,external,lock,none];
    /// </summary>
    private UISprite statusSprite;

    /// <summary>
    /// The level label.
    /// </summary>
    private UILabel levelLabel;

    /// <summary>
    /// The level max icon sprite.
    /// </summary>
    private UISprite levelSprite;

    /// <summary>
    /// The rarity sprite.The number show rarity value.
    /// </summary>
    private UISprite raritySprite;

    /// <summary>
    /// Hidden on the locked icon so the unlock background shows without this overlay.
    /// </summary>
    private UISprite disableSprite;

    /// <summary>
    /// The level max animation node.
    /// </summary>
    private GameObject levelMaxAnimationNode;

    /// <summary>
    /// Text of the level-max animation; set together with levelLabel so both displays carry the
    /// same level.
    /// </summary>
    private UILabel levelMaxLabel;

    /// <summary>
    /// Rebuilt on each SetStatusIcon with one entry per status type for the last shown item.
    /// </summary>
    public Dictionary<ItemIconComponent.ItemStatusType, bool> currentItemStatus = new Dictionary<ItemIconComponent.ItemStatusType, bool>();

    /// <summary>
    /// Names of the status icon.The sprite key to use icon image create by this names.
    /// </summary>
    public static Dictionary<ItemIconComponent.ItemStatusType, string> StatusIconNames = new Dictionary<ItemIconComponent.ItemStatusType, string>
    {
        { ItemIconComponent.ItemStatusType.MainEquiped, "txt_itemIcon_label_mainE"},
        { ItemIconComponent.ItemStatusType.SubEquiped, "txt_itemIcon_label_subE"},
        { ItemIconComponent.ItemStatusType.Appearance, "txt_itemIcon_label_looks"},
        { ItemIconComponent.ItemStatusType.Locked, "txt_itemIcon_label_lock"},
    };

    /// <summary>
    /// The item prefab.
    /// </summary>
    /// <value>The item prefab.</value>
    public static GameObject ItemIconPrefab
    {
        // Loads the prefab on every access; callers that reuse it should keep the result.
        get
        {
            return Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Equip") as GameObject;
        }
    }

    /// <summary>
    /// Record the current item info.
    /// </summary>
    public ItemInfo currentItemInfo
    {
        get; private set;
    }

    /// <summary>
    /// Gets item locked status.
    /// </summary>
    public bool IsLocked
    {
        get; protected set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether button is enabled.
    /// </summary>
    public virtual bool IsEnabled
    {
        get
        {
            return this.itemButton.isEnabled;
        }
        set
        {
            this.itemButton.isEnabled = value;
        }
    }

    /// <summary>
    /// Called when [tap item button].
    /// </summary>
    public Action<ItemInfo> OnTapItemButton;

    /// <summary>
    /// The long-tap component is required by the class attribute, so GetComponent here finds it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        gameObject.GetComponent<UIButtonLongTapComponent>().SetButtonAction(this.OnItemButton, this.OnLongTapItemButton, true);
        this.iconTexture = gameObject.GetComponent<UITexture>();
        this.iconBG = gameObject.FindChild("Spr_bg").GetComponent<UISprite>();
        this.itemButton = this.GetComponent<UIButton>();
        this.itemButtonCollider = this.GetComponent<BoxCollider>();
        this.skillIcon = gameObject.FindChild("Spr_skill").GetComponent<UISprite>();
    }

    /// <summary>
    /// Children are matched by registered name; unlisted names are ignored, and a missing one
    /// leaves its field null, which SetEmptyIcon and SetLevel would then dereference.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "label0":
                this.levelLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "icon6":
                this.levelSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "icon7":
                this.disableSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "icon8":
                this.coverSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "icon9":
                this.statusSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "icon11":
                this.raritySprite = obj.obj.GetComponent<UISprite>();
                break;
            case "node0":
                this.levelMaxAnimationNode = obj.obj;
                break;
            case "text1":
                this.levelMaxLabel = obj.obj.GetComponent<UILabel>();
                break;
        }
    }

    /// <summary>
    /// Initialize by specified info.
    /// </summary>
    /// <param name="info">Item information param.</param>
    public virtual void Initialize(ItemInfo info)
    {
        Initialize(info, false);
    }

    /// <summary>
    /// Initialize by specified master id.
    /// </summary>
    /// <param name="masterId">Item master id.</param>
    public virtual void Initialize(uint masterId)
    {
        // Id 0 marks an icon built from master data only rather than an owned item.
        var itemInfo = new ItemInfo();
        itemInfo.Id = 0;
        itemInfo.MasterItemId = masterId;
        Initialize(itemInfo, false);
    }

    /// <summary>
    /// Initialize by specified info and locked bool.
    /// </summary>
    /// <param name="info">Item information param.</param>
    /// <param name="isLocked">If set to <c>true</c> is locked.</param>
    public virtual void Initialize(ItemInfo info, bool isLocked)
    {
        // Locked takes precedence over both null and real info: a locked slot shows the unlock
        // background even when info is given.
        this.IsLocked = isLocked;

        currentItemInfo = info;

        if (IsLocked)
        {
            SetLockedIcon();
        }
        else if (info == null)
        {
            SetEmptyIcon();
        }
        else
        {
            SetItemInfo(info);
        }
    }


    /// <summary>
    /// Half alpha dims the icon; zero hides the cover completely.
    /// </summary>
    public void SetCoverSprite(bool isEnable)
    {
        this.coverSprite.alpha = isEnable ? 0.5f : 0.0f;
    }

    protected virtual void SetEnableButton(ItemInfo info)
    {

    }
    public void SetActiveButton(bool flag)
    {
        itemButton.enabled = flag;
        itemButtonCollider.enabled = flag;
    }


    /// <summary>
    /// Sets all component of item icon by item info.
    /// </summary>
    /// <param name="info">Item information.</param>
    protected virtual void SetItemInfo(ItemInfo info)
    {
        // SetLevel reads currentItemInfo, which Initialize assigns before calling this.
        var itemMaster = info.Master;
        this.iconTexture.enabled = true;
        this.itemButton.isEnabled = true;
        SetItemTexture(info);
        SetRarityBG(info.EvolveRarity());
        SetLevel(info.Level);
        SetStatusIcon(info);
        SetSkillIcon(itemMaster.skill1);
        SetRarityStar(info.EvolveRarity());
        SetEnableButton(info);
    }

    /// <summary>
    /// Sets the masked icon.
    /// </summary>

    public void SetLockedIcon()
    {
        // The empty state resets all overlays first, then the unlock look and a disabled button
        // are applied on top.
        SetEmptyIcon();
        gameObject.GetComponent<UIButton>().isEnabled = false;
        iconTexture.enabled = false;
        disableSprite.enabled = false;
        iconBG.enabled = true;
        iconBG.spriteName = "ico_equip_unlock";
    }

    public void SetEnableBGSprite(bool isEnable)
    {
        iconBG.enabled = isEnable;
    }

    private void SetEmptyIcon()
    {
        SetItemTexture(null);
        this.iconBG.spriteName = "ico_equip_none";
        this.iconBG.enabled = true;
        this.levelLabel.enabled = false;
        this.levelSprite.enabled = false;
        gameObject.FindChild("Spr_skill").GetComponent<UISprite>().enabled = false;
        this.raritySprite.enabled = false;
        this.statusSprite.enabled = false;
        this.levelMaxAnimationNode.SetActive(false);
    }

    /// <summary>
    /// Null info loads the shared empty texture instead of an item icon.
    /// </summary>
    protected virtual void SetItemTexture(ItemInfo info)
    {
        if (info != null)
        {
            iconTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(info.MasterItemId);
        }
        else
        {
            iconTexture.mainTexture = G.dataloadManager.LoadAsTexture(EmptyTexturePath);
        }
    }

    private void SetRarityBG(byte rarity)
    {
        var spr = gameObject.FindChild("Spr_bg").GetComponent<UISprite>();
        // Rarity 0 hides the background instead of looking up a sprite name.
        spr.enabled = rarity != 0;

        if (spr.enabled)
        {
            spr.spriteName = SpriteNameFormat.GetItemRarityIconName(rarity);
        }
    }

    private void SetLevel(byte level)
    {
        if (level == 0)
        {
            levelLabel.enabled = false;
            levelSprite.enabled = false;
            levelMaxAnimationNode.SetActive(false);
        }
        else
        {
            // At max level the plain label and sprite hide and the animation node shows instead.
            levelLabel.enabled = !currentItemInfo.IsLevelMax();
            levelSprite.enabled = !currentItemInfo.IsLevelMax();
            levelLabel.text = level.ToString();
            levelMaxLabel.text = level.ToString();
            levelMaxAnimationNode.SetActive(currentItemInfo.IsLevelMax());
        }
    }

    protected void SetStatusIcon(ItemInfo itemInfo)
    {
        statusSprite.enabled = (itemInfo != null);

        if (itemInfo == null)
        {
            return;
        }

        // Cleared first because Dictionary.Add throws on a duplicate key.
        this.currentItemStatus.Clear();
        this.currentItemStatus.Add(ItemIconComponent.ItemStatusType.MainEquiped, itemInfo.IsMainEquiped());
        this.currentItemStatus.Add(ItemIconComponent.ItemStatusType.SubEquiped, itemInfo.IsSubEquiped());
        this.currentItemStatus.Add(ItemIconComponent.ItemStatusType.Appearance, itemInfo.IsAppearanceEquiped());
        this.currentItemStatus.Add(ItemIconComponent.ItemStatusType.Locked, itemInfo.IsLocked());

        // Priority when several apply: main equip, sub equip, appearance, then locked; with none,
        // the sprite name is empty.
        if (this.currentItemStatus[ItemIconComponent.ItemStatusType.MainEquiped])
        {
            statusSprite.spriteName = StatusIconNames[ItemStatusType.MainEquiped];
        }
        else if (this.currentItemStatus[ItemIconComponent.ItemStatusType.SubEquiped])
        {
            statusSprite.spriteName = StatusIconNames[ItemStatusType.SubEquiped];
        }
        else if (this.currentItemStatus[ItemIconComponent.ItemStatusType.Appearance])
        {
            statusSprite.spriteName = StatusIconNames[ItemStatusType.Appearance];
        }
        else if (this.currentItemStatus[ItemIconComponent.ItemStatusType.Locked])
        {
            statusSprite.spriteName = StatusIconNames[ItemStatusType.Locked];
        }
        else
        {
            statusSprite.spriteName = String.Empty;
        }
    }

    private void SetSkillIcon(ushort skillId)
    {
        // Sprite name combines sub attribute and mark category as bytes, e.g. 2 and 5 give
        // ico_skills_small_2_5.
        LANRIVEX.Tables.Skill skillMaster = new LANRIVEX.Tables.Skill(skillId);

        // Fetched again if it has not been cached yet.
        if (this.skillIcon == null)
        {
            this.skillIcon = gameObject.FindChild("Spr_skill").GetComponent<UISprite>();
        }

        this.skillIcon.enabled = true;
        this.skillIcon.spriteName = String.Format(SmallSkillIconNameFormat,
                                       (byte)skillMaster.sub_attribute,
                                       (byte)skillMaster.mark_category);
    }

    private void SetRarityStar(byte rarity)
    {
        // Rarity 0 hides the stars; otherwise rarity 4, for example, selects ico_starRankYerrow_4.
        if (rarity == 0)
        {
            raritySprite.enabled = false;
            return;
        }

        raritySprite.enabled = true;
        raritySprite.spriteName = String.Format(RarityStarNameFormat, rarity);
    }

    /// <summary>
    /// Called when [item button] tap.
    /// Execute OnTapItemButton Action.
    /// </summary>
    public virtual void OnItemButton()
    {
        if (null != OnTapItemButton)
        {
            OnTapItemButton(this.currentItemInfo);
        }
    }

    public virtual void OnLongTapItemButton()
    {
        // Empty slots ignore the long tap; otherwise the common UI opens the item detail.
        if (this.currentItemInfo != null)
        {
            G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CommonUI, 10010, this.currentItemInfo);
        }
    }

    public enum ItemStatusType
    {
        MainEquiped,
        SubEquiped,
        Appearance,
        Locked,
    }
}
