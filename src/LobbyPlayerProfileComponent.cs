/*
 * Fills and animates the profile panel shown when a lobby character is tapped.
 * SetupByGameObjectData binds two widget groups by name: "list0" holds the profile labels, icons,
 * detail button and tweens, and "list1" holds the comment label and its tweens. PreOpen shows just
 * a name with blank fields while data loads. Open fills both groups from the NPC's profile and
 * plays the comment tween, and Close plays both close tweens. The detail button sends the last
 * opened profile through the task scheduler.
 */
using System.Collections.Generic;
using UnityEngine;

// Lobby画面でCharacterをクリックしたときの詳細情報Profileを管理する
public class LobbyPlayerProfileComponent : GameObjectListComponentBase
{
    private enum eANIMATION : byte
    {
        OPEN = 1,
        CLOSE,
    }

    /// <summary>
    /// Both dictionaries are filled in the attach methods; PreOpen, Open and Close look keys up
    /// directly, so they throw if the matching list was never set up.
    /// </summary>
    private Dictionary<eANIMATION, Art_UIPlayTweens> uiAnim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    private Dictionary<eANIMATION, Art_UIPlayTweens> uiSerifAnim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    private UserProfile profile;
    private UILabel playerLevel;
    private UILabel playerName;
    private UILabel stageName;
    private UILabel totalPowerLabel;
    private UISprite difficultyIcon;
    private UITexture bossIcon;
    private UIButton detailButton;
    private GameObject lockIcon;
    private UILabel serif;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "list0":
                AttachProfileItems(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list1":
                AttachProfileSerifItems(obj.obj.GetComponent<Art_GameObjectList>());
                break;
        }
    }

    public void PreOpen(string name)
    {
        // Only the main profile tween plays here; the comment part opens later in Open, once
        // profile data exists.
        PreOpenProfile(name);
        uiAnim[eANIMATION.OPEN].Play();
    }

    public void Open(LobbyNpcComponent lobbyNpc)
    {
        // Stores the profile so that OnTapDetail sends the one currently shown; until Open runs,
        // it is null.
        profile = lobbyNpc.profile;
        UpdateProfile(profile);
        UpdateSerif(profile);

        uiSerifAnim[eANIMATION.OPEN].Play();
    }

    public void UpdateMyUserName()
    {
        playerName.text = G.UserInfo.username;
    }

    public void UpdateMyUserComment()
    {
        serif.text = G.UserInfo.usercomment;
    }

    public void Close()
    {
        uiAnim[eANIMATION.CLOSE].Play();
        uiSerifAnim[eANIMATION.CLOSE].Play();
    }


    /// <summary>
    /// Profile情報部分のコンポーネント
    /// </summary>
    private void AttachProfileItems(Art_GameObjectList artObject)
    {
        // Labels
        playerLevel = artObject.FindByName("text0").GetComponent<UILabel>();
        playerName = artObject.FindByName("text1").GetComponent<UILabel>();
        stageName = artObject.FindByName("text2").GetComponent<UILabel>();
        totalPowerLabel = artObject.FindByName("text3").GetComponent<UILabel>();

        // Images
        difficultyIcon = artObject.FindByName("icon0").GetComponent<UISprite>();
        bossIcon = artObject.FindByName("icon1").GetComponent<UITexture>();

        // Button
        detailButton = artObject.FindByName("button0").GetComponent<UIButton>();
        EventDelegate.Add(detailButton.onClick, OnTapDetail);

        // mask
        lockIcon = artObject.FindByName("unlock0");

        // animation
        uiAnim.Add(eANIMATION.OPEN, artObject.FindByName("tween0").GetComponent<Art_UIPlayTweens>());
        uiAnim.Add(eANIMATION.CLOSE, artObject.FindByName("tween1").GetComponent<Art_UIPlayTweens>());
    }

    private void PreOpenProfile(string name)
    {
        // Profile便表示初期化
        playerName.text = name;
        playerLevel.text = string.Empty;
        stageName.text = string.Empty;
        bossIcon.enabled = false;
        difficultyIcon.enabled = false;
        detailButton.gameObject.SetActive(false);
        lockIcon.SetActive(false);
    }

    private void UpdateProfile(UserProfile profile)
    {
        playerName.text = profile.Name;
        // Format "00" pads to two digits, so level 5 shows "05"; "#,0" groups thousands, so 12345
        // shows "12,345".
        playerLevel.text = profile.Level.ToString("00");
        totalPowerLabel.text = profile.TotalPower.ToString("#,0");
        // The detail button appears only for a profile whose LoginCode differs from C.loginCode.
        SetActiveDetailButton(C.loginCode != profile.LoginCode);
        
        if (profile.LastStage != null)
        {
            bossIcon.enabled = true;
            difficultyIcon.enabled = true;
            stageName.text = profile.LastStage.name;
            // The difficulty enum's byte value becomes the sprite suffix, so a value of 2 selects
            // "txt_stageDifficulty_2".
            difficultyIcon.spriteName = "txt_stageDifficulty_" + ((byte)profile.LastStage.stage_difficulty).ToString();
            
            // ModelアセットをRefPingする.
            var bytes = NyIDParser.PcNpcBytesFromID(profile.LastStage.model_npc_id);
            // The three bytes are zero-padded to 2, 3 and 3 digits; bytes 1, 23 and 4 give
            // "BossIcons/bo_01_023_004".
            var tex = G.dataloadManager.LoadAsTexture(
                string.Format("BossIcons/bo_{0:D2}_{1:D3}_{2:D3}", bytes[0], bytes[1], bytes[2]));
            
            // If that texture is missing, the third part falls back to 0, so the same example
            // tries "BossIcons/bo_01_023_000".
            if (tex == null)
                tex = G.dataloadManager.LoadAsTexture(
                    string.Format("BossIcons/bo_{0:D2}_{1:D3}_{2:D3}", bytes[0], bytes[1], 0));
            
            bossIcon.mainTexture = tex;
        }
        else
        {
            stageName.text = string.Empty;
            bossIcon.enabled = false;
            difficultyIcon.enabled = false;
        }
    }

    private void SetActiveDetailButton(bool isActive)
    {
        if (isActive == true)
        {
            // When the feature is locked, the button is still shown under a lock icon, but its
            // collider is off so taps do nothing.
            lockIcon.SetActive(!G.RestrictionFeature.IsUnlockOtherProfileFeature);
            detailButton.GetComponent<Collider>().enabled = G.RestrictionFeature.IsUnlockOtherProfileFeature;
            detailButton.gameObject.SetActive(isActive);
        }
        else
        {
            lockIcon.SetActive(false);
            detailButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Profile 一言部分のコンポーネント
    /// </summary>
    private void AttachProfileSerifItems(Art_GameObjectList artObject)
    {
        // animation
        uiSerifAnim.Add(eANIMATION.OPEN, artObject.FindByName("tween0").GetComponent<Art_UIPlayTweens>());
        uiSerifAnim.Add(eANIMATION.CLOSE, artObject.FindByName("tween1").GetComponent<Art_UIPlayTweens>());

        serif = artObject.FindByName("text0").GetComponent<UILabel>();
    }

    private void UpdateSerif(UserProfile profile)
    {
        if (string.IsNullOrEmpty(profile.Comment) == false)
        {
            // Turns literal backslash-n sequences in the stored comment into real line breaks for
            // the label.
            serif.text = profile.Comment.Replace("\\n", "\n");
        }
        else
        {
            serif.text = string.Empty;
        }
    }

    // 外部に通知する Profile詳細タップ通知
    // G.taskSchedulerで通知する
    private void OnTapDetail()
    {
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageID_OpenCharacterDetailProfile, profile);
    }
}
