/// <summary>
/// Joins a chosen room in two server steps: Start sends the join request with the room's id and
/// code, and a success then fetches the matching state. If that state reports Boss,
/// OnJustBattleStarted fires; otherwise OnJoinSuccessful receives the room. An error in either step
/// calls OnError. No panel is shown, so Close just runs its callback and OnRelease frees nothing.
/// </summary>
public class QuestRoomJoinController : QuestListController.IStageSelectController
{
	public System.Action<LANRIVEX.Api.Room> OnJoinSuccessful;
	public System.Action OnError;
	public System.Action OnJustBattleStarted;

	public void Start(LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenId, LANRIVEX.Api.Room room)
	{
		RequestApiBattleJoinRoom (screenId, room);
	}

	public void Close(System.Action onTweenEnd)
	{
		if (onTweenEnd != null)
			onTweenEnd ();
	}

	public void OnRelease()
	{
	}

	#region API 0011 ～ 選んだルームの取得と、入室を行うAPI
	private void RequestApiBattleJoinRoom(LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenId, LANRIVEX.Api.Room selectedRoom)
	{
		LANRIVEX.Api.BattleJoinRoomRequest requestData = new LANRIVEX.Api.BattleJoinRoomRequest();
		requestData.RoomId = selectedRoom.Id;
		// A null or empty code is sent as null rather than as an empty string.
		requestData.RoomCodeNullable = (string.IsNullOrEmpty(selectedRoom.Code) ? null : selectedRoom.Code);

		LANRIVEX.Api.ApiBattleJoinRoom apiClass = new LANRIVEX.Api.ApiBattleJoinRoom (requestData);
		// The lambda carries selectedRoom through both requests so that the final callback can
		// hand it on.
		apiClass.Initialize(screenId, data=>ApiBattleJoinRoomComplete(data, selectedRoom), ApiError);
		WebRequestManager.WebRequest (apiClass);
	}

	private void ApiBattleJoinRoomComplete(LANRIVEX.Api.ApiBase data, LANRIVEX.Api.Room selectedRoom)
	{
		RequestBattleMatchingState (selectedRoom);
	}

	private void RequestBattleMatchingState(LANRIVEX.Api.Room selectedRoom)
	{
		LANRIVEX.Api.ApiBattleMatchingState apiClass = new LANRIVEX.Api.ApiBattleMatchingState ();
		apiClass.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.PORTALMATCHING_MATCHINGWAIT, data=>ApiBattleMatchingStateComplete(data, selectedRoom), ApiError);
		WebRequestManager.WebRequest (apiClass);
	}

	private void ApiBattleMatchingStateComplete(LANRIVEX.Api.ApiBase data, LANRIVEX.Api.Room selectedRoom)
	{
		LANRIVEX.Api.ApiBattleMatchingState stateApi = data as LANRIVEX.Api.ApiBattleMatchingState;
		if (stateApi.ApiResponse.Value.Boss) {
			// OnJustBattleStarted and OnError are invoked without a null check, so callers must
			// assign them before calling Start.
			OnJustBattleStarted ();
			return;
		}

		if (OnJoinSuccessful != null)
			OnJoinSuccessful (selectedRoom);
	}

	private void ApiError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
	{
		OnError ();
	}
	#endregion API 0011
}
