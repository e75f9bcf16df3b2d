/*
 * Static entry points that drive LoadTask by posting messages through the task scheduler; only
 * IsLoading reads the task directly.
 */
using System;
using LANRIVEX.Task;

public class LoadTaskManager
{
    public static bool IsLoading()
	{
        LoadTask loadtask = G.taskScheduler.GetTask(TaskType.LoadTask) as LoadTask;
        // True while the load task holds a LoadSetting, from LoadStart until its progress clears
        // it.
        return loadtask.IsLoading;
    }

	public static void Load(TaskBase from, TaskBase to, bool isFadeIn=false)
	{
		LoadTask.LoadSetting setting = new LoadTask.LoadSetting (from, to);
		// The isFadeIn argument sets isFadeOut, which decides whether the loading screen opens;
		// with the default false, the task switch happens without the screen.
		setting.isFadeOut = isFadeIn;
		LoadTaskManager.Load (setting);
	}

    public static void Load(LoadTask.LoadSetting setting)
    {
        // When a destination exists, its initialization posts MessageID_FadeIn with no callback to
        // close the screen; without a destination, nothing here closes it.
        if (setting.toTask != null)
        {
			// フェードを入れておいて
            setting.toTask.OnInitializeDelegate = () => { 
                G.taskScheduler.PostMessage(TaskType.LoadTask, LoadTask.MessageID_FadeIn, (Action)null); 
            };
        }

		// ロード開始
        G.taskScheduler.PostMessage(TaskType.LoadTask, LoadTask.MessageID_LoadStart, setting);
    }

    //! 何かの原因でLoadingスクリーンが残ってしまった場合は、外部からフェードアウトできるようにする
    public static void FadeIn(Action onFadeinEnd = null)
    {
		G.taskScheduler.PostMessage(TaskType.LoadTask, LoadTask.MessageID_FadeIn, onFadeinEnd);
    }

    //! ゲームタイトルへ戻る
    public static void GotoTitle() {
        // LoadSetting(true) shows the UI and keeps the default isFadeOut of true.
        G.taskScheduler.PostMessage(TaskType.LoadTask, LoadTask.MessageID_GotoTitle, new LoadTask.LoadSetting(true));
    }
}
