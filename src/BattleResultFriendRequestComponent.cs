/*
 * Shows the two lane leaders after a battle, lets the player send a friend request to any non-NPC
 * leader, and fills in each leader's guild. SetPlayer is called once per player after the object
 * list is set up; it places a clone of the leader model in that lane's slot and records the friend
 * code of non-NPCs. UpdateGuildInfo then sends those codes in one request, and the reply is routed
 * back to lanes by matching friend code. The back button destroys every clone SetPlayer created
 * and marks the step done.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using System.Linq;

public class BattleResultFriendRequestComponent : BattleResultProgressComponent
{
#region override

  /// <summary>
  /// Picks up the back button, which ends the step through onClose, and the open and close tweens
  /// keyed by eANIMATION.
  /// </summary>
  protected override void SetupByGameObjectData(GameObjectData obj)
  {
    switch (obj.name)
    {
      case "button0"://戻る
        var btn0 = obj.obj.GetComponent<UIButton>();
        EventDelegate.Add(btn0.onClick, onClose);
        break;
      case "tween0"://アニメ（デバッグ）
        anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
        break;
      case "tween1"://アニメ（デバッグ）
        anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
        break;
    }
  }

  protected override void InitializeAfterSetupGameObjectList()
  {
    var list = CurrentGameObjectList;
    // Only LEFT and RIGHT get a slot, so SetPlayer throws KeyNotFoundException for any other
    // uilane.
    laneLeaderRoot.Add(eUILANE.LEFT, new PlayerInformation(list.FindByName("node0"), list.FindByName("list0").GetComponent<Art_GameObjectList>()));
    laneLeaderRoot.Add(eUILANE.RIGHT, new PlayerInformation(list.FindByName("node1"), list.FindByName("list1").GetComponent<Art_GameObjectList>()));
  }

  public override void Open(UIBattleResultData resultData)
  {
    // The open tween plays without a completion callback and OnTapValid is not called here, so
    // IsDone is set only by the back button through onClose.
    anim[eANIMATION.OPEN].Play();
  }

  private enum eANIMATION
  {
    OPEN,
    CLOSE
  }

#endregion

#region Player

  public void SetPlayer(PlayerController player)
  {
    // A failed cast to GameObject returns before anything is recorded, so that player gets no lane
    // setup and no friend code.
    var model = Object.Instantiate(player.GetCharacterForClass(player.userinfo.leader).UnitObject) as GameObject;
    if(model == null)
    {
      return;
    }

    // Tracked so onClose can destroy the clone.
    characters.Add(model);
    laneLeaderRoot[player.userinfo.uilane].Setup(model, player.GetCharacterForClass(player.userinfo.leader), player.userinfo);

    // NPCs are left out of friendCodes, so they never take part in the guild search;
    // Dictionary.Add throws if the same uilane is set twice.
    if(!player.userinfo.isNpc)
    {
      friendCodes.Add(player.userinfo.uilane, player.userinfo.friendcode);
    }
  }

  public void UpdateGuildInfo()
  {
    // The handle is kept in uiLoading so that the success and the error callback both hide the
    // same loading indicator.
    uiLoading = LoadingUITask.Show();

    var request = new GuildSearchByFriendCodesRequest();
    // Every recorded friend code goes in one request; with only NPC leaders the list is empty.
    request.FriendCodes = friendCodes.Values.ToList();

    var api = new ApiGuildSearchByFriendCodes(request);
    api.Initialize(ApiErrorConfig.eSCREENID.BOSS_RESULT, OnUpdateGuildInfo, OnErrorGuildInfo);
    WebRequestManager.WebRequest(api);
  }

  private void OnUpdateGuildInfo(ApiBase apibase)
  {
    var reqapi = apibase as ApiGuildSearchByFriendCodes;

    foreach(var guild in reqapi.ApiResponse.Value.AffiliationGuilds)
    {
      // Reverse lookup from friend code to lane. When nothing matches, FirstOrDefault yields a
      // default pair and so default(eUILANE), and only NONE is skipped below. If both lanes hold
      // the same code, the first match wins.
      var uilane = friendCodes.FirstOrDefault(tmp => tmp.Value == guild.FriendCode).Key;
      if(uilane == eUILANE.NONE)
      {
        continue;
      }
      laneLeaderRoot[uilane].UpdateGuildInfo(guild);
    }

    LoadingUITask.Hide(uiLoading);
  }

  private void OnErrorGuildInfo(ApiBase apibase, ApiErrorConfig.eACTION reaction)
  {
    // On error the guild labels stay as Setup left them: empty, with the member icon hidden.
    LoadingUITask.Hide(uiLoading);
  }

  /// <summary>
  /// Holds the widgets of one lane; the constructor binds them once by fixed child names, and Setup
  /// refills them for a given leader.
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
      nameLabel = info.FindByName("text0").GetComponent<UILabel>();
      levelLabel = info.FindByName("text1").GetComponent<UILabel>();
      guildLabel = info.FindByName("text2").GetComponent<UILabel>();
      totalBattlePowerLabel = info.FindByName("text3").GetComponent<UILabel>();
      friendIcon = info.FindByName("icon0");
      guildMemberIcon = info.FindByName("icon1");
      requestedDummyButton = info.FindByName("node0");
      requestButton = info.FindByName("button0").GetComponent<UIButton>();
      // Wired once here, so later Setup calls do not stack click handlers.
      EventDelegate.Add(requestButton.onClick, onFriendRequest);
      detailButton = info.FindByName("button1").GetComponent<UIButton>();
    }

    public void Setup(GameObject leaderModel, PlayerModel leader, LANRIVEX.Controller.UserInfo info)
    {
      // Moves the clone onto the lane root's layer and parents it under that root before the
      // leader's fighting motion is played on the clone's Animation.
      ChangeLayer.Change(leaderModel, (ChangeLayer.eLAYER)modelRoot.layer, true);
      leaderModel.transform.SetParentAndReset(modelRoot.transform);

      var anim = leaderModel.GetComponent<Animation>();
      PlayerModel.CloneAnimationPlay(leader, anim, eUNITMOTION.FIGHTING);

      nameLabel.text = info.username;
      levelLabel.text = info.level.ToString();
      totalBattlePowerLabel.text = info.totalPower.ToString();
      // The guild text and member icon are cleared here and filled later only by UpdateGuildInfo
      // when a guild name arrives.
      guildLabel.text = string.Empty;

      guildMemberIcon.SetActive(false);
      friendIcon.SetActive(false);

      if(info.isNpc)
      {
        friendIcon.SetActive(false);
        requestedDummyButton.SetActive(false);
        requestButton.gameObject.SetActive(false);
      }
      else
      {
        // userinfo is stored only when the request button is shown, so onFriendRequest does
        // nothing for NPCs or for players who already have a pending application.
        friendIcon.SetActive(G.FriendModel.IsFriend(info.friendcode));
        if(G.FriendModel.IsApplying(info.friendcode))
        {
          requestedDummyButton.SetActive(true);
          requestButton.gameObject.SetActive(false);
        }
        else
        {
          requestedDummyButton.SetActive(false);
          requestButton.gameObject.SetActive(true);
          userinfo = info;
        }
      }

      detailButton.gameObject.SetActive(false);
    }

    private void onFriendRequest()
    {
      if(userinfo == null)
      {
        return;
      }

      // The button is disabled right after this call rather than in the callback, so further taps
      // are blocked at once. The callback swaps in the requested dummy button and shows a dialog
      // with the username followed by a table string.
      G.FriendModel.SendFriendRequest(userinfo, () =>
      {
        requestedDummyButton.SetActive(true);
        requestButton.gameObject.SetActive(false);

    var data = new CommonModalWindowData();
    var ok = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () =>
    {
      CommonUITask.CloseModalDialog();
    });
    data.text = userinfo.username + String.ConvertString(393925);
    data.SetButton(ok);
    CommonUITask.OpenModalDialog(data);
      });

      requestButton.enabled = false;
      requestButton.SetState(UIButtonColor.State.Disabled, true);
    }

    public void UpdateGuildInfo(AffiliationGuild guild)
    {
      // A null name means no guild, so the cleared label and hidden icon from Setup remain.
      if(guild.NameNullable != null)
      {
        guildLabel.text = guild.NameNullable;
        guildMemberIcon.SetActive(true);
      }
    }
  }

  protected override Art_UIPlayTweens CloseAnimation
  {
    get
    {
      return anim[eANIMATION.CLOSE];
    }
  }

  private void onClose()
  {
    // The null check skips clones Unity has already destroyed, since destroyed objects compare
    // equal to null.
    foreach(var model in characters)
    {
      if(model == null)
      {
        continue;
      }

      GameObject.Destroy(model);
    }

    // This is the only place this component sets IsDone.
    IsDone = true;
  }

#endregion // Player

#region Property

  /// <summary>
  /// Handle returned by LoadingUITask.Show and passed back to Hide.
  /// </summary>
  byte uiLoading;
  Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
  /// <summary>
  /// Holds only LEFT and RIGHT after setup; SetPlayer and OnUpdateGuildInfo both index it by
  /// uilane.
  /// </summary>
  Dictionary<eUILANE, PlayerInformation> laneLeaderRoot = new Dictionary<eUILANE, PlayerInformation>();
  List<GameObject> characters = new List<GameObject>();

  /// <summary>
  /// <para>key: AffiliationGuild から直接指定できないので、 FriendCode にしている。
  /// API で FriendCode のリストを送れば、所属ギルドのリストが返ってくる</para>
  /// </summary>
  Dictionary<eUILANE, string> friendCodes = new Dictionary<eUILANE, string>();

#endregion
}
