/*
 * Lets the player browse quest areas and stages, then start a free-play, room-owner or room-member
 * battle. UpdateAreaInfo builds two category-keyed area lists from the user's active areas and the
 * stage and mission master data: one with every stage, one limited to reached boss stages for
 * multiplayer. Each screen is a sub-controller that SwitchActiveControl swaps in only after the
 * previous one has finished its close animation, and each screen registers the back action that
 * OnBack later runs. Entry points lock lobby items and BackToQuestTop unlocks them. Battle starts
 * are posted as messages to QuestTask.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Model;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;

public class QuestListController
{
    /// <summary>
    /// Starts as an empty method so it can be handed to every screen's Open without a null check;
    /// the tutorial entry points replace it, and nothing here sets it back to NullCallback.
    /// </summary>
    public Action TutorialCallback = NullCallback;
    /// <summary>
    /// Keys come from every AreaData.eCATEGORY value (UpdateAreaInfo pre-fills them); this
    /// dictionary holds AreaInfo built from all stages, the next one holds MultiAreaInfo built from
    /// reached boss stages only.
    /// </summary>
    private Dictionary<AreaData.eCATEGORY, List<AreaInfo>> normalAreaInfoList = new Dictionary<AreaData.eCATEGORY, List<AreaInfo>>();
    private Dictionary<AreaData.eCATEGORY, List<AreaInfo>> multiAreaInfoList = new Dictionary<AreaData.eCATEGORY, List<AreaInfo>>();

    /// <summary>
    /// The screen currently shown; SwitchActiveControl replaces it only after the old one closes,
    /// and OnFinish, OnRelease and BackToQuestTop clear it.
    /// </summary>
    private IStageSelectController activeController;
    private Action onBackToMenu;
    private Action onClosed;

    /// <summary>
    /// Reset to false by Setup; set to true when the quest UI ends through BackToQuestTop,
    /// OnRelease or a free-play battle start.
    /// </summary>
    public bool RequestRemove { get; private set; }
    /// <summary>
    /// While a close animation runs, CloseActiveControl ignores further requests, so a second
    /// screen switch made during the tween is dropped and its callback never runs.
    /// </summary>
    private bool isPlayingCloseAnimation;

    private static void NullCallback()
    {
    }

    /// <summary>
    /// Pairs a mission's master row with the user's progress record of the same id; IsCleared is
    /// false whenever no record was found.
    /// </summary>
    public class NormInfo
    {
        public ushort id { get; private set; }

        public Mission Master { get; private set; }

        public bool IsCleared { get { return ActiveMission != null && ActiveMission.Completed; } }
        public ActiveMasterMission ActiveMission { get; private set; }

        public NormInfo(ushort id, Mission data)
        {
            this.id = id;

            Master = data;
            // Linear search over the user's active norm missions; a miss only logs a warning and
            // leaves ActiveMission null.
            ActiveMission = G.UserInfo.ActiveNormMissions.Find((ActiveMasterMission item) => { return item.Id == id; });
            if(ActiveMission == null) { TriLogger.LogW("norm mission not found in ActiveNormMissions : " + data.title + "(" + id.ToString() + ")"); }
        }
    }

    /// <summary>
    /// Wraps a stage with its lock flag and the norm missions cleared by that stage, using the
    /// user's ActiveStages for both lock and status.
    /// </summary>
    public class StageInfo
    {
        /// <summary>
        /// A locked stage is exactly one whose id is missing from ActiveStages, so it answers
        /// NOT_CLEARD instead of indexing the dictionary, which would throw KeyNotFoundException.
        /// </summary>
        public eSTAGE_USERSTATUS status { get { return IsLock ? eSTAGE_USERSTATUS.NOT_CLEARD : G.UserInfo.ActiveStages[Master.boss_stage_id]; } }
        public StageData Master { get; private set; }
        public List<NormInfo> NormMissions { get; private set; }
        public bool IsLock { get; private set; }

        public int ClearedNormMissionCount { get; private set; }

        public StageInfo(StageData data)
        {
            Master = data;
            IsLock = !G.UserInfo.ActiveStages.ContainsKey(Master.boss_stage_id);
            SetupNormInfo(data.boss_stage_id);
        }

        /// <summary>
        /// Scans the whole mission holder and keeps NORM missions whose clear_stage_id equals this
        /// stage; for example three matching missions with two completed gives
        /// ClearedNormMissionCount 2.
        /// </summary>
        private void SetupNormInfo(ushort stageId)
        {
            ClearedNormMissionCount = 0;
            NormMissions = new List<NormInfo>();
            foreach (KeyValuePair<ushort, Mission> item in G.missionDataHolder)
            {
                Mission mission = item.Value;
                if (mission.clear_stage_id == stageId && mission.mission_type == Mission.eTYPE.NORM)
                {
                    NormInfo info = new NormInfo(item.Key, item.Value);
                    NormMissions.Add(info);
                    if (info.IsCleared) { ClearedNormMissionCount += 1; }
                }
            }
        }
    }

    /// <summary>
    /// Arena counterpart of StageInfo: missions are matched by clear_arena_stage_id and type
    /// ARENA_NORM, and a null ArenaData gives a locked entry with an empty mission list and a count
    /// of 0.
    /// </summary>
    public class ArenaStageInfo
    {
        public ArenaData Master { get; private set; }
        public List<NormInfo> NormMissions { get; private set; }
        public bool IsLock { get; private set; }

        public int ClearedNormMissionCount { get; private set; }
  
        public ArenaStageInfo(ArenaData data)
        {
            Master = data;
            // Lock here reflects only whether arena data was supplied, not the user's progress.
            IsLock = Master == null;
            if(!IsLock) { SetupNormInfo(data.boss_stage_id); }
            else { NormMissions = new List<NormInfo>(); }
        }

        private void SetupNormInfo(ushort stageId)
        {
            ClearedNormMissionCount = 0;
            NormMissions = new List<NormInfo>();
            foreach (KeyValuePair<ushort, Mission> item in G.missionDataHolder)
            {
                Mission mission = item.Value;
                if (mission.clear_arena_stage_id == stageId && mission.mission_type == Mission.eTYPE.ARENA_NORM)
                {
                    NormInfo info = new NormInfo(item.Key, item.Value);
                    NormMissions.Add(info);
                    if (info.IsCleared) { ClearedNormMissionCount += 1; }
                }
            }
        }
    }

    /// <summary>
    /// Groups an area's stages by difficulty and derives the boss display and per-difficulty
    /// progress. The constructor order matters: SetupBoss and SetupStatus read Stages, which
    /// SetupStageInfo fills, and because SetupStageInfo is virtual, MultiAreaInfo's override
    /// already runs inside this base constructor.
    /// </summary>
    public class AreaInfo
    {
        public AreaData Master { get; private set; }
        public bool IsTraining { get; private set; }
        public bool IsBossToSilhouette { get; private set; }
        /// <summary>
        /// Only SetNextArea sets this; UpdateAreaInfo builds fresh objects each time, so an old
        /// flag never carries over.
        /// </summary>
        public bool IsNext { get; set; }

        public uint bossModelId { get; private set; }

        public Dictionary<eSTAGE_DIFFICULTY, ePROGRESS_STATE> State { get; private set; }
        public Dictionary<eSTAGE_DIFFICULTY, List<StageInfo>> Stages { get; protected set; }

        public AreaInfo(AreaData area)
        {
            Master = area;
            SetupStageInfo(Master.areaId);
            SetupBoss(Master.areaId);
            SetupStatus(Master.areaId);
        }

        /// <summary>
        /// Descending sort_order, so higher values come first: orders 5, 10, 1 sort to 10, 5, 1.
        /// </summary>
        protected int StageInfoSort(StageInfo a, StageInfo b)
        {
            return b.Master.sort_order.CompareTo(a.Master.sort_order);
        }

        /// <summary>
        /// A difficulty becomes a key only when at least one stage of the area has it, so callers
        /// must not assume every difficulty is present in Stages.
        /// </summary>
        protected virtual void SetupStageInfo(byte areaId)
        {
            Stages = new Dictionary<eSTAGE_DIFFICULTY, List<StageInfo>>();
            foreach (KeyValuePair<ushort, StageData> item in G.stageDataHolder)
            {
                StageData stage = item.Value;
                if (stage.area_id != areaId) { continue; }

                List<StageInfo> list;
                // The first stage of a difficulty creates its list, and the second lookup fetches
                // that same list for the Add below.
                if (!Stages.TryGetValue(stage.stage_difficulty, out list))
                {
                    Stages.Add(stage.stage_difficulty, new List<StageInfo>());
                    Stages.TryGetValue(stage.stage_difficulty, out list);
                }
                list.Add(new StageInfo(stage));
            }

            foreach (List<StageInfo> item in Stages.Values)
            {
                item.Sort(new Comparison<StageInfo>(StageInfoSort));
            }
        }

        /// <summary>
        /// Only the EASY list decides, walked in descending sort_order; the first training or boss
        /// stage found wins. Training gives no model and no silhouette. A boss stage gives its NPC
        /// model, shown as a silhouette while that stage is locked. With no EASY list or no such
        /// stage, the model stays 0 and the silhouette stays on.
        /// </summary>
        private void SetupBoss(byte areaId)
        {
            bossModelId = 0;
            IsBossToSilhouette = true;
            if (Stages.ContainsKey(eSTAGE_DIFFICULTY.EASY))
            {
                foreach (StageInfo stageInfo in Stages[eSTAGE_DIFFICULTY.EASY])
                {
                    StageData stage = stageInfo.Master;
                    if (stage.stage_type == eSTAGETYPE.TRAINING)
                    {
                        IsTraining = true;
                        bossModelId = 0;
                        IsBossToSilhouette = false;
                        break;
                    }
                    else if (stage.IsBossStage)
                    {
                        bossModelId = stage.model_npc_id;
                        IsBossToSilhouette = stageInfo.IsLock;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Every enum difficulty gets an entry, LOCKED when it has no stages or only locked ones,
        /// so State can be indexed by any difficulty. Unlocked non-boss stages raise LOCKED to
        /// NORMAL but never lower CLEARED, while a boss stage overwrites the state with its own
        /// result. For example, an unlocked normal stage followed by a cleared boss gives CLEARED,
        /// while a cleared boss followed by an unlocked normal stage also stays CLEARED.
        /// </summary>
        private void SetupStatus(byte areaId)
        {
            State = new Dictionary<eSTAGE_DIFFICULTY, ePROGRESS_STATE>();
            foreach (eSTAGE_DIFFICULTY difficulty in Enum.GetValues(typeof(eSTAGE_DIFFICULTY)))
            {
                List<StageInfo> list;
                ePROGRESS_STATE state = ePROGRESS_STATE.LOCKED;
                if (Stages.TryGetValue(difficulty, out list))
                {
                    foreach (StageInfo stageInfo in list)
                    {
                        if (stageInfo.IsLock) { continue; }
                        if (stageInfo.Master.IsBossStage) { state = GetProgressStateFromBoss(stageInfo.status); }
                        else if (state != ePROGRESS_STATE.CLEARED) { state = ePROGRESS_STATE.NORMAL; }
                    }
                }
                State.Add(difficulty, state);
            }
        }

        /// <summary>
        /// Only a CLEARED boss counts as cleared; NEW, NOT_CLEARD and any other status map to
        /// NORMAL.
        /// </summary>
        private ePROGRESS_STATE GetProgressStateFromBoss(eSTAGE_USERSTATUS userStatus)
        {
            switch (userStatus)
            {
                case eSTAGE_USERSTATUS.CLEARED: return ePROGRESS_STATE.CLEARED;
                case eSTAGE_USERSTATUS.NEW:
                case eSTAGE_USERSTATUS.NOT_CLEARD:
                default: return ePROGRESS_STATE.NORMAL;
            }
        }

        /// <summary>
        /// Matches on boss_stage_id across all difficulty lists and returns the first hit in
        /// dictionary order, or null when the area has no such stage.
        /// </summary>
        public StageInfo FindStageInfo(ushort stageId)
        {
            foreach (List<StageInfo> item in Stages.Values)
            {
                StageInfo found = item.Find((StageInfo info) => { return info.Master.boss_stage_id == stageId; });
                if(found != null) { return found; }
            }
            return null;
        }

        /// <summary>
        /// Walks difficulties in enum order and keeps overwriting, so the result is the last
        /// difficulty that is not LOCKED; for example, if only the first two are unlocked, it
        /// returns the second. EASY is the result when everything is locked.
        /// </summary>
        public eSTAGE_DIFFICULTY GetFirstDifficulty()
        {
            eSTAGE_DIFFICULTY firstHard = eSTAGE_DIFFICULTY.EASY;
            foreach (eSTAGE_DIFFICULTY difficulty in Enum.GetValues(typeof(eSTAGE_DIFFICULTY)))
            {
                if (State[difficulty] == ePROGRESS_STATE.LOCKED) { continue; }
                firstHard = difficulty;
            }
            return firstHard;
        }
    }

    /// <summary>
    /// Keeps only boss stages the user already has in ActiveStages with a status other than
    /// NOT_CLEARD, so none of its StageInfo entries is locked; an area with no such stage ends up
    /// with empty Stages and is dropped by AddAreaInfo.
    /// </summary>
    public class MultiAreaInfo : AreaInfo
    {
        public MultiAreaInfo(AreaData area) : base(area)
        {
        }

        protected override void SetupStageInfo(byte areaId)
        {
            Stages = new Dictionary<eSTAGE_DIFFICULTY, List<StageInfo>>();
            foreach (KeyValuePair<ushort, StageData> item in G.stageDataHolder)
            {
                var v = item.Value;
                if(v.area_id != areaId) { continue; }
                if(!v.IsBossStage) { continue; }

                // The ContainsKey check must come first; the indexer on the next line would throw
                // for a stage the user has not reached.
                if(!G.UserInfo.ActiveStages.ContainsKey(v.boss_stage_id)) { continue; }
                if(G.UserInfo.ActiveStages[v.boss_stage_id] == eSTAGE_USERSTATUS.NOT_CLEARD) { continue; }

                List<StageInfo> list;
                if (!Stages.TryGetValue(v.stage_difficulty, out list))
                {
                    Stages.Add(v.stage_difficulty, new List<StageInfo>());
                    Stages.TryGetValue(v.stage_difficulty, out list);
                }
                list.Add(new StageInfo(v));
            }

            foreach (List<StageInfo> item in Stages.Values)
            {
                item.Sort(new Comparison<StageInfo>(StageInfoSort));
            }
        }
    }

    public enum ePROGRESS_STATE : byte
    {
        LOCKED, NORMAL, CLEARED
    }

    /// <summary>
    /// SINGLE leads to the free-play detail screen; any other value is treated as a room-creating
    /// multiplayer type and passed on to the portal.
    /// </summary>
    public enum eMATCHINGTYPE : byte
    {
        SINGLE, PUBLIC, INVITE_ONLY
    }

    private enum eROOMCREATEMODE : byte
    {
        NONE, FREE, MULTIPLAY
    }

    /// <summary>
    /// Contract for each quest sub-screen: Close plays the exit animation and calls back when it
    /// ends, and OnRelease frees the screen afterwards.
    /// </summary>
    public interface IStageSelectController
    {
        void Close(Action onTweenEnd);
        void OnRelease();
    }

    //ロビー起点の場合、TopUI.SetLock(MainLogic.eRequest)に影響を与えるため、RequestIdを指定して個別にロックを行う
    private void SetLobbyItemLock(bool isLock)
    {
        // Both messages go synchronously to QuestTask with opposite flags, so locking the quest
        // also sends false for POP_EXCEPT_SINGLE, and unlocking sends true.
        G.taskScheduler.SendMessage(TaskType.QuestTask, (ushort)TopUI.MainLogic.eRequest.SetLock_ForQuest, isLock);
        G.taskScheduler.SendMessage(TaskType.QuestTask, (ushort)LobbyItemActions.Message.POP_EXCEPT_SINGLE, !isLock);
    }

    #region PublicForUIManager
    /// <summary>
    /// Rebuilds both area lists from current user data; the tutorial entry points skip this, so
    /// they read whatever lists the last Setup produced.
    /// </summary>
    private void Setup(Action _onClosed)
    {
        onClosed = _onClosed;
        RequestRemove = false;

        UpdateAreaInfo();
    }

    /// <summary>
    /// Order: rebuild data, show the play-style root screen, then lock the lobby items.
    /// </summary>
    public void Open(Action onTweenEnd, Action _onClosed)
    {
        Setup(_onClosed);
        OpenPlayStyle(onTweenEnd);
        SetLobbyItemLock(true);
    }

    /// <summary>
    /// Runs the back action that the current screen registered through SwitchActiveControl, which
    /// normally reopens the screen that led to it.
    /// </summary>
    public void OnBack()
    {
        onBackToMenu();
    }

    /// <summary>
    /// Only drops the reference; the screen is neither closed nor released here.
    /// </summary>
    public void OnFinish()
    {
        activeController = null;
    }

    /// <summary>
    /// onClosed is replaced by an empty lambda before the check below, so the onClosed() call there
    /// runs that lambda rather than the callback given to Open. Nothing at all happens when no
    /// screen is active.
    /// </summary>
    public void OnRelease()
    {
        onClosed = () => { };
        if (activeController != null)
        {
            activeController.OnRelease();
            activeController = null;
            onBackToMenu = null;
            RequestRemove = true;

            if(onClosed != null) { onClosed(); }
        }
    }
    #endregion

    #region Public Tutorial function
    /// <summary>
    /// The callback stored here is handed to every screen opened afterwards, because each Open*
    /// passes TutorialCallback along.
    /// </summary>
    public void OnPushFreePlayForTutorial(Action tutorialCallback)
    {
        TutorialCallback = tutorialCallback;
        OpenFreePlayAreaSelect();
        SetLobbyItemLock(true);
    }

    public void OnPushAreaSelectForTutorial(AreaData area, Action tutorialCallback)
    {
        TutorialCallback = tutorialCallback;
        // Builds a fresh AreaInfo instead of looking it up in the cached lists, so this works even
        // if Setup never ran.
        AreaInfo info = new AreaInfo(area);
        OpenStageSelectForOwner(eMATCHINGTYPE.SINGLE, info, info.GetFirstDifficulty());
        SetLobbyItemLock(true);
    }

    public void OnPushStageSelectForTutorial(StageData stage, Action tutorialCallback)
    {
        TutorialCallback = tutorialCallback;
        StageInfo info = new StageInfo(stage);
        // The AreaInfo is built only so that back navigation from the detail screen can reopen
        // that area's stage select.
        OpenStageDetailForSingle(new AreaInfo(AreaData.Get(stage.area_id)), info);
        SetLobbyItemLock(true);
    }

    /// <summary>
    /// Goes straight to the start scenario and the free-play battle start, with no screen switch.
    /// </summary>
    public void OnPushStartForTutorial(StageData stage)
    {
        PlayStageStartScenario(stage);
        SetLobbyItemLock(true);
    }
    #endregion

    #region Shortcut
    /// <summary>
    /// Shortcut entries skip the play-style screen, but their back actions still follow the usual
    /// chain; for example, back from this detail screen opens single-player stage select.
    /// </summary>
    public void StageSelectForShortcut(StageData stage, Action _onClosed)
    {
        Setup(_onClosed);
        StageInfo info = new StageInfo(stage);
        OpenStageDetailForSingle(new AreaInfo(AreaData.Get(stage.area_id)), info);
        SetLobbyItemLock(true);
    }

    public void OpenMultiRangeSelectForShortcut(Action _onClosed)
    {
        Setup(_onClosed);
        OpenMultiRangeSelect();
        SetLobbyItemLock(true);
    }

    public void OpenFindRoomForShortcut(Action _onClosed)
    {
        Setup(_onClosed);
        OpenFindRoom();
        SetLobbyItemLock(true);
    }
    #endregion

    #region Area
    /// <summary>
    /// Descending sortOrder, so areas with larger sortOrder are listed first.
    /// </summary>
    private int AreaInfoSort(AreaInfo a, AreaInfo b)
    {
        return b.Master.sortOrder.CompareTo(a.Master.sortOrder);
    }

    private void UpdateAreaInfo()
    {
        normalAreaInfoList.Clear();
        multiAreaInfoList.Clear();

        // Every category is pre-filled with an empty list. This keeps SetNextArea's NORMAL lookup
        // from throwing when the player owns no area of that category.
        foreach (AreaData.eCATEGORY item in Enum.GetValues(typeof(AreaData.eCATEGORY)))
        {
            normalAreaInfoList.Add(item, new List<AreaInfo>());
            multiAreaInfoList.Add(item, new List<AreaInfo>());
        }

        // Each active area yields both a full AreaInfo and a MultiAreaInfo; sorting must finish
        // before SetNextArea so that it sees each list in its final order.
        foreach (byte item in G.UserInfo.ActiveAreas.Keys)
        {
            AreaData area = AreaData.Get(item);
            AddAreaInfo(normalAreaInfoList, new AreaInfo(area));
            AddAreaInfo(multiAreaInfoList, new MultiAreaInfo(area));
        }
        SortAreaInfo(normalAreaInfoList);
        SortAreaInfo(multiAreaInfoList);
        SetNextArea(normalAreaInfoList);
        SetNextArea(multiAreaInfoList);
    }

    private void AddAreaInfo(Dictionary<AreaData.eCATEGORY, List<AreaInfo>> areaInfoList, AreaInfo info)
    {
        // Areas with no stages are left out; for the multi list, this removes areas with no
        // reached boss stage.
        if(info.Stages.Count == 0) { return; }

        List<AreaInfo> list = null;
        // The add branch runs only for a category missing from the pre-filled keys.
        if (!areaInfoList.TryGetValue(info.Master.areaCategory, out list))
        {
            areaInfoList.Add(info.Master.areaCategory, new List<AreaInfo>());
            areaInfoList.TryGetValue(info.Master.areaCategory, out list);
        }
        list.Add(info);
    }

    private void SortAreaInfo(Dictionary<AreaData.eCATEGORY, List<AreaInfo>> areaInfoList)
    {
        foreach (KeyValuePair<AreaData.eCATEGORY, List<AreaInfo>> item in areaInfoList)
        {
            item.Value.Sort(new Comparison<AreaInfo>(AreaInfoSort));
        }
    }

    /// <summary>
    /// Marks one NORMAL-category area as next: the non-training area whose EASY state is NORMAL,
    /// with the highest sortOrder and the earlier one kept on ties. For example, sortOrders 30
    /// (EASY CLEARED), 20 (NORMAL) and 10 (NORMAL) mark 20. State[EASY] always exists because
    /// SetupStatus adds every difficulty.
    /// </summary>
    private void SetNextArea(Dictionary<AreaData.eCATEGORY, List<AreaInfo>> areaInfoList)
    {
        AreaInfo next = null;
        foreach (AreaInfo info in areaInfoList[AreaData.eCATEGORY.NORMAL])
        {
            // Skips any area that cannot beat the current pick's sortOrder; equality keeps the
            // earlier pick.
            if (next != null && next.Master.sortOrder >= info.Master.sortOrder) { continue; }
            if (info.IsTraining) { continue; }
            if (info.State[eSTAGE_DIFFICULTY.EASY] != ePROGRESS_STATE.NORMAL) { continue; }

            next = info;
        }
        if (next != null) { next.IsNext = true; }
    }
    #endregion

    #region Stage Select Control
    /// <summary>
    /// Linear search by areaId over every category of the chosen list; it returns null when the
    /// area was dropped or never active.
    /// </summary>
    private AreaInfo FindAreaInfo(bool isMulti, byte areaId)
    {
        Dictionary<AreaData.eCATEGORY, List<AreaInfo>> infoList;
        if(isMulti) { infoList = multiAreaInfoList; } else { infoList = normalAreaInfoList; }

        foreach (List<AreaInfo> item in infoList.Values)
        {
            AreaInfo found = item.Find((AreaInfo info) => { return info.Master.areaId == areaId; });
            if (found != null) { return found; }
        }
        return null;
    }

    /// <summary>
    /// Returns null when the stage's area is not in the chosen list; in the multi list, only
    /// reached boss stages can be found.
    /// </summary>
    private StageInfo FindStageInfo(bool isMulti, ushort stageId)
    {
        StageData stage = StageData.Get(stageId);
        AreaInfo areaInfo = FindAreaInfo(isMulti, stage.area_id);
        if (areaInfo == null) { return null; }

        return areaInfo.FindStageInfo(stageId);
    }

    /// <summary>
    /// The new screen and its back action are installed only inside the close callback, so they
    /// replace the old ones only after the old screen has closed; onActivateControl runs last, with
    /// newControl already active.
    /// </summary>
    private void SwitchActiveControl(IStageSelectController newControl, Action onActivateControl, Action backToMenu)
    {
        CloseActiveControl(() =>
        {
            activeController = newControl;
            onBackToMenu = backToMenu;
            onActivateControl();
        });
    }

    /// <summary>
    /// When nothing is active, the callback runs immediately; otherwise the callback waits for the
    /// close tween.
    /// </summary>
    private void CloseActiveControl(Action onControlClosed)
    {
        if (activeController != null)
        {
            if (isPlayingCloseAnimation) { return; }
            isPlayingCloseAnimation = true;

            // Inside this callback activeController is still the outgoing screen, because the
            // caller replaces it only in onControlClosed, so OnRelease reaches the old screen.
            activeController.Close(() =>
            {
                isPlayingCloseAnimation = false;
                activeController.OnRelease();
                onControlClosed();
            });
        }
        else { onControlClosed(); }
    }

    /// <summary>
    /// クエスト画面を閉じてロビー先頭に戻る
    /// ロビー起点のクエスト画面制御
    /// </summary>
    private void BackToQuestTop()
    {
        // After the last screen closes, state is cleared and RequestRemove is raised before
        // onClosed runs, and the lobby items are unlocked last.
        CloseActiveControl(() =>
        {
            activeController = null;
            onBackToMenu = null;
            RequestRemove = true;
            if(onClosed != null) { onClosed(); }

            SetLobbyItemLock(false);
        });
    }

    private void Exit()
    {
        // With onClosed nulled, BackToQuestTop skips the caller's close callback.
        onClosed = null;
        BackToQuestTop();
    }

    /// <summary>
    /// Root screen of the quest flow; its back action leaves the quest. Only this entry forwards
    /// onTweenEnd, and every back navigation to it passes null.
    /// </summary>
    private void OpenPlayStyle(Action onTweenEnd)
    {
        var control = new QuestPlayStyleController();
        SwitchActiveControl(control, () => {
            control.OnInitialize();
            control.OnCreateForFreePlay = OpenFreePlayAreaSelect;
            control.OnCreateForMultiRoom = () => { OpenMultiRangeSelect(); };
            control.OnFindRoom = OpenFindRoom;
            control.OnInputRoomCode = OpenRoomCodeInput;

            ActivateChat(true);
            control.Open(onTweenEnd);

        }, () => { BackToQuestTop(); });
    }

    private void OpenFreePlayAreaSelect()
    {
        var control = new QuestAreaSelectController();
        SwitchActiveControl(control, () => {
            control.OnInitialize();
            // Opens the chosen area at the difficulty picked by GetFirstDifficulty.
            control.OnSelectArea = (AreaInfo info) => { OpenStageSelectForOwner(eMATCHINGTYPE.SINGLE, info, info.GetFirstDifficulty()); };

            ActivateChat(false);
            control.OpenForFreePlay(normalAreaInfoList, TutorialCallback);

        }, () => { OpenPlayStyle(null); });
    }

    /// <summary>
    /// The chosen matching type is carried through the multi area select, the stage select and the
    /// portal.
    /// </summary>
    private void OpenMultiRangeSelect()
    {
        var control = new QuestMultiOpenRangeController();
        SwitchActiveControl(control, () => {
            control.OnInitialize();
            control.OnSelectOrder = (eMATCHINGTYPE matchingType) => { OpenMultiPlayAreaSelectForOwner(matchingType); };
            control.OnCancel = () => { OpenPlayStyle(null); };

            control.Open();
        }, () => { OpenPlayStyle(null); });
    }

    private void OpenMultiPlayAreaSelectForOwner(eMATCHINGTYPE matchingType)
    {
        var control = new QuestAreaSelectController();
        SwitchActiveControl(control, () => {
            control.OnInitialize();
            control.OnSelectArea = (AreaInfo info) => { OpenStageSelectForOwner(matchingType, info, info.GetFirstDifficulty()); };

            ActivateChat(false);
            // Room creation lists the multi area data, so only reached boss stages are offered.
            control.OpenForRoomCreate(multiAreaInfoList, TutorialCallback);

        }, () => { OpenMultiRangeSelect(); });
    }

    private void OpenStageSelectForOwner(eMATCHINGTYPE matchingType, AreaInfo area, eSTAGE_DIFFICULTY firstDifficulty)
    {
        var control = new QuestStageSelectController();
        SwitchActiveControl(control, () => {
            activeController = control;
            control.OnInitialize();
            // A chosen stage goes through the start check before any detail or portal screen.
            control.OnSeletedStage = (StageInfo stage) => { CheckStageStart(matchingType, area, stage); };

            ActivateChat(false);
            control.Open(area, firstDifficulty, TutorialCallback);

        }, () =>
        {
            // Back returns to whichever area select led here, chosen by matching type.
            if(matchingType == eMATCHINGTYPE.SINGLE) { OpenFreePlayAreaSelect(); }
            else { OpenMultiPlayAreaSelectForOwner(matchingType); }
        });
    }

    /// <summary>
    /// Members can list all rooms or narrow the search by stage; both paths end in OpenRoomSelect.
    /// </summary>
    private void OpenFindRoom()
    {
        var control = new QuestRoomSearchMenuController();
        SwitchActiveControl(control, () => {
            control.OnInitialize();
            control.OnSearchFromAllRoom = () => { OpenRoomSelect(); };
            control.OnSearchFromStageId = () => { OpenMultiPlayAreaSelectForMember(); };

            ActivateChat(true);
            control.Open(TutorialCallback);

        }, () => { OpenPlayStyle(null); });
    }

    private void OpenMultiPlayAreaSelectForMember()
    {
        var control = new QuestAreaSelectController();
        SwitchActiveControl(control, () => {
            control.OnInitialize();
            control.OnSelectArea = (AreaInfo info) => { OpenStageSelectForMember(info, info.GetFirstDifficulty()); };

            ActivateChat(false);
            control.OpenForRoomSearch(multiAreaInfoList, TutorialCallback);

        }, () => { OpenFindRoom(); });
    }

    private void OpenStageSelectForMember(AreaInfo area, eSTAGE_DIFFICULTY difficulty)
    {
        var control = new QuestStageSelectController();
        SwitchActiveControl(control, () => {
            activeController = control;
            control.OnInitialize();
            control.OnSeletedStage = (StageInfo stage) => { OpenRoomSelect(area, stage); };

            ActivateChat(false);
            control.Open(area, difficulty, TutorialCallback);

        }, () => { OpenMultiPlayAreaSelectForMember(); });
    }

    private void OpenRoomCodeInput()
    {
        var control = new QuestRoomCodeInputController();
        SwitchActiveControl(control, () => {
            control.OnInitialize();
            // A failed join comes back to this code-input screen.
            control.OnRoomSelected = (Room selectedRoom) => { JoinRoom(selectedRoom, OpenRoomCodeInput); };
            // Stage lookup for rooms uses the multi area data.
            control.FindStageInfo = (ushort stageId) => { return FindStageInfo(true, stageId); };

            ActivateChat(true);
            control.Open();

        }, () => { OpenPlayStyle(null); });
    }

    /// <summary>
    /// Without area and stage, the room list is unfiltered and back returns to the search menu.
    /// </summary>
    private void OpenRoomSelect()
    {
        OpenRoomSelect(null, null);
    }

    private void OpenRoomSelect(AreaInfo area, StageInfo stage)
    {
        var control = new QuestRoomSelectController();
        SwitchActiveControl(control, () => {
            activeController = control;
            control.OnInitialize();
            // On a join error or back, the same room list reopens with the same area and stage.
            control.OnSeletedRoom = delegate (Room room) { JoinRoom(room, () => { OpenRoomSelect(area, stage); }); };
            control.GetStageInfo = (ushort id) => { return FindStageInfo(true, id); };

            ActivateChat(false);
            control.Open(stage, TutorialCallback);

        }, () => {
            // Back returns to the member stage select only when both area and stage came from it.
            if(area != null && stage != null) { OpenStageSelectForMember(area, stage.Master.stage_difficulty); }
            else { OpenFindRoom(); }
        });
    }

    /// <summary>
    /// Join errors and back both run onBack. Success opens the member detail screen with the room
    /// the join returned, and a battle that has already started is entered with the room passed in.
    /// </summary>
    private void JoinRoom(Room room, Action onBack)
    {
        var control = new QuestRoomJoinController();
        SwitchActiveControl(control, () => {
            control.OnError = onBack;
            control.OnJoinSuccessful = (Room selectedRoom) => { OpenStageDetailForMember(selectedRoom); };
            control.OnJustBattleStarted = () => { BattleStartForPortalMatchingFromMember(room); };

            var screenId = ApiErrorConfig.eSCREENID.PARTYFIND_BREAKIN_ROOMSELECT;
            control.Start(screenId, room);

        }, () => { onBack(); });
    }

    /// <summary>
    /// Start check for a selected stage; completion leads to the single detail screen for SINGLE,
    /// otherwise to portal creation, while cancel and back reopen stage select at the stage's own
    /// difficulty.
    /// </summary>
    private void CheckStageStart(eMATCHINGTYPE matchingType, AreaInfo area, StageInfo stage)
    {
        var control = new QuestStartCheckController();
        SwitchActiveControl(control, () => {
            control.OnCancel = () => { OpenStageSelectForOwner(matchingType, area, stage.Master.stage_difficulty); };
            if(matchingType == eMATCHINGTYPE.SINGLE) { control.OnComplete = () => { OpenStageDetailForSingle(area, stage); }; }
            else { control.OnComplete = () => { OpenPortal(matchingType, area, stage); }; }

            // The screen id selects the error configuration the check reports under.
            var screenId = (matchingType == eMATCHINGTYPE.SINGLE) ? ApiErrorConfig.eSCREENID.FREEMATCHING_STAGESELECT : ApiErrorConfig.eSCREENID.PARTYMATCHING_STAGESELECT;
            control.Start(screenId, stage.Master);

        }, () => { OpenStageSelectForOwner(matchingType, area, stage.Master.stage_difficulty); });
    }

    private void OpenPortal(eMATCHINGTYPE matchingType, AreaInfo area, StageInfo stage)
    {
        var control = new QuestOpenPortalController();
        SwitchActiveControl(control, () => {
            control.OnNext = (BattleStartInfo info) => { OpenStageDetailForOwner(info, area, stage); };
            control.OnCancel = () => { OpenStageSelectForOwner(matchingType, area, stage.Master.stage_difficulty); };
            
            // The portal is opened for the stage's boss_stage_id, and its result (BattleStartInfo)
            // feeds the owner detail screen.
            control.Open(stage.Master.boss_stage_id, matchingType);

        }, () => { OpenStageSelectForOwner(matchingType, area, stage.Master.stage_difficulty); });
    }

    private void OpenStageDetailForSingle(AreaInfo area, StageInfo stage)
    {
        var control = new QuestStageDetailForSingleController();
        SwitchActiveControl(control, () => {
            control.OnInitialize();
            // Starting goes through the optional stage-start scenario before the free-play battle
            // message.
            control.OnStageStart = () => { PlayStageStartScenario(stage.Master); };

            ActivateChat(true);
            control.Open(stage, TutorialCallback);

        }, () => { OpenStageSelectForOwner(eMATCHINGTYPE.SINGLE, area, stage.Master.stage_difficulty); });
    }

    private void OpenStageDetailForOwner(BattleStartInfo multiRoomInfo, AreaInfo area, StageInfo stage)
    {
        var control = new QuestStageDetailForMultiOwnerController();
        SwitchActiveControl(control, () => {
            control.OnInitialize();
            ActivateChat(true);
            // Without battle info, the room is exited back to the lobby top and an error is
            // logged, and no start handler is registered.
            if(multiRoomInfo == null)
            {
                control.ExitMultiRoom(CloseToLobbyTop);
                TriLogger.LogError("MultiStageDetailUI : BattleStartInfo not found");
                return;
            }
            control.OnGotoLobby = CloseToLobbyTop;
            control.OnStageStart = () => { BattleStartForPortalMatchingFromOwner(multiRoomInfo); };

            control.Open(multiRoomInfo, stage, TutorialCallback);

        }, () => { control.ExitMultiRoom(CloseToLobbyTop); });
    }

    private void OpenStageDetailForMember(Room joinRoom)
    {
        var control = new QuestStageDetailForMultiMemberController();
        SwitchActiveControl(control, () => {
            control.OnInitialize();
            ActivateChat(true);
            if(joinRoom == null)
            {
                control.ExitMultiRoom(CloseToLobbyTop);
                TriLogger.LogError("MultiStageDetailUI : Room not found");
                return;
            }
            // FindStageInfo can return null here, and that value is passed on unchanged to Open.
            var stage = FindStageInfo(true, (ushort)joinRoom.MasterStageId);
            control.OnGotoLobby = CloseToLobbyTop;
            control.OnBatterStart = () => { BattleStartForPortalMatchingFromMember(joinRoom); };

            control.Open(joinRoom, stage, TutorialCallback);
        }, () => { control.ExitMultiRoom(CloseToLobbyTop); });
    }

    /// <summary>
    /// Sends SetLock with a null payload before tearing down, then returns to the lobby top with
    /// onClosed still invoked.
    /// </summary>
    public void CloseToLobbyTop()
    {
        G.taskScheduler.SendMessage(TaskType.QuestTask, (ushort)TopUI.MainLogic.eRequest.SetLock, null);
        BackToQuestTop();
    }

    /// <summary>
    /// Same teardown, but Exit clears onClosed first, so the caller's close callback is skipped.
    /// </summary>
    public void CloseToOtherUI()
    {
        G.taskScheduler.SendMessage(TaskType.QuestTask, (ushort)TopUI.MainLogic.eRequest.SetLock, null);
        Exit();
    }
    #endregion

    #region StageStart
    private void PlayStageStartScenario(StageData stage)
    {
        // Free play is the only start that plays the stage-start scenario here; portal starts post
        // their messages directly.
        PlayStartScenario(stage, BattleStartForFreeMatching);
    }

    private void BattleStartForFreeMatching(StageData stage)
    {
        // The stage is named by boss_stage_id. The active screen is closed with no callback and
        // without OnRelease, and the lobby lock is not released on this path.
        G.taskScheduler.PostMessage(TaskType.QuestTask, QuestTask.MessageID_StageStartForFreeMatching, stage.boss_stage_id);
        activeController.Close(null);
        RequestRemove = true;
    }

    private void BattleStartForPortalMatchingFromOwner(BattleStartInfo battleStartInfo)
    {
        // Owner start forwards the BattleStartInfo from the portal step to QuestTask.
        G.taskScheduler.PostMessage(TaskType.QuestTask, QuestTask.MessageID_StageStartForPortalMatchingFromOwner, battleStartInfo);
    }

    private void BattleStartForPortalMatchingFromMember(Room joinedRoom)
    {
        // Member start forwards the joined room to QuestTask.
        G.taskScheduler.PostMessage(TaskType.QuestTask, QuestTask.MessageID_StageStartForPortalMatchingFromMember, joinedRoom);
    }
    #endregion

    #region Chat
    /// <summary>
    /// Group and main chat are always switched together to the same state.
    /// </summary>
    private void ActivateChat(bool isActive)
    {
        G.taskScheduler.SendMessage(TaskType.QuestTask, (ushort)LobbyItemActions.Message.SET_IN_GROUP_CHAT, isActive);
        G.taskScheduler.SendMessage(TaskType.QuestTask, (ushort)LobbyItemActions.Message.SET_IN_MAIN_CHAT, isActive);
    }
    #endregion

    public void PlayStartScenario(StageData stage, Action<StageData> onComplete)
    {
        // The scenario lookup is told whether this is the first play by checking for NEW status;
        // ActiveStages is indexed directly, so the stage must already be present there. An id of 0
        // means no scenario, and onComplete then runs synchronously.
        ushort scenarioId = ScenarioTiming.GetScenarioIdForStageStart(stage.boss_stage_id, G.UserInfo.ActiveStages[stage.boss_stage_id] == eSTAGE_USERSTATUS.NEW);
        if (scenarioId != 0) { G.dataloadManager.StartCoroutine(StageStartScenarioProgress(stage, scenarioId, onComplete)); }
        else { onComplete(stage); }
    }

    private System.Collections.IEnumerator StageStartScenarioProgress(StageData stage, ushort scenarioId, Action<StageData> onComplete)
    {
        // Waits for the fade-out and the scenario to finish before starting the battle through
        // onComplete.
        yield return G.dataloadManager.StartCoroutine(ScenarioTask.FadeOutToPlayScenario(ScenarioTask.eSCENARIO_TYPE.STAGE_START, scenarioId, stage.boss_stage_id, Tips.eSTAGESTATE.START, true));
        onComplete(stage);
    }
}
