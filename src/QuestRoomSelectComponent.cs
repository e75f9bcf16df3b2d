/*
 * Room selection screen with difficulty tabs and a scrolling list of room banners. After the child
 * pass caches the reload button and tweens, InitializeAfterSetupGameObjectList registers three
 * difficulty tabs and builds the scroll banner control. SwitchList runs that control's
 * UpdateBanner coroutine, whose callback BannerRefresh reuses or creates room banners. The click
 * events of those banners are wired to OnSelectedRoom and to inherited reward and norm handlers.
 * The banner list only grows; extra banners are cleared rather than destroyed.
 */
using System.Collections.Generic;
using LANRIVEX;
using System;

public class QuestRoomSelectComponent : QuestStageListBaseComponent
{
    private enum eANIMATION : byte { OPEN, CLOSE }
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    /// <summary>
    /// Banner pool in display order; banner i shows room i.
    /// </summary>
    private List<QuestRoomBannerComponent> banners = new List<QuestRoomBannerComponent>();
    /// <summary>
    /// Loaded on the first Generate call and cached for later calls.
    /// </summary>
    private UnityEngine.GameObject bannerPrefab;
    public Action<LANRIVEX.Api.Room> OnSelectedRoom;
    public Action OnReload;

    /// <summary>
    /// Unwraps the banner's room info into the API room before raising OnSelectedRoom.
    /// </summary>
    protected void selectedRoom(QuestRoomSelectController.QuestRoomInfo room)
    {
        if(this.OnSelectedRoom != null){
            this.OnSelectedRoom(room.Room);
        }
    }

    private void clickReload()
    {
        if(this.OnReload != null){
            this.OnReload();
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch(obj.name) {
            case "button3":
                UIButton reloadButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(reloadButton.onClick, new EventDelegate.Callback(this.clickReload));
                break;
            case "tween0" :
                this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1" :
                this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            default :
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        Art_GameObjectList list = this.CurrentGameObjectList;

        // Each tab ties one difficulty to a button and an icon named by position.
        AddTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY, list.FindByName("button0"), list.FindByName("icon0"));
        AddTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY.NORMAL, list.FindByName("button1"), list.FindByName("icon1"));
        AddTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY.HARD, list.FindByName("button2"), list.FindByName("icon2"));

        // Banners
        this.bannerControl = new UIScrollBannerControl(list.FindByName("node0"), list.FindByName("scrollview"));
    }

    private QuestRoomBannerComponent Generate()
    {
        if(bannerPrefab == null){
            bannerPrefab = QuestRoomBannerComponent.LoadBannerPrefab();
        }

        UnityEngine.GameObject bannerGO = UnityEngine.GameObject.Instantiate(bannerPrefab) as UnityEngine.GameObject;
        QuestRoomBannerComponent bannerComp = bannerGO.AddComponent<QuestRoomBannerComponent>();
        bannerComp.OnSelectBanner = selectedRoom;
        // stageReward and openNorm are inherited members, so reward and norm taps go through the
        // base list's handling.
        bannerComp.OnOpenReward = this.stageReward;
        bannerComp.OnOpenNormList = openNorm;
        return bannerComp;
    }



    public void Setup(LANRIVEX.Tables.eSTAGE_DIFFICULTY firstDifficulty)
    {
        SetDefaultTab(firstDifficulty);
    }

    /// <summary>
    /// Every difficulty except unlockDifficulty is locked, and that one is unlocked.
    /// </summary>
    public void LockOtherTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY unlockDifficulty)
    {
        foreach(LANRIVEX.Tables.eSTAGE_DIFFICULTY diff in Enum.GetValues(typeof(LANRIVEX.Tables.eSTAGE_DIFFICULTY))){
            LockTab(diff,(diff != unlockDifficulty));
        }
    }

    private void SetupTabs(QuestListController.AreaInfo areaInfo)
    {
        foreach(LANRIVEX.Tables.eSTAGE_DIFFICULTY diff in Enum.GetValues(typeof(LANRIVEX.Tables.eSTAGE_DIFFICULTY))){
            // Locks exactly the tabs whose area progress state is LOCKED and unlocks all the
            // others.
            LockTab(diff,areaInfo.State[diff] == QuestListController.ePROGRESS_STATE.LOCKED);
        }
    }

    public void Open(Action onTweenEnd)
    {
        this.anim[eANIMATION.OPEN].Play(onTweenEnd);
    }

    public void Close(Action onTweenEnd)
    {
        this.anim[eANIMATION.CLOSE].Play(onTweenEnd);
    }

    public void SwitchList(List<QuestRoomSelectController.QuestRoomInfo> activeRoomList)
    {
        // The refresh runs when the coroutine invokes the callback, not during this call. The
        // lambda captures activeRoomList, so that list should not change before then.
        StartCoroutine(this.bannerControl.UpdateBanner((UnityEngine.Transform tr)=>{BannerRefresh(tr,activeRoomList);}, 0));
    }

    private void BannerRefresh(UnityEngine.Transform bannerRootTr, List<QuestRoomSelectController.QuestRoomInfo> activeStageList)
    {
        // For example, with 3 pooled banners and 5 rooms, banners 0 to 2 are reused and 2 are
        // generated. A later call with 2 rooms clears banners 2 to 4.
        for (int i=0;i<activeStageList.Count;i++){
            QuestRoomBannerComponent bannerComp;
            if(i < banners.Count){
                // 有るだけ再利用する
                bannerComp = banners[i];
            }
            else {
                // 足りない分だけ生成
                bannerComp = Generate();
                // New banners are parented under the root transform supplied by the scroll
                // control, then kept for reuse.
                bannerComp.transform.SetParentAndReset(bannerRootTr);
                banners.Add(bannerComp);
            }
            bannerComp.Setup(activeStageList[i]);
        }
        if(activeStageList.Count < banners.Count){
            // 余った分は非表示
            for(int i=activeStageList.Count; i < banners.Count; i++){
                banners[i].Clear();
            }
        }
    }

    /// <summary>
    /// Returns a count, not an index: the number of unlocked stages. For example, three stages with
    /// one locked return 2.
    /// </summary>
    private int GetActiveBannerIndex(List<QuestListController.StageInfo> activeStageList)
    {
        int unlockStageCount = 0;
        activeStageList.ForEach((QuestListController.StageInfo info )=>
        {
            if(!info.IsLock){
                unlockStageCount++;
            }
        });
        return unlockStageCount;
    }
}
