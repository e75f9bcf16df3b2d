/*
 * Fills one guild-list banner for a friend or member. The base class hands each named child object
 * to SetupByGameObjectData, which caches the labels, sprites, button and collider and builds the
 * face icon under node0. Awake then hooks the banner button so that a click sends the stored
 * friend to the company task to open a profile. SetData must come next: it writes level, name,
 * power, login or online state, the arena-rank sprite and the friend, guild and master icons.
 * SetActiveDetail turns clicking on or off.
 */
using UnityEngine;
using System;
using UniRx;
using LANRIVEX;
using LANRIVEX.Api;


public class GrpGuildFriendBannerComponent : GameObjectListComponentBase, IFriendComponent
{
    UILabel levelLabel;
    UILabel nameLabel;
    UILabel totalpowerLabel;
    UIButton bannerButton;
    BoxCollider bannerCollider;
    UISprite friendIcon;
    UISprite arenaIcon;
    GameObject onlineNode;
    GameObject lastLoginNode;
    UILabel latestLoggedInAtLabel;
    UILabel nowChannelLabel;
    /// <summary>
    /// Set by SetData and read at click time by the Awake subscription, so the message carries
    /// whatever friend was last passed in.
    /// </summary>
    public Friend currentFriend = null;
    UISprite guildIcon;
    UISprite masterIcon;
    public static GameObject Prefab
    {
        get
        {
            return Resources.Load("UI/Common/Component/pre_Grp_guild_friend_banner") as GameObject;
        }
    }
    public Friend CurrentFriend { get { return currentFriend; } }
    public UIButton FriendProfileButton { get { return bannerButton; } }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "node0":
                // The face icon is a separate prefab instance, parented and reset under node0;
                // SetData relies on faceComponent existing.
                var faceObj = Instantiate(FaceIconComponent.GetPrefab()) as GameObject;
                faceObj.transform.SetParentAndReset(obj.obj.transform);
                faceComponent = faceObj.AddComponent<FaceIconComponent>();
                break;
            case "text0":
                levelLabel = obj.GetComponent<UILabel>();
                break;
            case "text1":
                nameLabel = obj.GetComponent<UILabel>();
                break;
            case "text2":
                totalpowerLabel = obj.GetComponent<UILabel>();
                break;
            case "icon0":
                friendIcon = obj.GetComponent<UISprite>();
                break;
            case "icon1":
                arenaIcon = obj.GetComponent<UISprite>();
                break;
            case "button0":
                bannerButton = obj.GetComponent<UIButton>();
                bannerCollider = obj.GetComponent<BoxCollider>();
                break;
            case "list0":
                // list0 and list1 are nested lists, and each one's text0 label is looked up inside
                // that list, not among this banner's own text0.
                lastLoginNode = obj.obj;
                var llnode = lastLoginNode.GetComponent<Art_GameObjectList>();

                latestLoggedInAtLabel = llnode.FindByName("text0").GetComponent<UILabel>();
                break;
            case "list1":
                onlineNode = obj.obj;
                var onode = onlineNode.GetComponent<Art_GameObjectList>();

                nowChannelLabel = onode.FindByName("text0").GetComponent<UILabel>();
                break;
            case "icon2":
                guildIcon = obj.obj.GetComponent<UISprite>();
                break;
            case "icon3":
                masterIcon = obj.obj.GetComponent<UISprite>();
                break;
        }
    }

    FaceIconComponent faceComponent;

    protected override void Awake()
    {
        base.Awake();

        // bannerButton is read right after base.Awake, so it must already be cached from button0;
        // AddTo ties the subscription to this component's lifetime.
        bannerButton.ClickAsObservable()
                    .Subscribe(_ => {
                        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.CompanyTask, CompanyTask.MessageId_OpenFriendProfileUI, currentFriend);
                    })
                    .AddTo(this);
    }
    public void SetData(Friend friend,bool isFriend, bool isMember, bool isMaster)
    {
        currentFriend = friend;
        // currentFriend is assigned first because UpdateLoggedInUI reads its chat channel;
        // LatestLoggedInAt is a Unix time that is converted before the elapsed-time check.
        levelLabel.text = currentFriend.Level.ToString();
        nameLabel.text = currentFriend.Name;
        totalpowerLabel.text = currentFriend.TotalPower.ToString();

        //闘技場ランク x ログイン時間
        UpdateLoggedInUI(DateTimeExtensions.UnixTimeToDateTime(friend.LatestLoggedInAt));
        UpdateRankedUI(currentFriend.ArenaRank);

        //仮で友達しか見れないようにしているので、してなかったら非表示にする
        friendIcon.gameObject.SetActive(isFriend);

        // Update icon
        faceComponent.UpdateIcon(
            (uint)friend.Leader.HairCode,
            (uint)friend.Leader.FaceCode);

        //ギルド加入状態
        SetActiveGuild(isMember);
        //マスター状態
        SetActiveMaster(isMaster);
    }

    /// <summary>
    /// Shows either the online node with the chat channel or the last-login node, never both.
    /// Online means logged in less than 10 minutes ago with a chat channel set. Otherwise the label
    /// is a floored count plus a strings-table suffix: 45.7 minutes gives 45 with entry 66573, 90
    /// minutes gives 1 with 66574, 2.5 days gives 2 with 66575, and 3 days or more shows only entry
    /// 66576.
    /// </summary>
    private void UpdateLoggedInUI(DateTime loggedInTime)
    {
        var ts = DateTime.Now - loggedInTime;

        var online = ts.TotalMinutes < 10 && currentFriend.ChatChannelNullable.HasValue;
        onlineNode.SetActive(online);
        lastLoginNode.SetActive(!online);

        if (online)
        {
            nowChannelLabel.text = currentFriend.ChatChannel.ToString();
            return;
        }

        if (ts.TotalHours < 1)
            latestLoggedInAtLabel.text = Math.Floor(ts.TotalMinutes) + G.stringsParamHolder.Param<string>(66573, 1);
        else if (ts.TotalDays < 1)
            latestLoggedInAtLabel.text = Math.Floor(ts.TotalHours) + G.stringsParamHolder.Param<string>(66574, 1);
        else if (ts.TotalDays < 3)
            latestLoggedInAtLabel.text = Math.Floor(ts.TotalDays) + G.stringsParamHolder.Param<string>(66575, 1);
        else
            latestLoggedInAtLabel.text = G.stringsParamHolder.Param<string>(66576, 1);
    }

    /// <summary>
    /// Pads to at least two digits: rank 7 gives ico_arena_rank_07, rank 12 gives
    /// ico_arena_rank_12, and a three-digit rank keeps all three digits.
    /// </summary>
    private void UpdateRankedUI(int id)
    {
        var arenaFormat = "ico_arena_rank_{0}";
        arenaIcon.spriteName = string.Format(arenaFormat, id.ToString("D2"));
    }
    private void SetActiveGuild(bool flag)
    {
        guildIcon.gameObject.SetActive(flag);
    }
    private void SetActiveMaster(bool flag)
    {
        masterIcon.gameObject.SetActive(flag);
    }

    /// <summary>
    /// Turning off both the button and its collider stops clicks from reaching the profile
    /// subscription; the member list passes false for the player's own banner.
    /// </summary>
    public void SetActiveDetail(bool flag)
    {
        bannerButton.enabled = flag;
        bannerCollider.enabled = flag;
    }
}
