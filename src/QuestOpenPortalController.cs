/// <summary>
/// Asks the server to open a battle room for a stage and reports the outcome through callbacks.
/// Open builds the request from the stage id and matching type, a success hands the response's
/// BattleStartInfo to OnNext, and any error calls OnCancel. No panel is shown, so Close just runs
/// the given callback at once and OnRelease has nothing to free.
/// </summary>
public class QuestOpenPortalController : QuestListController.IStageSelectController
{
	public System.Action<LANRIVEX.Api.BattleStartInfo> OnNext;

	public System.Action OnCancel;

	public void Open(ushort stageId, QuestListController.eMATCHINGTYPE matchingType)
	{
		RequestApiBattleOpenPortal(stageId, matchingType);
	}

	public void Close(System.Action onTweenEnd)
	{
		if (onTweenEnd != null)
			onTweenEnd();
	}

	public void OnRelease()
	{
	}

	#region API 0005 ～ ルームを解放しに行くAPI
	/// <summary>
	/// Request an open room to api.
	/// </summary>
	/// <param name="stageId">Stage identifier.</param>
	/// <param name="type">Matching type.</param>
	private void RequestApiBattleOpenPortal(ushort stageId, QuestListController.eMATCHINGTYPE type)
	{
		LANRIVEX.Api.BattleOpenPortalRequest requestData = new LANRIVEX.Api.BattleOpenPortalRequest ();
		// PUBLIC sets Published; INVITE_ONLY leaves all three visibility flags false. Any other
		// matching type sets none of them, so the request keeps its defaults.
		switch (type) {
		case QuestListController.eMATCHINGTYPE.PUBLIC:
			requestData.Published = true;
			requestData.Friend = false;
			requestData.Guild = false;
			break;
		case QuestListController.eMATCHINGTYPE.INVITE_ONLY:
			requestData.Published = false;
			requestData.Friend = false;
			requestData.Guild = false;
			break;
		}
		requestData.MasterStageId = stageId;

		LANRIVEX.Api.ApiBattleOpenPortal worldStateApi = new LANRIVEX.Api.ApiBattleOpenPortal (requestData);
		// Errors are handled against the mode-select screen id, and the two methods below receive
		// the result.
		worldStateApi.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.PARTYFIND_MODESELECT, ApiBattleOpenPortalComplete, ApiBattleOpenPortalError);
		WebRequestManager.WebRequest (worldStateApi);
	}

	private void ApiBattleOpenPortalComplete (LANRIVEX.Api.ApiBase data) {
		LANRIVEX.Api.ApiBattleOpenPortal openPortalApi = data as LANRIVEX.Api.ApiBattleOpenPortal;

		// A room that has already expired by game time is only logged; its start info is still
		// passed on to OnNext.
		if (openPortalApi.ApiResponse.Value.BattleStartInfo.RoomExpiresAt <= (long)DateTimeExtensions.DateTimeToUnixTime (G.gameDateTime.Now)) {
			TriLogger.LogE ("BattleOpenPortalRequest : response RoomExpiresAt to the past. : response " +
			               DateTimeExtensions.UnixTimeToDateTime (openPortalApi.ApiResponse.Value.BattleStartInfo.RoomExpiresAt)
				.ToString ("yyyy/MM/dd HH:mm:ss") + " : now : " + G.gameDateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss"));
		}

		if (OnNext != null)
			OnNext (openPortalApi.ApiResponse.Value.BattleStartInfo);
	}

	private void ApiBattleOpenPortalError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
	{
		if (OnCancel != null)
			OnCancel ();
	}

	#endregion API 0005
}
