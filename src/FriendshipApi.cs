using UnityEngine;

using System.Collections.Generic;
using System;
using UniRx;

using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Tables;

using UniLinq;

/// <summary>
/// Each override here calls onComplete before it returns, so a caller's callback runs inside the
/// call itself.
/// </summary>
public class DummyFriendshipApi : FriendshipApi
{
	/// <summary>
	/// These lists are handed out by reference: the list calls below pass the field itself. A
	/// caller that edits a list it received is therefore editing the dummy's own data, and the
	/// change shows up in later calls.
	/// </summary>
	public List<global::LANRIVEX.Api.Friend> CurrentFriends;
	public List<global::LANRIVEX.Api.Friend> SearchFriendList;
	public List<global::LANRIVEX.Api.Friend> ApprovalFriendList;
	public List<global::LANRIVEX.Api.Friend> ApplyingFriendList;

	public DummyFriendshipApi()
	{
		// Each list holds four entries with the same levels, powers and login offsets, and only
		// the names and friend codes differ. The codes are 11–14, 21–24, 31–34 and 41–44, so a
		// code tells both the entry and the list it is in. Login times are taken from DateTime.Now
		// at construction, so they age along with the instance.
		CurrentFriends = new List<Friend>()
		{
			MakeTestFriend("友達1",  1,   100, 11, "11", DateTime.Now - TimeSpan.FromMinutes(30)),
			MakeTestFriend("友達2", 11, 10000, 71, "12", DateTime.Now - TimeSpan.FromHours(2)),
			MakeTestFriend("友達3", 50,   500, 61, "13", DateTime.Now - TimeSpan.FromDays(2)),
			MakeTestFriend("友達4", 99,    10, 43, "14", DateTime.Now - TimeSpan.FromDays(20)),
		};
		SearchFriendList = new List<Friend>()
		{
			MakeTestFriend("検索1",  1,   100, 11, "21", DateTime.Now - TimeSpan.FromMinutes(30)),
			MakeTestFriend("検索2", 11, 10000, 71, "22", DateTime.Now - TimeSpan.FromHours(2)),
			MakeTestFriend("検索3", 50,   500, 61, "23", DateTime.Now - TimeSpan.FromDays(2)),
			MakeTestFriend("検索4", 99,    10, 43, "24", DateTime.Now - TimeSpan.FromDays(20)),
		};
		ApprovalFriendList = new List<Friend>()
		{
			MakeTestFriend("承認待ち1",  1,   100, 11, "31", DateTime.Now - TimeSpan.FromMinutes(30)),
			MakeTestFriend("承認待ち2", 11, 10000, 71, "32", DateTime.Now - TimeSpan.FromHours(2)),
			MakeTestFriend("承認待ち3", 50,   500, 61, "33", DateTime.Now - TimeSpan.FromDays(2)),
			MakeTestFriend("承認待ち4", 99,    10, 43, "34", DateTime.Now - TimeSpan.FromDays(20)),
		};
		ApplyingFriendList = new List<Friend>()
		{
			MakeTestFriend("申請中1",  1,   100, 11, "41", DateTime.Now - TimeSpan.FromMinutes(30)),
			MakeTestFriend("申請中2", 11, 10000, 71, "42", DateTime.Now - TimeSpan.FromHours(2)),
			MakeTestFriend("申請中3", 50,   500, 61, "43", DateTime.Now - TimeSpan.FromDays(2)),
			MakeTestFriend("申請中4", 99,    10, 43, "44", DateTime.Now - TimeSpan.FromDays(20)),
		};
	}
	/// <summary>
	/// Converts loggedInAt to Unix seconds and casts them to int for LatestLoggedInAt; LoginCode is
	/// not set here.
	/// </summary>
	private Friend MakeTestFriend(string name, int level, int totalpower, int arenarank, string friendcode, DateTime loggedInAt)
	{	
		Friend friend = new Friend();
		friend.Name = name;
		friend.Level = level;
		friend.TotalPower = totalpower;
		friend.LatestLoggedInAt = (int)loggedInAt.GetUnixTimeTotalSeconds();
		friend.FriendCode = friendcode;
		return friend;
	}

	public override void ApiFriendshipList(System.Action<List<global::LANRIVEX.Api.Friend>> onComplete)
	{
		var list = CurrentFriends;
		if (onComplete != null)
		{
			onComplete(list);
		}
	}

	/// <summary>
	/// Builds the same SearchRequest the real call sends, but DummyFriendshipSearch does not read
	/// it, so the whole SearchFriendList comes back whatever name or code is given.
	/// </summary>
	public override void ApiFriendshipSearch(string name, string friend_code, System.Action<List<global::LANRIVEX.Api.Friend>> onComplete)
	{
		var request = new SearchRequest();
		request.NameNullable = name;
		request.FriendCodeNullable = friend_code;
		DummyFriendshipSearch(request, onComplete);
	}

	void DummyFriendshipSearch(SearchRequest request, System.Action<List<global::LANRIVEX.Api.Friend>> onComplete)
	{
		var list = SearchFriendList;
		onComplete(list);
	}

	public override void ApiFriendshipApprovalList(Action<List<Friend>> onComplete)
	{
		var list = ApprovalFriendList;
		onComplete(list);
	}

	public override void ApiFriendshipApplyingList(Action<List<Friend>> onComplete)
	{
		var list = ApplyingFriendList;
		onComplete(list);
	}

	public override void ApiRequestFriendship(string friend_code, Action onComplete)
	{
		// Looks up the code only in SearchFriendList, so only codes 21–24 match. The entry found
		// is appended to ApplyingFriendList and appears in the next ApiFriendshipApplyingList
		// result.
		var friend = SearchFriendList.FirstOrDefault(friend_ => friend_.FriendCode == friend_code);
		ApplyingFriendList.Add(friend);
		if (onComplete != null)
		{
			onComplete();
		}
	}

	public override void ApiRejectFriendshipRequest(List<string> friend_code, Action onComplete)
    {
		// Removes every approval entry whose code appears in friend_code. Codes with no match are
		// ignored, and an empty list removes nothing; for example, ["31","99"] drops only the
		// entry with code 31.
		ApprovalFriendList.RemoveAll((item) => friend_code.Any(code => code == item.FriendCode));
		if (onComplete != null)
		{
			onComplete();
		}
	}

	public override void ApiCancelFriendshipRequest(List<string> friend_code, Action onComplete)
    {
		// Uses the same matching as the reject override, applied to ApplyingFriendList.
		ApplyingFriendList.RemoveAll((item) => friend_code.Any(code => code == item.FriendCode));
		if (onComplete != null)
		{
			onComplete();
		}
	}
}

/// <summary>
/// Every public method except ApiAcceptFriendship is virtual, so a subclass such as
/// DummyFriendshipApi can replace it.
/// </summary>
public class FriendshipApi
{
    public virtual void ApiFriendshipList(System.Action<List<LANRIVEX.Api.Friend>> onComplete)
    {
        var apiFriendshipList = new ApiFriendshipList();
        apiFriendshipList.Initialize(ApiErrorConfig.eSCREENID.FRIEND_LIST,
            data => OnCompleteApiFriendshipList(data, onComplete)
            , ErrorApiFriendshipList);
        // Nothing waits here. onComplete is reached only through the success callback, and the
        // error handler passed in does not call it, so on failure the caller's callback is not
        // invoked.
        WebRequestManager.WebRequest(apiFriendshipList);
    }

    void ErrorApiFriendshipList(ApiBase data, ApiErrorConfig.eACTION reaction)
    {

    }

    void OnCompleteApiFriendshipList(ApiBase apibase, System.Action<List<LANRIVEX.Api.Friend>> onComplete)
    {
        // This cast holds because the method is wired only as the success callback of an
        // ApiFriendshipList request. The response's Friends list is passed on as it is.
        var api_friendshiplist = (ApiFriendshipList)apibase;

        if (onComplete != null)
        {
            onComplete(api_friendshiplist.ApiResponse.Value.Friends);
        }
    }

    #region Searchh and Request Friendship
    /// <summary>
    /// Either filter may be null; the model always passes exactly one of them and null for the
    /// other.
    /// </summary>
    public virtual void ApiFriendshipSearch(string name, string friend_code, System.Action<List<LANRIVEX.Api.Friend>> onComplete)
    {
        var request = new LANRIVEX.Api.SearchRequest();
        request.NameNullable = name;
        request.FriendCodeNullable = friend_code;

        var apiFriendshipSearch = new ApiSearch(request);
        apiFriendshipSearch.Initialize(ApiErrorConfig.eSCREENID.FRIEND_FIND,
            data => OnCompleteApiFriendshipSearch(data, onComplete)
            , ErrorApiFriendshipList);
        WebRequestManager.WebRequest(apiFriendshipSearch);
    }

    void ErrorApiFriendshipSearch(ApiBase data, ApiErrorConfig.eACTION reaction)
    {

    }

    void OnCompleteApiFriendshipSearch(ApiBase apibase, System.Action<List<global::LANRIVEX.Api.Friend>> onComplete)
    {
        // The cast to ApiSearch matches the request built in ApiFriendshipSearch. The result list
        // goes to onComplete without being stored anywhere.
        var arenaDefenseRank = (ApiSearch)apibase;

        if (onComplete != null)
        {
            onComplete(arenaDefenseRank.ApiResponse.Value.Friends);
        }
    }

    public virtual void ApiRequestFriendship(string friend_code, System.Action onComplete)
    {
        // Logs the friend code before the request is built; this is the only logging in the class.
        TriLogger.LogDebug("ApiRequestFriendship: " + friend_code);
        var request = new LANRIVEX.Api.RequestFriendshipRequest();
        request.FriendCode = friend_code;

        var apiRequestFriendship = new LANRIVEX.Api.ApiRequestFriendship(request);
        // The lambda casts data to ApiRequestFriendship, but the handler uses only onComplete, so
        // the caller gets no data from the response.
        apiRequestFriendship.Initialize(ApiErrorConfig.eSCREENID.FRIEND_PROFILE,
            data => OnCompleteApiRequestFriendship((ApiRequestFriendship)data, onComplete),
            ErrorApiRequestFriendship);
        WebRequestManager.WebRequest(apiRequestFriendship);
    }

    void ErrorApiRequestFriendship(ApiBase data, ApiErrorConfig.eACTION reaction)
    {

    }

    void OnCompleteApiRequestFriendship(ApiRequestFriendship api, System.Action onComplete)
    {
        if (onComplete != null)
        {
            onComplete();
        }
    }
    #endregion

    #region Approval and Applying Friendship
    /// <summary>
    /// Received requests come from ApiFriendshipReceivedList. Their list is read from Users, not
    /// from Friends as in the list and search calls.
    /// </summary>
    public virtual void ApiFriendshipApprovalList(System.Action<List<LANRIVEX.Api.Friend>> onComplete)
    {
        var apiFriendshipReceivedList = new ApiFriendshipReceivedList();
        apiFriendshipReceivedList.Initialize(ApiErrorConfig.eSCREENID.FRIEND_PENDING
            , data => OnCompleteApiFriendshipApprovalList((ApiFriendshipReceivedList)data, onComplete)
            , (errorapi, reaction) =>
            {

            });

        WebRequestManager.WebRequest(apiFriendshipReceivedList);
    }

    void OnCompleteApiFriendshipApprovalList(ApiFriendshipReceivedList api, System.Action<List<LANRIVEX.Api.Friend>> onComplete)
    {
        if (onComplete != null)
        {
            onComplete(api.ApiResponse.Value.Users);
        }
    }

    /// <summary>
    /// Sent requests use ApiFriendshipRequestedList, which shares the received list's screen id and
    /// its Users field.
    /// </summary>
    public virtual void ApiFriendshipApplyingList(System.Action<List<LANRIVEX.Api.Friend>> onComplete)
    {
        var apiFriendshipRequestedList = new ApiFriendshipRequestedList();
        apiFriendshipRequestedList.Initialize(ApiErrorConfig.eSCREENID.FRIEND_PENDING
            , data => OnCompleteApiFriendshipApplyingList((ApiFriendshipRequestedList)data, onComplete)
            , (errorapi, reaction) => {

                });

        WebRequestManager.WebRequest(apiFriendshipRequestedList);
    }

    void OnCompleteApiFriendshipApplyingList(ApiFriendshipRequestedList api, System.Action<List<LANRIVEX.Api.Friend>> onComplete)
    {
        if (onComplete != null)
        {
            onComplete(api.ApiResponse.Value.Users);
        }
    }
    #endregion

    #region Reject/Cancel(Deny)/Accept/Purge Friendship Request
    /// <summary>
    /// The whole code list goes into one request, so several received requests are rejected in a
    /// single round trip.
    /// </summary>
    public virtual void ApiRejectFriendshipRequest(List<string> friend_code, Action onComplete)
    {
        var request = new LANRIVEX.Api.RejectFriendshipRequest();
        request.FriendCodes = friend_code;

        var apiRejectFriendship = new LANRIVEX.Api.ApiRejectFriendship(request);
        apiRejectFriendship.Initialize(ApiErrorConfig.eSCREENID.FRIEND_PENDING
            , data => OnCompleteApiRejectFriendshipRequest((ApiRejectFriendship)data, onComplete)
            , (errorapi, reaction) =>
            {

            });

        WebRequestManager.WebRequest(apiRejectFriendship);
    }

    void OnCompleteApiRejectFriendshipRequest(ApiRejectFriendship api, Action onComplete)
    {
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Batches codes the same way as reject, but for requests this user sent.
    /// </summary>
    public virtual void ApiCancelFriendshipRequest(List<string> friend_code, Action onComplete)
    {
        var request = new LANRIVEX.Api.CancelFriendshipRequest();
        request.FriendCodes = friend_code;

        var apiCancelFriendship = new ApiCancelFriendship(request);
        apiCancelFriendship.Initialize(ApiErrorConfig.eSCREENID.FRIEND_PENDING
            , data => OnCompleteApiCancelFriendshipRequest((ApiCancelFriendship)data, onComplete)
            , (errorapi, reaction) => {
                });

        WebRequestManager.WebRequest(apiCancelFriendship);
    }

    void OnCompleteApiCancelFriendshipRequest(ApiCancelFriendship api, Action onComplete)
    {
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Takes a single code, unlike reject and cancel, which take a list.
    /// </summary>
    public virtual void ApiPurgeFriendship(string friend_code, Action onComplete)
    {
        var request = new LANRIVEX.Api.PurgeFriendshipRequest();
        request.FriendCode = friend_code;

        var apiPurgeFriendship = new ApiPurgeFriendship(request);
        apiPurgeFriendship.Initialize(ApiErrorConfig.eSCREENID.FRIEND_LIST
            , data => OnCompleteApiPurgeFriendship((ApiPurgeFriendship)data, onComplete)
            , (errorapi, reaction) => {
                });

        WebRequestManager.WebRequest(apiPurgeFriendship);
    }

    void OnCompleteApiPurgeFriendship(ApiPurgeFriendship api, Action onComplete)
    {
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Not virtual, so DummyFriendshipApi inherits it, and a dummy-backed model still sends this
    /// request through WebRequestManager.
    /// </summary>
    public void ApiAcceptFriendship(string friendCode, Action onComplete)
    {
        var request = new LANRIVEX.Api.AcceptFriendshipRequest();
        request.FriendCode = friendCode;

        var apiAcceptFriendship = new LANRIVEX.Api.ApiAcceptFriendship(request);
        apiAcceptFriendship.Initialize(ApiErrorConfig.eSCREENID.FRIEND_ACCEPTWAIT,
            data => OnCompleteApiAcceptFriendship((ApiAcceptFriendship)data, onComplete),
            ErrorApiAcceptFriendship);
        WebRequestManager.WebRequest(apiAcceptFriendship);
    }

    void ErrorApiAcceptFriendship(ApiBase data, ApiErrorConfig.eACTION reaction)
    {

    }

    void OnCompleteApiAcceptFriendship(ApiAcceptFriendship api, Action onComplete)
    {
        if (onComplete != null)
        {
            onComplete();
        }
    }
    #endregion
}
