/*
 * Shows the arena-result step offering friend requests to the two lane leaders. Named children
 * supply a close button and the open and close tweens, and InitializeAfterSetupGameObjectList
 * builds one PlayerInformation panel per lane. SetPlayer runs per player: it clones the leader's
 * model into that lane's panel, fills labels and request buttons, and records non-NPC friend
 * codes. UpdateGuildInfo sends those codes in one request, and the response fills each matching
 * lane's guild label. The close button destroys the clones and sets IsDone.
 */
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;
using UniLinq;
using UnityEngine;

public class ArenaBattleResultFriendRequestComponent : ArenaBattleResultProgressComponent
{
  private enum eANIMATION
  {
    OPEN, 
    CLOSE
  }

  /// <summary>
  /// Holds one lane's widgets, found by child name in the constructor, which also wires the request
  /// button to onFriendRequest. userinfo stays null unless Setup leaves the live request button
  /// showing, and onFriendRequest checks for that.
  /// </summary>
  private class PlayerInformation
  {
    private GameObject modelRoot;

    private UILabel nameLabel;

    private UILabel levelLabel;

    private UILabel guildLabel;

    private UILabel totalBattlePowerLabel;

    private GameObject friendIcon;

    private GameObject guildMemberIcon;

    private GameObject requestedDummyButton;

    private UIButton requestButton;

    private UIButton detailButton;

    private LANRIVEX.Controller.UserInfo userinfo;

    public PlayerInformation(GameObject modelRoot, Art_GameObjectList info)
    {
      this.modelRoot = modelRoot;
      this.nameLabel = info.FindByName("text0").GetComponent<UILabel>();
      this.levelLabel = info.FindByName("text1").GetComponent<UILabel>();
      this.guildLabel = info.FindByName("text2").GetComponent<UILabel>();
      this.totalBattlePowerLabel = info.FindByName("text3").GetComponent<UILabel>();
      this.friendIcon = info.FindByName("icon0");
      this.guildMemberIcon = info.FindByName("icon1");
      this.requestedDummyButton = info.FindByName("node0");
      this.requestButton = info.FindByName("button0").GetComponent<UIButton>();
      EventDelegate.Add(this.requestButton.onClick, new EventDelegate.Callback(this.onFriendRequest));
      this.detailButton = info.FindByName("button1").GetComponent<UIButton>();
    }

    public void Setup(GameObject leaderModel, PlayerModel leader, LANRIVEX.Controller.UserInfo info)
    {
      // The clone takes modelRoot's layer, is parented under it with its transform reset, and
      // plays the leader's fighting motion.
      ChangeLayer.Change(leaderModel, (ChangeLayer.eLAYER)this.modelRoot.layer, true);
      leaderModel.transform.SetParentAndReset(this.modelRoot.transform);
      Animation component = leaderModel.GetComponent<Animation>();
      PlayerModel.CloneAnimationPlay(leader, component, eUNITMOTION.FIGHTING);
      this.nameLabel.text = info.username;
      this.levelLabel.text = info.level.ToString();
      // The guild text and member icon start cleared. Only UpdateGuildInfo fills them, once the
      // guild search returns a name.
      this.guildLabel.text = string.Empty;
      this.guildMemberIcon.SetActive(false);
      this.totalBattlePowerLabel.text = info.totalPower.ToString();
      this.friendIcon.SetActive(false);
      // There are three outcomes. An NPC gets neither the request nor the dummy button. A player
      // already being applied to shows the dummy. Anyone else shows the live request button and is
      // kept in userinfo for onFriendRequest. The friend icon reflects IsFriend only for non-NPCs.
      if (info.isNpc)
      {
        this.friendIcon.SetActive(false);
        this.requestedDummyButton.SetActive(false);
        this.requestButton.gameObject.SetActive(false);
      }
      else
      {
        this.friendIcon.SetActive(G.FriendModel.IsFriend(info.friendcode));
        if (G.FriendModel.IsApplying(info.friendcode))
        {
          this.requestedDummyButton.SetActive(true);
          this.requestButton.gameObject.SetActive(false);
        }
        else
        {
          this.requestedDummyButton.SetActive(false);
          this.requestButton.gameObject.SetActive(true);
          this.userinfo = info;
        }
      }
      this.detailButton.gameObject.SetActive(false);
    }

    private void onFriendRequest()
    {
      if (this.userinfo == null)
      {
        return;
      }
      // The success callback swaps to the dummy button and opens a modal showing the username
      // followed by a localized string. The modal's close button dismisses it.
      G.FriendModel.SendFriendRequest(this.userinfo, delegate
      {
        this.requestedDummyButton.SetActive(true);
        this.requestButton.gameObject.SetActive(false);
        CommonModalWindowData windowData = new CommonModalWindowData();
        CommonModalWindowData.ButtonSetting button = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.close, delegate
        {
          CommonUITask.CloseModalDialog();
        });
        windowData.text = this.userinfo.username + LANRIVEX.Tables.String.ConvertString(393925u);
        windowData.SetButton(button);
        CommonUITask.OpenModalDialog(windowData);
      });
      // The button is disabled as soon as the request is sent, not inside the callback.
      this.requestButton.enabled = false;
      this.requestButton.SetState(UIButtonColor.State.Disabled, true);
    }

    public void UpdateGuildInfo(AffiliationGuild guild)
    {
      // A guild with a null name leaves the label empty and the member icon hidden, as Setup left
      // them.
      if (guild.NameNullable != null)
      {
        this.guildLabel.text = guild.NameNullable;
        this.guildMemberIcon.SetActive(true);
      }
    }
  }

  /// <summary>
  /// Handle returned by LoadingUITask.Show and passed back to Hide by both API callbacks.
  /// </summary>
  private byte loadingUI;

  private Dictionary<eUILANE, ArenaBattleResultFriendRequestComponent.PlayerInformation> laneLeaderRoot = new Dictionary<eUILANE, ArenaBattleResultFriendRequestComponent.PlayerInformation>();

  private Dictionary<ArenaBattleResultFriendRequestComponent.eANIMATION, Art_UIPlayTweens> anim = new Dictionary<ArenaBattleResultFriendRequestComponent.eANIMATION, Art_UIPlayTweens>();

  /// <summary>
  /// Only non-NPC players are stored here, keyed by lane. These codes are sent in the guild search
  /// and matched back to lanes in OnUpdateGuildInfo.
  /// </summary>
  private Dictionary<eUILANE, string> friendCodes = new Dictionary<eUILANE, string>();

  private List<GameObject> characters = new List<GameObject>();

  protected override void SetupByGameObjectData(GameObjectData obj)
  {
    switch (obj.name)
    {
      case "button0":
      {
        UIButton component = obj.obj.GetComponent<UIButton>();
        EventDelegate.Add(component.onClick, new EventDelegate.Callback(this.onClose));
        break;
      }
      case "tween0":
        this.anim.Add(ArenaBattleResultFriendRequestComponent.eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
        break;
      case "tween1":
        this.anim.Add(ArenaBattleResultFriendRequestComponent.eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
        break;
    }
  }

  protected override void InitializeAfterSetupGameObjectList()
  {
    Art_GameObjectList currentGameObjectList = this.CurrentGameObjectList;
    // Only LEFT and RIGHT have slots; SetPlayer for any other lane throws on the dictionary
    // lookup.
    this.laneLeaderRoot.Add(eUILANE.LEFT, new ArenaBattleResultFriendRequestComponent.PlayerInformation(currentGameObjectList.FindByName("node0"), currentGameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>()));
    this.laneLeaderRoot.Add(eUILANE.RIGHT, new ArenaBattleResultFriendRequestComponent.PlayerInformation(currentGameObjectList.FindByName("node1"), currentGameObjectList.FindByName("list1").GetComponent<Art_GameObjectList>()));
  }

  public override void Open(UIArenaBattleResultData resultData)
  {
    this.anim[ArenaBattleResultFriendRequestComponent.eANIMATION.OPEN].Play();
  }

  /// <summary>
  /// Expects InitializeAfterSetupGameObjectList to have run. The leader is looked up twice: once to
  /// clone its UnitObject and once to pass the model to Setup for its animation. A null clone
  /// returns before the panel is touched. Calling this twice for the same non-NPC lane makes
  /// friendCodes.Add throw.
  /// </summary>
  public void SetPlayer(PlayerController player)
  {
    GameObject gameObject = UnityEngine.Object.Instantiate(player.GetCharacterForClass(player.userinfo.leader).UnitObject) as GameObject;
    if (gameObject == null)
    {
      return;
    }
    this.characters.Add(gameObject);
    this.laneLeaderRoot[player.userinfo.uilane].Setup(gameObject, player.GetCharacterForClass(player.userinfo.leader), player.userinfo);
    if (!player.userinfo.isNpc)
    {
      this.friendCodes.Add(player.userinfo.uilane, player.userinfo.friendcode);
    }
  }

  public void UpdateGuildInfo()
  {
    this.loadingUI = LoadingUITask.Show();
    GuildSearchByFriendCodesRequest guildSearchByFriendCodesRequest = new GuildSearchByFriendCodesRequest();
    // Copies the dictionary's values, so the request carries one code per non-NPC lane.
    guildSearchByFriendCodesRequest.FriendCodes = Enumerable.ToList<string>(this.friendCodes.Values);
    ApiGuildSearchByFriendCodes apiGuildSearchByFriendCodes = new ApiGuildSearchByFriendCodes(guildSearchByFriendCodesRequest);
    apiGuildSearchByFriendCodes.Initialize(ApiErrorConfig.eSCREENID.BOSS_RESULT, new ApiCompleteCallback(this.OnUpdateGuildInfo), new ApiErrorCallback(this.OnErrorGuildInfo));
    WebRequestManager.WebRequest(apiGuildSearchByFriendCodes);
  }

  private void OnUpdateGuildInfo(ApiBase apibase)
  {
    ApiGuildSearchByFriendCodes apiGuildSearchByFriendCodes = (ApiGuildSearchByFriendCodes)apibase;
    using (List<AffiliationGuild>.Enumerator enumerator = apiGuildSearchByFriendCodes.ApiResponse.Value.AffiliationGuilds.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        AffiliationGuild guild = enumerator.Current;
        // Finds the lane whose stored code equals the guild's friend code. With no match,
        // FirstOrDefault yields a default pair whose Key is 0, and that guild is skipped.
        eUILANE key = Enumerable.FirstOrDefault<KeyValuePair<eUILANE, string>>(this.friendCodes, (KeyValuePair<eUILANE, string> tmp) => tmp.Value == guild.FriendCode).Key;
        if (key == 0)
        {
          continue;
        }
        this.laneLeaderRoot[key].UpdateGuildInfo(guild);
      }
    }
    // The loading overlay is hidden only after every returned guild has been applied.
    LoadingUITask.Hide(this.loadingUI);
  }

  /// <summary>
  /// An error only hides the loading overlay, and the labels keep what Setup set.
  /// </summary>
  private void OnErrorGuildInfo(ApiBase apibase, ApiErrorConfig.eACTION reaction)
  {
    LoadingUITask.Hide(this.loadingUI);
  }

  protected override Art_UIPlayTweens CloseAnimation
  {
    get
    {
      return this.anim[ArenaBattleResultFriendRequestComponent.eANIMATION.CLOSE];
    }
  }

  /// <summary>
  /// Destroys each clone still alive and then sets IsDone. Clones Unity has already destroyed
  /// compare equal to null and are skipped.
  /// </summary>
  private void onClose()
  {
    using (List<GameObject>.Enumerator enumerator = this.characters.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        GameObject current = enumerator.Current;
        if (!(current == null))
        {
          Object.Destroy(current);
        }
      }
    }
    this.IsDone = true;
  }
}
