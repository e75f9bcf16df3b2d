using System.Collections;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using System.Linq;
using UnityEngine;

namespace LANRIVEX.Task
{
    //=====================================================================
	//
	// QuestTask
	//
	//=====================================================================
    public class QuestTask : TaskBase
    {
        private static readonly float NoReactionTime = 5.0f;
        private static readonly int HiddenPosition = -1;

        public class EntryArgs
        {
            public EntryArgs()
            {
                Initialize(0, eSTAGERESULT.NONE, false, eSTAGE_RESULT_TRANSITION.NONE, null, new List<string>(), Mission.eLINK.NONE, false);
            }
            public EntryArgs(ushort fromStageId, eSTAGERESULT result, bool isFirstPlay, eSTAGE_RESULT_TRANSITION transitionType, ResultData.NewOpenDatas newOpenDatas, List<string> fellowSoldierFriendCodes, bool isPortalMatching)
            {
                Initialize(fromStageId, result, isFirstPlay, transitionType, newOpenDatas, fellowSoldierFriendCodes, Mission.eLINK.NONE, isPortalMatching);
            }
            public EntryArgs(Mission.eLINK openContentType)
            {
                Initialize(0, eSTAGERESULT.NONE, false, eSTAGE_RESULT_TRANSITION.NONE, null, new List<string>(), openContentType, false);
            }
            private void Initialize(ushort fromStageId, eSTAGERESULT result, bool isFirstPlay, eSTAGE_RESULT_TRANSITION transitionType, ResultData.NewOpenDatas newOpenDatas, List<string> fellowSoldierFriendCodes, Mission.eLINK openContentType, bool isPortalMatching)
            {
                FromStageId = fromStageId;
                StageResultType = result;
                IsFirstPlay = isFirstPlay;
                TransitionType = transitionType;
                OpenData = newOpenDatas;
                FellowSoldierFriendCodes = fellowSoldierFriendCodes;
                OpenContentType = openContentType;
                IsPortalMatching = isPortalMatching;
            }

            public ushort FromStageId
            {
                get;
                private set;
            }
            public eSTAGERESULT StageResultType
            {
                get;
                private set;
            }
            public bool IsFirstPlay
            {
                get;
                private set;
            }
            public ResultData.NewOpenDatas OpenData
            {
                get;
                private set;
            }
            public List<string> FellowSoldierFriendCodes
            {
                get;
                private set;
            }
            public eSTAGE_RESULT_TRANSITION TransitionType
            {
                get;
                private set;
            }
            public Mission.eLINK OpenContentType
            {
                get;
                private set;
            }
            public bool IsPortalMatching
            {
                get;
                private set;
            }

            public bool IsFirstWin
            {
                get
                {
                    return (StageResultType == eSTAGERESULT.WIN && IsFirstPlay);
                }
            }
        };

        //Mission Clear

        private MissionClearController missionClearController;

        private void OnCreateUIForMissionClear()
        {
            missionClearController = new MissionClearController();
            missionClearController.OnInitialize();
        }

        private void OnReleaseForMissionClear()
        {
            missionClearController.OnRelease();
        }

        private void StartMissionClearDisplay()
        {
            missionClearController.StartMissionDisplays(G.UserInfo.CleardMissionIds);
        }

        private bool IsMissionClearShowing()
        {
            return missionClearController.IsOpen;
        }

        private bool IsJumpMissionList()
        {
            return missionClearController.IsJumpMissionList;
        }

        //Mission List

        MissionTopController missionTopController;
        System.Collections.IEnumerator uiProgress;
        System.Collections.IEnumerator listRefreshProgress;

        private void OnCreateUIForMissionList()
        {
            missionTopController = new MissionTopController();
            missionTopController.OnInitialize();
            UpdateMissionAlert();
        }

        private void OnLateUpdateForMissionList()
        {
            if (uiProgress != null)
            {
                if (!uiProgress.MoveNext())
                {
                    uiProgress = null;

                    OnFinishedPlayTween();

                    if(isApiErrorOccurred) 
                    {
                        HeaderBackDelegate();
                    }
                }
            }

            if (listRefreshProgress != null)
            {
                if (!listRefreshProgress.MoveNext())
                {
                    listRefreshProgress = null;
                }
            }
        }

        private void OnReleaseForMissionList()
        {
            missionTopController.OnRelease();
        }

        private void OpenMissionList()
        {
            if (uiProgress != null)
            {
                return;
            }

            if (missionTopController.IsOpend)
            {
                return;
            }

            uiProgress = UIOpenProgress();
            m_State = eSTATE.MT_OPEN_TW_WAIT;
        }

        public void CloseMissionList()
        {
            if (uiProgress != null)
            {
                return;
            }

            if (!missionTopController.IsOpend)
            {
                return;
            }

            uiProgress = UICloseProgress(null);
        }

        private IEnumerator UIOpenProgress()
        {
            missionTopController.SetLoadingActive(true);

            //ロビーメニューとロビーの人間を閉じる
            G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, false);
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, UIButtonSequence.MESSAGE_ID_SHOW_LOBBYLOAD, true);

            G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYPLAYER, false);
            G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYNPC, false);

            m_LobbyScreenComponent.Close();

            //APIの応答を待つ
            RequestUpdateActiveMasterMission();
            while (isSendActiveMasterMissionApi)
            {
                yield return null;
            }

            missionTopController.SetLoadingActive(false);

            //失敗した場合プログレスを抜ける
            if (isApiErrorOccurred)
            {
                yield break;
            }

            //表示
            UpdateMissionAlert();
            missionTopController.Open();
            while (!missionTopController.IsOpend)
            {
                yield return null;
            }

            //アニメーション終了を伝える
            OnFinishedPlayTween();
            yield break;
        }

        private void UpdateMissionAlert()
        {
            bool isAlert = false;
            if (G.UserInfo.ActiveMissions != null)
            {
                isAlert = G.UserInfo.ActiveMissions.Exists(item => item.Status == ActiveMasterMission.eSTATUS.CLEARED);
            }
            m_LobbyScreenComponent.MissionButton.SetAlertActive(isAlert);
        }

        private IEnumerator UICloseProgress(System.Action onFinished)
        {
            //すでに閉じていると昇天
            if (!missionTopController.IsOpend)
            {
                if (onFinished != null)
                {
                    onFinished();
                }
                yield break;
            }

            //値を更新
            UpdateMissionAlert();

            //閉じる
            missionTopController.Close();
            while (!missionTopController.IsClosed)
            {
                yield return null;
            }

            //完了
            if (onFinished != null)
            {
                onFinished();
            }
            yield break;
        }

        private void RefreshMissionList()
        {
            listRefreshProgress = RefreshMissionListProgress();
        }

        private IEnumerator RefreshMissionListProgress()
        {
            if(isSendActiveMasterMissionApi)
            {
                yield break;
            }

            RequestUpdateActiveMasterMission();
            while (isSendActiveMasterMissionApi)
            {
                yield return null;
            }
        }

        private void JumpContentFromMission(Mission.eLINK link)
        {
            if (uiProgress != null)
            {
                return;
            }

            uiProgress = UICloseProgress(() =>
            {
                JumpContent(link);
            });
        }

        private void JumpContent(Mission.eLINK link)
        {
            switch (link)
            {

                case Mission.eLINK.QUEST_TOP:
                    OnPushMatchingSelect();
                    break;

                //初心者向けステージに遷移させます

                //騎士職
                case Mission.eLINK.QUEST_KNIGHT_FIRST_TRAINING:
                    OnPushMatchingSelect(NyIDParser.StageIDFromMultiID("255_0_01"));
                    break;
                //僧侶
                case Mission.eLINK.QUEST_HEALER_FIRST_TRAINING:
                    OnPushMatchingSelect(NyIDParser.StageIDFromMultiID("255_0_02"));
                    break;
                //狩人
                case Mission.eLINK.QUEST_HUNTER_FIRST_TRAINING:
                    OnPushMatchingSelect(NyIDParser.StageIDFromMultiID("255_0_03"));
                    break;
                //騎士職
                case Mission.eLINK.QUEST_KNIGHT_SECOND_TRAINING:
                    OnPushMatchingSelect(NyIDParser.StageIDFromMultiID("255_0_05"));
                    break;
                //僧侶
                case Mission.eLINK.QUEST_HEALER_SECOND_TRAINING:
                    OnPushMatchingSelect(NyIDParser.StageIDFromMultiID("255_0_06"));
                    break;
                //狩人
                case Mission.eLINK.QUEST_HUNTER_SECOND_TRAINING:
                    OnPushMatchingSelect(NyIDParser.StageIDFromMultiID("255_0_07"));
                    break;    

                //よそいき変更へ
                case Mission.eLINK.EQUIPMENT_TOP_AND_MAIN_TAB:
                    Wipe(HeaderFooterTask.MessageID_GoToCharacterEquipFromMission, new CharacterEquipTask.EntryArgs(CharacterEquipTopComponent.eTAB.MAIN, G.UserInfo.leaderJobCode));
                    break;
                case Mission.eLINK.EQUIPMENT_TOP_AND_SUB_TAB:
                    Wipe(HeaderFooterTask.MessageID_GoToCharacterEquipFromMission, new CharacterEquipTask.EntryArgs(CharacterEquipTopComponent.eTAB.SUB, G.UserInfo.leaderJobCode));
                    break;
                case Mission.eLINK.EQUIPMENT_TOP_AND_EQUIPMENT_SET:
                    Wipe(HeaderFooterTask.MessageID_GoToCharacterEquipFromMission, new CharacterEquipTask.EntryArgs(CharacterEquipTopComponent.eTAB.SET, G.UserInfo.leaderJobCode));
                    break;

                //キャラクター編成へ遷移させます
                case Mission.eLINK.CHARACTER_TOP:
                    Wipe(HeaderFooterTask.MessageID_GoToAreaCharacter, null);
                    break;

                //キャラクター強化テストへ遷移させます
                case Mission.eLINK.CHARACTER_ENHANCE:
                    Wipe(HeaderFooterTask.MessageID_GoToCharacterEnhanceFromMission, null);
                    break;

                //キャラクター転職へ遷移させます
                case Mission.eLINK.CHARACTER_EVOLUTION:
                    Wipe(HeaderFooterTask.MessageID_GoToCharacterEvolutionFromMission, null);
                    break;

                //キャラクターのインベントリへ遷移させます
                case Mission.eLINK.CHARACTER_INVENTRY:
                    Wipe(HeaderFooterTask.MessageID_GoToCharacterInventoryFromMission, null);
                    break;

                // キャラクター錬成
                case Mission.eLINK.CHARACTER_JEWEL:
                    Wipe(HeaderFooterTask.MessageID_GoToCharacterJewelFromMission, G.UserInfo.leaderJobCode);
                    break;

                //ガチャのトップへ遷移させます
                case Mission.eLINK.GACHA_TOP:
                    G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, 10003, null);
                    break;

                //アリーナトップへ遷移させます
                case Mission.eLINK.ARENA_TOP:
                    G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_OpenArenaMenu, null);
                    break;

                //アンケートへ遷移させます
                case Mission.eLINK.ENQUETE:
                    //アンケートバナーと同じ処理をします
                    OnPushEnqueteBanner();
                    break;
                default:
                    break;
            }
        }

        private void Wipe(ushort messageId, object param)
        {
            G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, messageId, param);
        }

        IEnumerator ResultClearMissionJumpTransition(System.Action onLinkOpen, System.Action onLinkClose, System.Action<Mission.eLINK> onSelectLink)
        {
            if (G.UserInfo.CleardMissionIds.Count == 0)
            {
                TriLogger.LogDebug("ResultClearMissionJumpTransition : CleardMissionId is zero");
            }

            foreach(ushort id in G.UserInfo.CleardMissionIds)
            {
                if(!G.missionDataHolder.ContainsKey(id))
                {
                    TriLogger.LogWarning("Mission data not found from CleardMissionId : id(" + id + ")");
                    continue;
                }

                Mission mission = G.missionDataHolder[id];
                if(mission.reward_type != Mission.eREWARD_TYPE.TRANSITION_OK && mission.reward_type != Mission.eREWARD_TYPE.TRANSITION_OK_CANCEL)
                {
                    continue;
                }

                Mission.eLINK selectedLink = Mission.eLINK.NONE;
                void IEnumerator_OnJump(Mission.eLINK select)
                {
                    selectedLink = select;
                }

                IEnumerator waitClose = OpenMissionTransitionDialog(mission, IEnumerator_OnJump);
                onLinkOpen();
                while (waitClose.MoveNext())
                {
                    yield return waitClose.Current;
                }
                onLinkClose();

                if (selectedLink != Mission.eLINK.NONE)
                {
                    onSelectLink(selectedLink);
                    yield break;
                }
            }

            yield break;
        }

        IEnumerator OpenMissionTransitionDialog(Mission mission, System.Action<Mission.eLINK> onJump)
        {
            bool showDialog = true;

            var modal = new CommonModalWindowData();
            modal.text = mission.TransitionMessage;
            var onOk = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, 
                                                               () => {
                                                                   CommonUITask.CloseModalDialog(() =>
                                                                    {
                                                                        onJump(mission.TransitionLink);
                                                                        showDialog = false;
                                                                    });
                                                               });
            if(mission.reward_type == Mission.eREWARD_TYPE.TRANSITION_OK)
            {
                modal.SetButton(onOk);
            }else
            {
                modal.SetButton(
                    new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.close,
                                                            () =>
                                                            {
                                                                showDialog = false;
                                                                CommonUITask.CloseModalDialog();
                                                            }),
                    onOk);
            }

            //ダイアログを表示する
            CommonUITask.OpenModalDialog(modal);
            while ( showDialog )
            {
                yield return null;
            }
        }

        private void RequestUpdateActiveMasterMission()
        {
            if (isSendActiveMasterMissionApi)
            {
                return;
            }

            isApiErrorOccurred = false;

            isSendActiveMasterMissionApi = true;

            var api = new RequestListupMissionList(
            ApiErrorConfig.eSCREENID.MISSION_TOP,
            UpdateApiMissionListComplete,
            UpdateApiMissionListError
            );
        }

        private void UpdateApiMissionListComplete()
        {
            isSendActiveMasterMissionApi = false;
            missionTopController.UpdateMissionList(G.UserInfo.ActiveMissions);
        }

        private void UpdateApiMissionListError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
            isSendActiveMasterMissionApi = false;
            isApiErrorOccurred = true;
        }

        private bool isSendActiveMasterMissionApi = false;
        private bool isApiErrorOccurred = false;

        private ushort m_PnlNewArea;
        private QuestNewAreaOpenComponent newAreaOpenComponent;
        private bool newArea_ScreenTapped;

        Dictionary<byte/*area id*/, List<eSTAGE_DIFFICULTY>> openDifficulty = new Dictionary<byte, List<eSTAGE_DIFFICULTY>>();
        List<byte> openAreas = new List<byte>();

        private bool IsNewArea()
        {
            PickupNewAreaAndStage();

            //新規のエリアがあったら再生する
            if (openDifficulty.Count != 0 || openAreas.Count != 0)
            {
                return true;
            }
            return false;
        }

        private void PickupNewAreaAndStage()
        {
            //最初の引数がなければ無視
            if (m_args.FromStageId == 0)
            {
                return;
            }

            //OpenDifficultyからOpenAreasを引いた
            openDifficulty = new Dictionary<byte, List<eSTAGE_DIFFICULTY>>(m_args.OpenData.m_newOpenDifficulty);
            openAreas = m_args.OpenData.m_newOpenAreas;

            foreach (var item in openAreas)
            {
                openDifficulty.Remove(item);
            }
        }

        IEnumerator NewArea_Initialize()
        {
            m_PnlNewArea = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_NewArea");
            if (m_PnlNewArea == 0)
            {
                TriLogger.Log("pre_Pnl_NewArea load error");
                yield break;
            }

            newAreaOpenComponent = m_UIManager.getTransform(m_PnlNewArea).gameObject.AddComponent<QuestNewAreaOpenComponent>();
            newAreaOpenComponent.OnTap = NewArea_OnScreenTap;

            yield return G.dataloadManager.StartCoroutine(NewAreaDisplay());
        }

        void NewArea_Finalize()
        {
            newAreaOpenComponent = null;
            m_UIManager.remove(m_PnlNewArea);
        }

        IEnumerator NewAreaDisplay()
        {
            foreach (var newArea in openAreas)
            {
                yield return G.dataloadManager.StartCoroutine(NewArea_Play(newArea));
            }

            foreach (var pariData in openDifficulty)
            {
                List<eSTAGE_DIFFICULTY> list = pariData.Value;
                foreach (var difficulty in list)
                {
                    yield return G.dataloadManager.StartCoroutine(NewArea_PlayDifficulty(difficulty, pariData.Key));
                }
            }
            NewArea_Finalize();
        }

        IEnumerator NewArea_Play(byte areaid)
        {
            newArea_ScreenTapped = false;

            newAreaOpenComponent.OpenArea(areaid);
            while(!newArea_ScreenTapped)
            {
                yield return null;
            }

            bool isClosed = false;

            newAreaOpenComponent.Close(() => { isClosed = true; });
            while (!isClosed)
            {
                yield return null;
            }
        }

        IEnumerator NewArea_PlayDifficulty(eSTAGE_DIFFICULTY difficulty, byte areaid)
        {
            newArea_ScreenTapped = false;

            newAreaOpenComponent.OpenDifficulty(difficulty, areaid);
            while (!newArea_ScreenTapped)
            {
                yield return null;
            }

            bool isClosed = false;

            newAreaOpenComponent.Close(() => { isClosed = true; });
            while (!isClosed)
            {
                yield return null;
            }
        }

        void NewArea_OnScreenTap()
        {
            newArea_ScreenTapped = true;
        }
        #region// fields

        public class CodeAndExterior
        {
            public CodeAndExterior(string _friendCode, Exterior _exterior)
            {
                friendCode = _friendCode;
                exterior = _exterior;
            }

            public string friendCode { get; private set; }
            public Exterior exterior { get; private set; }
        }

        public enum eRELATIONSHIP : byte
        {
            MYSELF,
            FELLOWSOLDIER,
            FRIEND_OR_GUILD,
            OTHER,
        }

        /// <summary>
        /// クエスト総合トップの状態
        /// </summary>
        private enum eSTATE : byte
        {
            NONE,

            /// <summary>
			/// 初期状態（放置）
			/// 
			/// 次遷移「MS_OPEN_TW_WAIT」
			/// </summary>
			START,

            /// <summary>
			/// 初期状態（演出再生中）
			/// 
			/// 次遷移「START」
			/// </summary>
			START_TW_WAIT,

            Q_CLOSE_TW_WAIT,

            /// <summary>
			/// マッチング選択表示中（演出再生中）
			/// 
			/// 次遷移「MS_WAIT」
			/// </summary>
			MS_OPEN_TW_WAIT,

            /// <summary>
            /// マッチング選択中（放置）
            /// 
            /// 次遷移「MS_BACK_TW_WAIT」
            /// </summary>
            MS_WAIT,

            /// <summary>
            /// 初期状態に戻る中（演出再生中）
            /// 
            /// 次遷移「START_TW_WAIT」
            /// </summary>
            MS_BACK_TW_WAIT,


            /// <summary>
            /// ミッションリスト表示中
            /// 
            /// 次遷移「MT_WAIT」
            /// </summary>
            MT_OPEN_TW_WAIT,
            /// <summary>
            /// ミッションリスト中
            /// 
            /// 初期画面に戻る場合
            /// 次遷移「MT_BACK_TW_WAIT」
            /// 
            /// 他ページに遷移する場合
            /// 次遷移「MT_MOVE_TW_WAIT」
            /// </summary>
            MT_WAIT,

            NS_OPEN_TW_WAIT,
            NS_WAIT,
            NS_BACK_TW_WAIT,

            AR_OPEN_TW_WAIT,
            AR_WAIT,
        };

        private enum eTOWNCAMERA : int
        {
            OPEN,
            DEFAULT,
            CHARACTERTAP,
        }

        #endregion// fields

        #region//LoadData

        public enum eLOADSTATE : byte
        {
            INITIALIZE,
            WAITING_REQUEST_AREAINFO,
            WAITING_RESPONSE_AREAINFO,
            WAITING_GOTOBATTLE_DIALOG,
            WAITING_GOTOARENA_DIALOG,
            WAITING_REQUEST_STAGELIST,
            WAITING_RESPONSE_STAGELIST,
            WAITING_REQUEST_MISSIONLIST,
            WAITING_RESPONSE_MISSIONLIST,
            WAITING_HIERARCHIE,
            WAITING_AREAMAP,
            WAITING_UPDATE_FRIEND,
            WAITING_REQUEST_UPDATE_GUILD,
            WAITING_RESPONSE_UPDATE_GUILD,
            WAITING_REQUEST_UPDATE_CAMPAIGN,
            WAITING_RESPONSE_UPDATE_CAMPAIGN,
            WAITING_UI,
            LOAD_COMPLETE,
            LOAD_ERROR,
        };

        private eLOADSTATE m_LoadState = eLOADSTATE.INITIALIZE;

        private GameObject m_WorldRoot;
        private GameObject m_LobbyMapRoot;
        private GameObject m_CameraGroupRoot;
        private GameObject m_CharacterFactoryRoot;
        private GameObject m_PlayersRoot;
        private GameObject m_LobbyMap;

        private GameObject m_TownParams;
        private Art_TownParams m_ArtTownParamsComponent;

        private BattleStartBoss m_BattleStartBoss;

        private RequestAreaInfo request;
        private byte loadingFlag;

        #endregion//LoadData

        #region//Task

        // エリア選択状態
        private eSTATE m_State = eSTATE.NONE;

        private UIManager m_UIManager = new UIManager();

        private ushort m_PnlLobbyScreen;
        private LobbyScreenComponent m_LobbyScreenComponent;
        private ServiceMessageController m_ServiceMessageControl;
        private OtherCharacterProfileComponent m_OtherProfileUI;
        private ArenaSelectController m_ArenaSelectController;

        private EntryArgs m_args;
        private System.Action TutorialCallback;
        private BattleResultTransitionComponent transitionComponent;

        // マッチング選択コントローラ
        private QuestListController stageSelectControl = new QuestListController();

        public QuestTask(EntryArgs args = null) : base(TaskType.QuestTask)
        {
            m_PnlLobbyScreen = 0;
            m_LobbyScreenComponent = null;
            m_args = args;
            OnReceiveArgsForTown(m_args);
        }

        public const ushort MessageID_PushQuestSelectForTutorial = 10000;
        public const ushort MessageID_PushMatchingSelectForTutorial = 10001;
        public const ushort MessageID_PushAreaSelectForTutorial = 10002;
        public const ushort MessageID_PushStageSelectForTutorial = 10003;
        public const ushort MessageID_PushStageStartForTutorial = 10004;

        public const ushort MessageID_RefreshMissionList = 10100;
        public const ushort MessageID_JumpContentFromMission = 10101;
        public const ushort MessageID_StartMissionClearDisplay = 10102;
        public const ushort MessageID_OpenMissionList = 10103;

        public const ushort MessageID_OpenServiceMessage = 10200;

        public const ushort MessageID_OpenArenaMenu = 10300;
        public const ushort MessageID_ArenaStart = 10303;

        /// <summary>
        /// メッセージ：ロビー全員のモデルデータ更新を要求
        /// int : 分類
        /// Message.param : Dictionary<fc, Exterior>
        /// </summary>
        public const ushort MessageID_UpdateLobbyPlayerModels = 20000;

        /// <summary>
        /// メッセージ：ロビー自分モデルの更新を要求
        /// int : 分類
        /// Message.param : Exterior
        /// </summary>
        public const ushort MessageID_UpdateMyPlayerModels = 20001;

        public const ushort MessageID_UpdateLobbyPlayerActiveTime = 20100;

        public const ushort MessageID_UpdateMyUserName = 20002;

        public const ushort MessageID_UpdateMyUserComment = 20003;

        public const ushort MessageID_ChannelConnected = 20004;
        public const ushort MessageID_ChannelChange = 20005;
        public const ushort MessageID_ChannelUnconnected = 20006;

        public const ushort MessageID_StageStartForFreeMatching = 50000;
        public const ushort MessageID_StageStartForPortalMatchingFromOwner = 50010;
        public const ushort MessageID_StageStartForPortalMatchingFromMember = 50011;

        private Dictionary<string, RoomMemberInfo> m_LobbyMemberList = new Dictionary<string, RoomMemberInfo>();
        
        private int posindex = 1;

        private static readonly int PlayerTownPosition = 0; // 自分を配置するロビー内ポジション

        private int posmax;

        /// <summary>
        /// メッセージ：キャラクターの詳細プロフィールを開くように要求
        /// int : 分類
        /// Message.param : UserProfile
        /// </summary>
        public const ushort MessageID_OpenCharacterDetailProfile = 30000;

        /// <summary>
        /// キャラクタークリックの許可、不許可コール
        /// </summary>
        public const ushort MessageID_SetEnableCharacterClick = 30001;

        private LobbyNpcComponent selectedNpc;
        private Camera townCamera;

        private ushort m_PnlLobbyPlayerProfile;
        private LobbyPlayerProfileComponent profileUI;

        private LobbyNavigatorNpcComponent navigatorNpc;

        /// <summary>
        /// カメラプロフィールにセットした場合に使えるいくつかの機能のOn/Off切り替え要求
        /// int : 分類
        /// Message.param : bool
        /// </summary>
        public const ushort MessageID_EnableOtherProfileScreenMode = 40000;


        public const ushort MessageID_ShowLobbyTop = 40101;

        private List<string> fellowSoldierFriendCodes = new List<string>();

        private void OnReceiveArgsForTown(EntryArgs args)
        {
            if(args != null && args.FellowSoldierFriendCodes != null)
            {
                fellowSoldierFriendCodes = args.FellowSoldierFriendCodes;
            }
        }

        private void OnReleaseForTown()
        {
            m_LobbyMemberList.Clear();
        }

        private eRELATIONSHIP GetRelationship(string friendCode)
        {
            if (friendCode == G.UserInfo.FriendCode)
            {
                return eRELATIONSHIP.MYSELF;
            }
            else if (fellowSoldierFriendCodes.Exists(code => code == friendCode))
            {
                return eRELATIONSHIP.FELLOWSOLDIER;
            }
            else 
            {
                return eRELATIONSHIP.OTHER;
            }
        }


        private int GetNextSpawnPosition()
        {
            if (posindex >= posmax)
            {
                posindex = 1;
            }

            return posindex++;
        }

        private void UpdateMyPlayerModel(Exterior exterior)
        {
            string friendCode = G.UserInfo.FriendCode;

            if (!m_LobbyMemberList.ContainsKey(friendCode))
            {
                m_LobbyMemberList.Add(friendCode, new RoomMemberInfo(friendCode, exterior, GetRelationship(friendCode)));
            }
            else 
            {
                m_LobbyMemberList[friendCode].UpdateActionTime();
            }

            m_LobbyMemberList[friendCode].RemoveModel();
            m_LobbyMemberList[friendCode].SetExterior(exterior);
            m_LobbyMemberList[friendCode].SpawnModel(PlayerTownPosition, m_CharacterFactoryRoot, m_ArtTownParamsComponent.playerPositions[PlayerTownPosition], null);
        }

        private void UpdateLobbyPlayerModels(IDictionary<string, Exterior> exteriors)
        {
            foreach (var item in exteriors)
            {
                OnReceivedAction(item.Key, item.Value);
            }
        }

        private void OnReceivedAction(string friendCode, Exterior exterior)
        {
            if (!m_LobbyMemberList.ContainsKey(friendCode))
            {
                m_LobbyMemberList.Add(friendCode, new RoomMemberInfo(friendCode, exterior, GetRelationship(friendCode)));
            }
            else
            {
                m_LobbyMemberList[friendCode].UpdateActionTime();
            }

            if (!m_LobbyMemberList[friendCode].IsSpawned)
            {
                Spawn(m_LobbyMemberList[friendCode], GetTownPositionState(), (playerFriendCode) =>
                {
                    G.taskScheduler.SendMessage(TaskType.ChatTask, 10300, m_LobbyMemberList[playerFriendCode]);
                });
            }
            else
            {
                G.taskScheduler.SendMessage(TaskType.ChatTask, 10300, m_LobbyMemberList[friendCode]);
            }
        }

        private bool[] GetTownPositionState()
        {
            var result = new bool[posmax];

            foreach (var item in m_LobbyMemberList.Values)
            {
                if(!item.IsSpawned)
                {
                    continue;
                }

                result[item.StandPosition] = true;
            }

            return result;
        }

        private void GetStandPositionRange(eRELATIONSHIP relationship, out int startIndex, out int maxMember)
        {
            startIndex = 0;
            maxMember = 0;

            switch (relationship)
            {
                case eRELATIONSHIP.FELLOWSOLDIER:
                    startIndex = 1;
                    maxMember = 2;
                    break;
                case eRELATIONSHIP.FRIEND_OR_GUILD:
                    startIndex = 3;
                    maxMember = G.configParamHolder.Param<int>(4100u) 
                        + G.configParamHolder.Param<int>(4101u);
                    break;
                default:
                    startIndex = 1;
                    maxMember = posmax - startIndex;
                    break;
            }
        }

        private void Spawn(RoomMemberInfo activatedExterior, bool[] positionState, System.Action<string> onSpawnComplete)
        {
            int startIndex;
            int maxMember;
            GetStandPositionRange(activatedExterior.Relationship, out startIndex, out maxMember);

            int resultPosition;
            RoomMemberInfo swapTarget;

            if (activatedExterior.Relationship != eRELATIONSHIP.OTHER)
            {
                FindSpawnPositionForZone(activatedExterior, positionState, startIndex, maxMember, out swapTarget, out resultPosition);
            }
            else
            {
                FindSpawnPositionForOtherMember(activatedExterior, positionState, startIndex, maxMember, out swapTarget, out resultPosition);
            }

            if (resultPosition != HiddenPosition)
            {
                // swap component 
                if (swapTarget != null)
                {
                    swapTarget.RemoveModel();
                }

                activatedExterior.SpawnModel(resultPosition, m_CharacterFactoryRoot, m_ArtTownParamsComponent.playerPositions[resultPosition], onSpawnComplete);
            }
        }

        private void FindSpawnPositionForZone(RoomMemberInfo activatedExterior, bool[] positionState, int startIndex, int maxMember, out RoomMemberInfo swapTarget, out int spawnPosition)
        {
            spawnPosition = HiddenPosition;
            swapTarget = null;

            for(int index = 0; index < maxMember; index++)
            {
                int pos = startIndex + index;
                // 空いている場所を見つけたらリターン
                if (!positionState[pos])
                {
                    spawnPosition = pos;
                    break;
                }

                RoomMemberInfo standMember 
                    = m_LobbyMemberList.First(item => item.Value.StandPosition == pos).Value;

                if(swapTarget != null && swapTarget.Relationship > standMember.Relationship)
                {
                    continue;
                }

                // 空いている場所がなかったら新しいモデルより、起動時刻が古いモデルを見つけて入れ替え
                if (activatedExterior.Relationship < standMember.Relationship)
                {
                    if (swapTarget == null)
                    {
                        swapTarget = standMember;
                        spawnPosition = pos;
                    }
                    else if (swapTarget.Relationship < standMember.Relationship)
                    {
                        swapTarget = standMember;
                        spawnPosition = pos;
                    }
                    else if (standMember.LastActionTime < swapTarget.LastActionTime)
                    {
                        swapTarget = standMember;
                        spawnPosition = pos;
                    }
                }
                else
                {
                    // 自分より起動しているNPCの中で最も起動時刻が古いイスは処理を行わない
                    if (!standMember.IsNoReaction)
                    {
                        continue;
                    }

                    if (swapTarget == null)
                    {
                        swapTarget = standMember;
                        spawnPosition = pos;
                    }
                    // 起動時刻が古いイスを特定
                    else if (standMember.LastActionTime < swapTarget.LastActionTime)
                    {
                        swapTarget = standMember;
                        spawnPosition = pos;
                    }
                }
            }
        }

        private void FindSpawnPositionForOtherMember(RoomMemberInfo activatedExterior, bool[] positionState, int startIndex, int maxMember, out RoomMemberInfo swapTarget, out int spawnPosition)
        {
            spawnPosition = HiddenPosition;
            swapTarget = null;

            for (int index = 0; index < maxMember; index++)
            {
                int pos = startIndex + index;
                // 空いている場所を見つけたらリターン
                if (!positionState[pos])
                {
                    spawnPosition = pos;
                    break;
                }

                RoomMemberInfo standMember
                    = m_LobbyMemberList.First(item => item.Value.StandPosition == pos).Value;

                if (activatedExterior.Relationship < standMember.Relationship)
                {
                    // スキップ
                }
                else
                {
                    // 自分よりフレンドコードが分類的に下のプレイヤーの中で最も起動時刻が古いイスを入れ替え対象に
                    if (!standMember.IsNoReaction)
                    {
                        continue;
                    }

                    if (swapTarget == null)
                    {
                        swapTarget = standMember;
                        spawnPosition = pos;
                    }
                    // 起動時刻が古いイスを特定
                    else if (standMember.LastActionTime < swapTarget.LastActionTime)
                    {
                        swapTarget = standMember;
                        spawnPosition = pos;
                    }
                }
            }
        }

        private void UpdateMyUserName()
        {
            RoomMemberInfo info = GetMyRoomMemberInfo();
            if (info != null)
            {
                info.Component.UpdateUserName(G.UserInfo.username);
            }
        }

        public RoomMemberInfo GetMyRoomMemberInfo()
        {
            if (m_LobbyMemberList != null && m_LobbyMemberList.ContainsKey(G.UserInfo.FriendCode))
            {
                return m_LobbyMemberList[G.UserInfo.FriendCode];
            }
            else
            {
                return null;
            }
        }

        public List<RoomMemberInfo> GetRoomMomberInfo(System.Func<RoomMemberInfo, bool> IsTarget)
        {
            var result = new List<RoomMemberInfo>();

            foreach (var item in m_LobbyMemberList.Values)
            {
                if (IsTarget(item))
                {
                    result.Add(item);
                }
            }

            return result;
        }

        public class RoomMemberInfo
        {
            public RoomMemberInfo(string friendCode, Exterior exterior, eRELATIONSHIP relationship)
            {
                FriendCode = friendCode;
                SetExterior(exterior);
                Relationship = relationship;
                UpdateActionTime();
                StandPosition = HiddenPosition;
            }

            /// <summary>
            /// フレンドコード
            /// </summary>
            public string FriendCode { get; private set; }
            public eRELATIONSHIP Relationship { get; private set; }

            /// <summary>
            /// 着せ替え情報を参照したときの日時
            /// </summary>
            public Exterior exterior { get; private set; }
            public System.DateTime LastActionTime { get; private set; }

            public int StandPosition { get; private set; }
            public LobbyNpcComponent Component{ get; private set; }

            public void SetExterior(Exterior exterior)
            {
                this.exterior = exterior;
            }

            public void UpdateActionTime()
            {
                LastActionTime = G.gameDateTime.Now;
            }

            public bool IsNoReaction
            {
                get
                {
                    return (G.gameDateTime.Now - LastActionTime).TotalSeconds > NoReactionTime;
                }
            }

            public bool IsSpawned
            {
                get
                {
                    return Component != null && StandPosition != HiddenPosition;
                }
            }

            public void SpawnModel(int position, GameObject factoryRoot, TownCharacterPosition positionData, System.Action<string> onSpawnComplete)
            {
                StandPosition = position;

                Component = LobbyNpcComponent.InstantiateNpc(
                    factoryRoot.transform,
                    FriendCode,
                    exterior,
                    new Vector3(positionData.posXZ.x, 0, positionData.posXZ.y),
                    Quaternion.Euler(0, positionData.rotY, 0),
                    onSpawnComplete);
            }

            public void RemoveModel()
            {
                if (Component != null)
                {
                    StandPosition = HiddenPosition;
                    Component.Remove();
                    Component = null;
                }
            }

            public bool IsSmallBalloonPosition
            {
                get 
                {
                    int startPositionOfSmallBalloon 
                        = G.configParamHolder.Param<int>(4100u)
                        + G.configParamHolder.Param<int>(4101u);
                    return startPositionOfSmallBalloon < StandPosition;
                }
            }
        }

        private void CameraChange(eTOWNCAMERA camIndex)
        {
            CameraChange(camIndex, Vector3.zero);
        }

        private void CameraChange(eTOWNCAMERA camIndex, Vector3 targetOffset)
        {
            var currentCamera = m_CameraGroupRoot.transform.Find(C.CAMERAGROUP_MAINCAMERA_PATH).gameObject;

            if ((int)camIndex >= m_ArtTownParamsComponent.townCameras.Length)
            {
                return;
            }

            var camera = m_ArtTownParamsComponent.townCameras[(int)camIndex];
            if(camera == null)
            {
                return;
            }


            TriLogger.Log("camera info:" + camera.animationName);

            Art_CameraControll ctrl = m_CameraGroupRoot.GetComponent<Art_CameraControll>();
            if (ctrl == null)
            {
                return;
            }

            //視野角度を設定。数値が大きくなると広く映る
            float fieldOfView = camera.fieldOfView;
            //カメラのFOVとして１度から１７９度までしか限定される。それ以外の数値が入っていた場合は可能な値に補正
            //参考：https://docs.unity3d.com/jp/525/ScriptReference/Camera-fieldOfView.html
            if (fieldOfView < 1.0f || fieldOfView > 179.0f)
            {
                fieldOfView = 60.0f;
            }
            currentCamera.GetComponent<Camera>().fieldOfView = fieldOfView;

            Vector3 target = camera.targetPosition+ targetOffset;
            Vector3 position = camera.cameraPosition + targetOffset;
            Debug.Log("camera:" + position.x + "," + position.y + "," + position.z);
            Debug.Log("target:" + target.x + "," + target.y + "," + target.z);

            ctrl.setTimeCamera(
                position,
                target,
                camera.moveTime,
                camera.easeType
            );
        }

        private bool EnableCharacterClick { get; set; }

        private void SetEnableCharacterClick(bool isEnable)
        {
            EnableCharacterClick = isEnable;
            if (!EnableCharacterClick)
            {
                if (selectedNpc != null)
                {
                    CloseProfile();
                    return;
                }
            }
        }

        private void CreatePlayerProfileUI()
        {
            m_PnlLobbyPlayerProfile = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_LobbyPlayerProfile");
            if (m_PnlLobbyPlayerProfile == 0)
            {
                TriLogger.Log("pre_Pnl_LobbyPlayerProfile load error");
                return;
            }

            profileUI = m_UIManager.getTransform(m_PnlLobbyPlayerProfile).gameObject.AddComponent<LobbyPlayerProfileComponent>();
        }

        // MVC的に見れば、MクラスとVコンポーネントはギリギリ2択なのでControllerを定義して役割を明確化したい所ですが、
        // 一旦コストを下げるために直接的に記述しています
        void OnLateUpdate_CharacterSelect()
        {
            if (m_LoadState != eLOADSTATE.LOAD_COMPLETE)
            {
                return;
            }

            if (!EnableCharacterClick)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                if(CantPickupNPC())
                {
                    return;
                }

                var newNPC = PickupNpc();
                if (newNPC != null)
                {
                    OpenProfile(newNPC);
                }
                else
                {
                    if (selectedNpc != null)
                    {
                        CloseProfile();
                    }
                }
            }
        }

        private void OpenProfile(LobbyNpcComponent newNPC)
        {
            selectedNpc = newNPC;
            G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_EnableOtherProfileScreenMode, true);

            SetCameraZoomHide();
            NpcCloseUp();
            profileUI.PreOpen(selectedNpc.profile.Name);

            // キャラクターのプロフィール取得リクエスト
            G.dataloadManager.StartCoroutine(selectedNpc.RequestProfile(
                    (result) =>
                    {
                        // 他キャラプロフィールの取得完了待ちの場合は何もしない
                        if (selectedNpc == null || result.FriendCode != selectedNpc.FriendCode)
                        {
                            return;
                        }

                        profileUI.Open(result);
                    }));
        }

        private void CloseProfile()
        {
            if (selectedNpc != null)
            {
                G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_EnableOtherProfileScreenMode, false);
                ResetCameraZoomHide();
                ResetLongShot();
            }
        }

        private LobbyNpcComponent PickupNpc()
        {
            if (townCamera == null)
            {
                var currentCamera = m_CameraGroupRoot.transform.Find(C.CAMERAGROUP_MAINCAMERA_PATH).gameObject;
                townCamera = currentCamera.GetComponent<Camera>();
            }

            if (townCamera == null)
            {
                return null;
            }

            Vector3 pos = Input.mousePosition;
            var hits = RayCheckModule.GetHitsByScreenPoint(pos.x, pos.y, 1 << LayerMask.NameToLayer("Player"), townCamera);
            foreach (RaycastHit hit in hits)
            {
                var newNpc = hit.collider.gameObject.GetComponent<LobbyNpcComponent>();
                if (newNpc != null
                    && (selectedNpc == null
                     || selectedNpc.FriendCode != newNpc.FriendCode))
                {
                    return newNpc;
                }

                var navigate = hit.collider.gameObject.GetComponent<LobbyNavigatorNpcComponent>();
                if (navigate != null)
                {
                    navigate.PlayRandomAnimation();
                }
            }

            return null;
        }

        private void NpcCloseUp()
        {
            CameraChange(eTOWNCAMERA.CHARACTERTAP, selectedNpc.transform.position);

            var camera = m_ArtTownParamsComponent.townCameras[2];
            iTween.RotateTo(selectedNpc.gameObject, Vector3.zero, camera.moveTime);
        }

        private void ResetLongShot()
        {
            CameraChange(eTOWNCAMERA.DEFAULT);

            var camera = m_ArtTownParamsComponent.townCameras[1];
            iTween.RotateTo(selectedNpc.gameObject, selectedNpc.standEulerRotation, camera.moveTime);

            selectedNpc = null;
            profileUI.Close();
        }

        private void SetCameraZoomHide()
        {
            var npcCameraPos = selectedNpc.transform.position.z;

            foreach (var item in m_LobbyMemberList.Values)
            {
                // 未表示のプレイヤーは除外
                if (!item.IsSpawned)
                {
                    continue;
                }

                item.Component.NamePlate.SetActive(false);
                if (item.Component == selectedNpc)
                {
                    continue;
                }

                item.Component.SetCameraZoomHide(npcCameraPos);
            }
        }

        private void ResetCameraZoomHide()
        {
            foreach (var item in m_LobbyMemberList.Values)
            {
                // 未表示のプレイヤーは除外
                if (!item.IsSpawned)
                {
                    continue;
                }

                item.Component.ResetCameraZoomHide();
            }
        }

        private bool CantPickupNPC()
        {
            return UICamera.Raycast(Input.mousePosition);
        }

        public bool IsOpenProfile()
        {
            return selectedNpc != null;
        }

        #region// for TownWalkNpc

        private Dictionary<byte/*setIndex*/, NowApperWalkNpc> nowAppearNpcs;

        private bool IsTaskReleased_ForTownWalkNpc
        {
            get
            {
                return nowAppearNpcs == null;
            }
        }

        IEnumerator SetupTownWalkNpc()
        {
            nowAppearNpcs = new Dictionary<byte, NowApperWalkNpc>(m_ArtTownParamsComponent.walkNpcSets.Length);

            byte setIndex = 0;
            while (setIndex < m_ArtTownParamsComponent.walkNpcSets.Length)
            {
                var npcSet = m_ArtTownParamsComponent.walkNpcSets[setIndex];
                byte popNpcIndex = (byte)UnityEngine.Random.Range(0, npcSet.prefabName.Length);

                void IEnumerator_OnComplete(LobbyWalkNpcComponent loadedNpc)
                {
                    nowAppearNpcs.Add(setIndex, new NowApperWalkNpc(popNpcIndex, loadedNpc));
                }

                yield return G.dataloadManager.StartCoroutine(LoadWalkNpc(npcSet.prefabName[popNpcIndex], IEnumerator_OnComplete));

                ++setIndex;
            }

            PopNavigator();
        }
        
        private void OnReleaseForTownWalkNpc()
        {
            nowAppearNpcs.Clear();
            nowAppearNpcs = null;
            navigatorNpc = null;
        }

        private void SwitchWalkNpc(byte setIndex, int nowIndex)
        {
            var npcSet = m_ArtTownParamsComponent.walkNpcSets[setIndex];

            var removeTarget = nowAppearNpcs[setIndex];
            byte nextIndex = 0;
            if(removeTarget.npc != null)
            {
                //アニメーションの本体を削除
                nextIndex = (byte)(removeTarget.npcIndex + 1);
                GameObject.Destroy(removeTarget.npc.gameObject);
            }
            nowAppearNpcs[setIndex] = null;

            if (npcSet.prefabName.Length <= nextIndex)
            {
                nextIndex = 0;
            }

            G.dataloadManager.StartCoroutine(LoadWalkNpc(npcSet.prefabName[nextIndex], 
                (loadedNpc) => 
                {
                    nowAppearNpcs[setIndex] = new NowApperWalkNpc(nextIndex, loadedNpc);
                }));
        }

        private class NowApperWalkNpc
        {
            public byte npcIndex;
            public LobbyWalkNpcComponent npc;

            public NowApperWalkNpc(byte npcIndex, LobbyWalkNpcComponent npc)
            {
                this.npcIndex = npcIndex;
                this.npc = npc;
            }
        }

        IEnumerator LoadTownNpcModel(string prefabName, System.Action<GameObject> OnComplete)
        {
            var splitCode = prefabName.Split('_');
            var prefabPath = "Towns/mobs/" + splitCode[2] + "/" + prefabName;

            GameObject prefab = null;
            yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync(prefabPath, (loadedAsset) => { prefab = loadedAsset; }));
            if (IsTaskReleased_ForTownWalkNpc)
            {
                yield break;
            }

            if (prefab == null)
            {
                m_LoadState = eLOADSTATE.LOAD_ERROR;
                yield break;
            }

            //歩くNpc自体はどんどん差し替えて更新する、侵入防止壁はセットなので更新なし
            var lobbyNpc = GameObject.Instantiate(prefab) as GameObject;
            if (lobbyNpc == null)
            {
                m_LoadState = eLOADSTATE.LOAD_ERROR;
                yield break;
            }
            G.dataloadManager.RepairMaterialOfInstantiatedObject(lobbyNpc);

            if (m_CharacterFactoryRoot != null)
            {
                lobbyNpc.transform.SetParentAndReset(m_CharacterFactoryRoot.transform);
            }
            else
            {
                lobbyNpc.transform.SetParentAndReset(m_LobbyMap.transform);
                lobbyNpc.transform.localPosition = new Vector3(0, -1000, 0);
            }
            
            OnComplete(lobbyNpc);
        }

        IEnumerator LoadWalkNpc(string prefabName, System.Action<LobbyWalkNpcComponent> OnComplete)
        {
            LobbyWalkNpcComponent component = null;
            yield return G.dataloadManager.StartCoroutine(LoadTownNpcModel(prefabName, (lobbyNpc) => { component = lobbyNpc.AddComponent<LobbyWalkNpcComponent>(); }));
            yield return new WaitForFixedUpdate();//NavMeshAgent構築のため1f待つ
            if (IsTaskReleased_ForTownWalkNpc)
            {
                if(component != null && component.gameObject != null)
                {
                    GameObject.Destroy(component.gameObject);
                }
                
                yield break;
            }

            component.gameObject.transform.SetParentAndReset(m_LobbyMap.transform);
            OnComplete(component);
        }

        void OnLateUpdate_TownWalkNpc()
        {
            if (m_LoadState != eLOADSTATE.LOAD_COMPLETE)
            {
                return;
            }

            var setIndexEnum = nowAppearNpcs.GetEnumerator();
            while(setIndexEnum.MoveNext())
            {
                var element = setIndexEnum.Current;
                if(element.Value == null || element.Value.npc == null)
                {
                    continue;
                }

                if(!element.Value.npc.IsRouteDone())
                {
                    continue;
                }

                switchWalker.Add(element.Key, element.Value.npcIndex);
            }

            var switchWalkerEnum = switchWalker.GetEnumerator();
            while(switchWalkerEnum.MoveNext())
            {
                System.Collections.Generic.KeyValuePair<byte, byte> element = switchWalkerEnum.Current;
                SwitchWalkNpc(element.Key, element.Value);
            }

            switchWalker.Clear();
        }

        Dictionary<byte, byte> switchWalker = new Dictionary<byte, byte>();

        private void PopNavigator()
        {
            byte navigatorIndex = (byte)(LANRIVEX.Tables.Mission.IsCassNavigation() ? 1 : 0);

            var npcSet = m_ArtTownParamsComponent.systemPositions[navigatorIndex];
            G.dataloadManager.StartCoroutine(LoadNavigator(npcSet.prefabName,
                (npcComponent) =>
                {
                    navigatorNpc = npcComponent;
                    navigatorNpc.transform.localPosition = new Vector3(npcSet.posXZ.x, 0, npcSet.posXZ.y);
                    navigatorNpc.transform.localRotation = Quaternion.AngleAxis(npcSet.rotY, Vector3.up);
                }));
        }

        IEnumerator LoadNavigator(string prefabName, System.Action<LobbyNavigatorNpcComponent> OnComplete)
        {
            LobbyNavigatorNpcComponent component = null;
            yield return G.dataloadManager.StartCoroutine(LoadTownNpcModel(prefabName, (lobbyNpc) => { component = lobbyNpc.AddComponent<LobbyNavigatorNpcComponent>(); }));
            yield return new WaitForFixedUpdate();

            //NavMeshAgent構築のため1f待つ
            if (IsTaskReleased_ForTownWalkNpc)
            {
                if(component != null && component.gameObject != null)
                {
                    GameObject.Destroy(component.gameObject);
                }
                yield break;
            }

            component.gameObject.transform.SetParentAndReset(m_LobbyMap.transform);
            OnComplete(component);
        }

        #endregion// for TownWalkNpc

        public override void OnInitialize()
        {
            initializeProgressRoutine = InitializeProgress();
            G.dataloadManager.StartCoroutine(initializeProgressRoutine);
        }

        System.Collections.IEnumerator initializeProgressRoutine;

        IEnumerator InitializeProgress()
        {
            bool isCloseAnimPlaiyng = true;

            m_LobbyScreenComponent.StandbyPosition(()=>
            {
                isCloseAnimPlaiyng = false;
                OnFinishedPlayTween();
            });

            while(isCloseAnimPlaiyng)
            {
                yield return null;
            }

            if (m_args != null && m_args.FromStageId != 0)
            {
                HideLoading();

                ushort scenarioId = 0;
                if (m_args.StageResultType == eSTAGERESULT.WIN)
                {
                    scenarioId = ScenarioTiming.GetScenarioIdForStageWin(m_args.FromStageId, m_args.IsFirstPlay);
                }
                else
                {
                    scenarioId = ScenarioTiming.GetScenarioIdForStageLose(m_args.FromStageId, m_args.IsFirstPlay);
                }

                if (scenarioId != 0)
                {
                    yield return G.dataloadManager.StartCoroutine(PlayFirstWinScenarioToTaskStart(m_args.FromStageId, scenarioId));
                }

                ShowLoading();
            }

            // BGM
            G.audioManager.PlayBGM(1, 1.0f);

            //他のプレイヤーを見えるようにする
            if (UseChannelConnect)
            {
                G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_ChatConnect, null);
            }
            else
            {
                UpdateLobbyExteriors();
                SetExterior();
            }
            G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_GuildChatConnect, null);

            // 自分を見えるようにする
            G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_UpdateExterior, null);

            LoadTaskManager.FadeIn();

            // NewAreaDialog Open
            if (m_args != null && m_args.FromStageId != 0 && m_args.IsFirstWin && IsNewArea())
            {
                HideLoading();
                yield return G.dataloadManager.StartCoroutine(NewArea_Initialize());
                ShowLoading();
            }

            SendBattleReadRequest();

            StartMissionClearDisplay();
            var isMissionClearShowed = IsMissionClearShowing();
            if(isMissionClearShowed)
            {
                HideLoading();
            }
   
            while (IsMissionClearShowing())
            {
                yield return null;
            }

            if(isMissionClearShowed)
            {
                ShowLoading();
            }
            
            //遷移先のリンクを元にロビー画面起動タスクの開始時に起動する遷移状況を変更する
            Mission.eLINK selectedLink = Mission.eLINK.NONE;

            yield return G.dataloadManager.StartCoroutine(
                ResultClearMissionJumpTransition(
                    () => { HideLoading(); },
                    () => { ShowLoading(); },
                    (Mission.eLINK link) => { selectedLink = link; }));
            G.UserInfo.CleardMissionIds.Clear();

            if(m_args != null && selectedLink == Mission.eLINK.NONE)
            {
                selectedLink = m_args.OpenContentType;
            }

            HideLoading();

            bool isLobbyMenuOpend = false;

            if (selectedLink == Mission.eLINK.NONE 
                && !BattleResultController.IsItemOverflowForTransition()
                && !IsJumpMissionList()
                && m_args != null)
            {
                if (m_args.TransitionType == eSTAGE_RESULT_TRANSITION.WIN_BY_LOBBYSIDE) 
                {
                    yield return G.dataloadManager.StartCoroutine(StartStageTransition(m_args.IsPortalMatching,
                        () => { isLobbyMenuOpend = true; },
                        () => { selectedLink = Mission.eLINK.CHARACTER_TOP; },
                        true));
                }
                else if(m_args.TransitionType == eSTAGE_RESULT_TRANSITION.LOSE_BY_LOBBYSIDE)
                {
                    yield return G.dataloadManager.StartCoroutine(StartStageTransition(m_args.IsPortalMatching,
                        () => { isLobbyMenuOpend = true; },
                        () => { selectedLink = Mission.eLINK.CHARACTER_TOP; },
                        false));
                }
            }

            RequestUpdateMissionAlert();
            RequesStoreLineupUpdate();
            m_LobbyScreenComponent.MessageButton.SetActive(false);
            m_ServiceMessageControl.UpdateInventoryMessages();
            m_ArenaSelectController.RequestArenaList();

            if (!isLobbyMenuOpend
                && selectedLink == Mission.eLINK.NONE 
                && !m_ArenaSelectController.IsOpend
                && !IsJumpMissionList())
            {
                //以上何もなければ初期表示

                // 演出待ち状態に
                m_State = eSTATE.START_TW_WAIT;
                // 演出再生
                m_LobbyScreenComponent.Open(OnFinishedPlayTween);

                G.taskScheduler.SendMessage(TaskType.ChatTask, 10201, false);
            }

            if (selectedLink != Mission.eLINK.NONE)
            {
                //リンクへジャンプさせる
                JumpContent(selectedLink);
            }
            else if (BattleResultController.IsItemOverflowForTransition() 
                && m_args != null 
                && m_args.TransitionType != eSTAGE_RESULT_TRANSITION.NONE)
            {
                //遷移無しでアイテム超過がある
                OpenOverflowDialog();
            }
            else if (!isLobbyMenuOpend)
            {
                G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, true);
            }

            if (request.BattleInProgress != null)
            {
                //バトル途中のボスがいたら
                m_BattleStartBoss = request.BattleInProgress;
                OpenBattleInProgressDialog(330685, GotoBattle, ForceRetireAndGotoLobby);
            }
            else if (request.ArenaBattleInProgress != null)
            {
                //アリーナのバトル途中が存在したら
                OpenArenaBattleInProgressDialog(330687, () => { GotoArena(request.ArenaBattleInProgress); });
            }

            initializeProgressRoutine = null;
        }

        private void onRetireComplete(ApiBase data)
        {
        }

        private void onRetireError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
        }

        private void ForceRetireAndGotoLobby()
        {
            var retireApi = new ApiForceRetire();
            retireApi.Initialize(ApiErrorConfig.eSCREENID.LOBBY, onRetireComplete, onRetireError);
            WebRequestManager.WebRequest(retireApi);
        }

        private void OpenBattleInProgressDialog(uint messageId, System.Action onDecide, System.Action onForceRetireToLogin)
        {
            //ダイアログを表示する
            var modal = new CommonBackOkWindowData();
            {
                modal.text = String.ConvertString(messageId);
                modal.onBack = () => 
                {
                    onForceRetireToLogin();
                    CommonUITask.CloseModalDialog();
                };
                modal.onOk = () => 
                {
                    onDecide();
                    CommonUITask.CloseModalDialog();
                };
            }
            CommonUITask.OpenModalDialog(modal);
        }

        private void OpenArenaBattleInProgressDialog(uint messageId, System.Action onDecide)
        {
            //ダイアログを表示する
            var modal = new CommonModalWindowData();
            {
                modal.text = String.ConvertString(messageId);
                var answerSetting = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
                {
                    onDecide();
                    CommonUITask.CloseModalDialog();
                });
                modal.SetButton(answerSetting);
            }
            CommonUITask.OpenModalDialog(modal);
        }

        private void OpenOverflowDialog()
        {
            if (G.ItemInventory.IsItemOverflow())
            {
                //ダイアログを表示する
                TaskBase returnTask = G.taskScheduler.GetTask(TaskType.QuestTask);
                CommonUITask.ShowItemOverflowDialog(returnTask, () =>
                {
                    G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, true);
                });
                return;
            }

            if (G.JewelInventory.IsItemOverflow())
            {
                //ダイアログを表示する
                TaskBase returnTask = G.taskScheduler.GetTask(TaskType.QuestTask);
                var noticeText = G.stringsParamHolder.Param<string>(393719u);
                CommonUITask.ShowJewelOverflowDialog(returnTask, noticeText, () =>
                {
                    G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, true);
                });
                return;
            }
        }

        private void RequestUpdateMissionAlert()
        {
            UpdateMissionAlert();
        }

        private void RequesStoreLineupUpdate()
        {
            m_LobbyScreenComponent.LimitedStoreButton.SetActive(false);
            m_LobbyScreenComponent.LimitedStoreButton.SetAlertActive(false);
            m_LobbyScreenComponent.StoreButton.SetAlertActive(false);
            System.Action callback = () =>
            {
                var questTask = G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask;
                if (questTask != null)
                {
                    questTask.UpdateStoreAlert();
                }
            };
            G.taskScheduler.SendMessage(TaskType.StoreTask, StoreTask.MessageID_UpdateStoreLineup, callback);
        }

        private void UpdateStoreAlert()
        {
            //限定ストアの表示
            var isVisibleLimited = (bool)G.taskScheduler.SendMessage(TaskType.StoreTask,
                StoreTask.MessageID_ActiveStoreAlert, eSTORE_TYPE.LIMITED);
            m_LobbyScreenComponent.LimitedStoreButton.SetActive(isVisibleLimited);

            //アラートの表示
            var isActiveAlert = (bool)G.taskScheduler.SendMessage(TaskType.StoreTask,
                StoreTask.MessageID_ActiveNormalStoreAlert, null);
            m_LobbyScreenComponent.StoreButton.SetAlertActive(isActiveAlert);
        }

        private bool UseChannelConnect
        {
            get
            {
                return ChatTask.g_theInstance.UseChannelConnect();
            }
        }

        //初勝利Mission演出
        /// <summary>
        /// 初回クリアした際にシナリオの再生を行い、クエストタスクをスタートさせる
        /// </summary>
        protected IEnumerator PlayFirstWinScenarioToTaskStart(ushort stageId, ushort scenarioId)
        {
            yield return G.dataloadManager.StartCoroutine(ScenarioTask.DirectPlayScenario(ScenarioTask.eSCENARIO_TYPE.STAGE_WIN, scenarioId));
            yield return G.dataloadManager.StartCoroutine(ScenarioTask.FadeOutToReleaseScenarioTask(stageId, Tips.eSTAGESTATE.NONE, true));
        }

        /// <summary>
        /// バトルの最終リザルトを既読化リクエストの要求
        /// </summary>
        private void SendBattleReadRequest()
        {
            var battleRequest = new ApiBattleReadStageResult();

            battleRequest.Initialize(ApiErrorConfig.eSCREENID.LOBBY, OnBattleReadRequestComplete, OnBattleReadRequestError);

            WebRequestManager.WebRequest(battleRequest);
        }

        /// <summary>
        /// バトルの最終リザルトを既読化リクエストのコールバック：リクエスト成功
        /// </summary>
        private void OnBattleReadRequestComplete(ApiBase api)
        {
            OnRecvBattleReadRequest(api);
        }

        /// <summary>
        /// バトルの最終リザルトを既読化リクエストのコールバック：リクエスト失敗
        /// </summary>
        private void OnBattleReadRequestError(ApiBase api, ApiErrorConfig.eACTION errorAction)
        {
            OnRecvBattleReadRequest(api);
        }

        /// <summary>
        /// バトルの最終リザルトを既読化リクエスト応答
        /// </summary>
        private void OnRecvBattleReadRequest(ApiBase api)
        {
        }

        public override void OnRelease()
        {
            HideLoading();

            if (initializeProgressRoutine != null)
            {
                G.dataloadManager.StopCoroutine(initializeProgressRoutine);
                initializeProgressRoutine = null;
            }

            //ストアラインナップそのものに紐づくコールバックを消し込む
            G.taskScheduler.SendMessage(TaskType.StoreTask, StoreTask.MessageID_StopListUpdate, null);
            
            //よそいきを隠す
            G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYPLAYER, false);
            G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYNPC, false);

            G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MESSAGE_ID_CHANNELLIST_RELEASE, null);

            m_ServiceMessageControl.OnRelease();
            m_ArenaSelectController.OnRelease();

            //マップを消す
            GameObject.Destroy(m_TownParams);
            GameObject.Destroy(m_LobbyMap);
            GameObject.Destroy(m_PlayersRoot);
            m_CameraGroupRoot = null;
            GameObject.Destroy(m_LobbyMapRoot);
            GameObject.Destroy(m_WorldRoot);

            ScenarioTask.DirectReleaseScenarioTask();

            OnReleaseForTown();
            OnReleaseForTownWalkNpc();
            OnReleaseForMissionList();
            OnReleaseForMissionClear();

            OnReleaseForStageSelect();

            m_UIManager.cleanUp();

            base.OnRelease();
        }

        public override void OnLateUpdate()
        {
            OnLateUpdate_CharacterSelect();
            OnLateUpdate_TownWalkNpc();
            OnLateUpdateForMissionList();
            if(m_ArenaSelectController != null)
            {
                m_ArenaSelectController.OnLateUpdate();
            }
        }

        public override System.Collections.Generic.List<string> GetRequiredBundles()
        {
            var bundles = base.GetRequiredBundles();
            bundles.Add("shaders.unity3d");
            bundles.Add("motion_to_face.unity3d");
            bundles.Add("home_icons.unity3d");
            // The stage screens show the boss icons of this bundle.
            bundles.Add("boss_icons.unity3d");
            return bundles;
        }

        private void Initialize()
        {
            m_LoadState = eLOADSTATE.WAITING_REQUEST_AREAINFO;
            G.taskScheduler.PostMessage(TaskType.ChatTask, 10006, eCHAT_MESSAGE_TYPE.CHANNEL);
            G.taskScheduler.PostMessage(TaskType.ChatTask, 10010, null);
            G.taskScheduler.PostMessage(HeaderFooterTask.TASKCODE, 20010, HeaderFooterTask.FooterButtonType.LobbyTop);
            G.taskScheduler.PostMessage(HeaderFooterTask.TASKCODE, UIButtonSequence.MESSAGE_ID_SHOW_LOBBYLOAD, false);
            G.taskScheduler.PostMessage(TaskType.ChatTask, 10201, true);
        }

        private void SetExterior()
        {
            var apiGetCharacterInfo = new ApiGetCharacterInfoForEquipmentList();
            G.JewelInventory.UpdateInventory((jewels, jewelUpdateMessage) =>
            {
                G.ItemInventory.UpdateInventory((items, res) =>
                {
                    apiGetCharacterInfo.Request((infos) =>
                    {
                        SendSetExterior(items, infos);
                    });
                });
            });
        }

        private void SendSetExterior(List<ItemInfo> items, List<CharacterInfoForEquipment> characterInfos)
        {
            var character = characterInfos.FirstOrDefault(item => item.ClassCode == (byte)G.UserInfo.leaderJobCode);

            uint mainItemId = items.FirstOrDefault(item => item.Id == character.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1)).MasterItemId;
            uint armorItemId = items.FirstOrDefault(item => item.Id == character.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.BODY)).MasterItemId;
            uint shieldItemId = 0;
            if (character.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.WEAPON2) != 0)
            {
                shieldItemId = items.FirstOrDefault(item => item.Id == character.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.WEAPON2)).MasterItemId;
            }

            var param = new SetExteriorRequestParam(character.HairCode, character.FaceCode, mainItemId, armorItemId, shieldItemId, G.UserInfo.username);
            G.taskScheduler.PostMessage(TaskType.ChatTask, 10101, param);
        }

        private void UpdateLobbyExteriors()
        {
            G.taskScheduler.PostMessage(TaskType.ChatTask, 10103, null);
        }

        private bool LoadData()
        {
            switch (m_LoadState)
            {
                case eLOADSTATE.WAITING_REQUEST_AREAINFO:
                    RequestAreaInfo();
                    break;
                case eLOADSTATE.WAITING_REQUEST_STAGELIST:
                    RequestStageList();
                    break;
                case eLOADSTATE.WAITING_REQUEST_MISSIONLIST:
                    RequestQuestInitMissionList();
                    break;
                case eLOADSTATE.WAITING_HIERARCHIE:
                    CreateHierarchie();
                    break;
                case eLOADSTATE.WAITING_UPDATE_FRIEND:
                    G.FriendModel.UpdateApprovalFriends(null);
                    G.FriendModel.UpdateCurrentFriends(null);
                    m_LoadState = eLOADSTATE.WAITING_REQUEST_UPDATE_GUILD;
                    break;
                case eLOADSTATE.WAITING_REQUEST_UPDATE_GUILD:
                    if (G.UserInfo.IsGuild)
                    {
                        m_LoadState = eLOADSTATE.WAITING_RESPONSE_UPDATE_GUILD;
                        G.GuildModel.UpdateCurrentAllForQuest(() =>
                        {
                            m_LoadState = eLOADSTATE.WAITING_REQUEST_UPDATE_CAMPAIGN;
                        }, ApiErrorConfig.eSCREENID.LOBBY);
                    }
                    else
                    {
                        m_LoadState = eLOADSTATE.WAITING_REQUEST_UPDATE_CAMPAIGN;
                    }
                    break;
                case eLOADSTATE.WAITING_REQUEST_UPDATE_CAMPAIGN:
                    G.CampaignModel.UpdateCampaignList((list) =>
                    {
                        list.ForEach(item => TriLogger.LogDebug(item.ToString()));
                        m_LoadState = eLOADSTATE.WAITING_UI;
                    });
                    m_LoadState = eLOADSTATE.WAITING_RESPONSE_UPDATE_CAMPAIGN;
                    break;
                case eLOADSTATE.WAITING_GOTOBATTLE_DIALOG:
                case eLOADSTATE.WAITING_GOTOARENA_DIALOG:
                case eLOADSTATE.WAITING_AREAMAP:
                case eLOADSTATE.WAITING_RESPONSE_UPDATE_GUILD:
                case eLOADSTATE.WAITING_RESPONSE_UPDATE_CAMPAIGN:
                    break;
                case eLOADSTATE.WAITING_UI:
                    CreateUI();
                    break;
                case eLOADSTATE.LOAD_ERROR:
                    TriLogger.Log("load error!!!!!!!!!!!!");
                    return false;
                case eLOADSTATE.LOAD_COMPLETE:
                    return true;
                default:
                    if (WebRequestManager.IsEmergenceFatalApiError)
                    {
                        m_LoadState = eLOADSTATE.LOAD_ERROR;
                    }
                    break;
            }
            return false;
        }

        private void GotoBattle()
        {
            StageData stage = StageData.Get((ushort)m_BattleStartBoss.MasterStageId);
            G.g_stageTask = new BossTask(stage.boss_stage_id, false, new StageChangeArgs(m_BattleStartBoss, false));
            LoadTaskManager.Load(new LoadTask.LoadSetting(this, G.g_stageTask, stage.boss_stage_id, Tips.eSTAGESTATE.BATTLE));
        }

        private void GotoArena(QueueInfo arena)
        {
            G.g_stageTask = new ArenaTask((ushort)arena.MasterArenaId, false, new StageChangeArgs(arena, true));
            var arenaId = (ushort)arena.MasterArenaId;
            LoadTaskManager.Load(new LoadTask.LoadSetting(this, G.g_stageTask, arenaId, Tips.eSTAGESTATE.BATTLE));
        }

        private void ApiAreaInfoComplete()
        {
            G.taskScheduler.PostMessage(HeaderFooterTask.TASKCODE, 20001, null);
            m_LoadState = eLOADSTATE.WAITING_REQUEST_STAGELIST;
        }

        private void RequestAreaInfo()
        {
            if (m_LoadState != eLOADSTATE.WAITING_REQUEST_AREAINFO)
            {
                return;
            }

            request = new RequestAreaInfo(ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiAreaInfoComplete, null);
            m_LoadState = eLOADSTATE.WAITING_RESPONSE_AREAINFO;
        }

        private void ApiStageListComplete()
        {
            m_LoadState = eLOADSTATE.WAITING_REQUEST_MISSIONLIST;
        }

        private void RequestStageList()
        {
            if (m_LoadState != eLOADSTATE.WAITING_REQUEST_STAGELIST)
            {
                return;
            }

            new RequestStageList(ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiStageListComplete, null);
            m_LoadState = eLOADSTATE.WAITING_RESPONSE_STAGELIST;
        }

        private void ApiMissionListComplete()
        {
            m_LoadState = eLOADSTATE.WAITING_HIERARCHIE;
        }

        private void ApiMissionListError(ApiBase data, ApiErrorConfig.eACTION reaction)
        {
            if (WebRequestManager.IsFatalApiError(data.m_errorCode))
            {
                m_LoadState = eLOADSTATE.LOAD_ERROR;
            }
            else
            {
                m_LoadState = eLOADSTATE.WAITING_HIERARCHIE;
            }
        }

        private void RequestQuestInitMissionList()
        {
            if (m_LoadState != eLOADSTATE.WAITING_REQUEST_MISSIONLIST)
            {
                return;
            }

            new RequestNormMissionList(ApiErrorConfig.eSCREENID.LOBBY, ApiMissionListComplete, ApiMissionListError);
            m_LoadState = eLOADSTATE.WAITING_RESPONSE_MISSIONLIST;
        }

        private void CreateHierarchie()
        {
            if (m_LoadState != eLOADSTATE.WAITING_HIERARCHIE)
            {
                return;
            }

            if (m_WorldRoot == null)
            {
                m_WorldRoot = new GameObject("WorldRoot");
            }

            if (m_LobbyMapRoot == null)
            {
                m_LobbyMapRoot = new GameObject("Areamap");
                m_LobbyMapRoot.transform.localPosition = new Vector3(0, 0, 0);
                m_LobbyMapRoot.transform.localRotation = Quaternion.Euler(0, 0, 0);
                m_LobbyMapRoot.transform.localScale = new Vector3(1, 1, 1);
                m_LobbyMapRoot.transform.parent = m_WorldRoot.transform;
            }

            if (m_CameraGroupRoot == null)
            {
                m_CameraGroupRoot = GameMainObject.GetInstance().MainCameraGroup;
                var cameraPosition = m_CameraGroupRoot.transform.Find("MainCameraPosition");
                cameraPosition.transform.position = new Vector3(0, 2.5f, 8.0f);
                var cameraTarget = m_CameraGroupRoot.transform.Find("MainCameraTarget");
                cameraTarget.transform.position = new Vector3(0, 0.5f, 0);
            }

            if (m_PlayersRoot == null)
            {
                m_PlayersRoot = new GameObject("Characters");
                m_PlayersRoot.transform.localPosition = new Vector3(0, 0, 0);
                m_PlayersRoot.transform.localRotation = Quaternion.Euler(0, 0, 0);
                m_PlayersRoot.transform.localScale = new Vector3(1, 1, 1);
                m_PlayersRoot.transform.parent = m_WorldRoot.transform;
                LobbyNpcComponent.LobbyPlayersRoot = m_PlayersRoot.transform;
            }

            if (m_CharacterFactoryRoot == null)
            {
                m_CharacterFactoryRoot = new GameObject("CharacterFactory");
                m_CharacterFactoryRoot.transform.SetParentAndReset(m_WorldRoot.transform);
                m_CharacterFactoryRoot.transform.localPosition = new Vector3(0, -1000, 0);
            }

            m_LoadState = eLOADSTATE.WAITING_AREAMAP;
            G.dataloadManager.StartCoroutine(LoadAreaMap());
        }

        IEnumerator LoadAreaMap()
        {
            if (m_LoadState != eLOADSTATE.WAITING_AREAMAP)
            {
                yield break;
            }

            GameObject prefab = null;
            yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync("Towns/001/to_001", (loadedAsset) => { prefab = loadedAsset; }));
            if (prefab == null)
            {
                m_LoadState = eLOADSTATE.LOAD_ERROR;
                yield break;
            }

            m_LobbyMap = GameObject.Instantiate(prefab) as GameObject;
            if (m_LobbyMap == null)
            {
                m_LoadState = eLOADSTATE.LOAD_ERROR;
                yield break;
            }
            G.dataloadManager.RepairMaterialOfInstantiatedObject(m_LobbyMap);
            m_LobbyMap.transform.parent = m_LobbyMapRoot.transform;
            m_LobbyMap.transform.localPosition = new Vector3(0, 0, 0);
            m_LobbyMap.transform.localRotation = Quaternion.Euler(0, 0, 0);
            m_LobbyMap.transform.localScale = new Vector3(1, 1, 1);

            prefab = (GameObject)Resources.Load("System/TownParams");
            if (prefab == null)
            {
                m_LoadState = eLOADSTATE.LOAD_ERROR;
                yield break;
            }

            m_TownParams = GameObject.Instantiate(prefab) as GameObject;
            if (m_TownParams == null)
            {
                m_LoadState = eLOADSTATE.LOAD_ERROR;
                yield break;
            }

            m_ArtTownParamsComponent = m_TownParams.GetComponent<Art_TownParams>();
            if (m_ArtTownParamsComponent == null)
            {
                m_LoadState = eLOADSTATE.LOAD_ERROR;
                yield break;
            }

            posindex = 1;
            posmax = m_ArtTownParamsComponent.playerPositions.Length;
            if (G.configParamHolder.Param<int>(4099u) < posmax)
            {
                posmax = G.configParamHolder.Param<int>(4099u);
            }

            yield return G.dataloadManager.StartCoroutine(SetupTownWalkNpc());

            CameraChange(eTOWNCAMERA.OPEN);
            m_LoadState = eLOADSTATE.WAITING_UPDATE_FRIEND;
        }

        private void CreateUI()
        {
            m_PnlLobbyScreen = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_LobbyScreen");
            if (m_PnlLobbyScreen == 0)
            {
                TriLogger.Log("pre_Pnl_LobbyScreen load error");
                return;
            }

            m_LobbyScreenComponent = m_UIManager.getTransform(m_PnlLobbyScreen).gameObject.AddComponent<LobbyScreenComponent>();
            if (m_LobbyScreenComponent == null)
            {
                TriLogger.Log("pre_Pnl_LobbyScreen GameObjectList none");
                return;
            }

            m_ServiceMessageControl = new ServiceMessageController();
            m_ServiceMessageControl.MakeUI();
            m_ServiceMessageControl.OnMessageReceiveComplete = (isExists, isActiveAlert) =>
            {
                m_LobbyScreenComponent.MessageButton.SetActive(isExists);
                m_LobbyScreenComponent.MessageButton.SetAlertActive(isActiveAlert);
            };

            m_ArenaSelectController = new ArenaSelectController();
            m_ArenaSelectController.Initialize(m_UIManager);

            m_LobbyScreenComponent.OnOpenQuest = OnPushMatchingSelect;
            m_LobbyScreenComponent.OnOpenMission = OpenMissionList;
            m_LobbyScreenComponent.OnOpenMessage = () => { m_ServiceMessageControl.Open(); };
            m_LobbyScreenComponent.OnOpenStore = OpenNormalStore;
            m_LobbyScreenComponent.OnOpenlimitedStore = OpenLimitedStore;

            m_LobbyScreenComponent.MessageButton.SetAlertActive(false);
            m_LobbyScreenComponent.BoardButton.SetActive(G.RestrictionFeature.IsUnlockLobiFeature);
            m_LobbyScreenComponent.MessageButton.SetActive(G.RestrictionFeature.IsUnlockMessageFeature);
            m_LobbyScreenComponent.MissionButton.SetActive(G.RestrictionFeature.IsUnlockLobbyMenuFeature);
            m_LobbyScreenComponent.QuestButton.SetAppealActive(G.RestrictionFeature.IsUnlockLobbyMenuFeature);
            m_LobbyScreenComponent.StoreButton.SetActive(G.RestrictionFeature.IsUnlockLobbyMenuFeature);
            m_LobbyScreenComponent.EventBanner.SetFeatureActive(G.RestrictionFeature.IsUnlockLobbyMenuFeature);

            m_LobbyScreenComponent.OnOpenBoard = OnPushOpenBoard;
            m_LobbyScreenComponent.QuestButton.SetAppealActive(false);

            m_LobbyScreenComponent.EventBanner.SetTexture1(G.dataloadManager.LoadAsTexture("HomeIcons/hb_16_06_01"));
            m_LobbyScreenComponent.EventBanner.PushBanner = OnPushEnqueteBanner;

            HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, HeaderBackDelegate));

            if (m_args != null && m_args.OpenContentType == Mission.eLINK.ARENA_TOP)
            {
                G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYPLAYER, false);
                G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYNPC, false);
            }
            else
            {
                G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYPLAYER, true);
                G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYNPC, true);
            }

            G.taskScheduler.SendMessage(TaskType.ChatTask, 10004, null);
            // The lobby shows the chat and its log as a battle does.
            G.taskScheduler.SendMessage(TaskType.ChatTask, 20000, true);
            G.taskScheduler.SendMessage(TaskType.ChatTask, 20001, true);
            G.taskScheduler.SendMessage(TaskType.ChatTask, 20100, ePRESETTYPE.LOBBY);

            ushort pnlOtherProfile = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_OtherProfileDialog");
            m_OtherProfileUI = m_UIManager.getTransform(pnlOtherProfile).gameObject.AddComponent<OtherCharacterProfileComponent>();

            m_LoadState = eLOADSTATE.LOAD_COMPLETE;

            CreatePlayerProfileUI();
            CameraChange(eTOWNCAMERA.DEFAULT);
            OnCreateUIForMissionList();
            OnCreateUIForMissionClear();
        }

        public override IEnumerator LoadTaskData()
        {
            ShowLoading();
            yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());

            Initialize();
            while (m_LoadState != eLOADSTATE.LOAD_COMPLETE && m_LoadState != eLOADSTATE.LOAD_ERROR)
            {
                yield return null;
            }
        }

        public override void OnLoadingLateUpdate()
        {
            LoadData();
        }

        private void ShowLoading()
        {
            if (loadingFlag == 0)
            {
                var loadTask = G.taskScheduler.GetTask(TaskType.LoadTask) as LoadTask;
                if (loadTask == null || !loadTask.IsShowLoadingScreen)
                {
                    loadingFlag = LoadingUITask.Show();
                }
            }
        }

        private void HideLoading()
        {
            if (loadingFlag != 0)
            {
                LoadingUITask.Hide(loadingFlag);
                loadingFlag = 0;
            }
        }

        public override string ToString()
        {
            return base.ToString() + " state:" + m_State;
        }

        #endregion//Task

        /// <summary>
        /// メッセージの受信
        /// </summary>
        /// <remarks>
        /// メッセージを受信した際に機能を振り分ける
        /// </remarks>
        /// <param name="message">メッセージ</param>
        /// <returns>処理結果</returns>
        public override System.Object HandleMessage(Message message)
        {
            switch ((ushort)message.ID)
            {
                case MessageID_PushQuestSelectForTutorial:
                    //チュートリアルが開始されたらstageselect的な動きをさせる
                    TutorialCallback = (System.Action)message.param;
                    OpenPlayStyleSelectForTutorial(TutorialCallback);
                    break;
                case MessageID_PushMatchingSelectForTutorial:
                    TutorialCallback = (System.Action)message.param;
                    OnPushFreePlayForTutorial(TutorialCallback);
                    break;
                case MessageID_PushAreaSelectForTutorial:
                    TutorialCallback = (System.Action)message.param;
                    OnPushAreaSelectForTutorial(AreaData.Get(255), TutorialCallback);
                    break;
                case MessageID_PushStageSelectForTutorial:
                    TutorialCallback = (System.Action)message.param;
                    OnPushStageSelectForTutorial(StageData.Get(65284), TutorialCallback);
                    break;
                case MessageID_PushStageStartForTutorial:
                    OnPushStartForTutorial(StageData.Get(65284));
                    break;

                case MessageID_StageStartForFreeMatching:
                    //フリーマッチ相当の動きの為確認していない
                    RequestFreeMatchingStageStartAPI(StageData.Get((ushort)message.param));
                    break;             
                case MessageID_StageStartForPortalMatchingFromOwner:
                    RequestPortalMatchingFromOwner((BattleStartInfo)message.param);
                    break;
                case MessageID_StageStartForPortalMatchingFromMember:
                    RequestPortalMatchingFromMember((Room)message.param);
                    break;

                case MessageID_OpenCharacterDetailProfile:
                    {
                        var profile = (UserProfile)message.param;
                        m_OtherProfileUI.Open(profile);
                    }
                    break;


                case MessageID_SetEnableCharacterClick:
                    SetEnableCharacterClick((bool)message.param);
                    break;

                case MessageID_EnableOtherProfileScreenMode:
                    if (!(bool)message.param)
                    {
                        G.taskScheduler.PostMessage(HeaderFooterTask.TASKCODE, 20010, HeaderFooterTask.FooterButtonType.LobbyTop);
                        G.taskScheduler.PostMessage(HeaderFooterTask.TASKCODE, UIButtonSequence.MESSAGE_ID_SHOW_LOBBYLOAD, false);
                        m_LobbyScreenComponent.gameObject.SetActive(true);
                    }
                    else
                    {
                        G.taskScheduler.PostMessage(HeaderFooterTask.TASKCODE, 20012, null);
                        G.taskScheduler.PostMessage(HeaderFooterTask.TASKCODE, UIButtonSequence.MESSAGE_ID_SHOW_LOBBYLOAD, false);
                        G.taskScheduler.PostMessage(TaskType.ChatTask, ChatTask.MESSAGE_ID_CHANNELLIST_CLOSE, null);
                        m_LobbyScreenComponent.gameObject.SetActive(false);
                    }
                    break;

                case MessageID_UpdateMyPlayerModels:
                    Exterior exterior = (Exterior)message.param;
                    UpdateMyPlayerModel(exterior);
                    break;
                
                case MessageID_UpdateLobbyPlayerModels:
                    var exteriors = (IDictionary<string, Exterior>)message.param;
                    UpdateLobbyPlayerModels(exteriors);
                    break;

                    //ミッション系
                case MessageID_RefreshMissionList:
                    RefreshMissionList();
                    break;
                case MessageID_JumpContentFromMission:
                    JumpContentFromMission((Mission.eLINK)(byte)message.param);
                    break;
                case MessageID_StartMissionClearDisplay:
                    StartMissionClearDisplay();
                    G.UserInfo.CleardMissionIds.Clear();
                    break;
                case MessageID_OpenMissionList:
                    OpenMissionList();
                    break;


                case MessageID_OpenServiceMessage:
                    m_ServiceMessageControl.Open();
                    break;

                case MessageID_UpdateMyUserName:
                    UpdateMyUserName();
                    profileUI.UpdateMyUserName();
                    break;

                case MessageID_UpdateMyUserComment:
                    profileUI.UpdateMyUserComment();
                    break;

                case MessageID_ChannelConnected:
                    UpdateLobbyExteriors();
                    SetExterior();
                    break;

                case MessageID_ChannelChange:
                    G.taskScheduler.GotoQuestTask(this, null);
                    break;

                case MessageID_ChannelUnconnected:
                    SetExterior();
                    break;

                case MessageID_OpenArenaMenu:
                    OpenArenaMenu();
                    break;

                case MessageID_ArenaStart:
                    ChangeArenaTask((QueueInfo)message.param);
                    break;

                case MessageID_UpdateLobbyPlayerActiveTime:
                    {
                        //local receive.
                        CodeAndExterior info = (CodeAndExterior)message.param;
                        OnReceivedAction(info.friendCode, info.exterior);
                    }
                    break;

                case MessageID_ShowLobbyTop:
                    {
                        if (IsUIOpenPlaying())
                        {
                            break;
                        }

                        m_State = eSTATE.START_TW_WAIT;
                        m_LobbyScreenComponent.gameObject.SetActive(true);
                        m_LobbyScreenComponent.Open(OnFinishedPlayTween);
                        CloseMissionList();
                        CloseProfile();
                        CloseArenaMenu();
                        G.taskScheduler.SendMessage(TaskType.StoreTask, 10001, null);
                        G.taskScheduler.SendMessage(TaskType.StoreTask, 10003, null);
                        StageSelectCloseToOtherUI();
                    }
                    break;
            }

            return null;
        }

        #region// UI state and transition
        /// <summary>
        /// UI移動中など各種UI操作ブロック要求用
        /// </summary>
        private bool IsUIOpenPlaying()
        {
            return
                    m_State == eSTATE.Q_CLOSE_TW_WAIT ||//ロビートップから詳細メニューへ
                    m_State == eSTATE.MS_OPEN_TW_WAIT ||//ロビートップから詳細メニューへ
                    m_State == eSTATE.AR_OPEN_TW_WAIT ||
                    m_State == eSTATE.MT_OPEN_TW_WAIT ||
                    m_State == eSTATE.NS_OPEN_TW_WAIT || 
                    m_State == eSTATE.START_TW_WAIT;
        }

        private void ChangeArenaTask(QueueInfo queueInfo)
        {
            TriLogger.Log("arena groupid:" + queueInfo.GroupId);
            TriLogger.Log("arena ip:" + queueInfo.IpAddress);
            TriLogger.Log("arena port:" + queueInfo.Port);

            var nextArenaTask = G.g_stageTask = new ArenaTask((ushort)queueInfo.MasterArenaId, false, new StageChangeArgs(queueInfo, false));

            var arenaId = (ushort)queueInfo.MasterArenaId;
            LoadTaskManager.Load(new LoadTask.LoadSetting(this, nextArenaTask, arenaId, Tips.eSTAGESTATE.BATTLE));
        }

        private void OpenArenaMenu()
        {
            if (IsUIOpenPlaying())
            {
                return;
            }

            m_State = eSTATE.AR_OPEN_TW_WAIT;
            m_ArenaSelectController.ArenaListUpdateAndOpenArenaTop(OnFinishedPlayTween);

            G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, false);
            G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYPLAYER, false);
            G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYNPC, false);
            G.taskScheduler.SendMessage(TaskType.ChatTask, 10201, true);
            StageSelectCloseToOtherUI();
            CloseMissionList();
            m_LobbyScreenComponent.Close();
        }

        private void CloseArenaMenu()
        {
            m_ArenaSelectController.CloseArenaMenu();
        }

        /// <summary>
        /// ヘッダー戻るがタップされた毎にプログレス処理を変えるためのuiState
        /// </summary>
        public void HeaderBackDelegate()
        {
            TriLogger.Log("call function:" + m_State);

            switch (m_State)
            {
                case eSTATE.MS_WAIT:
                    //マッチング選択のエンベットウインドウのハンドリング
                    OnTapBackButtonForStageSelect();
                    break;

                case eSTATE.MT_WAIT:
                    G.taskScheduler.PostMessage(TaskType.QuestTask, MessageID_ShowLobbyTop, null);
                    break;
                case eSTATE.AR_WAIT:
                    m_ArenaSelectController.PushBack();
                    break;
            }
        }

        /// <summary>
        /// 演出終了を拾う
        /// </summary>
        private void OnFinishedPlayTween()
        {
            switch (m_State)
            {
				case eSTATE.START_TW_WAIT:
					{
						m_State = eSTATE.START;
                        G.taskScheduler.PostMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYPLAYER, true);
                        G.taskScheduler.PostMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYNPC, true);
                        G.taskScheduler.PostMessage(HeaderFooterTask.TASKCODE, UIButtonSequence.MESSAGE_ID_SHOW_LOBBYLOAD, false);
					}
					break;
                case eSTATE.Q_CLOSE_TW_WAIT:
                    {
                        OpenStageSelect(OnFinishedPlayTween);
                        G.taskScheduler.PostMessage(HeaderFooterTask.TASKCODE, UIButtonSequence.MESSAGE_ID_SHOW_LOBBYLOAD, true);
                        m_State = eSTATE.MS_OPEN_TW_WAIT;
                    }
                    break;
                case eSTATE.MS_OPEN_TW_WAIT:
                    {
                        if (TutorialCallback != null)
                        {
                            TutorialCallback();
                        }
                        m_State = eSTATE.MS_WAIT;
                    }
                    break;
                case eSTATE.MS_BACK_TW_WAIT:
                    RemoveStageSelect();
                    m_LobbyScreenComponent.Open(OnFinishedPlayTween);
                    m_State = eSTATE.START_TW_WAIT;
                    break;

                case eSTATE.MT_OPEN_TW_WAIT:
                    m_State = eSTATE.MT_WAIT;
                    break;

                case eSTATE.NS_OPEN_TW_WAIT:
					{
						m_State = eSTATE.NS_WAIT;
					}
					break;
				case eSTATE.NS_BACK_TW_WAIT:
                    G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, true);
                    G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYPLAYER, true);
                    G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYNPC, true);
                    m_State = eSTATE.START;
					break;

                case eSTATE.AR_OPEN_TW_WAIT:
                    {
                        m_State = eSTATE.AR_WAIT;
                    }
                    break;
            }
 
        }

        void OnPushMatchingSelect()
        {
            if (IsUIOpenPlaying())
            {
                return;
            }

            StageMenuOpenCheckTransition.Start(OpenStageSelect);
        }

        void OpenStageSelect()
        {
            StartStageSelect();

            // 演出再生
            m_LobbyScreenComponent.Close(OnFinishedPlayTween);
            m_State = eSTATE.Q_CLOSE_TW_WAIT;
        }

        void OnPushMatchingSelect(ushort directOpenStageId)
        {
            // クリック成功時の演出中は入れないようにする
            StageMenuOpenCheckTransition.Start(() =>
            {
                OpenStageDetail(directOpenStageId);
            });
        }

        /// <summary>
        /// クエスト突入チェック中のハードブロックを解除し、ステージ詳細を開く
        /// </summary>
        /// <param name="directOpenStageId">直接開くステージのステージID</param>
        void OpenStageDetail(ushort directOpenStageId)
        {
            StageSelectForShortcut(StageData.Get(directOpenStageId));
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, UIButtonSequence.MESSAGE_ID_SHOW_LOBBYLOAD, true);
            m_State = eSTATE.MS_OPEN_TW_WAIT;
            m_LobbyScreenComponent.Close(OnFinishedPlayTween);

        }

        void OnPushPortalMatchingRoomMake()
        {
            // クリック成功時の演出中は入れないようにする
            StageMenuOpenCheckTransition.Start(OpenPortalMatchingRoomMake);
        }

        void OpenPortalMatchingRoomMake()
        {
            PortalMatchingRoomMakeForShortcut();
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, UIButtonSequence.MESSAGE_ID_SHOW_LOBBYLOAD, true);
            m_State = eSTATE.MS_OPEN_TW_WAIT;
            m_LobbyScreenComponent.Close(OnFinishedPlayTween);

        }

        void OnPushPortalMatchingRoomList()
        {
            // クリック成功時の演出中は入れないようにする
            StageMenuOpenCheckTransition.Start(OpenPortalMatchingRoomMake);
        }

        void OpenPortalMatchingRoomFind()
        {
            PortalMatchingRoomFindForShortcut();
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, UIButtonSequence.MESSAGE_ID_SHOW_LOBBYLOAD, true);
            m_State = eSTATE.MS_OPEN_TW_WAIT;
            m_LobbyScreenComponent.Close(OnFinishedPlayTween);

        }

        private static class StageMenuOpenCheckTransition
        {
            public static void Start(System.Action onStageStartCheckComplete)
            {
                // アイテム超過チェック
                CheckItemOverflowForMatchingSelect(onStageStartCheckComplete);
            }

            /// <summary>
            /// ストア確認用のアイテム超過チェック
            /// </summary>
            private static void CheckItemOverflowForMatchingSelect(System.Action onStageStartCheckComplete)
            {
                G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, false);

                if (G.ItemInventory.IsItemOverflow())
                {
                    //ダイアログを表示する
                    TaskBase returnTask = G.taskScheduler.GetTask(TaskType.QuestTask);
                    CommonUITask.ShowItemOverflowDialog(returnTask,
                        () =>
                        {
                            G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, true);
                        });
                    return;
                }

                if (G.JewelInventory.IsItemOverflow())
                {
                    //ダイアログを表示する
                    TaskBase returnTask = G.taskScheduler.GetTask(TaskType.QuestTask);
                    var noticeText = G.stringsParamHolder.Param<string>(393719u);
                    CommonUITask.ShowJewelOverflowDialog(returnTask, noticeText,
                        () =>
                        {
                            G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, true);
                        });
                    return;
                }

                CheckMainSlotEmptyForMatchingSelect(onStageStartCheckComplete);
            }

            /// <summary>
            /// フリーマッチ選択前にメインスロットに装備が着けているかを確認をする ※未装備のクラスがあるかどうか
            /// </summary>
            private static void CheckMainSlotEmptyForMatchingSelect(System.Action onStageStartCheckComplete)
            {
                var emptyClass = G.UserInfo.GetMainSlotEmptyClass();
                if (emptyClass == eCLASS.NONE)
                {
                    //次の演出へ
                    CheckBETFeatureGuide(onStageStartCheckComplete);
                }
                else
                {
                    //ダイアログを表示する
                    TaskBase returnTask = G.taskScheduler.GetTask(TaskType.QuestTask);
                    var noticeText = G.stringsParamHolder.Param<string>(394117u);
                    CommonUITask.ShowMainSlotEmptyDialog(returnTask, emptyClass, noticeText,
                        () =>
                        {
                            CheckBETFeatureGuide(onStageStartCheckComplete);
                        });
                }
            }

            /// <summary>
            /// BET仕様に関するガイドを見ていない場合は気盛れ
            /// </summary>
            private static void CheckBETFeatureGuide(System.Action onStageStartCheckComplete)
            {
                //BET機能が開放済みでガイド未表示の場合は表示
                if (G.RestrictionFeature.IsUnlockBETFeature
                 && !FeatureGuideTask.GuideFlagControl.IsVisited(FeatureGuideTask.eGUIDEID.BET))
                {
                    FeatureGuideTask.OpenFeatureGuide(FeatureGuideTask.eGUIDEID.BET, () =>
                    {
                        onStageStartCheckComplete();
                    });
                }
                else
                {
                    onStageStartCheckComplete();
                }
            }
        }

        #region baner

        void OnPushEventBanner()
        {
            //WebViewダイアログ表示
            CommonUITask.OpenFullSizeWebViewDialog(eWEBVIEW_MODE.EventBetaBoss);
        }

        void OnPushEnqueteBanner()
        {
            if (IsUIOpenPlaying())
            {
                return;
            }

            UnityEngine.Application.OpenURL(G.ENQUETE_URL + OptionTopComponent.GetUserInfoQueryParams());
        }

        void OnPushOpenBoard()
        {
            if (IsUIOpenPlaying())
            {
                return;
            }
            
            SendMissionComplete(Constants.MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_LOBI_ENTRY);

            //遷移先を直遷移する
            CommunityBridge.officialCommunityHandler();
        }

        /// <summary>
        /// ミッションクリアリクエスト
        /// </summary>
        /// <param name="clearType">固定書式条件達成（マスタミッション参照）</param>
        private void SendMissionComplete(int clearType)
        {
            MissionCompleteRequest request = new MissionCompleteRequest();
            request.ConditionType = clearType;

            var apiMissionComplete = new ApiMissionComplete(request);
            apiMissionComplete.Initialize(ApiErrorConfig.eSCREENID.LOBBY, ApiMissionCompleteComplete, ApiMissionCompleteError);
            WebRequestManager.WebRequest(apiMissionComplete);
        }

        private void ApiMissionCompleteComplete(ApiBase data)
        {
        }

        private void ApiMissionCompleteError(ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
        {
            //ミッションの達成を無視します
        }
        #endregion

        #endregion

        #region// test methods

        private void OpenNormalStore()
        {
            if (IsUIOpenPlaying())
            {
                return;
            }

            G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, false);
            G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYPLAYER, false);
            G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYNPC, false);
            m_State = eSTATE.NS_OPEN_TW_WAIT;

            G.taskScheduler.SendMessage(TaskType.StoreTask, StoreTask.MessageID_OpenNormalStoreDialog, new System.Action(RequestCloseNormalStore));
            m_LobbyScreenComponent.Close(OnFinishedPlayTween);
        }

        private void RequestCloseNormalStore()
        {
            QuestTask task = G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask;
            if (task != null)
            {
                task.CloseNormalStore();
            }
        }

        private void CloseNormalStore()
        {
            m_State = eSTATE.NS_BACK_TW_WAIT;
            m_LobbyScreenComponent.Open(OnFinishedPlayTween);

            UpdateStoreAlert();
        }

        private void OpenLimitedStore()
        {
            if (IsUIOpenPlaying())
            {
                return;
            }

            G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, false);
            G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYPLAYER, false);
            G.taskScheduler.SendMessage(TaskType.ChatTask, LobbyPlayerContainer.MESSAGE_ID_SHOW_LOBBYNPC, false);

            m_LobbyScreenComponent.LimitedStoreButton.SetAlertActive(false);

			m_State = eSTATE.NS_OPEN_TW_WAIT;
            G.taskScheduler.SendMessage(TaskType.StoreTask, StoreTask.MessageID_OpenLimitedStoreDialog, new System.Action(CloseLimitedStore));
            m_LobbyScreenComponent.Close(OnFinishedPlayTween);
        }

        private void CloseLimitedStore()
        {
            m_State = eSTATE.NS_BACK_TW_WAIT;
            m_LobbyScreenComponent.Open(OnFinishedPlayTween);
        }

        #endregion// test methods

        #region// StageSelect

        private void StartStageSelect()
        {
        }

        private void OpenStageSelect(System.Action onTweenEnd)
        {
            stageSelectControl.Open(onTweenEnd, ClosedStageSelect);
        }

        private void ClosedStageSelect()
        {
            m_State = eSTATE.MS_BACK_TW_WAIT;
            OnFinishedPlayTween();
        }

        private void OnTapBackButtonForStageSelect()
        {
            stageSelectControl.OnBack();
        }

        private void StageSelectCloseToOtherUI()
        {
            if (stageSelectControl != null)
            {
                stageSelectControl.CloseToOtherUI();
            }
        }

        private void CloseToQuestTop()
        {
            if (stageSelectControl != null)
            {
                stageSelectControl.CloseToLobbyTop();
            }
        }

        private void RemoveStageSelect()
        {
            if (stageSelectControl != null)
            {
                stageSelectControl.OnFinish();
            }
        }

        private void OnReleaseForStageSelect()
        {
            if (stageSelectControl != null)
            {
                stageSelectControl.OnRelease();
                stageSelectControl = null;
            }
        }

        private void OnPlayStartScenarioForBattleTransition(StageData nextStage, System.Action<StageData> onComplete)
        {
            if (stageSelectControl != null)
            {
                stageSelectControl.PlayStartScenario(nextStage, onComplete);
            }
        }

        private void OpenPlayStyleSelectForTutorial(System.Action tutorialCallback)
        {
            stageSelectControl.Open(tutorialCallback, ClosedStageSelect);
        }

        private void OnPushFreePlayForTutorial(System.Action tutorialCallback)
        {
            stageSelectControl.OnPushFreePlayForTutorial(tutorialCallback);
        }

        private void OnPushAreaSelectForTutorial(AreaData area, System.Action tutorialCallback)
        {
            stageSelectControl.OnPushAreaSelectForTutorial(area, tutorialCallback);
        }

        private void OnPushStageSelectForTutorial(StageData stageData, System.Action tutorialCallback)
        {
            stageSelectControl.OnPushStageSelectForTutorial(stageData, tutorialCallback);
        }

        private void OnPushStartForTutorial(StageData stageData)
        {
            stageSelectControl.OnPushStartForTutorial(stageData);
        }

        private void StageSelectForShortcut(StageData stageData)
        {
            stageSelectControl.StageSelectForShortcut(stageData, ClosedStageSelect);
        }

        private void PortalMatchingRoomMakeForShortcut()
        {
            stageSelectControl.OpenMultiRangeSelectForShortcut(ClosedStageSelect);
        }

        private void PortalMatchingRoomFindForShortcut()
        {
            stageSelectControl.OpenFindRoomForShortcut(ClosedStageSelect);
        }

        private void RequestFreeMatchingStageStartAPI(StageData stage)
        {
            new RequestFreeMatchingStageStart(ApiErrorConfig.eSCREENID.FREEMATCHING_STAGEDETAIL, this, OnApiBattleStartError, stage);
        }

        private void OnApiBattleStartError(ApiBase api)
        {
            if (!WebRequestManager.IsFatalApiError(api.m_errorCode))
            {
                G.dataloadManager.StartCoroutine(ScenarioTask.FadeOutToReleaseScenarioTask(0, Tips.eSTAGESTATE.NONE, true));
                CloseToQuestTop();
            }
        }

        private void RequestPortalMatchingFromOwner(BattleStartInfo battleStartInfo)
        {
            new RequestPortalMatchingStageStart(ApiErrorConfig.eSCREENID.FREEMATCHING_STAGEDETAIL, this, OnApiPotalMatchingError, battleStartInfo);
        }

        private void OnApiPotalMatchingError(ApiBase api)
        {
            if (!WebRequestManager.IsFatalApiError(api.m_errorCode) && api.m_errorCode != Constants.ERROR_CODE_MEMBERS_NOT_READY)
            {
                CloseToQuestTop();
            }
        }

        private void RequestPortalMatchingFromMember(Room joinedRoom)
        {
            ushort stageId = (ushort)joinedRoom.MasterStageId;
            G.g_stageTask = new BossTask(stageId, true, new PortalMatchingArgs(stageId, (uint)joinedRoom.Id));
            LoadTaskManager.Load(new LoadTask.LoadSetting(this, G.g_stageTask, stageId, false, Tips.eSTAGESTATE.BATTLE));
        }

        private IEnumerator StartStageTransition(bool isPortalMatching, System.Action jumpDirectPortalMatchig, System.Action jumpCharacterTop, bool isWin)
        {
            transitionComponent = Transition(jumpDirectPortalMatchig, jumpCharacterTop);
            transitionComponent.OpenForLobby(G.stageDataHolder[m_args.FromStageId], isPortalMatching, isWin);
            while (!transitionComponent.IsDone)
            {
                yield return null;
            }
            transitionComponent.Close();
        }

        private BattleResultTransitionComponent Transition(System.Action jumpDirectPortalMatchig, System.Action jumpCharacterTop)
        {
            ushort pnlTransition = m_UIManager.addPanel("UI/Global/Component/pre_Pnl_Result_Transition");
            if (pnlTransition == 0)
            {
                TriLogger.Log("Pre_Pnl_Result_Transition ui error!!");
                return null;
            }

            var component = m_UIManager.getGameObject(pnlTransition).AddComponent<BattleResultTransitionComponent>();
            component.SetCloser(pnlTransition, m_UIManager);
            component.OnClose = StageTransitionClose;
            component.OnSelectStage = StageTransitionOnSelectStage;
            component.OnGotoCharacter = () =>
            {
                if (jumpCharacterTop != null)
                {
                    jumpCharacterTop();
                }
            };
            component.OnMakeRoom = () =>
            {
                StageTransitionRoomMake();
                if (jumpDirectPortalMatchig != null)
                {
                    jumpDirectPortalMatchig();
                }
            };
            component.OnFindRoom = () =>
            {
                StageTransitionRoomFind();
                if (jumpDirectPortalMatchig != null)
                {
                    jumpDirectPortalMatchig();
                }
            };
            return component;
        }

        private void StageTransitionClose()
        {
            transitionComponent.Close();
        }

        private void StageTransitionOnSelectStage(StageData gotoStage)
        {
            StageTransitionClose();
            OnPlayStartScenarioForBattleTransition(gotoStage, (stage) =>
            {
                StageData fromStage = G.stageDataHolder[m_args.FromStageId];
                var screenId = fromStage.IsBossStage ? ApiErrorConfig.eSCREENID.BOSS_RESULT : ApiErrorConfig.eSCREENID.ZAKO_RESULT;
                new RequestFreeMatchingStageStart(screenId, this, (api) => { }, stage);
            });
        }

        private void StageTransitionRoomMake()
        {
            StageTransitionClose();
            OpenPortalMatchingRoomMake();
        }

        private void StageTransitionRoomFind()
        {
            StageTransitionClose();
            OpenPortalMatchingRoomFind();
        }

        #endregion// StageSelect
    }
}
