/*
 * Task that plays an unread arena result and then moves to the quest task. LoadTaskData builds the
 * result controller from the entry data after the base load finishes. OnInitialize starts
 * Progress, which polls IsDone once per frame before calling GotoQuestTask with default entry
 * args. OnLateUpdate forwards each frame to the controller, and OnRelease cleans it up and drops
 * the reference.
 */
using System.Collections;
using LANRIVEX.Controller;

namespace LANRIVEX.Task
{
	public class ArenaUnreadRewordTask : TaskBase
	{
		public class EntryArgs
		{
			public ArenaResultData ArenaUnreadReword { get; private set; }

			public EntryArgs(ArenaResultData ArenaUnreadReword)
			{
				this.ArenaUnreadReword = ArenaUnreadReword;
			}
		}

		ArenaUnreadRewordTask.EntryArgs args = null;
		ArenaBattleResultController arenaBattleResultController;
		public ArenaUnreadRewordTask(EntryArgs args) : base(TaskType.ArenaUnreadRewordTask)
		{
			this.args = args;
		}

		public override IEnumerator LoadTaskData()
		{
			yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());

			arenaBattleResultController = new ArenaBattleResultController(this.args.ArenaUnreadReword);
		}

		public override void OnInitialize()
		{
			base.OnInitialize();

			G.dataloadManager.StartCoroutine(this.Progress());
		}

		/// <summary>
		/// 演出状態更新
		/// </summary>
		/// <returns></returns>
		private IEnumerator Progress()
		{
			while (!arenaBattleResultController.IsDone)
			{
				yield return null;
			}

			// 移動
			G.taskScheduler.GotoQuestTask(this, new QuestTask.EntryArgs());
		}

		public override void OnLateUpdate()
		{
			base.OnLateUpdate();

			// The controller exists only between LoadTaskData and OnRelease, so frames outside
			// that window skip forwarding.
			if (arenaBattleResultController != null)
			{
				arenaBattleResultController.OnLateUpdate();
			}
		}

		public override void OnRelease()
		{
			base.OnRelease();
			arenaBattleResultController.Cleanup();
			arenaBattleResultController = null;
		}
	}
}
