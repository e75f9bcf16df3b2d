/// <summary>
///     ステージ選択画面
///		ステージ詳細表示画面間の画面遷移を行います。
/// </summary>
public class QuestStageSelectComponent : QuestStageListBaseComponent
{
    /// <summary>
    /// Keys for the two screen tweens. Each key is added once in SetupByGameObjectData, from the
    /// child named "tween0" or "tween1".
    /// </summary>
    private enum eANIMATION : byte
    {
        OPEN = 0,
        CLOSE,
    }

    /// <summary>
    /// Created by SetupByGameObjectData when a child named "list0" is found. Setup calls into it,
    /// so that child must be present before Setup runs.
    /// </summary>
    private QuestAreaBannerComponent areaBanner = null;

    /// <summary>
    /// Raised through selectedStage when any generated banner reports a selection. While it is
    /// null, selections are dropped.
    /// </summary>
    public System.Action<QuestListController.StageInfo> OnSelectedStage = null;
    /// <summary>
    /// Loaded by Generate the first time a banner is needed, then reused for every later instance.
    /// </summary>
    private UnityEngine.GameObject bannerPrefab = null;

    /// <summary>
    /// Open and Close index this directly. Calling either one before its tween child was registered
    /// throws KeyNotFoundException.
    /// </summary>
    private System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens> anim =
        new System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens>();

    /// <summary>
    /// Pool of banner instances kept across list switches. BannerRefresh reuses entries by position
    /// and only ever grows the pool, so surplus entries are cleared rather than destroyed.
    /// </summary>
    private System.Collections.Generic.List<QuestStageBannerComponent> banners =
        new System.Collections.Generic.List<QuestStageBannerComponent>();

    protected void selectedStage(QuestListController.StageInfo stage)
    {
        if (OnSelectedStage != null)
        {
            OnSelectedStage(stage);
        }
    }

    /// <summary>
    /// Called for each child object during base setup. It matches on the object's name and ignores
    /// any name not listed.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "list0":
                this.areaBanner = obj.obj.AddComponent<QuestAreaBannerComponent>();
                break;
            case "tween0":
                this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    /// <summary>
    /// Registers the three difficulty tabs in EASY, NORMAL, HARD order against button0..2 and
    /// icon0..2. It then builds the scroll control over node0 and scrollview, which every later
    /// banner update goes through.
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        var gol = this.CurrentGameObjectList;

        this.AddTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY, gol.FindByName("button0"), gol.FindByName("icon0"));
        this.AddTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY.NORMAL, gol.FindByName("button1"), gol.FindByName("icon1"));
        this.AddTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY.HARD, gol.FindByName("button2"), gol.FindByName("icon2"));

        this.bannerControl = new UIScrollBannerControl(gol.FindByName("node0"), gol.FindByName("scrollview"));
    }

    /// <summary>
    /// Builds one banner from the shared prefab and routes its three callbacks back here. A
    /// selection, reward request or norm request from any banner therefore reaches selectedStage,
    /// stageReward or openNorm on this component.
    /// </summary>
    private QuestStageBannerComponent Generate()
    {
        if (this.bannerPrefab == null)
        {
            this.bannerPrefab = QuestStageBannerComponent.LoadBannerPrefab();
        }

        var instance = UnityEngine.Object.Instantiate(this.bannerPrefab) as UnityEngine.GameObject;

        var component = instance.AddComponent<QuestStageBannerComponent>();
        component.OnSelectBanner = stage => { this.selectedStage(stage); };
        component.OnOpenReward = (stageData) => { this.stageReward(stageData); };
        component.OnOpenNormList = stage => { this.openNorm(stage); };
        return component;
    }

    /// <summary>
    /// Fills the area banner, locks tabs from the progress states, queues the first banner fill as
    /// a coroutine, then sets the default tab. areaInfo.Stages must contain firstDifficulty, or the
    /// indexer throws before the coroutine starts.
    /// </summary>
    public void Setup(QuestListController.AreaInfo areaInfo, LANRIVEX.Tables.eSTAGE_DIFFICULTY firstDifficulty)
    {
        this.areaBanner.Setup(areaInfo);

        this.SetupTabs(areaInfo);
        base.StartCoroutine(this.FirstUpdateBanner(areaInfo.Stages[firstDifficulty]));
        this.SetDefaultTab(firstDifficulty);
    }

    private void SetupTabs(QuestListController.AreaInfo areaInfo)
    {
        // Walks every value of the difficulty enum, so areaInfo.State needs an entry for each one.
        // A tab is locked exactly when its state is LOCKED.
        foreach (
            LANRIVEX.Tables.eSTAGE_DIFFICULTY diff in System.Enum.GetValues(typeof (LANRIVEX.Tables.eSTAGE_DIFFICULTY)))
        {
            this.LockTab(diff, (areaInfo.State[diff] == QuestListController.ePROGRESS_STATE.LOCKED));
        }
    }

    public void Open(System.Action onTweenEnd)
    {
        // onTweenEnd is handed to the tween as its completion callback.
        this.anim[eANIMATION.OPEN].Play(onTweenEnd);
    }

    public void Close(System.Action onTweenEnd)
    {
        this.anim[eANIMATION.CLOSE].Play(onTweenEnd);
    }

    public void SwitchList(System.Collections.Generic.List<QuestListController.StageInfo> activeStageList)
    {
        // Same update as the first fill, but started without the one-frame delay and without being
        // awaited.
        base.StartCoroutine(this.bannerControl.UpdateBanner(
            (bannerRootTr) => { this.BannerRefresh(bannerRootTr, activeStageList); }, this.GetActiveBannerIndex(activeStageList)));
    }

    private System.Collections.IEnumerator FirstUpdateBanner(
        System.Collections.Generic.List<QuestListController.StageInfo> activeStageList)
    {
        // Delays the first refill by one end of frame before running the normal update, and yields
        // until that update finishes.
        yield return new UnityEngine.WaitForEndOfFrame();

        yield return base.StartCoroutine(this.bannerControl.UpdateBanner(
            (bannerRootTr) => { this.BannerRefresh(bannerRootTr, activeStageList); }, this.GetActiveBannerIndex(activeStageList)));
    }

    /// <summary>
    /// Slot i reuses banners[i] when it exists, otherwise it generates a banner parented under
    /// bannerRootTr and adds it to the pool. For example, with 5 pooled banners and 3 stages,
    /// banners 0-2 get set up and 3-4 are cleared. With 7 stages, two new banners are generated.
    /// </summary>
    private void BannerRefresh(UnityEngine.Transform bannerRootTr,
        System.Collections.Generic.List<QuestListController.StageInfo> activeStageList)
    {
        for (int i = 0; i < activeStageList.Count; ++i)
        {
            QuestStageBannerComponent component = null;
            if (i < this.banners.Count)
            {
                component = this.banners[i];
            }
            else
            {
                component = this.Generate();
                component.transform.SetParentAndReset(bannerRootTr);
                this.banners.Add(component);
            }

            component.Setup(activeStageList[i], false);
        }

        // Extra pooled banners are cleared but kept, ready for a later, longer list.
        if (activeStageList.Count < this.banners.Count)
        {
            for (int i = activeStageList.Count; i < this.banners.Count; ++i)
            {
                this.banners[i].Clear();
            }
        }
    }

    /// <summary>
    /// Counts unlocked stages, and that count serves as the scroll target index. Stages locked,
    /// unlocked, unlocked, locked give 2, wherever the unlocked ones sit in the list.
    /// </summary>
    private int GetActiveBannerIndex(System.Collections.Generic.List<QuestListController.StageInfo> activeStageList)
    {
        var unlockStageCount = 0;

        activeStageList.ForEach(
            (info) =>
            {
                if (!info.IsLock)
                {
                    ++unlockStageCount;
                }
            });

        return unlockStageCount;
    }
}
