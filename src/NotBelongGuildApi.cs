/*
 * Wraps guild server calls for a player who does not belong to a guild: recommended guilds, guilds
 * that invited the player, the player's own join requests, and applying, cancelling, accepting or
 * rejecting. Each Request method builds an optional request model and an Api object, attaches
 * success and error callbacks through Initialize, then sends it with WebRequestManager.WebRequest.
 * Error handlers share a CommonErrorProc that only hides the guild loading indicator, and the join
 * and invitation-accept calls also pass the server error code to the caller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX;
using Api = LANRIVEX.Api;
using Tables = LANRIVEX.Tables;

public class NotBelongGuildApi
{
    #region Common

    /// <summary>
    /// Unlike the member-side version, this makes no error-code check and never touches the guild
    /// model; it only hides loading.
    /// </summary>
    void CommonErrorProc()
    {
        GuildUIController.HideLoading();
    }
    #endregion


    #region RecommendGuild


    /// <summary>
    /// Fetches recommended guilds and passes the summaries to OnComplete. The error lambda forwards
    /// to a named handler only to drop nothing; both arguments pass straight through.
    /// </summary>
    public void RequestRecommendGuild(Action<List<Api.GuildSummary>> OnComplete
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var api = new Api.ApiRecommendGuild();
        api.Initialize(screenid,
            (Api.ApiBase apibase) =>
            {
                var api_class = (Api.ApiRecommendGuild)apibase;
                if (OnComplete != null)
                {
                    OnComplete(api_class.ApiResponse.Value.GuildSummaries);
                }
            },
            (Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) => { OnErrorRecommendGuild(apibase, reaction); }  // エラー時
        );
        WebRequestManager.WebRequest(api);
    }
    void OnErrorRecommendGuild(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc();
    }
    #endregion


    #region GuildMembershipInvitationList


    /// <summary>
    /// Fetches the guilds that have invited this player, returned as guild summaries.
    /// </summary>
    public void RequestGuildMembershipInvitationList(Action<List<Api.GuildSummary>> OnComplete
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var api = new Api.ApiGuildMembershipInvitationList();
        api.Initialize(screenid,
            (Api.ApiBase apibase) =>
            {
                var api_class = (Api.ApiGuildMembershipInvitationList)apibase;
                if (OnComplete != null)
                {
                    OnComplete(api_class.ApiResponse.Value.GuildSummaries);
                }
            },
            (Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) => { OnErrorGuildMembershipInvitationList(apibase, reaction); }  // エラー時
        );
        WebRequestManager.WebRequest(api);
    }
    void OnErrorGuildMembershipInvitationList(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc();
    }
    #endregion


    #region GuildMembershipRequestList


    /// <summary>
    /// Fetches the guilds this player has asked to join, returned as guild summaries in the same
    /// shape as the invitation list.
    /// </summary>
    public void RequestGuildMembershipRequestList(Action<List<Api.GuildSummary>> OnComplete
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var api = new Api.ApiGuildMembershipRequestList();
        api.Initialize(screenid,
            (Api.ApiBase apibase) =>
            {
                var api_class = (Api.ApiGuildMembershipRequestList)apibase;
                if (OnComplete != null)
                {
                    OnComplete(api_class.ApiResponse.Value.GuildSummaries);
                }
            },
            (Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) => { OnErrorGuildMembershipRequestList(apibase, reaction); }  // エラー時
        );
        WebRequestManager.WebRequest(api);
    }
    void OnErrorGuildMembershipRequestList(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc();
    }
    #endregion


    #region GuildMembershipRequestApply


    /// <summary>
    /// Applies to join the guild with this id, and passes the response's GuildNullable to
    /// OnComplete or the error code to OnError.
    /// </summary>
    public void RequestJoin(Int32 guildID, Action<Api.Guild> OnComplete
        , Action<int> OnError
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.GuildMembershipRequestApplyRequest();
        requestModel.GuildId = guildID;
        var api = new Api.ApiGuildMembershipRequestApply(requestModel);
        api.Initialize(screenid,
                (Api.ApiBase apibase) =>
                {
                    if (OnComplete != null)
                    {
                        // The cast happens inside the null check, so no response is read when
                        // there is no callback.
                        var api_class = (Api.ApiGuildMembershipRequestApply)apibase;
                        // GuildNullable is passed on with no null check, so OnComplete receives
                        // whatever the response holds.
                        OnComplete(api_class.ApiResponse.Value.GuildNullable);
                    }
                },
                (Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) =>
                {
                    OnErrorGuildMembershipRequestApplyRequest(apibase, reaction, OnError);
                }
            );
        WebRequestManager.WebRequest(api);
    }

    /// <summary>
    /// Hides loading first, then hands the raw server error code to the caller's OnError if one was
    /// given.
    /// </summary>
    void OnErrorGuildMembershipRequestApplyRequest(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction, Action<int> OnError)
    {
        CommonErrorProc();
        if (OnError!=null)
        {
            OnError(apibase.Response.ErrorCode);
        }
    }
    #endregion


    #region GuildMembershipRequestCancel


    /// <summary>
    /// Cancels this player's pending join request to the guild with this id; errors only hide
    /// loading.
    /// </summary>
    public void RequestCancel(Int32 guildID, Action OnComplete
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.GuildMembershipRequestCancelRequest();
        requestModel.GuildId = guildID;
        var api = new Api.ApiGuildMembershipRequestCancel(requestModel);
        api.Initialize(screenid,
            (Api.ApiBase apibase) =>
            {
                if (OnComplete != null)
                {
                    OnComplete();
                }
            },
            OnErrorGuildMembershipRequestCancel // エラー時
        );
        WebRequestManager.WebRequest(api);
    }

    void OnErrorGuildMembershipRequestCancel(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc();
    }
    #endregion


    #region GuildMembershipInvitationReject


    /// <summary>
    /// Declines an invitation from the guild with this id; errors only hide loading and are not
    /// reported to the caller.
    /// </summary>
    public void RequestInvitedReject(Int32 guildID, Action OnComplete
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.GuildMembershipInvitationRejectRequest();
        requestModel.GuildId = guildID;
        var api = new Api.ApiGuildMembershipInvitationReject(requestModel);
        api.Initialize(screenid,
                (Api.ApiBase apibase) =>
                {
                    if (OnComplete != null)
                    {
                        OnComplete();
                    }
                },
                OnErrorGuildMembershipInvitationReject // エラー時
            );
        WebRequestManager.WebRequest(api);
    }

    void OnErrorGuildMembershipInvitationReject(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc();
    }
    #endregion

    #region GuildMembershipInvitationAccept


    /// <summary>
    /// Accepts an invitation from the guild with this id, and passes the joined Guild to OnComplete
    /// or the error code to OnError.
    /// </summary>
    public void RequestInvitedAccept(Int32 guildID, Action<Api.Guild> OnComplete
        , Action<int> OnError
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.GuildMembershipInvitationAcceptRequest();
        requestModel.GuildId = guildID;
        var api = new Api.ApiGuildMembershipInvitationAccept(requestModel);
        api.Initialize(screenid,
            (Api.ApiBase apibase) =>
            {
                if (OnComplete != null)
                {
                    // Reads the response through the captured api variable instead of casting
                    // apibase; both refer to this call's request object.
                    var api_class = api;
                    OnComplete(api_class.ApiResponse.Value.Guild);
                }
            },
            (Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) =>
            {
                OnErrorGuildMembershipInvitationAccept(apibase, reaction, OnError);
            }
            );
        WebRequestManager.WebRequest(api);
    }

    /// <summary>
    /// The loading indicator is hidden before the caller's OnError sees the error code.
    /// </summary>
    void OnErrorGuildMembershipInvitationAccept(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction, Action<int> OnError)
    {
        CommonErrorProc();
        if (OnError!=null)
        {
            OnError(apibase.Response.ErrorCode);
        }
    }
    #endregion
}
