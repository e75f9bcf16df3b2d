/*
 * Drives the stage detail panel for the owner of a multiplay room. Open keeps the battle start
 * info, starts the stage bundle load and watches the room's expiry time. After the bundle loads,
 * OnOpenUI marks the local user as owner, starts member polling, shows the panel in owner mode and
 * hides the header and footer. Starting the stage depends on the other members being ready and on
 * the head count. Leaving by the dissolution button, ExitMultiRoom or timeout sends a dismiss
 * request before the lobby or exit callback runs.
 */
using System;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class QuestStageDetailForMultiOwnerController : QuestStageDetailForMultiPlayControllerBase
{
    public Action OnStageStart;
    public Action OnGotoLobby;

    /// <summary>
    /// Kept from Open for the room code shown in OnOpenUI.
    /// </summary>
    private BattleStartInfo multiRoomInfo;

    protected override void AddCallback(QuestStageDetailComponent component)
    {
        component.OnStageStart = stageStart;
        component.OnRoomDissolution = ClickRoomDissolution;
    }

    public void Open(BattleStartInfo multiRoomInfo, QuestListController.StageInfo info, Action onTweenEnd)
    {
        this.multiRoomInfo = multiRoomInfo;

        InternalOpen(info, onTweenEnd);
        StartTimeoutObservation(multiRoomInfo.RoomExpiresAt);
    }

    protected override void OnOpenUI(QuestListController.StageInfo info, Action onTweenEnd)
    {
        // The owner is the local user, and this code is passed to the panel with every member
        // update.
        OwnerFriendCode = G.UserInfo.FriendCode;
        StartMemberPolling();

        stageDetailComponent.SetupForMulti(info, true, multiRoomInfo.RoomCode);
        stageDetailComponent.Open(onTweenEnd);

        G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_HideHeaderFooterAllWithAnimation, null);
    }

    private void stageStart()
    {
        PlaySE((ushort)ResourcesID.SE._16_common00_782);
        // Any other member who is not ready blocks the start with a message, and nothing further
        // happens.
        if (ExistsNotReadyMomber())
        {
            G.ShowCommonDialogMessage(G.stringsParamHolder.Param<string>((uint)StringsID.MESSAGE_48, 1), null);
            return;
        }

        // With fewer than three entries in Members the start needs confirmation. E.g. two entries
        // show the QUEST_148 back/OK dialog and only OK fires OnStageStart, while three or more
        // start at once.
        if (Members.Count < 3)
        {
            CommonUITask.ShowBackOkDialog(G.stringsParamHolder.Param<string>((uint)StringsID.QUEST_148, 1)
                                                  , null
                                                  , () =>
                                                  {
                                                      if (OnStageStart != null) { OnStageStart(); }
                                                  });
        }
        else
        {
            if (OnStageStart != null) { OnStageStart(); }
        }
    }

    private bool ExistsNotReadyMomber()
    {
        foreach (var member in Members)
        {
            // The local user's own Ready flag is skipped, so the owner's state never blocks the
            // start. E.g. an unready owner with two ready members returns false.
            if (member.FriendCode == G.UserInfo.FriendCode){continue;}
            if (member.Ready){continue;}

            return true;
        }
        return false;
    }

    private void ClickRoomDissolution()
    {
        PlaySE((ushort)ResourcesID.SE._16_common00_783);
        AskExit(OnGotoLobby);
    }
    
    private void AskExit(Action onDecide)
    {
        // Polling waits while the dialog is open. Back resumes it; OK restores the header and
        // footer, sends the dismiss request and then runs onDecide without waiting for the reply.
        IsPausePolling = true;
        CommonUITask.ShowBackOkDialog(G.stringsParamHolder.Param<string>((uint)StringsID.QUEST_149, 1), () => IsPausePolling = false, () =>
        {
            G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_ShowHeaderFooterAllWithAnimation, null);
            RequestApiBattleDismiss();
            if (onDecide != null) { onDecide(); }
        });
    }

    protected override void OnRoomTimeOut()
    {
        // Polling is paused and the room dismissed before the message, and closing the message
        // returns to the lobby.
        IsPausePolling = true;
        RequestApiBattleDismiss();
        G.ShowCommonDialogMessage(G.stringsParamHolder.Param<string>((uint)StringsID.MISSION_COMMON_01, 1),
            () =>
            {
                G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_ShowHeaderFooterAllWithAnimation, null);
                if (OnGotoLobby != null) { OnGotoLobby(); }
            });
    }

    protected override void OnRoomDestory()
    {
        // Reached when a matching-state poll fails; returns to the lobby without a dismiss
        // request.
        G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_ShowHeaderFooterAllWithAnimation, null);
        if (OnGotoLobby != null) { OnGotoLobby(); }
    }

    public void ExitMultiRoom(Action onExitEnd)
    {
        AskExit(() =>
        {
            G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_ShowHeaderFooterAllWithAnimation, null);
            onExitEnd();
        });
    }

    #region ApiBattleDismiss

    private void RequestApiBattleDismiss()
    {
        var request = new ApiBattleDismiss();
        request.Initialize(ApiErrorConfig.eSCREENID.PARTYMATCHING_PLAYERRANGE, ApiBattleDismissComplete, ApiBattleDismissError);
        WebRequestManager.WebRequest(request);
    }

    private void ApiBattleDismissComplete(ApiBase data)
    {
    }

    private void ApiBattleDismissError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
    {
    }

    #endregion ApiBattleDismiss
}
