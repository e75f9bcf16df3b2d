/*
 * Runs the guild application panel. Setup caches the tabs, a close button, open and close tweens,
 * a collision object and two content groups, each group wrapping its own scroll list. SetMode
 * shows the guild search group for a player outside a guild, or the member request group for a
 * master or member, and relabels the first tab. Callers then push data through UpdateGuildList or
 * UpdateUserList, which forward to the matching group, and PlayTween animates the panel in or out.
 */
using LANRIVEX;
using LANRIVEX.Api;
using System.Collections.Generic;
using System;
using UniLinq;
using UniRx;
using UnityEngine;

public class PnlGuildApplicationComponent : GameObjectListComponentBase
{
    public Action<eTab> PushTab;
    UITabControl tabControl;
    UISprite button0Sprite;

    public Action PushClose;
    UIButton closeButton;
    BoxCollider collision;

    GameObject notjoinRoot;
    GrpNotJoin notjoin;

    GameObject joinRoot;
    GrpJoin join;

    public Action UpdateList;

    public enum eTab : byte
    {
        REQUEST,
        INVITATION,
    }
    public enum eAnimationType : byte
    {
        OPEN,
        CLOSE,
    }
    /// <summary>
    /// Filled from tween0 and tween1; Dictionary.Add throws if a second object with the same name
    /// turns up.
    /// </summary>
    Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    readonly int TAB_NUM = 2;
    /// <summary>
    /// Maps a tab's index to its eTab value; SetupTab creates TAB_NUM tabs from button0 and
    /// button1.
    /// </summary>
    Dictionary<int, eTab> TabItems = new Dictionary<int, eTab>() { { 0, eTab.REQUEST }, { 1, eTab.INVITATION } };

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "list0":
                SetupTab(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list1":
                notjoinRoot = obj.obj;
                notjoin = new GrpNotJoin(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list2":
                joinRoot = obj.obj;
                join = new GrpJoin(obj.obj.GetComponent<Art_GameObjectList>());
                break;

            case "text0":
                obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(328693);
                break;

            case "button0":
                closeButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(closeButton.onClick, OnPushClose);
                break;

            case "tween0":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "collision":
                collision = obj.obj.GetComponent<BoxCollider>();
                break;
        }
    }

    public eTab ActiveTab { get; private set; }

    private void SetupTab(Art_GameObjectList objlist)
    {
        tabControl = new UITabControl();
        for (int i = 0; i < TAB_NUM; ++i)
        {
            tabControl.AddTab(objlist.FindByName("button" + i), (int index) =>
            {
                OnPushTab(TabItems[index]);
            });

            if (i == 0)
                button0Sprite = objlist.FindByName("icon0").GetComponent<UISprite>();
        }
    }



    /// <summary>
    /// ActiveTab changes only while PushTab is assigned, so tab presses made before a listener is
    /// set leave it at its default, REQUEST.
    /// </summary>
    private void OnPushTab(eTab tab)
    {
        if (PushTab != null)
        {
            ActiveTab = tab;
            PushTab(tab);
        }
    }
    private void OnPushClose()
    {
        if (PushClose != null)
            PushClose();
    }

    /// <summary>
    /// Modes other than these three change nothing. Only MEMBER calls SetDisable on tab 1, and no
    /// mode here enables it again.
    /// </summary>
    public void SetMode(eGuildMode mode, GuildUIController controller)
    {
        switch (mode)
        {
            case eGuildMode.NOTJOIN:
                notjoinRoot.SetActive(true);
                joinRoot.SetActive(false);
                notjoin.Set(controller);
                button0Sprite.spriteName = "txt_tab_applying";
                break;
            case eGuildMode.MASTER:
                notjoinRoot.SetActive(false);
                joinRoot.SetActive(true);
                join.Set(controller);
                button0Sprite.spriteName = "txt_tab_joinApplication";
                break;

            case eGuildMode.MEMBER:
                notjoinRoot.SetActive(false);
                joinRoot.SetActive(true);
                join.Set(controller);
                button0Sprite.spriteName = "txt_tab_guildSolicitation";
                //member側の2つめのタブはずっと非表示
                tabControl.SetDisable(1);
                break;

        }
    }

    /// <summary>
    /// A type with no registered tween returns at once, and the callback never runs. OPEN turns the
    /// collision object on before the tween starts; CLOSE turns it off only once the tween
    /// finishes, and then the optional callback runs.
    /// </summary>
    public void PlayTween(eAnimationType type, Action action = null)
    {
        if (!Tweens.ContainsKey(type))
            return;

        if (type == eAnimationType.OPEN)
        {
            collision.gameObject.SetActive(true);

        }

        Tweens[type].Play(() =>
        {
            if (type == eAnimationType.CLOSE)
                collision.gameObject.SetActive(false);

            if (action != null)
                action();
        });
    }
    /// <summary>
    /// Feeds the guild search group, which is the one shown in NOTJOIN mode.
    /// </summary>
    public void UpdateGuildList(List<GuildSummary> guildSummaries, Action OnComplete)
    {
        notjoin.UpdateGuildList(guildSummaries, OnComplete);
    }
    public void UpdateUserList(GuildFriendBigBannerScrollComponent.eMode mode, List<LANRIVEX.Api.Friend> friends, Action OnComplete)
    {
        join.UpdateUserList(mode, friends, OnComplete);
    }



    /// <summary>
    /// Wraps the guild search list; the scroll component is added to the list's own game object and
    /// set up from its grid and scrollview children.
    /// </summary>
    class GrpNotJoin
    {
        GuildBannerScrollComponent scroll;

        public GrpNotJoin(Art_GameObjectList objlist)
        {
            scroll = objlist.gameObject.AddComponent<GuildBannerScrollComponent>();
            scroll.Initialize(objlist.FindByName("grid").GetComponent<UIGrid>(), objlist.FindByName("scrollview").GetComponent<UIScrollView>());
        }
        public void Set(GuildUIController controller)
        {
            scroll.SetController(controller);
        }
        public void UpdateGuildList(List<LANRIVEX.Api.GuildSummary> guildSummaries, Action OnComplete)
        {
            scroll.OnComplete = OnComplete;
            scroll.UpdateObjectList(guildSummaries);
        }
    }
    /// <summary>
    /// Wraps the member-side list of Friend banners, together with a count label and a maximum
    /// label.
    /// </summary>
    class GrpJoin
    {
        GuildFriendBigBannerScrollComponent scroll;
        UILabel nowMemberNum;   //申請者数
        UILabel maxMemberNum;   //申請者人数最高値

        public GrpJoin(Art_GameObjectList objlist)
        {
            scroll = objlist.gameObject.AddComponent<GuildFriendBigBannerScrollComponent>();
            scroll.Initialize(objlist.FindByName("grid").GetComponent<UIGrid>(), objlist.FindByName("scrollview").GetComponent<UIScrollView>());

            nowMemberNum = objlist.FindByName("text0").GetComponent<UILabel>();
            maxMemberNum = objlist.FindByName("text1").GetComponent<UILabel>();
        }
        public void Set(GuildUIController controller)
        {
            // Set starts the list in REQUESTED mode; UpdateUserList replaces the mode before each
            // rebuild.
            scroll.SetController(controller, GuildFriendBigBannerScrollComponent.eMode.REQUESTED);
        }
        public void UpdateUserList(GuildFriendBigBannerScrollComponent.eMode mode, List<LANRIVEX.Api.Friend> friends, Action OnComplete)
        {
            // The mode must change before UpdateObjectList, because the scroll list reads it as it
            // clones each banner.
            scroll.ChangeMode(mode);

            nowMemberNum.text = friends.Count.ToString();
            // The maximum shown is the membership request limit whatever the mode; with 4 friends
            // the labels read 4 and that limit.
            maxMemberNum.text = Constants.GUILD_MEMBERSHIP_REQUEST_MAXIMUM.ToString();

            scroll.OnComplete = OnComplete;
            scroll.UpdateObjectList(friends);
        }
    }
}
