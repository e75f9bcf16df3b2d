/*
 * Banner that shows one item's name, icon, skill details and jewel sockets, or an empty state when
 * given null. SetupByGameObjectData binds the named art children and creates the icon, skill and
 * socket components, so it must run before SetData. Pressing the banner passes the current item to
 * the callback given in the last SetData. Pressing a socket opens the socket detail view for that
 * item.
 */
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;

/// <summary>
/// バナーレイアウトのアイテム情報
/// </summary>
public class ItemOutlineBannerComponent : GameObjectListComponentBase, IItemInfomation {

    /// <summary>
    /// Loaded from Resources on each access instead of being cached.
    /// </summary>
    public static GameObject Prefab {
        get {
            return Resources.Load("UI/Common/Component/pre_Btn_equipBanner") as GameObject;
        }
    }

    public static ItemOutlineBannerComponent InstantiateComponent(GameObject parent) {
        var obj = NGUITools.AddChild(parent, Prefab);
        return obj.AddComponent<ItemOutlineBannerComponent>();
    }

    [SerializeField] private UIButton bannerButton;
    [SerializeField] private UILabel itemNameLabel;
    public ItemIconComponent itemIcon;
    System.Action<ItemInfo> OnItemOutlineBanner = null; // バナーの押下時

    private Item _currentItemMaster = null;
    private SkillDetailComponent skillDetailComponent;
    private SmallJewelSocketViewComponent smallJewelSocket;

    public ItemInfo currentItemInfo { get; private set; }

    protected override void SetupByGameObjectData(GameObjectData obj) {
        base.SetupByGameObjectData(obj);
        switch (obj.name) {
            case "button0":
                bannerButton = obj.obj.GetComponent<UIButton>();
                // Clicks go to OnItemButton, which acts only while a callback is set.
                EventDelegate.Add(bannerButton.onClick, OnItemButton);
                SoundTriggerComponent.AddSoundComponent(bannerButton,SoundTriggerComponent.eSoundType.SE_PUSH);
                break;
            case "item_icon":
                var itemIconObj = NGUITools.AddChild(obj.obj, ItemIconComponent.ItemIconPrefab);
                // Adds the icon component only when the new prefab copy does not already have one.
                itemIcon = itemIconObj.GetComponent<ItemIconComponent>();
                if (itemIcon == null) {
                    itemIcon = itemIconObj.AddComponent<ItemIconComponent>();
                }
                break;
            case "item_name":
                itemNameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "skill_objectList2":
                this.skillDetailComponent = obj.obj.AddComponent<SkillDetailComponent>();
                break;
            case "node0":
                this.smallJewelSocket = SmallJewelSocketViewComponent.InstantiateComponent(obj.obj);
                break;
        }
    }

    /// <summary>
    /// 表示データのセットアップ
    /// </summary>
    /// <param name="itemInfo"></param>
    /// <param name="onItemOutlineBanner"></param>
    public void SetData(ItemInfo itemInfo, System.Action<ItemInfo> onItemOutlineBanner) {

        // A null item clears the banner and drops any earlier callback, so a press then does
        // nothing.
        if (itemInfo == null) {
            SetEmptyUI();
            return;
        }
        
        currentItemInfo = itemInfo;
        _currentItemMaster = currentItemInfo.Master;
        // The label shows the master's name_str_id field exactly as stored.
        itemNameLabel.text = _currentItemMaster.name_str_id;   // アイテム名
        itemIcon.Initialize(currentItemInfo); // アイコンの表示
        OnItemOutlineBanner = onItemOutlineBanner;
        
        // The skill shown is built from the master's skill1.
        SetSkillUI(new Skill(_currentItemMaster.skill1), currentItemInfo);
        
        this.smallJewelSocket.gameObject.SetActive(true);
        // Socket presses are routed to OnJewelButton.
        this.smallJewelSocket.UpdateSocketView(itemInfo, OnJewelButton);
    }

    private void SetEmptyUI() {
        currentItemInfo = null;
        // The empty banner shows a fixed string-table entry and hides the sockets.
        this.itemNameLabel.text = G.stringsParamHolder.Param<string>(105543,1);
        this.smallJewelSocket.gameObject.SetActive(false);
        this.itemIcon.Initialize(null);
        this.OnItemOutlineBanner = null;
        this.skillDetailComponent.EmptyUI();
    }

    // 表示スキルの設定
    private void SetSkillUI(Skill skill, ItemInfo itemInfo) {
        this.skillDetailComponent.SetSkillUI(skill,itemInfo);
    }

    void OnItemButton() {
        if (OnItemOutlineBanner != null) {
            OnItemOutlineBanner(currentItemInfo); // 登録している処理を実行
        }
    }

    public void OnJewelButton(ItemInfo item) {
        // Null items and items with ID 0 are ignored, so no detail view opens for them.
        if(item != null && item.Id != 0) {
            CommonUITask.OpenItemSocketDetail(item);
        }
    }
}
