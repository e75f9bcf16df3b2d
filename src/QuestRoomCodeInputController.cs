/*
 * Lets the player look up a room by its code. The input panel's OK sends the code to the room list
 * API. When rooms come back, FindStageInfo resolves the first room's stage and the search-result
 * dialog opens for it; deciding there closes the dialog and passes the room to OnRoomSelected. An
 * empty result or an unresolved stage shows a common message instead, and an API error does
 * nothing further here.
 */
using System.Collections.Generic;

public class QuestRoomCodeInputController : QuestListController.IStageSelectController
{
	private UIManager m_UIManager;

	private QuestRoomCodeInputComponent numberInputComponent;

	private QuestRoomSearchResultComponent searchResultComponent;

	public System.Action<LANRIVEX.Api.Room> OnRoomSelected;
	public System.Action OnBack;
	public System.Func<ushort, QuestListController.StageInfo> FindStageInfo;

	public void OnInitialize()
	{
		m_UIManager = new UIManager();
		ushort numberId = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_RoomcodeDialog");
		if (numberId == 0)
		{
			TriLogger.Log("pre_Pnl_RoomcodeDialog load error");
			return;
		}

		numberInputComponent = m_UIManager.getTransform (numberId).gameObject.AddComponent<QuestRoomCodeInputComponent> ();
		numberInputComponent.OnOk = OnCheckRoomCode;


		// Both panels share one UIManager; if this second load fails, the input panel is already
		// wired but no result component is created.
		ushort resultId = m_UIManager.addPanel ("UI/Common/Component/pre_Pnl_RoomSearchResultDialog");
		if (resultId == 0)
		{
			TriLogger.Log("pre_Pnl_RoomSearchResultDialog load error");
			return;
		}

		searchResultComponent = m_UIManager.getTransform (resultId).gameObject.AddComponent<QuestRoomSearchResultComponent> ();
		searchResultComponent.OnDecide = roomSelected;
		// Cancelling closes only the result dialog and leaves the code input panel as it is.
		searchResultComponent.OnCancel = delegate {
			searchResultComponent.Close(null);
		};
	}

	//先取得したパネルを表示しに行く
	public void Open()
	{
		numberInputComponent.Setup ();
		numberInputComponent.Open ();
	}

	//パネルを閉じる
	public void Close(System.Action onTweenEnd)
	{
		numberInputComponent.Close(onTweenEnd);
	}

	public void OnRelease()
	{
		m_UIManager.cleanUp ();
	}

	private void OnCheckRoomCode(string roomCode)
	{
		G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_NO, eSOUNDPRIORITY.SYSTEM_SE);
		RequestApiBattleRoomList (roomCode);
	}

	private void OnFindRoom(List<LANRIVEX.Api.Room> rooms)
	{
		// Null and empty lists both count as no match. Only the first room is shown, and any
		// others are ignored.
		if (rooms == null || rooms.Count == 0) {
			G.ShowCommonDialogMessage (G.stringsParamHolder.Param<string>(86549, 1), OnRoomNotFound);
			return;
		}

		// FindStageInfo must be assigned by the caller; a null result shows a separate message
		// instead of the dialog.
		QuestListController.StageInfo stageInfo = FindStageInfo ((ushort)rooms [0].MasterStageId);
		if (stageInfo == null) {
			G.ShowCommonDialogMessage (G.stringsParamHolder.Param<string>(86550, 1), OnRoomNotFound);
			return;
		}

		searchResultComponent.Setup(rooms[0], stageInfo);
		searchResultComponent.Open ();
	}

	/// <summary>
	/// Serves as the dismiss callback of both messages and as the API error path; it does nothing,
	/// so the input panel stays open for another try.
	/// </summary>
	private void OnRoomNotFound()
	{
	}

	private void roomSelected(LANRIVEX.Api.Room room)
	{
		searchResultComponent.Close (null);

		if (OnRoomSelected != null) {
			OnRoomSelected (room);
		}
	}

	#region API 0011 ～ 入力したルームコードのルームを取得するAPI
	private void RequestApiBattleRoomList(string roomCode)
	{
		LANRIVEX.Api.BattleRoomListRequest requestData = new LANRIVEX.Api.BattleRoomListRequest();
		// A null stage id with the room code set makes this a lookup by code alone.
		requestData.MasterStageIdNullable = null;
		requestData.RoomCodeNullable = roomCode;

		LANRIVEX.Api.ApiBattleRoomList worldStateApi = new LANRIVEX.Api.ApiBattleRoomList (requestData);
		worldStateApi.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.INPUT_PARTYCODE, BattleRoomListRequestComplete, BattleRoomListRequestError);
		WebRequestManager.WebRequest (worldStateApi);
	}

	private void BattleRoomListRequestComplete(LANRIVEX.Api.ApiBase data)
	{
		LANRIVEX.Api.ApiBattleRoomList roomListApi = data as LANRIVEX.Api.ApiBattleRoomList;

		OnFindRoom (roomListApi.ApiResponse.Value.Rooms);
	}

	private void BattleRoomListRequestError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
	{
		OnRoomNotFound();
	}
	#endregion API 0011
}
