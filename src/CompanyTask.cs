/*
 * Task that hosts the company screens. On add it builds the view and sets up the header and
 * footer; on initialize it opens the top panel; on release it tears the view down. It answers one
 * message by fetching a friend's profile and opening the profile dialog. The view and the API
 * object live as long as the task does.
 */
using LANRIVEX.Task;
using LANRIVEX.Tables;
using System;

/// <summary>
/// 仲間タスククラス
/// </summary>
public class CompanyTask : TaskBase
{
    /// <summary>
    /// Message parameter must be a LANRIVEX.Api.Friend; any other type throws on the cast.
    /// </summary>
    public const ushort MessageId_OpenFriendProfileUI	= (10000);

    private CompanyTaskView taskView = new CompanyTaskView();
    private CompanyApi companyApi = new CompanyApi();

    #region Constructor

    public CompanyTask() : base(TaskType.CompanyTask)
    {

    }

    #endregion

    #region Override Methods
    public override void OnAddTask()
    {
        base.OnAddTask();

        taskView.InitializeUI();

        // The header/footer setting registers a callback that sends the scheduler to the quest
        // task.
        HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, ()=>
        {
            G.taskScheduler.GotoQuestTask(this, null);
        }));

        // The FellowTop footer button is locked first, and then the footer is hidden.
        G.taskScheduler.PostMessage( TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButton, HeaderFooterTask.FooterButtonType.FellowTop);
        G.taskScheduler.PostMessage( TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_SetActiveFooter, false);
    }

    public override void OnInitialize()
    {
        base.OnInitialize();
        // OpenUI uses the topPanel that InitializeUI created, so OnAddTask must run before
        // OnInitialize.
        taskView.OpenUI();
    }

    public override void OnRelease()
    {
        base.OnRelease();
        taskView.OnRelease();
    }

    public override System.Object HandleMessage(LANRIVEX.Task.Message message)
    {
        switch (message.ID)
        {
            case MessageId_OpenFriendProfileUI:
                LANRIVEX.Api.Friend friend = (LANRIVEX.Api.Friend)message.param;
                // The dialog opens only after the profile response arrives; if the request fails
                // or no class matches, it stays closed.
                companyApi.GetUserProfile(friend, (profile)=>{
                    taskView.OtherProfileUI.Open(profile);
                });
                break;
        }

        // Returns null for every message, whether it was handled or not.
        return null;
    }
#endregion
}
