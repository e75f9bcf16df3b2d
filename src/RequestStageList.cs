/*
 * Fetches the stage list from the server and records each stage's status for the user. It calls
 * the supplied callback when done, or the error callback on failure.
 */
using UnityEngine;

public class RequestStageList
{
	private System.Action _OnComplete;
	private System.Action<LANRIVEX.Api.ApiBase> _OnError;

	public RequestStageList(LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenId, System.Action OnCompleteCallback, System.Action<LANRIVEX.Api.ApiBase> onError)
	{
		if(G.areaParamHolder == null)
		{
			// Area data is loaded from CSV once and reused while G.areaParamHolder stays set.
			G.areaParamHolder = LANRIVEX.Tables.AreaData.LoadFromCsv();
		}

		var api = new LANRIVEX.Api.ApiStageList();
		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, this.ApiStageListComplete, this.ApiStageListError);
		this._OnComplete = OnCompleteCallback;
		this._OnError = onError;

		WebRequestManager.WebRequest(api);
	}

	private void ApiStageListComplete(LANRIVEX.Api.ApiBase data)
	{
		var apidata = (LANRIVEX.Api.ApiStageList)data;
		var dic = new System.Collections.Generic.Dictionary<ushort, eSTAGE_USERSTATUS>();
		foreach(var stage in apidata.ApiResponse.Value.ActiveMasterStages)
		{
			// Dictionary.Add throws on a repeated stage id, which stops the method before the user
			// info is updated.
			dic.Add((ushort)stage.Id, (eSTAGE_USERSTATUS)stage.UserStatus);
		}
		G.UserInfo.UpdateActiveStages(dic);
		if(this._OnComplete != null) this._OnComplete.Invoke();
	}

	private void ApiStageListError(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		// Only the api object is forwarded; the reaction value is dropped.
		if(this._OnError != null) this._OnError(api);
	}
}
