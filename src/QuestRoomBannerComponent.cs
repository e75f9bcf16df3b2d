/*
 * Shows one multiplayer quest room as a banner: title, owner, member count out of 3, difficulty
 * sprite, crown icon and boss image. Child widgets are cached in SetupByGameObjectData, and the
 * banner's own root UIButton is bound in InitializeAfterSetupGameObjectList. Setup stores the room
 * info that the three click handlers later pass out through the public callbacks. Clear hides the
 * banner and drops that info, so the banner can be reused.
 */
using UnityEngine;

using System;

public class QuestRoomBannerComponent : GameObjectListComponentBase
{
    public static readonly string bannerPrefabName = "UI/Common/Component/pre_Grp_roomBanner";
    /// <summary>
    /// Loads the prefab from Resources on each call. The as-cast yields null if nothing loads as a
    /// GameObject.
    /// </summary>
    public static GameObject LoadBannerPrefab()
    {
        return Resources.Load(bannerPrefabName) as GameObject;
    }

    private UIButton bannerButton;
    private UILabel titleLabel;
    private UILabel memberCountLabel;
    private UILabel ownerNameLabel;
    private UISprite difficultySprite;
    private UIButton normButton;
    private UISprite normIconSprite;
    private UITexture bossTex;

    /// <summary>
    /// Null after Clear. The click handlers read it, so they assume Setup has run since.
    /// </summary>
    private QuestRoomSelectController.QuestRoomInfo roomInfo;
    public Action<QuestListController.StageInfo> OnOpenNormList;
    public Action<LANRIVEX.Tables.StageData> OnOpenReward;
    public Action<QuestRoomSelectController.QuestRoomInfo> OnSelectBanner;
    
    /// <summary>
    /// Does nothing when the stage has no norm missions, so tapping the crown on such a stage is
    /// silent.
    /// </summary>
    private void openNorm()
    {
        if(roomInfo.StageInfo.NormMissions.Count != 0 && OnOpenNormList != null){
            OnOpenNormList(roomInfo.StageInfo);
        }
    }

    private void openReward()
    {
        if(this.OnOpenReward != null){
            this.OnOpenReward(roomInfo.StageInfo.Master);
        }
    }

    private void onClickBanner()
    {
        if(this.OnSelectBanner != null){
            this.OnSelectBanner(this.roomInfo);
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch(obj.name) {
            case "text0" :
                titleLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "icon2" :
                difficultySprite = obj.obj.GetComponent<UISprite>();
                break;
            case "text1" :
                memberCountLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text2" :
                ownerNameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "button0" :
                UIButton rewardButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(rewardButton.onClick, new EventDelegate.Callback(this.openReward));
                break;
            case "button1" :
                // The same object provides both the crown sprite and its button.
                normIconSprite = obj.obj.GetComponent<UISprite>();
                normButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(normButton.onClick, new EventDelegate.Callback(this.openNorm));
                break;
            case "tex0":
                bossTex = obj.obj.GetComponent<UITexture>();
                break;
            // "icon6" is matched and left unused.
            case "icon6":
                break;
            default :
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        // The banner button sits on the root object, not on a named child, so it is fetched here.
        // It may be absent, which is why every use checks for null.
        this.bannerButton = this.GetComponent<UIButton>();
        if(this.bannerButton != null){
            EventDelegate.Add(this.bannerButton.onClick, new EventDelegate.Callback(this.onClickBanner));
        }
    }

    public void Setup(QuestRoomSelectController.QuestRoomInfo info)
    {
        this.gameObject.SetActive(true);
        this.roomInfo = info;
        QuestListController.StageInfo stageInfo = this.roomInfo.StageInfo;

        this.titleLabel.text = stageInfo.Master.name;
        this.ownerNameLabel.text = info.OwnerName;
        // Capacity is a literal 3; for example, two members show "2/3".
        this.memberCountLabel.text = string.Format("{0}/{1}", info.Room.Members.Count.ToString(), 3);

        // Any other difficulty leaves the previous sprite name, which stays visible when a banner
        // is reused.
        switch(stageInfo.Master.stage_difficulty){
            case LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY :
                this.difficultySprite.spriteName = "txt_stageDifficulty_0";
                break;
            case LANRIVEX.Tables.eSTAGE_DIFFICULTY.NORMAL :
                this.difficultySprite.spriteName = "txt_stageDifficulty_1";
                break;
            case LANRIVEX.Tables.eSTAGE_DIFFICULTY.HARD :
                this.difficultySprite.spriteName = "txt_stageDifficulty_2";
                break;
            default :
                break;
        }
        // The suffix is the cleared count; for example, 2 gives "ico_crown_2". A sprite must exist
        // for each possible count.
        this.normIconSprite.spriteName = "ico_crown_" + stageInfo.ClearedNormMissionCount;
        if(this.bannerButton != null){
            // Locked stages make the whole banner unclickable.
            this.bannerButton.isEnabled = ! stageInfo.IsLock;;
        }

        // Boss stages load an image by the stage's NPC model id; all other stages share the
        // training image.
        if(info.StageInfo.Master.IsBossStage) {
            this.bossTex.mainTexture = G.dataloadManager.LoadAsBossImage(info.StageInfo.Master.model_npc_id);    
        }
        else {
            this.bossTex.mainTexture = G.dataloadManager.LoadAsTrainingBossImage();
        }
    }

    public void Clear()
    {
        // Only the title is blanked. The other labels keep old text until the next Setup, hidden
        // with the object.
        this.gameObject.SetActive(false);
        this.roomInfo = null;
        this.titleLabel.text = string.Empty;
    }
}
