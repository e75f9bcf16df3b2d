/*
 * Runs the arena screens: the top panel, the entry menu with three paths (free match, join by room
 * code, create a room), the owner and member room panels and the waiting panel, and finally hands
 * the queue to the quest task to start a battle. Each screen is added as a panel through
 * UIManager, wires its buttons back into this controller and stores a handler in OnPushBack, so
 * the shared back button closes whatever screen is current. Closing usually removes the panel in a
 * tween callback and then rebuilds the previous screen. Server calls go through WebRequestManager
 * with success and error callbacks, and most successful responses replace activeQueueInfo, the
 * single queue state every matching screen reads. A nested PollingArenaRoomMember sends one
 * request per cycle, about three seconds apart, and hands each result to an update callback that
 * decides whether to Restart it; Initialize must run first, because the panel builders return
 * early while uiManager is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.Controller
{
	/// <summary>
	/// Panel ids and components are kept as fields so that close handlers, which often run later
	/// inside tween callbacks, can reach the panel that opened them; most of these fields are
	/// reassigned each time a screen is rebuilt.
	/// </summary>
	public class ArenaSelectController
	{
		//Controller
		private QuestEquipmentSetController equipmentSetControl = new QuestEquipmentSetController();
		/// <summary>
		/// Sub-controllers for the equipment and norm dialogs opened from the room and waiting
		/// panels; they are set up in Initialize and released in OnRelease.
		/// </summary>
		private QuestNormDialogController normDialogControl = new QuestNormDialogController();
		/// <summary>
		/// Source of the active and nearest arena schedule; activeArenaData, the top panel and the
		/// detail button all read ActiveArenaInfo and NearestArenaInfo from it.
		/// </summary>
		private ArenaScheduleController scheduleControl = new ArenaScheduleController();

		//UIManager
		private UIManager uiManager;

		//Controller callback
		private Action OnPushBack;

		//UI
		private ArenaTopComponent arenaTopComponent;
		/// <summary>
		/// UIManager ids are stored next to their components so that RemoveUI can take the matching
		/// panel down after its close tween.
		/// </summary>
		private ushort matchingTop;
		private ArenaMatchingTopComponent matchingTopComponent;
		private ushort matchingWaiting;
		private ArenaMatchingWaitingComponent matchingWaitingComponent;

		/// <summary>
		/// Latest queue state from the server; it is overwritten by the queue, find, join, ready,
		/// state-change and matching-state responses and by every polling update, and it is read by
		/// the waiting, found and detail panels and by GotoArenaTask.
		/// </summary>
		private QueueInfo activeQueueInfo;
        private ArenaRecord arenaRecordData;
        /// <summary>
        /// Current poller; a new one replaces it each time a room or waiting panel starts polling,
        /// and Clear stops it before those screens are left.
        /// </summary>
        private PollingArenaRoomMember pollingMember;
		/// <summary>
		/// Filled by the history response, or set to an empty list when that request fails;
		/// arenaRecordData is built from it.
		/// </summary>
		private List<ArenaHistory> arenaHistory;

		//全体で共有する
		public static QuestListController.ArenaStageInfo arenaStageInfo;
		/// <summary>
		/// Table row of the active arena, or null when ActiveArenaInfo reports that none exists;
		/// that null is passed on to panels and to the static stage info.
		/// </summary>
		private LANRIVEX.Tables.ArenaData activeArenaData
		{
			get
			{
				if (scheduleControl.ActiveArenaInfo.Exists)
				{
					return scheduleControl.ActiveArenaInfo.arenaData;
				}
				return null;
			}
		}

		private ushort arenaRecordUIID;
		private ArenaRecordComponent arenaRecord;
		/// <summary>
		/// Set to true as soon as ArenaListUpdateAndOpenArenaTop sends its request, before the top
		/// panel exists, and cleared only when the close tween in CloseArenaMenu ends; while it is
		/// true, both list requests return at once.
		/// </summary>
		public bool IsOpend { get; private set; }
		/// <summary>
		/// Screen that CancelWaitMatching returns to: CloseFreeMatching for a free match,
		/// OnWaitMatchingBackToRoomCreate for a room owner, and EntryRoomDetailForMember for a room
		/// member.
		/// </summary>
		private Action WaitMatchingOnBack;
		/// <summary>
		/// Sent as MasterArenaId in queue requests; it is 0 when no arena is active.
		/// </summary>
		private ushort arenaStageID
		{
			get
			{
				if (this.activeArenaData != null)
				{
					return this.activeArenaData.boss_stage_id;
				}
				return 0;
			}
		}

		////////////////////////PortalMatching

		//INPUT
		private ushort roomCodeInput;
		private ushort matchingFound;
		private QuestRoomCodeInputComponent roomCodeInputComponent;
		private ArenaMatchingFoundComponent matchingFoundComponent;
		/// <summary>
		/// Handle returned by LoadingUITask.Show in RequestArenaJoinQueue, kept so that the join
		/// success path and the join error path can both hide that overlay.
		/// </summary>
		private byte loadingUIFlag = 0;

		//CreateRoom
		private bool isReady;
		/// <summary>
		/// Panel id of the matching-detail panel; the owner room and the member room both store
		/// their panel here.
		/// </summary>
		private ushort roomCreate;
		private ArenaMatchingDetailComponent roomCreateComponent;
		/// <summary>
		/// Blocks a second start tap: it is set in StartWaitMatchingForOwner and cleared when the
		/// state change completes, when the owner wait opens, or when an error path returns to
		/// another screen.
		/// </summary>
		private bool isSendOwnerReady = false;

		#region Initialize
		/// <summary>
		/// 初期化
		/// </summary>
		public bool Initialize(UIManager manager)
		{
			this.uiManager = manager;

			this.OnPushBack = null;

			// Both sub-controllers are initialized here, and OnRelease releases them in the
			// reverse order.
			this.equipmentSetControl.OnInitialize();
			this.normDialogControl.OnInitialize();

			this.arenaTopComponent = null;
			this.matchingTopComponent = null;
			this.matchingWaitingComponent = null;

			// Registers this controller's handler for schedule changes raised by scheduleControl;
			// OnLateUpdate is what keeps that controller ticking.
			this.scheduleControl.OnChangeArenaSchedule = this.OnChangeArenaSchedule;

			return true;
		}

		/// <summary>
		/// Stops any poll that is still running and detaches the player model from the top panel
		/// before the sub-controllers are released.
		/// </summary>
		public void OnRelease()
		{
			if (pollingMember != null)
			{
				pollingMember.Clear();
			}
			if (arenaTopComponent != null)
			{
				arenaTopComponent.UnsetMyCharacterModel();
			}
			this.normDialogControl.OnRelease();
			this.equipmentSetControl.OnRelease();
		}

		/// <summary>
		/// Panel removals run late, inside tween callbacks, so a controller that was never
		/// initialized skips them instead of calling a null manager.
		/// </summary>
		private void RemoveUI(ushort uiid)
		{
			if (this.uiManager == null)
			{
				return;
			}
			this.uiManager.remove(uiid);
		}

		/// <summary>
		/// Entry point for the shared back button; it runs whatever handler the current screen
		/// stored, and does nothing when none is set, as after OnArenaTopBack.
		/// </summary>
		public void PushBack()
		{
			if (OnPushBack != null)
			{
				this.OnPushBack();
			}
		}

		/// <summary>
		/// The owner has to call this every frame so that the schedule controller keeps updating.
		/// </summary>
		public void OnLateUpdate()
		{
			this.scheduleControl.OnLateUpdate();
		}

		private void OnChangeArenaSchedule()
		{
			if (this.arenaTopComponent != null)
			{
			}
		}
		#endregion Initialize

		#region ApiRequest

		/// <summary>
		/// アリーナリスト更新リクエスト
		/// </summary>
		public void RequestArenaList()
		{
			// Refreshes the schedule without opening anything; the call is skipped while the menu
			// is open.
			if (this.IsOpend)
			{
				return;
			}

			// A null callback means nothing runs after the update.
			this.scheduleControl.UpdateArenaList(null);
		}
		/// <summary>
		/// アリーナリスト更新リクエスト from アリーナTOP
		/// </summary>
		/// <param name="onTweenEnd">TOP開いたときのアクション</param>
		public void ArenaListUpdateAndOpenArenaTop(Action onTweenEnd)
		{
			// Ignored while the menu is already open, so that repeated taps do not start a second
			// open sequence.
			if (this.IsOpend)
			{
				return;
			}

			//FOOTERのすぐ後にアリーナを開いた場合でも、最初は画面遷移しないようにローディング出しておく
			var loadingFlag = Task.LoadingUITask.Show();

            // The open runs as a chain: schedule update, then the history fetch, then the record
            // built from the active order number and the history, then the overlay is hidden and
            // the top opens. The history callback runs on success and on error, so the top still
            // opens with an empty history when the fetch fails.
            this.scheduleControl.UpdateArenaList(() =>
            {
                UpdateArenaHistory(() =>
                {
                    arenaRecordData = new ArenaRecord(this.scheduleControl.ActiveArenaInfo.ActiveOrderNumber, arenaHistory);
                    Task.LoadingUITask.Hide(loadingFlag);
                    OpenArenaTop(onTweenEnd);
                });
            }
            );
			// Set right after the request is sent, not inside the callback, so that a second call
			// made while the requests are pending returns at once.
			this.IsOpend = true;
		}

		/// <summary>
		/// アリーナメニュー close
		/// </summary>
		public void CloseArenaMenu()
		{
			if (!this.IsOpend)
			{
				return;
			}
			// IsOpend stays true until the close tween ends, so a request to reopen during the
			// tween is ignored.
			this.arenaTopComponent.PlayTween(ArenaTopComponent.eAnimationType.CLOSE, () =>
			{
				this.IsOpend = false;
			});
		}

		public void UpdateArenaHistory(Action onFinished)
		{
			var request = new LANRIVEX.Api.ApiArenaHistory();
			// onFinished is invoked after either handler, so callers carry on whether or not the
			// history loaded.
			request.Initialize(ApiErrorConfig.eSCREENID.ARENA,
							   data => { this.ApiArenaHistoryComplete(data); onFinished?.Invoke(); },
							   (data, action) => { this.ApiArenaHistoryError(data, action); onFinished?.Invoke(); } );
			WebRequestManager.WebRequest(request);
		}

		private void ApiArenaHistoryComplete(Api.ApiBase data)
		{
			var apiData = data as LANRIVEX.Api.ApiArenaHistory;
			// The stored list is what ArenaListUpdateAndOpenArenaTop passes to the new
			// ArenaRecord.
			this.arenaHistory = apiData.ApiResponse.Value.ArenaHistories;
        }

		private void ApiArenaHistoryError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
		{
			// Falls back to an empty list, so that after a failed fetch the record is built from
			// no history.
			this.arenaHistory = new List<LANRIVEX.Api.ArenaHistory>();
		}

        #endregion ApiRequest

        #region ArenaTop

        /// <summary>
        /// アリーナTOP
        /// </summary>
        private void OpenArenaTop()
        {
            // Parameterless form, used as a plain Action by the store dialog and by the close
            // handlers that return to the top.
            OpenArenaTop(null);
        }
        private void OpenArenaTop(Action onTweenEnd)
        {
            // The top panel is created once and then reused; later opens only replay its open
            // tween, so the values in CreateArenaTop are set only when it is first built.
            if (this.arenaTopComponent == null)
            {
                CreateArenaTop();
            }
            // Chat is hidden on the top screen and comes back when the entry menu's open tween
            // ends.
            ShowChatUI(false);
            this.OnPushBack = this.OnArenaTopBack;
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_SetEnableReturnButton, true);
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButton, HeaderFooterTask.FooterButtonType.ArenaTop);
            // The player model stays hidden while the panel animates in, and is shown once the
            // tween ends and onTweenEnd has run.
            this.arenaTopComponent.ShowPlayerModel(false);
            this.arenaTopComponent.PlayTween(ArenaTopComponent.eAnimationType.OPEN, () =>
            {
                onTweenEnd?.Invoke();
                this.arenaTopComponent.ShowPlayerModel(true);
            });
        }
        /// <summary>
        /// Leaving the top asks the header/footer task to go to the quest screen and clears the
        /// back handler, so further back presses do nothing until another screen sets a handler.
        /// </summary>
        private void OnArenaTopBack()
        {
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToQuest, null);
            this.OnPushBack = null;
        }

        private void CreateArenaTop()
		{
			//UIManagerが設定されていない＝初期化されていないので処理しない
			if (this.uiManager == null)
			{
				return;
			}

			// Sets the shared static stage info from the active arena, which may be null;
			// OpenNorma later passes it to the norm dialog.
			arenaStageInfo = new QuestListController.ArenaStageInfo( this.activeArenaData);

			var arenaTopUiid = this.uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_Top");
			this.arenaTopComponent = this.uiManager.getGameObject(arenaTopUiid).AddComponent<ArenaTopComponent>();

			// Picks the cached character whose class code matches the user's leader job, to use as
			// the displayed model.
			var myCharacter = G.cachedObjectManager.MyCharacters.Find(tmp => tmp.Param.ClassCode == G.UserInfo.leaderJobCode);
			arenaTopComponent.SetMyCharacterModel(myCharacter, this.scheduleControl.ActiveArenaInfo.IsOpenDoor);
			arenaTopComponent.SetNextArena(this.scheduleControl.ActiveArenaInfo);
			arenaTopComponent.SetArenaPoint(G.StackedItemInventory.GetCount(Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_PVP));
			arenaTopComponent.SetActiveEntry(this.scheduleControl.ActiveArenaInfo.IsOpenDoor);
			arenaTopComponent.SetNextTimeZone(this.scheduleControl.ActiveArenaInfo, this.scheduleControl.NearestArenaInfo);
			arenaTopComponent.SetPlayerDetail(G.UserInfo.username, G.UserInfo.CalculateTotalBattlePower(), G.UserInfo.level,
				G.UserInfo.ArenaRate, 0, G.UserInfo.ArenaRank);

			// The title shows the active arena when there is one, and otherwise the nearest
			// upcoming arena.
			if (this.scheduleControl.ActiveArenaInfo.Exists)
			{
				arenaTopComponent.SetArenaTitle(this.scheduleControl.ActiveArenaInfo);
			}
			else
			{
				arenaTopComponent.SetArenaTitle(this.scheduleControl.NearestArenaInfo);
			}

			arenaTopComponent.UpdateNextOpenTime(this.scheduleControl.ActiveArenaInfo);
			arenaTopComponent.pushEntry = this.OpenArenaEntry;
			arenaTopComponent.pushDetail = this.PushArenaDetail;
			arenaTopComponent.pushStore = this.PushStore;
			arenaTopComponent.pushNorma = this.OpenNorma;
			arenaTopComponent.SetRecordAction(this.PushArenaRecord);
			// Ranking is wired to an empty action and hidden.
			arenaTopComponent.pushRanking = () => {};
			arenaTopComponent.SetActiveRanking(false);
		}

		/// <summary>
		/// The top's close tween starts without a callback and the entry menu is built at once, so
		/// the two panels animate at the same time.
		/// </summary>
		private void OpenArenaEntry()
		{
			G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, eSOUNDPRIORITY.SYSTEM_SE);
			arenaTopComponent.PlayTween(ArenaTopComponent.eAnimationType.CLOSE, null);

			CreateArenaEntry();
		}

		public void PushArenaDetail()
		{
			// With neither an active nor a nearest arena there is no detail URL, so the tap
			// returns before any sound plays.
			if (!this.scheduleControl.ActiveArenaInfo.Exists && !this.scheduleControl.NearestArenaInfo.Exists)
			{
				return;
			}
			G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, eSOUNDPRIORITY.SYSTEM_SE);
			//ルール確認
			if (this.scheduleControl.ActiveArenaInfo.Exists)
			{
				Task.CommonUITask.OpenWebViewDialog(Task.eWEBVIEW_MODE.Arena, null, this.scheduleControl.ActiveArenaInfo.MasterInfo.DetailUrl);
			}
			else
			{
				Task.CommonUITask.OpenWebViewDialog(Task.eWEBVIEW_MODE.Arena, null, this.scheduleControl.NearestArenaInfo.MasterInfo.DetailUrl);
			}
		}

		public void PushStore()
		{
			G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, eSOUNDPRIORITY.SYSTEM_SE);
			arenaTopComponent.PlayTween(ArenaTopComponent.eAnimationType.CLOSE, () =>
			{
				// The store dialog receives OpenArenaTop as its close action, so closing the store
				// brings the top back.
				Task.CommonUITask.PopupSpecialStoreDialog(eSTORE_TYPE.ARENA, this.OpenArenaTop);
			});
		}

		private void PushArenaRecord()
		{
			G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, eSOUNDPRIORITY.SYSTEM_SE);
			arenaTopComponent.PlayTween(ArenaTopComponent.eAnimationType.CLOSE, () => { this.OpenArenaRecord(); });
		}

		private void OpenArenaRecord()
		{
			// A non-null arenaRecord means the panel is already open, so repeated taps do not
			// stack panels.
			if (this.arenaRecord != null)
			{
				return;
			}
			if (this.uiManager == null)
			{
				return;
			}
			arenaRecordUIID = this.uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_Record");
			arenaRecord = this.uiManager.getGameObject(arenaRecordUIID).AddComponent<ArenaRecordComponent>();
			// Uses the record built when the top was opened through
			// ArenaListUpdateAndOpenArenaTop.
			this.arenaRecord.Setup(this.arenaRecordData);

			this.arenaRecord.Open();
			this.arenaRecord.OnPushClose = this.CloseArenaRecord;
			// The panel's close button and the shared back button both run CloseArenaRecord.
			this.OnPushBack = this.CloseArenaRecord;
		}

		private void CloseArenaRecord()
		{
			G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_NO, eSOUNDPRIORITY.SYSTEM_SE);
			// Teardown waits for the close animation; setting arenaRecord back to null lets
			// OpenArenaRecord build the panel again next time.
			this.arenaRecord.Close(() =>
			{
				RemoveUI(this.arenaRecordUIID);
				this.arenaRecord = null;
				this.arenaRecordUIID = 0;

				this.OpenArenaTop();
			});
		}

		#endregion ArrenaTop

		#region ArenaEntry

		/// <summary>
		/// アリーナエントリー起動
		/// </summary>
		private void CreateArenaEntry()
		{
			//UIManagerが設定されていない＝初期化されていないので処理しない
			if (this.uiManager == null)
			{
				return;
			}

			// A new entry panel is added on every call; the close paths remove the previous one by
			// id first.
			this.matchingTop = this.uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_MatchingTop");
			this.matchingTopComponent = this.uiManager.getGameObject(this.matchingTop).AddComponent<ArenaMatchingTopComponent>();
			this.matchingTopComponent.PushFree = this.PushFree;
			this.matchingTopComponent.PushPartyCode = this.PushPartyCode;
			this.matchingTopComponent.PushCreateParty = this.PushCreateParty;

			this.OnPushBack = this.CloseArenaEntry;

			// The return button stays enabled so that back can reach CloseArenaEntry and lead to
			// the top.
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_SetEnableReturnButton, true);
			this.matchingTopComponent.PlayTween(ArenaMatchingTopComponent.eAnimationType.OPEN, () =>
			{
				this.ShowChatUI(true);
			});
		}

		/// <summary>
		/// アリーナエントリー起動（フリーマッチングから戻ってきたとき用）
		/// </summary>
		private void OpenArenaEntryFromFreeMatching()
		{
			// Builds a fresh entry panel; every path that returns to the entry menu from a
			// matching screen uses it.
			this.CreateArenaEntry();
		}

		/// <summary>
		/// アリーナエントリー終了
		/// </summary>
		private void CloseArenaEntry()
		{
			this.matchingTopComponent.PlayTween(ArenaMatchingTopComponent.eAnimationType.CLOSE, () =>
			{
				this.RemoveUI(this.matchingTop);

				this.OpenArenaTop();
			});
		}

		/// <summary>
		/// フリーマッチ
		/// </summary>
		private void PushFree()
		{
			// The panel is removed when its tween ends, while OpenFreeMatching sends its queue
			// request right away.
			this.matchingTopComponent.PlayTween(ArenaMatchingTopComponent.eAnimationType.CLOSE, () =>
			{
				this.RemoveUI(this.matchingTop);
			});

			this.OpenFreeMatching();
		}

		/// <summary>
		/// フレンドコード
		/// </summary>
		private void PushPartyCode()
		{
			this.matchingTopComponent.PlayTween(ArenaMatchingTopComponent.eAnimationType.CLOSE, () =>
			{
				this.RemoveUI(this.matchingTop);
			});

			//部屋番号入力画面へ
			this.OpenRoomCodeInput();
		}

		/// <summary>
		/// エリアマッチ
		/// </summary>
		private void PushCreateParty()
		{
			this.matchingTopComponent.PlayTween(ArenaMatchingTopComponent.eAnimationType.CLOSE, () =>
			{
				this.RemoveUI(this.matchingTop);
			});

			//エリア待機画面へ
			this.OpenRoomCreate();
		}

		/// <summary>
		/// フリーマッチング開始
		/// </summary>
		private void OpenFreeMatching()
		{
			// The footer stays locked through the whole matching flow; CloseFreeMatching, the
			// queue error message and the room exit paths unlock it again.
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButtonAll, null);
			// On success the waiting panel opens in owner mode, with CloseFreeMatching as its back
			// target.
			this.RequestApiArenaQueue(Api.Arena.MatchingType.Free, this.arenaStageID, () =>
			{
				// Queueリバート時に戻る用のAction
				this.OpenWaitMatching(true, this.CloseFreeMatching);
			});
		}

		private void CloseFreeMatching()
		{
			// The footer is unlocked and the entry menu rebuilt first, then the server is told to
			// drop the queue; the dequeue result is not used.
			G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_UnlockFooterButtonAll, null);
			this.OpenArenaEntryFromFreeMatching();

			this.RequestApiArenaDequeue();
		}
		#endregion ArenaEntry

		#region Api_Queue

		/// <summary>
		/// アリーナマッチングリクエスト
		/// </summary>
		/// <param name="type"></param>
		/// <param name="masterAreaId"></param>
		private void RequestApiArenaQueue(Api.Arena.MatchingType type, int masterAreaId, Action onComplete)
		{
			// masterAreaId comes from arenaStageID, which is 0 when no arena is active.
			var requestData = new Api.ArenaQueueRequest();
			requestData.Type = type;
			requestData.MasterArenaId = masterAreaId;

			var request = new Api.ApiArenaQueue(requestData);
			// onComplete runs only on success; the error path shows a message and returns to the
			// entry menu.
			request.Initialize(
				ApiErrorConfig.eSCREENID.ARENA,
				data => { this.ApiArenaQueueComplete(data, onComplete); },
				(data, action) => { this.ApiArenaQueueError(data, action); });
			WebRequestManager.WebRequest(request);
		}

		/// <summary>
		/// アリーナマッチングリクエスト成功
		/// </summary>
		/// <param name="data"></param>
		/// <param name="onComplete"></param>
		private void ApiArenaQueueComplete(Api.ApiBase data, Action onComplete)
		{
			var apiData = data as Api.ApiArenaQueue;
			// Stored before onComplete runs, because OpenWaitMatching and EntryRoomCreate read it
			// as soon as they are called.
			this.activeQueueInfo = apiData.ApiResponse.Value.QueueInfo;

			onComplete();
		}

		/// <summary>
		/// アリーナマッチングリクエスト失敗
		/// </summary>
		/// <param name="data"></param>
		/// <param name="action"></param>
		private void ApiArenaQueueError(Api.ApiBase data, ApiErrorConfig.eACTION action)
		{
			// The entry panel is already gone, so the entry menu comes back once the message closes.
			G.ShowSystemMessage("Arena MatchingState Error", () =>
			{
				G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_UnlockFooterButtonAll, null);
				this.OpenArenaEntryFromFreeMatching();
			});
		}

		private void RequestApiArenaDequeue()
		{
			// Fire-and-forget: both handlers are empty, so callers move on without waiting for the
			// server.
			var request = new Api.ApiArenaDequeue();
			request.Initialize(
				ApiErrorConfig.eSCREENID.ARENA,
				data => { this.ApiArenaDequeueComplete(data); },
				(data, action) => { this.ApiArenaDequeueError(data, action); });
			WebRequestManager.WebRequest(request);
		}

		private void ApiArenaDequeueComplete(Api.ApiBase data)
		{
		}

		private void ApiArenaDequeueError(Api.ApiBase data, ApiErrorConfig.eACTION action)
		{
		}
		#endregion Api_Queue

		#region WaitMatching
		/// <summary>
		/// Builds the waiting panel. isRoomOwner decides whether the back button works, and it is
		/// passed on as isAreaMatch, so owners poll with Match requests while members poll the
		/// matching state.
		/// </summary>
		private void OpenWaitMatching(bool isRoomOwner, Action onBack)
		{
			if (this.uiManager == null)
			{
				return;
			}
			this.WaitMatchingOnBack = onBack;

			this.matchingWaiting = this.uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_MatchingWaiting");
			this.matchingWaitingComponent = this.uiManager.getGameObject(this.matchingWaiting).AddComponent<ArenaMatchingWaitingComponent>();
			this.matchingWaitingComponent.SetArenaTitle(this.activeArenaData);
			this.matchingWaitingComponent.SetNormaAction(() => { this.OpenNorma(); });
			this.matchingWaitingComponent.ChangeMode(ArenaMatchingWaitingComponent.eMODE.WAITING);
			this.matchingWaitingComponent.SetActiveMembers(0);
			// The countdown is driven by the queue's AutoLockInAt Unix time, converted to a
			// DateTime.
			this.matchingWaitingComponent.UpdateFinishTime(DateTimeExtensions.UnixTimeToDateTime(this.activeQueueInfo.AutoLockInAt));

			var myCharacter = G.cachedObjectManager.MyCharacters.Find(tmp => tmp.Param.ClassCode == G.UserInfo.leaderJobCode);
			this.matchingWaitingComponent.SetPlayerDetail(myCharacter.HairId, myCharacter.FaceId,
				G.UserInfo.CalculateTotalBattlePower(), G.UserInfo.ArenaRank);

			this.matchingWaitingComponent.StatCountDown();

			//一人で部屋を作ってすぐに戦闘開始にいけるはず（念の為エラー用のキャンセルを呼ぶように設定）
			if (this.activeQueueInfo.LockedIn)
			{
				// A queue that is already locked in skips polling and goes straight to the member
				// reveal and the battle hand-off.
				this.OpenPartyMembers(this.activeQueueInfo.Members);
			}
			else
			{
				// Otherwise a poller is created, and it sends its first request from its
				// constructor.
				this.StartArenaWaitMatching(isRoomOwner);
			}

			// Only owners get a working back action; members get empty handlers, so back does
			// nothing while they wait.
			this.matchingWaitingComponent.ShowBackButton(isRoomOwner);
			if (isRoomOwner)
			{
				this.matchingWaitingComponent.PushBack = this.CancelWaitMatching;
				this.OnPushBack = this.CancelWaitMatching;
			}
			else
			{
				this.matchingWaitingComponent.PushBack = () => { };
				this.OnPushBack = () => { };
			}
			this.matchingWaitingComponent.PlayTween(ArenaMatchingWaitingComponent.eAnimationType.OPEN, null);
		}

		private void CancelWaitMatching()
		{
			// Polling stops before the close tween, so no update arrives for a panel that is being
			// removed.
			this.pollingMember.Clear();
			this.matchingWaitingComponent.PlayTween(ArenaMatchingWaitingComponent.eAnimationType.CLOSE, () =>
			{
				this.RemoveUI(this.matchingWaiting);

				// Then the back target chosen in OpenWaitMatching runs.
				this.WaitMatchingOnBack();
			});
		}

		private void OnPollingErrorForMatchingWaiting()
		{
			this.pollingMember.Clear();
			this.matchingWaitingComponent.PlayTween(ArenaMatchingWaitingComponent.eAnimationType.CLOSE, () =>
			{
				this.RemoveUI(this.matchingWaiting);

				//エラー時はArenaTopへ戻る
				this.OpenArenaTop();
			});
		}

		private void StartArenaWaitMatching(bool isAreaMatch)
		{
			// The new poller uses the waiting panel as its coroutine host and reports to
			// UpdateFreeMatchingMember, or to the error handler, which sends the user back to the
			// top.
			this.pollingMember = new PollingArenaRoomMember(isAreaMatch, this.matchingWaitingComponent, this.activeQueueInfo,
				this.UpdateFreeMatchingMember, this.OnPollingErrorForMatchingWaiting);
		}

		/// <summary>
		/// Called with each poll result: it refreshes the member count and countdown, then starts
		/// the reveal if the queue is locked in, ends the wait if it is joinable, and otherwise
		/// polls again. Example: LockedIn false and Joinable false lead to Restart and another
		/// request about three seconds later.
		/// </summary>
		private void UpdateFreeMatchingMember(QueueInfo queueInfo)
		{
			this.activeQueueInfo = queueInfo;

			this.matchingWaitingComponent.SetActiveMembers(this.activeQueueInfo.TotalMember);
			this.matchingWaitingComponent.UpdateFinishTime(DateTimeExtensions.UnixTimeToDateTime(this.activeQueueInfo.AutoLockInAt));

			// 開始判定
			if (this.activeQueueInfo.LockedIn)
			{
				//start
				this.OpenPartyMembers(this.activeQueueInfo.Members);
				return;
			}

			// A joinable queue ends the wait the same way a back press does, through
			// WaitMatchingOnBack.
			if (this.activeQueueInfo.Joinable)
			{
				//modal ok用の通信に入る前にキャンセルされたパターン
				this.CancelWaitMatching();
				return;
			}

			this.pollingMember.Restart();
		}

		private void OpenPartyMembers(List<ArenaMember> members)
		{
			// The coroutine runs on the waiting panel's MonoBehaviour, so it stops if that object
			// is destroyed.
			this.matchingWaitingComponent.StartCoroutine(this.WaitingStartingMember(members));
		}

		/// <summary>
		/// Sequence: back is disabled, START mode is set, the member area tweens out, the member
		/// info is filled, the area tweens back in, three seconds pass, and the queue is handed to
		/// the quest task.
		/// </summary>
		private IEnumerator WaitingStartingMember(List<ArenaMember> members)
		{
			this.matchingWaitingComponent.SetActiveBackButton(false);
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_SetEnableReturnButton, false);
			this.matchingWaitingComponent.ChangeMode(ArenaMatchingWaitingComponent.eMODE.START);

			var tweenEnd = false;
			this.matchingWaitingComponent.PlayTween(ArenaMatchingWaitingComponent.eAnimationType.CLOSE_MEMBER, () => { tweenEnd = true; });

			// Each frame it checks a local flag that the tween callback sets, so the next step
			// waits for the animation to finish.
			while (!tweenEnd) { yield return null; }

			this.matchingWaitingComponent.SetMatchingMembersInfo(members);
			tweenEnd = false;
			this.matchingWaitingComponent.PlayTween(ArenaMatchingWaitingComponent.eAnimationType.OPEN_MEMBER, () => { tweenEnd = true; });
			while (!tweenEnd) { yield return null; }

			// Keeps the member list on screen for three seconds before the battle starts.
			yield return new WaitForSeconds(3f);

			this.GotoArenaTask();
		}

		#endregion WaitMatching

		#region RoomCodeInput

		/// <summary>
		/// 入力画面
		/// </summary>
		private void OpenRoomCodeInput()
		{
			//UIManagerが設定されていない＝初期化されていないので処理しない
			if (this.uiManager == null)
			{
				return;
			}

			// The code input and the found panel are both created here, but the found panel only
			// tweens open after a code lookup succeeds.
			this.roomCodeInput = this.uiManager.addPanel("UI/Common/Component/pre_Pnl_RoomcodeDialog");
			// A zero id is treated as a failed load: it is logged and nothing opens.
			if (this.roomCodeInput == 0)
			{
				TriLogger.Log("pre_Pnl_RoomcodeDialog load error");
				return;
			}

			this.roomCodeInputComponent = this.uiManager.getTransform(this.roomCodeInput).gameObject.AddComponent<QuestRoomCodeInputComponent>();
			this.roomCodeInputComponent.OnOk = this.OnCheckRoomCode;

			this.matchingFound = this.uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_MatchingFound");
			if (this.matchingFound == 0)
			{
				TriLogger.Log("pre_Pnl_Arena_MatchingFound load error");
				return;
			}

			this.matchingFoundComponent = this.uiManager.getTransform(this.matchingFound).gameObject.AddComponent<ArenaMatchingFoundComponent>();
			// Deciding on the found panel sends the join request; cancelling returns to the code
			// input.
			this.matchingFoundComponent.PushDecide = this.OnJoinRequest;
			this.matchingFoundComponent.PushCancel = this.CloseMatchingFound;

			this.roomCodeInputComponent.Setup();
			this.roomCodeInputComponent.Open();

			// Back from the input removes both panels and returns to the entry menu.
			this.OnPushBack = this.CloseRoomCodeInput;
		}

		private void CloseRoomCodeInput()
		{
			// Both panels are removed once the input's close animation ends, and then a fresh
			// entry menu is built.
			this.roomCodeInputComponent.Close(() =>
			{
				this.RemoveUI(this.matchingFound);
				this.RemoveUI(this.roomCodeInput);

				//アリーナエントリーに戻る
				this.CreateArenaEntry();
			});
		}

		private void CloseMatchingFound()
		{
			// The found panel only tweens closed and stays loaded for the next lookup, and back is
			// pointed at the input again.
			this.OnPushBack = this.CloseRoomCodeInput;

			this.matchingFoundComponent.PlayTween(ArenaMatchingFoundComponent.eAnimationType.CLOSE, null);
			this.roomCodeInputComponent.Open();
		}

		private void OnCheckRoomCode(string roomCode)
		{
			G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, eSOUNDPRIORITY.SYSTEM_SE);
			// The input closes and the found panel opens only after a successful lookup; the
			// lookup error handler is empty, so after a failed lookup the input stays open.
			this.RequestArenaFindQueue(roomCode, (QueueInfo responseInfo) =>
			{
				this.roomCodeInputComponent.Close(null);

				this.activeQueueInfo = responseInfo;
				this.OnPushBack = this.CloseMatchingFound;
				this.matchingFoundComponent.Setup(this.activeQueueInfo, activeArenaData);
				this.matchingFoundComponent.PlayTween(ArenaMatchingFoundComponent.eAnimationType.OPEN, null);
			});
		}
		#endregion RoomCodeInput

		#region Api_QueueCode
		private void RequestArenaFindQueue(string roomCode, Action<QueueInfo> onComplete)
		{
			var requestData = new Api.ArenaFindQueueRequest();
			requestData.QueueCode = roomCode;

			var request = new Api.ApiArenaFindQueue(requestData);
			request.Initialize(
				ApiErrorConfig.eSCREENID.ARENA_FINDROOM,
				data => { this.ArenaFindQueueRequestComplete(data, onComplete); },
				(data, action) => { this.ArenaFindQueueRequestError(data, action); });
			WebRequestManager.WebRequest(request);
		}

		private void ArenaFindQueueRequestComplete(ApiBase data, Action<QueueInfo> onComplete)
		{
			var apiData = data as Api.ApiArenaFindQueue;
			onComplete(apiData.ApiResponse.Value.QueueInfo);
		}

		private void ArenaFindQueueRequestError(ApiBase data, ApiErrorConfig.eACTION action)
		{
		}
		#endregion QueueCode
		#region Api_JoinQueue
		private void OnJoinRequest()
		{
			G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, eSOUNDPRIORITY.SYSTEM_SE);
			// Joins with the code of the queue the lookup found, which is held in activeQueueInfo.
			this.RequestArenaJoinQueue(this.activeQueueInfo.Code);
		}

		private void RequestArenaJoinQueue(string queueCode)
		{
			// The overlay shown here is hidden by EntryRoomDetailForMember on success or by the
			// join error handler.
			this.loadingUIFlag = Task.LoadingUITask.Show();

			var requestData = new Api.ArenaJoinQueueRequest();
			requestData.QueueCode = queueCode;
			TriLogger.Log("input arena roomcode : " + queueCode);
			var request = new Api.ApiArenaJoinQueue(requestData);
			request.Initialize(
				ApiErrorConfig.eSCREENID.ARENA_FINDROOM,
				this.ArenaJoinQueueRequestComplete,
				(data, action) => { this.ArenaJoinQueueRequestError(data, action); });
			WebRequestManager.WebRequest(request);
		}

		private void ArenaJoinQueueRequestComplete(Api.ApiBase data)
		{
			var apiData = data as Api.ApiArenaJoinQueue;
			this.activeQueueInfo = apiData.ApiResponse.Value.QueueInfo;

			this.OpenRoomDetailForMember();
		}

		private void ArenaJoinQueueRequestError(Api.ApiBase data, ApiErrorConfig.eACTION action)
		{
			Task.LoadingUITask.Hide(loadingUIFlag);
		}

		#endregion JoinQueue

		#region Room
		private void OpenRoomDetailForMember()
		{
			this.matchingFoundComponent.PlayTween(ArenaMatchingFoundComponent.eAnimationType.CLOSE, () =>
			{
				this.RemoveUI(this.matchingFound);
			});

			this.EntryRoomDetailForMember();
		}

		/// <summary>
		/// Also the member's back target from the waiting panel, so it builds a new detail panel
		/// and a new poller on every call.
		/// </summary>
		private void EntryRoomDetailForMember()
		{
			// The join overlay is hidden before the early returns, so it does not stay up when the
			// panel fails to load.
			Task.LoadingUITask.Hide(this.loadingUIFlag);
			this.loadingUIFlag = 0;

			//UIManagerが設定されていない＝初期化されていないので処理しない
			if (this.uiManager == null)
			{
				return;
			}

			// Every new member room starts as not ready, matching the local toggle.
			this.isReady = false;
			this.roomCreate = this.uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_MatchingDetail");
			if (this.roomCreate == 0)
			{
				TriLogger.Log("pre_Pnl_Arena_MatchingDetail load error");
				return;
			}
			this.roomCreateComponent = this.uiManager.getTransform(this.roomCreate).gameObject.AddComponent<ArenaMatchingDetailComponent>();
			this.roomCreateComponent.SetupForMember(this.activeQueueInfo, this.activeArenaData);

			var myCharacter = G.cachedObjectManager.MyCharacters.Find(tmp => tmp.Param.ClassCode == G.UserInfo.leaderJobCode);
			// Slot 0 is the local user; the other slots are filled from polling through
			// UpdateMyTeamMembers.
			this.roomCreateComponent.SetupMember(0, G.UserInfo.username,
				false, true, myCharacter.HairId, myCharacter.FaceId,
				G.UserInfo.CalculateTotalBattlePower());

			// The four-argument poller polls the matching state only and reports to
			// UpdatePortalMachingMembersForMember.
			this.StartArenaPortalMatchingPollingForMember();

			this.roomCreateComponent.PushLeft = this.RoomExit;
			this.roomCreateComponent.PushRight = this.SwtichReady;
			this.roomCreateComponent.PushEquip = this.OpenEquipmentSet;
			this.roomCreateComponent.PushNorma = this.OpenNorma;
			this.OnPushBack = this.RoomExit;

			// Locks the whole footer and disables the return button while the member is inside a
			// room, so only the panel's own buttons and PushBack can leave it.
			G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButtonAll, null);
			G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_SetEnableReturnButton, false);
			this.roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.OPEN, null);
		}

		/// <summary>
		/// Stops polling and leaves the queue without waiting for the server, then removes the
		/// panel, rebuilds the entry menu and unlocks the footer.
		/// </summary>
		private void RoomExit()
		{
			this.pollingMember.Clear();
			this.RequestApiArenaDequeue();
			this.roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
			{
				this.RemoveUI(this.roomCreate);

				this.OpenArenaEntryFromFreeMatching();

				G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_UnlockFooterButtonAll, null);
			});
		}

		private void GotoWaitMatchingForMember()
		{
			// Opens the member waiting panel once the close tween ends; if the queue turns
			// joinable during the wait, UpdateFreeMatchingMember cancels it and
			// EntryRoomDetailForMember rebuilds the room.
			this.roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
			{
				this.OpenWaitMatching(false, this.EntryRoomDetailForMember);
			});
		}

		private void OnPollingErrorForMember()
		{
			this.pollingMember.Clear();
			this.roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
			{
				this.RemoveUI(this.roomCreate);

				//エラー時はアリーナエントリーへ戻る
				this.OpenArenaEntryFromFreeMatching();

				G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_UnlockFooterButtonAll, null);
			});
		}

		private void StartArenaPortalMatchingPollingForMember()
		{
			this.pollingMember = new PollingArenaRoomMember(this.roomCreateComponent, this.activeQueueInfo, this.UpdatePortalMachingMembersForMember, this.OnPollingErrorForMember);
		}

		/// <summary>
		/// Refreshes the member list with each result. Once the queue is no longer joinable or is
		/// locked in, the member moves to the waiting panel. Example: Joinable true and LockedIn
		/// false restart polling, while Joinable false leads to waiting.
		/// </summary>
		private void UpdatePortalMachingMembersForMember(QueueInfo info)
		{
			this.activeQueueInfo = info;

			this.OpenPartyMembersForMember(this.activeQueueInfo.Members, this.activeQueueInfo.OwnerFriendCode);

			if (this.activeQueueInfo.Joinable == false || this.activeQueueInfo.LockedIn == true)
			{
				//メンバー取得が終わったら、オーナー待ち画面へ行く
				this.GotoWaitMatchingForMember();
				// The poller's routine has already ended after sending its request, and without a
				// Restart it sends nothing more.
				this.pollingMember = null;
				return;
			}

			this.pollingMember.Restart();
		}

		private void OpenPartyMembersForMember(List<ArenaMember> members, string ownerCode)
		{
			this.roomCreateComponent.UpdateMyTeamMembers(members, ownerCode);
		}

		/// <summary>
		/// オーナー以外のRedy処理
		/// </summary>
		private void SwtichReady()
		{
			// Asks for the opposite of the local flag, but then stores the Ready value the server
			// returns for this user; when the request fails the flag stays as it was.
			this.RequestArenaReady(!this.isReady, (bool newState) =>
			{
				this.isReady = newState;
			});
		}

		private void RequestArenaReady(bool ready, Action<bool> onComplete)
		{
			var requestData = new Api.ArenaReadyRequest();
			requestData.Ready = ready;

			var request = new Api.ApiArenaReady(requestData);
			request.Initialize(
				ApiErrorConfig.eSCREENID.ARENA,
				data => { this.ArenaReadyRequestComplete(data, onComplete); },
				(data, action) => { this.ArenaReadyRequestError(data, action); });
			WebRequestManager.WebRequest(request);
		}

		private void ArenaReadyRequestComplete(ApiBase data, Action<bool> onComplete)
		{
			var apiData = data as Api.ApiArenaReady;
			this.activeQueueInfo = apiData.ApiResponse.Value.QueueInfo;
			// Finds this user in the returned member list by friend code.
			var myInfo = activeQueueInfo.Members.Find(item => item.FriendCode == G.UserInfo.FriendCode);
			onComplete(myInfo.Ready);
		}

		private void ArenaReadyRequestError(ApiBase data, ApiErrorConfig.eACTION action)
		{
		}
		#endregion

		#region Room_QuestChange

		private void OpenEquipmentSet()
		{
			G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, eSOUNDPRIORITY.SYSTEM_SE);
			this.equipmentSetControl.Open(ApiErrorConfig.eSCREENID.ARENA);
		}

		private void OpenNorma()
		{
			G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, eSOUNDPRIORITY.SYSTEM_SE);
			// Passes the static stage info that was set when the top panel was created.
			this.normDialogControl.Open(arenaStageInfo);
		}
		#endregion Room

		#region RoomCreate

		private void OpenRoomCreate()
		{
			this.matchingTopComponent.PlayTween(ArenaMatchingTopComponent.eAnimationType.CLOSE, () =>
			{
				this.RemoveUI(this.matchingTop);
			});
			// Queues as the Portal type; the owner room panel is built only if the request
			// succeeds.
			this.RequestApiArenaQueue(Api.Arena.MatchingType.Portal, this.arenaStageID, this.EntryRoomCreate);
		}

		/// <summary>
		/// Also runs after the owner backs out of waiting, once the queue is joinable again, and
		/// after an INVALID_API recheck, so it builds a new panel and poller each time.
		/// </summary>
		private void EntryRoomCreate()
		{//UIManagerが設定されていない＝初期化されていないので処理しない
			if (this.uiManager == null)
			{
				return;
			}
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButtonAll, null);

			this.roomCreate = this.uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_MatchingDetail");
			if (this.roomCreate == 0)
			{
				TriLogger.Log("pre_Pnl_Arena_MatchingDetail load error");
				return;
			}
			this.roomCreateComponent = this.uiManager.getTransform(this.roomCreate).gameObject.AddComponent<ArenaMatchingDetailComponent>();
			this.roomCreateComponent.SetupForOwner(this.activeQueueInfo, this.activeArenaData);

			var myCharacter = G.cachedObjectManager.MyCharacters.Find(tmp => tmp.Param.ClassCode == G.UserInfo.leaderJobCode);
			this.roomCreateComponent.SetupMember(0, G.UserInfo.username,
				false, true, myCharacter.HairId, myCharacter.FaceId,
				G.UserInfo.CalculateTotalBattlePower());

			// The owner's room poller also uses the matching state, not Match requests.
			this.StartArenaPortalMatchingPolling();

			this.roomCreateComponent.PushLeft = this.RoomBreakup;
			this.roomCreateComponent.PushRight = this.RoomStart;
			this.roomCreateComponent.PushEquip = this.OpenEquipmentSet;
			this.roomCreateComponent.PushNorma = this.OpenNorma;

			this.OnPushBack = this.RoomBreakup;

			this.roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.OPEN, null);
		}

		private void CloseRoomCreate()
		{
			// Stops polling and asks the server to dismiss the room without waiting for the reply,
			// then shows a message; the panel closes only after that message is dismissed.
			this.pollingMember.Clear();
			this.RequestApiRoomDismiss();

			G.ShowCommonDialogMessage(Tables.String.ConvertString(86552), () =>
			{
				this.roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
				{
					this.RemoveUI(this.roomCreate);
					this.OpenArenaEntryFromFreeMatching();
					G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_UnlockFooterButtonAll, null);
				});
			});
		}

		private void OnWaitMatchingBackToRoomCreate()
		{
			// Makes the queue joinable on the server again before the owner room is rebuilt.
			this.RequestArenaChangeQueueState(true, this.EntryRoomCreate);
		}

		private void RoomBreakup()
		{
			// Asks for confirmation; CloseRoomCreate runs only when the user presses OK.
			Task.CommonUITask.ShowBackOkDialog(Tables.String.ConvertString(86542), null, () =>
			{
				this.CloseRoomCreate();
			});
		}

		/// <summary>
		/// Starting is allowed only when every other member is ready; a room below the member limit
		/// needs one more confirmation before the owner moves to waiting.
		/// </summary>
		private void RoomStart()
		{
			G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, eSOUNDPRIORITY.SYSTEM_SE);

			// Readyが完了しているかチェックする
			if (this.ExistsNotReadyMember())
			{
				G.ShowCommonDialogMessage(G.stringsParamHolder.Param<string>(86539, 1), null);
				return;
			}

			// マッチ人数が未達の場合には戦闘するか？という問い合わせを行う
			if (this.activeQueueInfo.Members.Count < Constants.ARENA_QUEUE_MEMBER_LIMIT)
			{
				// Example: with fewer members than ARENA_QUEUE_MEMBER_LIMIT the owner must confirm
				// first, and at the limit the start goes ahead directly.
				CommonUITask.ShowBackOkDialog(G.stringsParamHolder.Param<string>(86540, 1) , null, ()=>
				{
					this.StartWaitMatchingForOwner();
				});
				return;
			}

			this.StartWaitMatchingForOwner();
		}

		/// <summary>
		/// ローカルのメンバーのReadyチェック
		/// </summary>
		/// <returns></returns>
		private bool ExistsNotReadyMember()
		{
			// The local user's own entry is skipped, so a list holding only the local user, or an
			// empty list, returns false and a lone owner can start.
			for (int i = 0; i < this.activeQueueInfo.Members.Count; ++i)
			{
				// 自分以外で読んでいたら、未完了と判定
				var tmpMember = this.activeQueueInfo.Members[i];
				if (tmpMember.FriendCode == G.UserInfo.FriendCode)
				{
					continue;
				}
				if (!this.activeQueueInfo.Members[i].Ready)
				{
					return true;
				}
			}
			return false;
		}

		private void OnPollingErrorForRoomCreate()
		{
			this.pollingMember.Clear();
			this.roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
			{
				this.RemoveUI(this.roomCreate);
				//エラー時はアリーナエントリーへ戻る
				this.OpenArenaEntryFromFreeMatching();

				G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_UnlockFooterButtonAll, null);
			});
		}

		/// <summary>
		/// エリアマッチング参加ポーリング起動
		/// </summary>
		private void StartArenaPortalMatchingPolling()
		{
			this.pollingMember = new PollingArenaRoomMember(this.roomCreateComponent, this.activeQueueInfo, this.UpdatePortalMachingMembers, this.OnPollingErrorForRoomCreate);
		}

		/// <summary>
		/// エリアマッチング参加ポーリング実行後処理
		/// </summary>
		private void UpdatePortalMachingMembers(QueueInfo info)
		{
			// While the queue is not locked in, the slots are refreshed and polling continues;
			// once it is locked in, the owner waiting panel opens directly, without a state-change
			// request.
			this.activeQueueInfo = info;

			if (!info.LockedIn)
			{
				this.OpenPartyMembersForPortal(this.activeQueueInfo.Members, this.activeQueueInfo.OwnerFriendCode);
				this.pollingMember.Restart();
				return;
			}

			this.StartWaitMatchingForOwnerComplete();
		}

		private void OpenPartyMembersForPortal(List<ArenaMember> members, string ownerCode)
		{
			if (this.roomCreateComponent != null)
			{
				this.roomCreateComponent.UpdateMyTeamMembers(members, ownerCode);
			}
		}

		/// <summary>
		/// オーナーのみ呼ばれる
		/// </summary>
		private void StartWaitMatchingForOwner()
		{
			//duplicate check for double tap
			if (this.isSendOwnerReady)
			{
				return;
			}
			this.isSendOwnerReady = true;
			// Polling stops before the panel closes; the state change to non-joinable is sent
			// after the panel is removed, and its success opens the waiting panel.
			this.pollingMember.Clear();

			this.roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
			{
				this.RemoveUI(this.roomCreate);

				this.RequestArenaChangeQueueState(false, this.StartWaitMatchingForOwnerComplete);
			});
		}

		private void StartWaitMatchingForOwnerComplete()
		{
			// Opens the waiting panel in owner mode; backing out of it reopens the room through
			// OnWaitMatchingBackToRoomCreate.
			this.isSendOwnerReady = false;
			this.OpenWaitMatching(true, this.OnWaitMatchingBackToRoomCreate);
		}

		private void RequestArenaChangeQueueState(bool joinable, Action onComplete)
		{
			var requestData = new Api.ArenaChangeQueueStateRequest();
			// Joinable false is sent when the owner starts waiting, and true when the owner backs
			// out of waiting.
			requestData.Joinable = joinable;

			var request = new Api.ApiArenaChangeQueueState(requestData);
			request.Initialize(
				ApiErrorConfig.eSCREENID.ARENA_OWNER_CHANGE_QUEUE_STATE,
				data => { this.ApiArenaChangeQueueStateComplete(data, onComplete); },
				(data, action) => { this.ApiArenaChangeQueueStateError(data, action); });
			WebRequestManager.WebRequest(request);
		}

		private void ApiArenaChangeQueueStateComplete(Api.ApiBase data, Action onComplete)
		{
			// The double-tap guard is cleared and the new queue state stored before onComplete
			// runs, because the next screen reads that state.
			this.isSendOwnerReady = false;
			var apiData = (Api.ApiArenaChangeQueueState)data;
			this.activeQueueInfo = apiData.ApiResponse.Value.QueueInfo;
			onComplete();
		}

		/// <summary>
		/// An INVALID_API error may mean the state change did reach the server. The state is
		/// fetched again, and the room panel is rebuilt if that succeeds; if the fetch fails, the
		/// arena entry is shown. Errors with no action (NONE) keep the current screen, and
		/// isSendOwnerReady then stays set until a later completion clears it.
		/// </summary>
		private void ApiArenaChangeQueueStateError(Api.ApiBase data, ApiErrorConfig.eACTION selecedAction)
		{
			if (data.m_errorCode == Constants.ERROR_CODE_INVALID_API)
			{
				//INVALID_API queue check
				//タイムアウト処理などで通信できなかった場合、状態を再チェックする必要がある
				//RoomDetailに戻ったときにすでにWaitingだった場合とJoinableだった場合でエラー時の戻り先を変えるため確認しておく。
				this.RequestArenaMatchingState((QueueInfo info) =>
				{
					this.EntryRoomCreate();
					this.isSendOwnerReady = false;
				},
				() =>
				{
					this.CreateArenaEntry();
					this.isSendOwnerReady = false;
				});
			}
			else if (selecedAction != ApiErrorConfig.eACTION.NONE)
			{
				// 無視対応以外の場合はアリーナエントリーに戻る
				this.CreateArenaEntry();
				this.isSendOwnerReady = false;
			}
		}

		private void RequestApiRoomDismiss()
		{
			// Fire-and-forget: both handlers are empty.
			var request = new Api.ApiArenaDismiss();
			request.Initialize(
				ApiErrorConfig.eSCREENID.ARENA,
				this.ApiArenaDismissComplete,
				(data, action) => { this.ApiArenaDismissError(data, action); });
			WebRequestManager.WebRequest(request);
		}

		private void ApiArenaDismissComplete(Api.ApiBase data)
		{
		}

		private void ApiArenaDismissError(Api.ApiBase data, ApiErrorConfig.eACTION action)
		{
		}

		/// <summary>
		/// Unlike the poller's own request, this one stores the result in activeQueueInfo and
		/// reports errors through onError.
		/// </summary>
		private void RequestArenaMatchingState(Action<QueueInfo> onComplete, Action onError)
		{
			var request = new Api.ApiArenaMatchingState();
			request.Initialize(
				ApiErrorConfig.eSCREENID.ARENA,
				data => { this.ApiArenaMatchingStateComplete(data, onComplete); },
				(data, selectedAction) => { this.ApiArenaMatchingStateError(data, selectedAction, onError); });
			WebRequestManager.WebRequest(request);
		}

		private void ApiArenaMatchingStateComplete(Api.ApiBase data, Action<QueueInfo> onComplete)
		{
			var apiData = (Api.ApiArenaMatchingState)data;
			this.activeQueueInfo = apiData.ApiResponse.Value.QueueInfo;

			if (onComplete != null)
			{
				onComplete(this.activeQueueInfo);
			}
		}

		private void ApiArenaMatchingStateError(Api.ApiBase data, ApiErrorConfig.eACTION selecedAction, Action onError)
		{
			onError();
		}

		#endregion RoomCreate

		/// <summary>
		/// アリーナTask案内
		/// </summary>
		private void GotoArenaTask()
		{
			G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_ArenaStart, this.activeQueueInfo);
		}

		/// <summary>
		/// ChatのON/OFF制御
		/// </summary>
		/// <param name="isShow"></param>
		private void ShowChatUI(bool isShow)
		{
			// The chat and its log are switched on or off together.
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetActiveChat, isShow);
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetActiveChatLog, isShow);
		}

		//全体のポーリング通信用にコントローラー作り替え

		private class PollingArenaRoomMember
		{
			/// <summary>
			/// This form passes isAreaMatch false, so the poller only requests the matching state.
			/// </summary>
			public PollingArenaRoomMember(MonoBehaviour component, LANRIVEX.Api.QueueInfo info, Action<LANRIVEX.Api.QueueInfo> onUpdate, Action onError)
				:this(false, component, info, onUpdate, onError)
			{
			}
			/// <summary>
			/// The first request goes out from the constructor. IsPausePolling starts as true and
			/// each response sets it to true again, so nothing repeats until the update callback
			/// calls Restart.
			/// </summary>
			public PollingArenaRoomMember(bool isAreaMatch, MonoBehaviour component, LANRIVEX.Api.QueueInfo info, Action<LANRIVEX.Api.QueueInfo> onUpdate, Action onError)
			{
				this.activeQueueInfo = info;
				this.UsedMatchRequest = isAreaMatch;
				this.IsPausePolling = true;
				this.component = component;
				this.OnUpdate = onUpdate;
				this.OnError = onError;
				if (this.UsedMatchRequest)
				{
					this.RequestApiArenaMatch(Api.MatchStage.MatchStageType.Stage1);
				}
				else
				{
					this.RequestApiArenaMatchingState();
				}
			}

			/// <summary>
			/// False only between a Restart and the next response; Restart acts only while it is
			/// true.
			/// </summary>
			private bool IsPausePolling { get; set; }

			/// <summary>
			/// Host MonoBehaviour that runs the coroutine; it is null after Clear, which turns
			/// Restart into a no-op.
			/// </summary>
			private MonoBehaviour component;

			private Action<LANRIVEX.Api.QueueInfo> OnUpdate;
			private Action OnError;

			private IEnumerator routine;
			private LANRIVEX.Api.QueueInfo activeQueueInfo;
			private bool UsedMatchRequest;
			private Api.MatchStage.MatchStageType nowMatchState;

			/// <summary>
			/// Only a paused poller starts a new cycle, so a second Restart before the next
			/// response does nothing.
			/// </summary>
			public void Restart()
			{
				if (this.component != null && IsPausePolling)
				{
					this.IsPausePolling = false;
					this.routine = this.PollingMemberState();
					this.component.StartCoroutine(routine);
				}
			}

			/// <summary>
			/// クリアする際はpollingStateもクリアすること
			/// </summary>
			public void Clear()
			{
				// Stops a pending wait and drops the callbacks; a request that was already sent
				// still completes, but its handler then finds OnUpdate and OnError null and calls
				// neither.
				if (this.component != null && this.routine != null)
				{
					this.component.StopCoroutine(this.routine);
				}
				this.component = null;
				this.OnUpdate = null;
				this.OnError = null;
			}

			/// <summary>
			/// Stage1 moves on to Stage2, and any other stage moves to Stage3. nowMatchState holds
			/// the stage of the last Match request.
			/// </summary>
			private Api.MatchStage.MatchStageType GetNextMatchState()
			{
				if (this.nowMatchState == Api.MatchStage.MatchStageType.Stage1)
				{
					return Api.MatchStage.MatchStageType.Stage2;
				}
				else
				{
					return Api.MatchStage.MatchStageType.Stage3;
				}
			}

			#region Api

			/// <summary>
			/// ArenaPorteMatch
			/// </summary>
			private void RequestApiArenaMatch(Api.MatchStage.MatchStageType stageRange)
			{
				var requestData = new Api.ArenaMatchRequest();
				requestData.MatchStage = new Api.MatchStage();
				requestData.MatchStage.Type = stageRange;
				// Records the stage just sent so the next Match request can move up from it.
				// Example: the constructor sends Stage1, the next Match sends Stage2, and every
				// Match after that sends Stage3.
				this.nowMatchState = stageRange;

				var request = new Api.ApiArenaMatch(requestData);
				request.Initialize(ApiErrorConfig.eSCREENID.ARENA, this.ApiArenaMatchComplete, this.ApiArenaMatchError);
				WebRequestManager.WebRequest(request);
			}
			private void ApiArenaMatchComplete(Api.ApiBase data)
			{
				// Pauses before calling back, so that a Restart inside OnUpdate can start the next
				// cycle.
				this.IsPausePolling = true;
				var apiData = data as Api.ApiArenaMatch;
				this.activeQueueInfo = apiData.ApiResponse.Value.QueueInfo;
				if (this.OnUpdate != null)
				{
					this.OnUpdate(this.activeQueueInfo);
				}
			}
			private void ApiArenaMatchError(Api.ApiBase data, ApiErrorConfig.eACTION selecedAction)
			{
				this.IsPausePolling = true;
				if (this.OnError != null)
				{
					this.OnError();
				}
			}

			/// <summary>
			/// ArenaMatchingStateアクセス
			/// </summary>
			private void RequestApiArenaMatchingState()
			{
				var request = new Api.ApiArenaMatchingState();
				request.Initialize(ApiErrorConfig.eSCREENID.ARENA, this.ApiArenaMatchingStateComplete, this.ApiArenaMatchingStateError);
				WebRequestManager.WebRequest(request);
			}
			private void ApiArenaMatchingStateComplete(Api.ApiBase data)
			{
				this.IsPausePolling = true;
				var apiData = (Api.ApiArenaMatchingState)data;
				this.activeQueueInfo = apiData.ApiResponse.Value.QueueInfo;
				if (this.OnUpdate != null)
				{
					this.OnUpdate(this.activeQueueInfo);
				}
			}
			private void ApiArenaMatchingStateError(Api.ApiBase data, ApiErrorConfig.eACTION selecedAction)
			{
				this.IsPausePolling = true;
				if (this.OnError != null)
				{
					this.OnError();
				}
			}


			#endregion Api
			/// <summary>
			/// One cycle: about three seconds of frame time, then a wait while paused (none after a
			/// Restart), then a single request, and the coroutine ends; each further cycle needs
			/// another Restart.
			/// </summary>
			private IEnumerator PollingMemberState()
			{
				//遅延
				var waitTime = 3f;
				while (0 < waitTime)
				{
					// Counts down by real frame time; at 60 frames per second the three seconds
					// take about 180 frames.
					waitTime -= Time.deltaTime;
					yield return null;
				}

				while (this.IsPausePolling)
				{
					yield return null;
				}

				if (this.IsSendAreaMatch())
				{
					this.RequestApiArenaMatch(this.GetNextMatchState());
				}
				else
				{
					this.RequestApiArenaMatchingState();
				}

				// Cleared so that a later Clear has no finished routine to stop.
				this.routine = null;
			}

			/// <summary>
			/// A Match request is sent only by a poller built for area matching, only when the
			/// queue is not joinable, and only once AutoLockInAt has passed or GroupId is 0.
			/// Example: Joinable false, a lock-in time still in the future and GroupId 5 give
			/// false, so the matching state is requested instead.
			/// </summary>
			private bool IsSendAreaMatch()
			{
				if (!this.UsedMatchRequest)
				{
					return false;
				}
				if (this.activeQueueInfo.Joinable)
				{
					return false;
				}
				if (activeQueueInfo.AutoLockInAt.UnixTimeToDateTime() < G.gameDateTime.Now)
				{
					return true;
				}
				return activeQueueInfo.GroupId == 0;
			}
		}
	}
}
