/*
 * Wraps guild server calls for a player who belongs to a guild: each public Request method builds
 * a request model where the call needs one, creates the matching Api object, and gives it a
 * success callback and an error callback through Initialize before handing it to
 * WebRequestManager.WebRequest. Success callbacks cast the finished ApiBase back to its concrete
 * type to read the typed response value, and forward that value to the caller's OnComplete. Most
 * error paths go through CommonErrorProc, which hides the guild loading indicator and may mark the
 * player as no longer a guild member in G.GuildModel. The purge and owner-change calls skip that
 * shared step and only run the caller's OnError.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX;
using Api = LANRIVEX.Api;
using Tables = LANRIVEX.Tables;

public class GuildApi
{
    #region Common

    /// <summary>
    /// Shared error step for most requests in this class. The reaction argument is accepted so the
    /// method matches the error-callback shape, but the body only reads the screen id and the
    /// response error code.
    /// </summary>
    private void CommonErrorProc(Api.ApiBase apibase, Tables.ApiErrorConfig.eACTION reaction)
    {
        // Loading is hidden first and without conditions, so the UI is unblocked on every error
        // routed here, whatever the error code.
        GuildUIController.HideLoading();
        // When the server answers with the not-a-guild-member code, the local guild model is told
        // the player has left. A not-member error raised from the plain LOBBY screen does not pass
        // this first check.
        if (apibase.m_screenId != Tables.ApiErrorConfig.eSCREENID.LOBBY 
            && apibase.Response.ErrorCode== Constants.ERROR_CODE_NOT_GUILD_MEMBER)
        {
            G.GuildModel.NotGuildMember();
        }
        else if (apibase.m_screenId == Tables.ApiErrorConfig.eSCREENID.LOBBY_PLAYERDETAIL
            && apibase.Response.ErrorCode == Constants.ERROR_CODE_NOT_GUILD_MEMBER)
        {
            G.GuildModel.NotGuildMember();
        }
    }
    #endregion

    #region GuildShow


    /// <summary>
    /// Fetches one guild by id and passes the response's Guild to OnComplete. A null OnComplete is
    /// allowed; the response is then ignored.
    /// </summary>
    public void RequestGuildShow(Int32 guildID, Action<Api.Guild> OnComplete
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.GuildShowRequest();
        requestModel.GuildId = guildID;
        var api = new Api.ApiGuildShow(requestModel);
        // Both callbacks are attached here, before the object is passed to WebRequest, so any
        // reply the request produces has handlers to reach.
        api.Initialize(screenid,
                    (Api.ApiBase apibase) =>
                    {
                        // The callback receives the base type; the cast is valid because this
                        // lambda is only given to the ApiGuildShow instance built above.
                        var api_class = (Api.ApiGuildShow)apibase;
                        if (OnComplete != null)
                        {
                            OnComplete(api_class.ApiResponse.Value.Guild);
                        }
                    },
                    OnErrorGuildShow // エラー時
            );
        WebRequestManager.WebRequest(api);
    }

    /// <summary>
    /// Error handler for guild show; it adds nothing beyond the shared error step.
    /// </summary>
    void OnErrorGuildShow(Api.ApiBase apibase,LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc(apibase, reaction);
    }
    #endregion

    #region GuildInvitedUsers


    /// <summary>
    /// Lists users this guild has invited and passes the Users list to OnComplete. No request model
    /// is built because this call takes no parameters.
    /// </summary>
    public void RequestGuildInvitedUsers(Action<List<Api.Friend>> OnComplete
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var api = new Api.ApiGuildInvitedUsers();
        api.Initialize(screenid,
            (Api.ApiBase apibase) =>
            {
                var api_class = (Api.ApiGuildInvitedUsers)apibase;
                if (OnComplete != null)
                {
                    OnComplete(api_class.ApiResponse.Value.Users);
                }
            },
            OnErrorGuildInvitedUsers // エラー時
            );
        WebRequestManager.WebRequest(api);
    }

    void OnErrorGuildInvitedUsers(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc(apibase, reaction);
    }

    #endregion

    #region GuildRequestedUsers


    /// <summary>
    /// Lists users who have asked to join this guild and passes the Users list to OnComplete. Its
    /// shape matches the invited-users call, differing only in the Api type used.
    /// </summary>
    public void RequestGuildRequestedUsers(Action<List<Api.Friend>> OnComplete
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var api = new Api.ApiGuildRequestedUsers();
        api.Initialize(screenid,
            (Api.ApiBase apibase) =>
            {
                var api_class = (Api.ApiGuildRequestedUsers)apibase;
                if (OnComplete != null)
                {
                    OnComplete(api_class.ApiResponse.Value.Users);
                }
            },
            OnErrorGuildRequestedUsers // エラー時
        );
        WebRequestManager.WebRequest(api);
    }

    void OnErrorGuildRequestedUsers(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc(apibase, reaction);
    }
    #endregion


    #region CreateGuild


    /// <summary>
    /// Creates a guild with the given name and passes the new Guild to OnComplete. Unlike the plain
    /// lookups, it also reports failures to the caller through OnError with the server error code.
    /// </summary>
    public void RequestCreateGuild(String guildName, Action<Api.Guild> OnComplete
        , Action<int> OnError
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.CreateGuildRequest();
        requestModel.Name = guildName;
        var api = new Api.ApiCreateGuild(requestModel);
        api.Initialize(screenid,
                    (Api.ApiBase apibase) =>
                    {
                        var api_class = (Api.ApiCreateGuild)apibase;
                        if (OnComplete != null)
                        {
                            OnComplete(api_class.ApiResponse.Value.Guild);
                        }
                    },
                    (Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) =>
                    {
                        // A lambda is needed here because the Initialize error callback takes only
                        // two arguments, while the handler also needs the caller's OnError.
                        OnErrorCreateGuild(apibase, reaction, OnError);
                    }
            );
        WebRequestManager.WebRequest(api);
    }

    void OnErrorCreateGuild(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction, Action<int> OnError)
    {
        // The shared step runs before the caller's OnError, so loading is already hidden and the
        // guild model already updated when the caller sees the code.
        CommonErrorProc(apibase, reaction);
        if (OnError!=null)
        {
            OnError(apibase.Response.ErrorCode);
        }
    }

    #endregion


    #region SearchGuild


    /// <summary>
    /// Searches guilds and passes the summaries to OnComplete. A recruitment or initiation value of
    /// -1 means no filter for that field, and any non-empty name turns both filters off.
    /// </summary>
    public void RequestSearchGuild(String guildName, int recruitment, int initiation, Action<List<Api.GuildSummary>> OnComplete
            , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.SearchGuildRequest();
        // The name is always sent, including an empty string; only the two numeric filters are
        // dropped to null.
        requestModel.NameNullable = guildName;

        // Example: name "" with recruitment 2 sends RecruitmentNullable = 2, while name "abc" with
        // recruitment 2 sends null. A null name also differs from String.Empty, so it drops the
        // filter too.
        if (recruitment == -1 || guildName != String.Empty)
        {
            requestModel.RecruitmentNullable = null;
        }
        else
        {
            requestModel.RecruitmentNullable = recruitment;
        }

        // Same rule as for recruitment. For example, name "" with initiation -1 and recruitment 1
        // sends recruitment 1 and initiation null.
        if (initiation == -1 || guildName != String.Empty)
        {
            requestModel.InitiationNullable = null;
        }
        else
        {
            requestModel.InitiationNullable = initiation;
        }

        var api = new Api.ApiSearchGuild(requestModel);
        api.Initialize(screenid,
            (Api.ApiBase apibase) =>
            {
                var api_class = (Api.ApiSearchGuild)apibase;
                if (OnComplete != null)
                {
                    OnComplete(api_class.ApiResponse.Value.GuildSummaries);
                }
            },
            OnErrorSearchGuild  // エラー時
        );
        WebRequestManager.WebRequest(api);
    }
    void OnErrorSearchGuild(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc(apibase, reaction);
    }
    #endregion


    #region GuildMembershipRequestReject

    /// <summary>
    /// Rejects a pending join request from the user with this friend code. OnComplete takes no
    /// arguments because the response body is not read.
    /// </summary>
    public void RequestReject(String friendCode, Action OnComplete
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.GuildMembershipRequestRejectRequest();
        requestModel.FriendCode = friendCode;
        var api = new Api.ApiGuildMembershipRequestReject(requestModel);
        api.Initialize(screenid,
                    (Api.ApiBase apibase) =>
                    {
                        if (OnComplete != null)
                        {
                            OnComplete();
                        }
                    },
                OnErrorRequestGuildMembershipRequestReject // エラー時
            );
        WebRequestManager.WebRequest(api);
    }

    void OnErrorRequestGuildMembershipRequestReject(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc(apibase, reaction);
    }
    #endregion

    #region GuildMembershipRequestAccept

    /// <summary>
    /// Accepts a pending join request from the user with this friend code. Errors get only the
    /// shared step, so the caller is never told of a failure.
    /// </summary>
    public void RequestAccept(String friendCode, Action OnComplete
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.GuildMembershipRequestAcceptRequest();
        requestModel.FriendCode = friendCode;
        var api = new Api.ApiGuildMembershipRequestAccept(requestModel);
        api.Initialize(screenid,
                    (Api.ApiBase apibase) =>
                    {
                        if (OnComplete != null)
                        {
                            OnComplete();
                        }
                    },
                OnErrorRequestGuildMembershipRequestAccept // エラー時
            );
        WebRequestManager.WebRequest(api);
    }

    void OnErrorRequestGuildMembershipRequestAccept(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc(apibase, reaction);
    }
    #endregion


    #region GuildLeave



    /// <summary>
    /// Leaves the current guild; the request carries no parameters and the success callback reads
    /// nothing from the response.
    /// </summary>
    public void RequestLeaveGuild(Action OnComplete
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var api = new Api.ApiLeaveGuild();
        api.Initialize(screenid,
                (Api.ApiBase apibase) =>
                {
                    if (OnComplete != null)
                    {
                        OnComplete();
                    }
                },
                OnErrorLeaveGuild // エラー時
        );
        WebRequestManager.WebRequest(api);
    }
    void OnErrorLeaveGuild(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc(apibase, reaction);
    }
    #endregion


    #region PurgeGuildMembership

    /// <summary>
    /// Removes the member with this friend code from the guild. The caller supplies both OnComplete
    /// and OnError, which take no arguments.
    /// </summary>
    public void RequestPurgeGuildMembership(String friendCode, Action OnComplete, Action OnError
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.PurgeGuildMembershipRequest();
        requestModel.FriendCode = friendCode;
        var api = new Api.ApiPurgeGuildMembership(requestModel);
        api.Initialize(screenid,
                (Api.ApiBase apibase) =>
                {
                    if (OnComplete != null)
                    {
                        OnComplete();
                    }
                },
                (Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) =>
                {
                    // This error path does not call CommonErrorProc, so neither loading-hide nor
                    // the not-member check happens here; only the caller's OnError runs, and the
                    // error code is not passed on.
                    if (OnError!=null)
                    {
                        OnError();
                    }
                }
            );
        WebRequestManager.WebRequest(api);
    }
    #endregion


    #region ChangeGuildOwner

    /// <summary>
    /// Hands guild ownership to the member with this friend code. Error handling matches the purge
    /// call: only the caller's OnError runs, with no arguments.
    /// </summary>
    public void RequestChangeGuildOwner(String friendCode, Action OnComplete, Action OnError
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.ChangeGuildOwnerRequest();
        requestModel.FriendCode = friendCode;
        var api = new Api.ApiChangeGuildOwner(requestModel);
        api.Initialize(screenid,
                (Api.ApiBase apibase) =>
                {
                    if (OnComplete != null)
                    {
                        OnComplete();
                    }
                },
                (Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) =>
                {
                    if (OnError != null)
                    {
                        OnError();
                    }
                }
            );
        WebRequestManager.WebRequest(api);
    }

    #endregion

    #region GuildStatus



    /// <summary>
    /// Updates guild settings. All five fields are sent as given, with no -1 or empty-name
    /// filtering like the search call, so callers must pass the full current values.
    /// </summary>
    public void RequestGuildStatus(String guildName, int recruitment, int initiation, String information, String introduction, Action OnComplete
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.GuildStatusRequest();
        requestModel.Name = guildName;
        requestModel.Recruitment = recruitment;
        requestModel.Initiation = initiation;
        requestModel.Information = information;
        requestModel.Introduction = introduction;
        var api = new Api.ApiGuildStatus(requestModel);
        api.Initialize(screenid,
            (Api.ApiBase apibase) =>
            {
                if (OnComplete != null)
                {
                    OnComplete();
                }
            },
            OnErrorGuildStatus // エラー時
        );
        WebRequestManager.WebRequest(api);
    }
    void OnErrorGuildStatus(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc(apibase, reaction);
    }
    #endregion





    #region InviteUser

    /// <summary>
    /// Invites the user with this friend code, and reports success through OnComplete or the server
    /// error code through OnError.
    /// </summary>
    public void RequestInviteUser(String friendCode, Action OnComplete, Action<int> OnError, Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.GuildMembershipInvitationInviteRequest();
        requestModel.FriendCode = friendCode;
        var api = new Api.ApiGuildMembershipInvitationInvite(requestModel);
        api.Initialize(screenid,
                (Api.ApiBase apibase) =>
                {
                    if (OnComplete != null)
                    {
                        OnComplete();
                    }
                },
                (Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) =>
                {
                    OnErrorGuildMembershipInvitationInvite(apibase, reaction, OnError);
                }
            );
        WebRequestManager.WebRequest(api);
    }

    /// <summary>
    /// The shared step runs first, then the caller gets the raw error code. The code is read from
    /// apibase.Response, the same source CommonErrorProc checks.
    /// </summary>
    void OnErrorGuildMembershipInvitationInvite(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction, Action<int> OnError)
    {
        CommonErrorProc(apibase, reaction);
        if (OnError!=null)
        {
            OnError(apibase.Response.ErrorCode);
        }
    }
    #endregion

    #region InviteCancel
    /// <summary>
    /// Withdraws the invitation sent to the user with this friend code; errors get only the shared
    /// step.
    /// </summary>
    public void RequestInviteCancel(String friendCode, Action OnComplete
        , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var requestModel = new Api.GuildMembershipInvitationDropRequest();
        requestModel.FriendCode = friendCode;
        var api = new Api.ApiGuildMembershipInvitationDrop(requestModel);
        api.Initialize(screenid,
                (Api.ApiBase apibase) =>
                {
                    if (OnComplete != null)
                    {
                        OnComplete();
                    }
                },
                OnErrorGuildMembershipInvitationDrop // エラー時
            );
        WebRequestManager.WebRequest(api);
    }

    void OnErrorGuildMembershipInvitationDrop(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc(apibase, reaction);
    }
    #endregion

    #region GuildFriendCodes

    /// <summary>
    /// Fetches the friend codes of guild members and passes them to OnComplete as a list of
    /// strings.
    /// </summary>
    public void RequestGuildMemberFriendCodes(Action<List<string>> OnComplete
       , Tables.ApiErrorConfig.eSCREENID screenid)
    {
        var api = new Api.ApiGuildMemberFriendCodes();
        api.Initialize(screenid,
            (Api.ApiBase apibase) =>
            {
                var api_class = (Api.ApiGuildMemberFriendCodes)apibase;
                if (OnComplete != null)
                {
                    OnComplete(api_class.ApiResponse.Value.FriendCodes);
                }
            },
            OnErrorGuildMemberFriendCodes // エラー時
            );
        WebRequestManager.WebRequest(api);
    }

    void OnErrorGuildMemberFriendCodes(Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        CommonErrorProc(apibase, reaction);
    }
    #endregion
}
