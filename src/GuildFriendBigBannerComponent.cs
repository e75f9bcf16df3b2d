/*
 * Holds a guild member banner with up to three action buttons, plus the scroll list that creates
 * it. The banner caches its child objects by name and wires button0, button1 and button2 to the
 * PushCenter, PushLeft and PushRight actions; SetMode picks the one-button or two-button layout.
 * The scroll list remembers a mode. For each cloned Friend it sets that mode, assigns the matching
 * GuildUIController calls as the actions, then fills in the friend data.
 */
using UniRx;
using UnityEngine;
using System;
using LANRIVEX;
using LANRIVEX.Api;

public class GuildFriendBigBannerComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Added onto list0 during setup and filled by SetFriendData.
    /// </summary>
    FriendBannerComponent friendComponent;

    public Action PushCenter;
    UIButton centerButton;
    UISprite centerButtonSprite;

    public Action PushLeft;
    UIButton leftButton;
    UISprite leftButtonSprite;

    public Action PushRight;
    UIButton rightButton;
    UISprite rightButtonSprite;

    GameObject singleNode;
    GameObject doubleNode;

    public static GameObject Prefab
    {
        get
        {
            return Resources.Load("UI/Common/Component/pre_Grp_guild_friend_banner_b") as GameObject;
        }
    }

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
                friendComponent = obj.obj.AddComponent<FriendBannerComponent>();
                break;
            case "button0":
                centerButton = obj.obj.GetComponent<UIButton>();
                // The handler is registered at setup, while PushCenter is assigned later by the
                // scroll list; OnPushCenter reads the action at click time, so the late assignment
                // still takes effect.
                EventDelegate.Add(centerButton.onClick, OnPushCenter);
                break;
            case "button1":
                leftButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(leftButton.onClick, OnPushLeft);
                break;
            case "button2":
                rightButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(rightButton.onClick, OnPushRight);
                break;
            case "icon0":
                centerButtonSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "icon1":
                leftButtonSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "icon2":
                rightButtonSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "node0":
                singleNode = obj.obj;
                break;
            case "node1":
                doubleNode = obj.obj;
                break;
        }
    }

    /// <summary>
    /// Each push handler does nothing while its action is unset, which is the case for buttons the
    /// scroll list's current mode leaves unwired.
    /// </summary>
    private void OnPushCenter()
    {
        if (PushCenter != null)
        {
            PushCenter();
        }
    }
    private void OnPushLeft()
    {
        if (PushLeft != null)
        {
            PushLeft();
        }
    }
    private void OnPushRight()
    {
        if (PushRight != null)
        {
            PushRight();
        }
    }

    public void SetFriendData(Friend friend)
    {
        friendComponent.SetData(friend, G.FriendModel.IsFriend(friend));
    }

    /// <summary>
    /// EXPULSION, MASTERCHANGE and INVITED show the single-button node and relabel its center
    /// sprite; REQUESTED shows the two-button node and leaves the sprites as the prefab has them.
    /// </summary>
    public void SetMode(GuildFriendBigBannerScrollComponent.eMode mode)
    {
        switch (mode)
        {
            case GuildFriendBigBannerScrollComponent.eMode.EXPULSION:
                singleNode.SetActive(true);
                doubleNode.SetActive(false);
                centerButtonSprite.spriteName = "txt_normal_expulsion";
                break;
            case GuildFriendBigBannerScrollComponent.eMode.MASTERCHANGE:
                singleNode.SetActive(true);
                doubleNode.SetActive(false);
                centerButtonSprite.spriteName = "txt_normal_appointment";
                break;
            case GuildFriendBigBannerScrollComponent.eMode.REQUESTED:
                singleNode.SetActive(false);
                doubleNode.SetActive(true);
                break;
            case GuildFriendBigBannerScrollComponent.eMode.INVITED:
                singleNode.SetActive(true);
                doubleNode.SetActive(false);
                centerButtonSprite.spriteName = "txt_normal_withdraw";
                break;
        }
    }
}

public class GuildFriendBigBannerScrollComponent : StandardSinglePrefabScrollListView<Friend>
{
    /// <summary>
    /// Chooses the layout and the controller calls that newly cloned banners get.
    /// </summary>
    public enum eMode : byte
    {
        EXPULSION,
        MASTERCHANGE,
        REQUESTED,   //申請者
        INVITED,     //招待
    }

    GameObject guildFriendBigBannerPrefab;
    GuildUIController guildController;
    /// <summary>
    /// Read only when a banner is cloned, so ChangeMode affects banners created afterwards, not
    /// those already in the list.
    /// </summary>
    eMode nowMode;

    public void Initialize(UIGrid grid, UIScrollView scrollview)
    {
        guildFriendBigBannerPrefab = GuildFriendBigBannerComponent.Prefab;
        base.Initialize(grid, scrollview, guildFriendBigBannerPrefab);
    }

    public void SetController(GuildUIController controller, eMode mode)
    {
        guildController = controller;
        nowMode = mode;
    }
    public void ChangeMode(eMode mode)
    {
        nowMode = mode;
    }

    public override void OnClonedPrefab(Friend friend, GameObject clone)
    {
        base.OnClonedPrefab(friend, clone);

        GuildFriendBigBannerComponent banner = clone.AddComponent<GuildFriendBigBannerComponent>();
        banner.SetMode(nowMode);
        // The lambdas capture this item's friend, so each button acts on its own row's friend code
        // and name. Accept and invite cancel show the loading indicator before the controller
        // call; reject, expulsion and master change call the controller directly.
        switch (nowMode)
        {
            case eMode.EXPULSION:
                banner.PushCenter = () => {
                    guildController.Expulsion(friend.FriendCode, friend.Name);
                };
                break;
            case eMode.MASTERCHANGE:
                banner.PushCenter = () => {
                    guildController.MasterChange(friend.FriendCode, friend.Name);
                };
                break;
            case eMode.REQUESTED:
                banner.PushLeft = () => {
                    guildController.ApplyRequestReject(friend.FriendCode, friend.Name);
                };
                banner.PushRight = () => {
                    GuildUIController.ShowLoading();
                    guildController.ApplyRequestAccept(friend.FriendCode, friend.Name);
                };
                break;
            case eMode.INVITED:
                banner.PushCenter = () => {
                    GuildUIController.ShowLoading();
                    guildController.InvitedCancel(friend.FriendCode, friend.Name);
                };
                break;
        }
        banner.SetFriendData(friend);
    }
}
