/*
 * Shared room logic for the multiplay owner and member controllers: it holds the latest member
 * list from the server, polls the room's matching state, watches the room's expiry time and opens
 * other members' profiles. Polling is a chain. Each successful matching-state reply updates the
 * panel and the chat members, then starts a coroutine on the panel that waits about three seconds,
 * plus any pause, before sending the next request. A failed request ends the chain through
 * OnRoomDestory, and reaching the expiry time sets IsTimeOut and calls OnRoomTimeOut.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public abstract class QuestStageDetailForMultiPlayControllerBase : QuestStageDetailControllerBase
{
    /// <summary>
    /// Replaced whole by each matching-state reply, and null until the first reply arrives.
    /// </summary>
    protected List<RoomMember> Members;

    protected bool IsPausePolling = false;
    protected string OwnerFriendCode;
    /// <summary>
    /// Set by the expiry coroutine, after which no new poll request is started.
    /// </summary>
    protected bool IsTimeOut = false;

    protected override ApiErrorConfig.eSCREENID ScreenId { get { return ApiErrorConfig.eSCREENID.PORTALMATCHING_MATCHINGWAIT; } }

    protected abstract void OnRoomTimeOut();

    protected void StartMemberPolling()
    {
        // Clears any pause left from before. No request is sent if the room has already timed out.
        IsPausePolling = false;
        if(!IsTimeOut)
        {
            RequestApiBattleMatchingState();
        }
    }

    private void UpdateRoomMember()
    {
        // Running the wait on the panel component ties it to that component's lifetime.
        stageDetailComponent.StartCoroutine(PollingRoomMember());
    }

    private IEnumerator PollingRoomMember()
    {
        // Counts down with frame time; e.g. at 60 frames per second about 180 frames pass before
        // the next step.
        var waitTime = 3.0f;
        while (0.0f< waitTime)
        {
            waitTime -= UnityEngine.Time.deltaTime;
            yield return null;
        }

        // After the delay, waits as long as a subclass keeps polling paused, such as while an exit
        // dialog is shown.
        while (IsPausePolling)
        {
            yield return null;
        }

        // The timeout may have fired during the wait, in which case the chain ends here.
        if (IsTimeOut){ yield break; }
        RequestApiBattleMatchingState();
    }

    protected void StartTimeoutObservation(int timeLimit)
    {
        stageDetailComponent.StartCoroutine(ObservationTimeOut(timeLimit));
    }

    private IEnumerator ObservationTimeOut(int timeLimit)
    {
        // The room expiry is a Unix time, compared each frame against the game clock.
        var timeLimitDate = TaskScheduler.GameDateTime.FromUnixTime(timeLimit);
        while (G.gameDateTime.Now < timeLimitDate)
        {
            yield return null;
        }

        IsTimeOut = true;
        OnRoomTimeOut();
    }

    protected virtual void OnBattleStartForMember() { }
    protected virtual void OnRoomDestory(){ }
    
    protected override void openOtherProfile(int index)
    {
        // Indexes past the member list and the local user's own slot are ignored.
        if (Members.Count <= index){ return; }
        if (Members[index].FriendCode == G.UserInfo.FriendCode){ return; }

        PlaySE((ushort)ResourcesID.SE._16_common00_782);
        RequestApiUserProfile(Members[index].FriendCode
            , (data) => { OpenDetailProfile(data, (eCLASS)Members[index].Leader.JobCode);}
            , () => {});
    }

    private void OpenDetailProfile(ApiUserProfile api, eCLASS leaderClass)
    {
        UserProfile profile = new UserProfile(api, leaderClass);
        G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_OpenCharacterDetailProfile, profile);
    }

    #region ApiBattleMatchingState

    private void RequestApiBattleMatchingState()
    {
        var request = new ApiBattleMatchingState();
        request.Initialize(ApiErrorConfig.eSCREENID.PORTALMATCHING_MATCHINGWAIT, ApiBattleMatchingStateComplete, ApiBattleMatchingStateError);
        WebRequestManager.WebRequest(request);
    }

    private void ApiBattleMatchingStateComplete(ApiBase data)
    {
        // OnRelease clears the panel reference, so a reply that arrives after release stops the
        // chain here.
        if (stageDetailComponent == null || stageDetailComponent.gameObject == null)
        {
            return;
        }

        var api = (ApiBattleMatchingState)data;
        Members = api.ApiResponse.Value.RoomMembers;

        stageDetailComponent.UpdateRoomMember(OwnerFriendCode, Members);
        UpdatePreBattleMembers();
        // Schedules the next poll even when the boss flag follows; a subclass stops polling by
        // pausing it.
        UpdateRoomMember();

        if (api.ApiResponse.Value.Boss)
        {
            OnBattleStartForMember();
        }
    }

    private void UpdatePreBattleMembers()
    {
        List<string> membersFriendCode = new List<string>();
        Members.ForEach((member) => membersFriendCode.Add(member.FriendCode));
        // Sends the current member friend codes to the chat task as its pre-battle members.
        G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_UpdatePreBattleMembers, membersFriendCode);
    }

    private void ApiBattleMatchingStateError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
    {
        // Any matching-state error is treated as the room being gone.
        OnRoomDestory();
    }
    #endregion ApiBattleMatchingState

    #region ApiUserProfile

    public void RequestApiUserProfile(string FriendCode, Action<ApiUserProfile> onComplete, Action onError)
    {
        UserProfileRequest param = new UserProfileRequest();
        param.FriendCode = FriendCode;

        ApiUserProfile apiProfile = new ApiUserProfile(param);
        apiProfile.Initialize(ApiErrorConfig.eSCREENID.PORTALMATCHING_MATCHINGWAIT, (data) => UserProfileRequestConplete(data, onComplete), (data, selected) => UserProfileRequestError(data, selected, onError));
        WebRequestManager.WebRequest(apiProfile);
    }

    private void UserProfileRequestConplete(ApiBase data, Action<ApiUserProfile> onComplete)
    {
        ApiUserProfile apiData = data as ApiUserProfile;
        onComplete(apiData);
    }

    private void UserProfileRequestError(ApiBase data, ApiErrorConfig.eACTION selecedAction, Action onError)
    {
        onError();
    }

    #endregion ApiUserProfile
}
