/*
 * Wraps three block-list server calls: fetching the blocked users, blocking one friend code and
 * unblocking one. Each method builds an API object, adding a request that carries the friend code
 * where one is needed. It registers a success callback and an error callback under the
 * BLOCKING_USER screen id and passes the object to WebRequestManager.WebRequest. Results reach
 * callers only through the onComplete delegates, never through a return value.
 */
using System;
using System.Collections.Generic;

public class BlockListApi
{
    /// <summary>
    /// The error handlers are static and shared by every instance, and their bodies are empty, so a
    /// failed request never reaches the caller's onComplete.
    /// </summary>
    private static LANRIVEX.Api.ApiErrorCallback	OnErrorApiBlockedUserList	= (LANRIVEX.Api.ApiBase errorapi, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) => {};
    private static LANRIVEX.Api.ApiErrorCallback	OnErrorApiBlockedUser		= (LANRIVEX.Api.ApiBase errorapi, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) => {};
    private static LANRIVEX.Api.ApiErrorCallback	OnErrorApiUnblockedUser		= (LANRIVEX.Api.ApiBase errorapi, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) => {};

    public virtual void ApiBlockedUserList(System.Action<List<LANRIVEX.Api.Friend>> onComplete)
    {
        //ブロックリスト取得
        LANRIVEX.Api.ApiBlockingList api = new LANRIVEX.Api.ApiBlockingList();
        api.Initialize(
            LANRIVEX.Tables.ApiErrorConfig.eSCREENID.BLOCKING_USER
            , (LANRIVEX.Api.ApiBase data) => { OnCompleteApiBlockedUserList((LANRIVEX.Api.ApiBlockingList)data, onComplete); }
            , OnErrorApiBlockedUserList
        );
        WebRequestManager.WebRequest(api);
    }

    private void OnCompleteApiBlockedUserList(LANRIVEX.Api.ApiBlockingList api, System.Action<List<LANRIVEX.Api.Friend>> onComplete)
    {
        var blockeduser = api.ApiResponse.Value.BlockingUsers;
        // The response is read before this check, so a null onComplete just makes the fetch
        // silent.
        if(onComplete == null){ return; }
        onComplete(blockeduser);
    }

    public void ApiBlockBlocking(string friendcode, System.Action onComplete)
    {
        LANRIVEX.Api.BlockBlockingRequest request = new LANRIVEX.Api.BlockBlockingRequest();
        request.FriendCode = friendcode;
        LANRIVEX.Api.ApiBlockBlocking api = new LANRIVEX.Api.ApiBlockBlocking(request);
        api.Initialize(
            LANRIVEX.Tables.ApiErrorConfig.eSCREENID.BLOCKING_USER
            , (LANRIVEX.Api.ApiBase data) => { if(onComplete != null){ onComplete(); } }
            , OnErrorApiBlockedUser
        );
        WebRequestManager.WebRequest(api);
    }

    public void ApiRemoveBlocking(string friendcode, System.Action onComplete)
    {
        LANRIVEX.Api.RemoveBlockingRequest request = new LANRIVEX.Api.RemoveBlockingRequest();
        request.FriendCode = friendcode;
        LANRIVEX.Api.ApiRemoveBlocking api = new LANRIVEX.Api.ApiRemoveBlocking(request);
        api.Initialize(
            LANRIVEX.Tables.ApiErrorConfig.eSCREENID.BLOCKING_USER
            , (LANRIVEX.Api.ApiBase data) => { if(onComplete != null){ onComplete(); } }
            , OnErrorApiUnblockedUser
        );
        WebRequestManager.WebRequest(api);
    }
}
