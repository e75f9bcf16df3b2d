/*
 * Fetches active mission lists from the server and stores them on G.UserInfo. The abstract
 * RequestMissionList sends the request in its constructor, taking the mission type ids from the
 * subclass. On success it passes the returned missions to the subclass's UpdateMissions and then
 * calls the completion callback. RequestNormMissionList asks for the normal and guide types and
 * stores the result as ActiveNormMissions. RequestListupMissionList asks for every type in
 * Mission.MissionListShowingTypes and stores the result as ActiveMissions. Errors pass the
 * reaction through to the caller.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Api;
using LANRIVEX;

public abstract class RequestMissionList
{
    private System.Action _OnComplete;
    private System.Action<LANRIVEX.Api.ApiBase, ApiErrorConfig.eACTION> _OnError;

    /// <summary>
    /// This is read from the base constructor before any subclass constructor body runs, so
    /// overrides must not depend on fields the subclass sets itself.
    /// </summary>
    protected abstract List<Int32> MissionTypes { get; }
    protected abstract void UpdateMissions(List<ActiveMasterMission> missions);

    public RequestMissionList(ApiErrorConfig.eSCREENID screenId, System.Action OnCompleteCallback, System.Action<LANRIVEX.Api.ApiBase, ApiErrorConfig.eACTION> onError)
    {
        // The area table is loaded from CSV on the first mission request and reused later while
        // G.areaParamHolder stays non-null.
        if (G.areaParamHolder == null)
        {
            //初回リクエスト時、エリアコンフィグリストを作成
            G.areaParamHolder = LANRIVEX.Tables.AreaData.LoadFromCsv();
        }

        var request = new MissionListRequest();
        request.MissionTypes = MissionTypes;

        var api = new LANRIVEX.Api.ApiMissionList(request);

        api.Initialize(screenId, ApiMissionListComplete, ApiMissionListError);

        this._OnComplete = OnCompleteCallback;
        this._OnError = onError;

        WebRequestManager.WebRequest(api);
    }

    private void ApiMissionListComplete(LANRIVEX.Api.ApiBase data)
    {
        var api = (LANRIVEX.Api.ApiMissionList)data;

        LANRIVEX.Api.MissionListResponseData rs = api.ApiResponse.Value;

        // Replaces the stored list with whatever the server returned before the completion
        // callback runs, so the callback sees the updated missions.
        UpdateMissions(rs.ActiveMasterMissions);

        if (this._OnComplete != null)
        {
            this._OnComplete();
        }
    }

    private void ApiMissionListError(LANRIVEX.Api.ApiBase api, ApiErrorConfig.eACTION reaction)
    {
        if (this._OnError != null)
        {
            this._OnError(api, reaction);
        }
    }
}



/// <summary>
/// ノーマルミッション情報リクエスト
/// </summary>
public class RequestNormMissionList : RequestMissionList
{
    #region 内部プロパティ

    #endregion 内部プロパティ

    #region 変数

    #endregion 変数

    #region プロパティ

    #endregion プロパティ

    #region メソッド
    public RequestNormMissionList(ApiErrorConfig.eSCREENID screenId, System.Action OnCompleteCallback, System.Action<LANRIVEX.Api.ApiBase, ApiErrorConfig.eACTION> onError) 
        : base(screenId, OnCompleteCallback, onError)
    {
    }
    #endregion メソッド

    protected override List<int> MissionTypes
    {
        get
        {
            // Builds a new list on each read, holding two ids: normal first, then guide.
            List<int> types = new List<int>();

            types.Add((int)LANRIVEX.Tables.Mission.eTYPE.NORMAL_MISSION_ID);  //メイン
            types.Add((int)LANRIVEX.Tables.Mission.eTYPE.GUIDE_MISSION);      //ゲームガイド(ススム)
            return types;
        }
    }

    protected override void UpdateMissions(List<ActiveMasterMission> missions)
    {
        //ノマミッション情報を更新
        G.UserInfo.ActiveNormMissions = missions;
    }
}


/// <summary>
/// リストアップミッション情報リクエスト
/// </summary>
public class RequestListupMissionList : RequestMissionList
{
    #region 内部プロパティ

    #endregion 内部プロパティ

    #region 変数

    #endregion 変数

    #region プロパティ

    #endregion プロパティ

    #region メソッド
    public RequestListupMissionList(ApiErrorConfig.eSCREENID screenId, System.Action OnCompleteCallback, System.Action<LANRIVEX.Api.ApiBase, ApiErrorConfig.eACTION> onError)
        : base(screenId, OnCompleteCallback, onError)
    {
    }
    #endregion メソッド

    protected override List<int> MissionTypes
    {
        get
        {
            List<int> types = new List<int>();
            // Copies each showing type as an int and keeps the table's order.
            foreach (var type in LANRIVEX.Tables.Mission.MissionListShowingTypes)
            {
                types.Add((int)type);
            }

            return types;
        }
    }

    protected override void UpdateMissions(List<ActiveMasterMission> missions)
    {
        G.UserInfo.ActiveMissions = missions;
    }
}
