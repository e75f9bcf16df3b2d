/*
 * Requests the team history list for the arena screen and hands the returned users to a callback.
 * Success passes the Users list from the response, and the error path passes an empty list
 * instead, so the callback runs on both paths.
 */
using LANRIVEX.Api;
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;

/// <summary>
/// ゲストフレンドAPI
/// </summary>
public class TeamHistoryApi
{
	private static ApiErrorCallback cbk;

	public TeamHistoryApi()
	{
	}

	/// <summary>
	/// On failure, onComplete is called with an empty list.
	/// </summary>
	public void ApiTeamHistoryList(Action<List<Friend>> onComplete)
	{
		var request = new ApiTeamHistoryList();

		request.Initialize(ApiErrorConfig.eSCREENID.ARENA, new ApiCompleteCallback(data => OnCompleteApiUserProfile((ApiTeamHistoryList)data, onComplete)), delegate(ApiBase errorapi, ApiErrorConfig.eACTION reaction) { if (onComplete != null) { onComplete(new List<Friend>()); } });
		WebRequestManager.WebRequest(request);
	}

	public void OnCompleteApiUserProfile(ApiTeamHistoryList api, Action<List<Friend>> onComplete)
	{
		if (onComplete != null)
		{
			onComplete(api.ApiResponse.Value.Users);
		}
	}
}
