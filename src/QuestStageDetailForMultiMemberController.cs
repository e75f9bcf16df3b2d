/*
 * Drives the stage detail panel for a non-owner member of a multiplay room. Open records the room
 * and its owner, starts the stage bundle load and the expiry watch, and hides the header and
 * footer. Once the bundle has loaded, OnOpenUI starts member polling and shows the panel in member
 * mode with the room code. Leaving by the exit button, ExitMultiRoom or timeout sends a give-up
 * request. A failed poll or a failed ready request returns to the lobby without one.
 */
using System;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class QuestStageDetailForMultiMemberController : QuestStageDetailForMultiPlayControllerBase
{
    public Action OnGotoLobby;
    public Action OnBatterStart;

    /// <summary>
    /// Set in Open and read in OnOpenUI for the room code shown on the panel.
    /// </summary>
    private Room joinedRoom;
    
    protected override void AddCallback(QuestStageDetailComponent component)
    {
        component.OnSwitchStandby = SwitchStandby;
        component.OnRoomExit = ClickRoomExit;
    }

    public void Open(LANRIVEX.Api.Room room, QuestListController.StageInfo info, Action onTweenEnd)
    {
        OwnerFriendCode = room.OwnerFriendCode;
        joinedRoom = room;
        InternalOpen(info, onTweenEnd);
        // Expiry watching starts here, before the bundle has loaded, so the room can time out
        // while the panel is still downloading.
        StartTimeoutObservation(room.ExpiresAt);

        G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_HideHeaderFooterAllWithAnimation, null);
    }

    /// <summary>
    /// Restores the header and footer that Open hid, then notifies the listener.
    /// </summary>
    private void InternalOnGotoLobby()
    {
        G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_ShowHeaderFooterAllWithAnimation, null);
        if(OnGotoLobby != null){OnGotoLobby();}
    }

    protected override void OnOpenUI(QuestListController.StageInfo info, Action onTweenEnd)
    {
        StartMemberPolling();

        stageDetailComponent.SetupForMulti(info, false, joinedRoom.Code);
        stageDetailComponent.Open(onTweenEnd);
    }

    private void ClickRoomExit()
    {
        PlaySE((ushort)ResourcesID.SE._16_common00_783);
        AskExit(InternalOnGotoLobby);
    }

    private void AskExit(Action OnDecide)
    {
        // Polling is paused while the dialog is up, so the next poll waits while the user decides.
        // Back resumes polling and OK leaves the room.
        IsPausePolling = true;
        CommonUITask.ShowBackOkDialog(G.stringsParamHolder.Param<string>((uint)StringsID.QUEST_151, 1)
        , () => IsPausePolling = false
        , () =>
        {
            // The give-up request is sent and OnDecide runs right away, without waiting for its
            // reply.
            RequestApiBattleGiveUpZako();
            if(OnDecide != null){OnDecide();}
        });
    }

    protected override void OnRoomTimeOut()
    {
        // Pausing first keeps the poll loop from waiting on another cycle once the room has
        // expired.
        IsPausePolling = true;
        RequestApiBattleGiveUpZako();
        G.ShowCommonDialogMessage(G.stringsParamHolder.Param<string>((uint)StringsID.MISSION_COMMON_01, 1), InternalOnGotoLobby);
    }

    protected override void OnRoomDestory()
    {
        InternalOnGotoLobby();
    }

    public void ExitMultiRoom(Action onExitEnd)
    {
        // Same confirmation as the exit button, but on OK it restores the header and footer and
        // calls onExitEnd instead of OnGotoLobby.
        AskExit(() =>
        {
            G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_ShowHeaderFooterAllWithAnimation, null);
            if (onExitEnd != null) { onExitEnd(); }
        });
    }
    
    private void SwitchStandby(UIButton button)
    {
        PlaySE((ushort)ResourcesID.SE._16_common00_784);
        // Sends the opposite of the current Ready flag. E.g. with Ready false it requests true; on
        // success the local own entry flips to true and the panel's standby display updates. The
        // button stays disabled until either callback re-enables it, and a failed request also
        // returns to the lobby.
        RequestApiBattleReady(GetSelf().Ready
                                 , () =>
                                   {
                                       // The own entry is looked up again on reply because polling
                                       // may have replaced Members since the request was sent.
                                       var index = Members.FindIndex((member) => member.FriendCode == G.UserInfo.FriendCode);
                                       Members[index].Ready = !Members[index].Ready;
                                       stageDetailComponent.SwitchReady(index, Members[index].Ready);
                                       button.isEnabled = true;
                                   }
                                 , () =>
                                   {
                                       button.isEnabled = true;
                                       InternalOnGotoLobby();
                                   });
        button.isEnabled = false;
    }

    private LANRIVEX.Api.RoomMember GetSelf()
    {
        return Members.Find((member) => member.FriendCode == G.UserInfo.FriendCode);
    }

    protected override void OnBattleStartForMember()
    {
        // Stops further polls once the matching state reports the boss flag, then hands off to the
        // battle-start listener.
        IsPausePolling = true;
        if (OnBatterStart != null) { OnBatterStart(); }
    }

    #region ApiBattleGiveUpZako

    private void RequestApiBattleGiveUpZako()
    {
        var request = new ApiBattleGiveUpZako();
        request.Initialize(ApiErrorConfig.eSCREENID.PARTYMATCHING_PLAYERRANGE, ApiBattleGiveUpZakoComplete, ApiBattleGiveUpZakoError);
        WebRequestManager.WebRequest(request);
    }

    private void ApiBattleGiveUpZakoComplete(ApiBase data)
    {
    }

    private void ApiBattleGiveUpZakoError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
    {
    }

    #endregion ApiBattleGiveUpZako

    #region ApiBattleReady

    /// <summary>
    /// isStandbyNow is the current state, and the request carries its negation.
    /// </summary>
    private void RequestApiBattleReady(bool isStandbyNow, Action onComplete, Action onError)
    {
        BattleReadyRequest param = new BattleReadyRequest();
        param.Ready = !isStandbyNow;

        ApiBattleReady apiReady = new ApiBattleReady(param);
        apiReady.Initialize(ScreenId, (data) => ApiBattleReadyComplete(data, onComplete), (data, selectionAction) => ApiBattleReadyError(data, selectionAction, onError));
        WebRequestManager.WebRequest(apiReady);
    }

    private void ApiBattleReadyComplete(ApiBase data, Action onReceived)
    {
        onReceived();
    }

    private void ApiBattleReadyError(ApiBase data, ApiErrorConfig.eACTION selecedAction, Action onError)
    {
        if (onError != null) { onError(); }
    }

    #endregion ApiBattleReady
}
