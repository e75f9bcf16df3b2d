/*
 * Registers the jewel enhancement screen as a scheduled task. When added, it posts three messages
 * to the header/footer task and configures the header/footer with this task and the Back handler.
 * Initialization and release are forwarded to a JewelTaskController, and it sends value 2 to the
 * background task.
 */
using LANRIVEX.Task;


/// <summary>
/// 装備強化タスク
/// </summary>
public class JewelEnhancementTask : TaskBase {

	JewelTaskController controller;

	public JewelEnhancementTask()
		: base(TaskType.JewelEnhancementTask)
    {
        controller = new JewelTaskController();
    }

    //Taskの登録
    public override void OnAddTask()
    {
        // The base registration runs before the header/footer messages are posted.
        base.OnAddTask();

    	//玉ベースアイテム一覧取得
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, 20018, null);

    	//ローディング表示
	    G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, 20014, true);

    	//画面初期化
	    G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, 20012, null);
        
        //HeaderFooter設定
        HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting
        (
            this,
            true,
            true,
            Back
        ));
    }

    // タスクの初期化処理
    public override void OnInitialize()
    {
        base.OnInitialize();
        // The controller is initialized after the base task setup, and cleaned up in OnRelease
        // after the base release.
        controller.Initialize();

    }

    public override void OnRelease()
    {
        base.OnRelease();
        controller.Cleanup();
    }


    public override void LoadBackground()
    {
        G.taskScheduler.SendMessage(TaskType.Background, 10000, 2);
    }

    void Back()
    {
    }
}
