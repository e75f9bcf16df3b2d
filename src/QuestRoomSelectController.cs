/*
 * Shows the list of open battle rooms, split into tabs by stage difficulty. Open picks the
 * starting tab and an optional boss stage filter from the given stage, then requests the room
 * list. Each response is rebuilt into per-difficulty lists of QuestRoomInfo, capped at 10 rooms
 * and sorted by expiry, and the active tab's list is pushed to the component. Reload repeats the
 * request, and the panel's reward and norm buttons open two dialogs that this controller owns and
 * initializes along with itself.
 */
using System;
using System.Collections.Generic;

public class QuestRoomSelectController : QuestListController.IStageSelectController
{
	public class QuestRoomInfo
	{
		public QuestRoomInfo(QuestListController.StageInfo stageInfo, LANRIVEX.Api.Room room)
		{
			StageInfo = stageInfo;
			Room = room;
		}

		public QuestListController.StageInfo StageInfo { get; private set; }
		public LANRIVEX.Api.Room Room;

		/// <summary>
		/// Finds the member whose FriendCode equals the room's OwnerFriendCode; if there is no such
		/// member, it returns an empty string.
		/// </summary>
		public string OwnerName
		{
			get {
				LANRIVEX.Api.RoomMember owner = Room.Members.Find (member => member.FriendCode == Room.OwnerFriendCode);
				if (owner != null) {
					return owner.Name;
				}
				return string.Empty;
			}
		}
	}

	private UIManager m_UIManager;
	private ushort m_PnlQuestStageSelect;
	private QuestRoomSelectComponent roomListComponent;

	public System.Func<ushort, QuestListController.StageInfo> GetStageInfo;
	public System.Action<LANRIVEX.Api.Room> OnSeletedRoom;

	/// <summary>
	/// These child dialogs are created with this controller, and OnInitialize and OnRelease pass
	/// through to them.
	/// </summary>
	private QuestRewardDialogController rewardDialogControl = new QuestRewardDialogController();
	private QuestNormDialogController normDialogControl = new QuestNormDialogController();

	/// <summary>
	/// Zero means no stage filter: the room list request then sends a null stage id.
	/// </summary>
	private ushort targetStageId;
	private LANRIVEX.Tables.eSTAGE_DIFFICULTY activeDifficulty;

	/// <summary>
	/// Nonzero while a room list request is in flight, holding the handle from LoadingUITask.Show;
	/// further requests are dropped until the complete or error handler resets it to 0.
	/// </summary>
	private byte loadingUIFlag;

	/// <summary>
	/// Holds one list per difficulty once the first response has arrived. A tab switch before
	/// that runs ClearRoomDatas first, so switchTab can index it.
	/// </summary>
	private Dictionary<LANRIVEX.Tables.eSTAGE_DIFFICULTY, List<QuestRoomInfo>> roomDatas = new Dictionary<LANRIVEX.Tables.eSTAGE_DIFFICULTY, List<QuestRoomInfo>>();

	#region component callback

	private void selectedRoom(LANRIVEX.Api.Room room)
	{
		PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_NO);
		if (OnSeletedRoom != null)
			OnSeletedRoom (room);
	}
	#endregion component callback

	public void OnInitialize()
	{
		//パネル管理インスタンスの生成

		m_UIManager = new UIManager();
		m_PnlQuestStageSelect = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_RoomList");
		if (m_PnlQuestStageSelect == 0)
		{
			TriLogger.Log("pre_Pnl_RoomList load error");
			return;
		}

		roomListComponent = m_UIManager.getTransform(m_PnlQuestStageSelect).gameObject.AddComponent<QuestRoomSelectComponent>();
		roomListComponent.OnSelectTab = switchTab;
		roomListComponent.OnSelectedRoom = selectedRoom;
		roomListComponent.OnOpenStageReward = openStageReward;
		roomListComponent.OnOpenNorm = openStageNorm;
		roomListComponent.OnReload = reload;

		rewardDialogControl.OnInitialize ();
		normDialogControl.OnInitialize ();
	}

	public void OnRelease()
	{
		rewardDialogControl.OnRelease ();
		normDialogControl.OnRelease ();
		m_UIManager.cleanUp();
	}

	public void Open(QuestListController.StageInfo info, System.Action onTweenEnd)
	{
		if (info != null)
		{
			// With a stage given, the list opens on that stage's difficulty, the other tabs are
			// locked, and rooms are requested for its boss_stage_id only.
			activeDifficulty = info.Master.stage_difficulty;
			targetStageId = info.Master.boss_stage_id;

			roomListComponent.Setup(activeDifficulty);
			roomListComponent.LockOtherTab(activeDifficulty);
		} else {
			// Without a stage, the list starts on EASY and requests rooms for all stages.
			activeDifficulty = LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY;
			targetStageId = 0;

			roomListComponent.Setup(activeDifficulty);
		}
		roomListComponent.Open (onTweenEnd);

		UpdateRoomList();
	}

	public void Close(System.Action onTweenEnd)
	{
		roomListComponent.Close (onTweenEnd);
	}

	private void switchTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY difficulty)
	{
		PlaySE(AUDIO.SE_UI.SE_CO_UI_MOVE_INSIDE_SCREEN);

		activeDifficulty = difficulty;
		if (!roomDatas.ContainsKey (activeDifficulty))
			ClearRoomDatas ();
		roomListComponent.SwitchList (roomDatas [activeDifficulty]);
	}


	private void openStageReward(LANRIVEX.Tables.StageData stage)
	{
		PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_NO);
		rewardDialogControl.Open (stage);
	}

	private void openStageNorm(QuestListController.StageInfo stage)
	{
		PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_NO);
		normDialogControl.Open (stage);
	}

	private void reload()
	{
		PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_NO);
		UpdateRoomList ();
	}

	private void PlaySE(ushort id)
	{
		G.audioManager.PlaySE (id, eSOUNDPRIORITY.SYSTEM_SE);
	}

	#region データ更新
	private void UpdateRoomList()
	{
		RequestApiBattleRoomList ();
	}

	/// <summary>
	/// Rebuilds every difficulty list from scratch, so rooms from an earlier response never linger.
	/// </summary>
	private void OnUpdateRoomList(List<LANRIVEX.Api.Room> rooms)
	{
		ClearRoomDatas ();
		foreach (LANRIVEX.Api.Room justRoom in rooms) 
		{
			ushort stageId = (ushort)justRoom.MasterStageId;
			LANRIVEX.Tables.StageData stageData = LANRIVEX.Tables.StageData.Get (stageId);
			QuestListController.StageInfo stageInfo = GetStageInfo (stageId);
			// Rooms whose stage GetStageInfo cannot resolve are skipped. The rest fill their
			// difficulty's list up to 10, and later rooms for a full difficulty are dropped, so
			// which 10 are kept depends on the response order before sorting.
			if (stageInfo == null)
				continue;
			if (roomDatas [stageData.stage_difficulty].Count < 10) {
				roomDatas [stageData.stage_difficulty].Add (new QuestRoomInfo (GetStageInfo (stageId), justRoom));
			}
		}
		// Sorting covers every enum value, which relies on ClearRoomDatas having added a list for
		// each one.
		foreach (LANRIVEX.Tables.eSTAGE_DIFFICULTY difficulty in Enum.GetValues(typeof(LANRIVEX.Tables.eSTAGE_DIFFICULTY))) {
			roomDatas [difficulty].Sort (SortByRoomMakeTime);
		}

		roomListComponent.SwitchList (roomDatas [activeDifficulty]);
	}

	private void ClearRoomDatas()
	{
		foreach (LANRIVEX.Tables.eSTAGE_DIFFICULTY difficulty in Enum.GetValues(typeof(LANRIVEX.Tables.eSTAGE_DIFFICULTY))) {
			if (roomDatas.ContainsKey (difficulty)) {
				roomDatas [difficulty].Clear ();
			} else {
				roomDatas.Add (difficulty, new List<QuestRoomInfo> ());
			}
		}
	}

	/// <summary>
	/// Later ExpiresAt sorts first: if x expires at 200 and y at 150, the result is 150 - 200 =
	/// -50, so x comes first.
	/// </summary>
	private int SortByRoomMakeTime(QuestRoomInfo x, QuestRoomInfo y)
	{
		return y.Room.ExpiresAt - x.Room.ExpiresAt;
	}
	#endregion データ更新

	#region API 0011 ～ ルームのリストを取得するAPI
	private void RequestApiBattleRoomList()
	{
		// A reload tapped while a request is still loading is ignored.
		if (loadingUIFlag != 0)
			return;

		loadingUIFlag = LANRIVEX.Task.LoadingUITask.Show();

		LANRIVEX.Api.BattleRoomListRequest requestData = new LANRIVEX.Api.BattleRoomListRequest();
		if (targetStageId != 0) {
			requestData.MasterStageIdNullable = targetStageId;
		} else {
			requestData.MasterStageIdNullable = null;
		}
		requestData.RoomCodeNullable = null;

		LANRIVEX.Api.ApiBattleRoomList worldStateApi = new LANRIVEX.Api.ApiBattleRoomList (requestData);
		worldStateApi.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.PARTYFIND_LISTDISPLAY, ApiBattleRoomListComplete, ApiBattleRoomListError);
		WebRequestManager.WebRequest (worldStateApi);
	}

	private void ApiBattleRoomListComplete(LANRIVEX.Api.ApiBase data)
	{
		LANRIVEX.Api.ApiBattleRoomList roomListApi = data as LANRIVEX.Api.ApiBattleRoomList;

		OnUpdateRoomList (roomListApi.ApiResponse.Value.Rooms);
		// The lists are rebuilt before the loading UI is hidden, and resetting the flag lets the
		// next request through.
		LANRIVEX.Task.LoadingUITask.Hide (loadingUIFlag);
		loadingUIFlag = 0;
	}

	private void ApiBattleRoomListError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
	{
		// On error the current lists stay as they were; only the loading UI is hidden and the flag
		// is cleared.
		LANRIVEX.Task.LoadingUITask.Hide (loadingUIFlag);
		loadingUIFlag = 0;
	}
	#endregion API 0011
}
