/*
 * Task that plays an unread stage result and then moves to the quest task with that outcome.
 * LoadTaskData builds the BattleResultController from the result data, the stage's master data and
 * the win flag after the base load. OnInitialize starts Progress, which polls IsDone each frame.
 * OnLateUpdate forwards per-frame updates while the controller exists, and OnRelease cleans it up.
 */
using System.Collections;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using System.Collections.Generic;

namespace LANRIVEX.Task
{
	public class UnreadRewordTask : TaskBase
	{
		public class EntryArgs
		{
			public ResultData UnreadReword { get; private set; }
			public ushort MasterStageId { get; private set; }
			public bool IsWin { get; private set; }
			/// <summary>
			/// True only when the result is flagged as first and the stage was won; a loss flagged
			/// as first gives false.
			/// </summary>
			public bool IsFirstWin { get { return UnreadReword.m_first && IsWin; } }

			public EntryArgs(ResultData UnreadReword, ushort MasterStageId, bool IsWin)
			{
				this.UnreadReword = UnreadReword;
				this.MasterStageId = MasterStageId;
				this.IsWin = IsWin;
			}
		}

		UnreadRewordTask.EntryArgs args = null;
		BattleResultController battleResultControl;
		public UnreadRewordTask(EntryArgs args) : base(TaskType.UnreadRewordTask)
		{
			this.args = args;
		}

		public override IEnumerator LoadTaskData()
		{
			yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());

			battleResultControl = new BattleResultController(this.args.UnreadReword, StageData.Get(this.args.MasterStageId), this.args.IsWin);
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
			// 演出終了まで待機
			while (!battleResultControl.IsDone)
			{
				yield return null;
			}
			List<string> fellowSoldierFriendCodes = new List<string>();
			// The quest task receives the stage id, WIN or LOSE from IsWin, the first-win flag, no
			// special transition, the newly opened data from the result, an empty friend-code list
			// and false.
			eSTAGERESULT result = this.args.IsWin ? eSTAGERESULT.WIN : eSTAGERESULT.LOSE;

			// 移動
			G.taskScheduler.GotoQuestTask(this, new QuestTask.EntryArgs(this.args.MasterStageId, result, this.args.IsFirstWin, eSTAGE_RESULT_TRANSITION.NONE, this.args.UnreadReword.m_newOpenData, fellowSoldierFriendCodes, false));
		}

		public override void OnLateUpdate()
		{
			base.OnLateUpdate();

			// The controller exists only between LoadTaskData and OnRelease, so other frames skip
			// forwarding.
			if (battleResultControl != null)
			{
				battleResultControl.OnLateUpdate();
			}
		}

		public override void OnRelease()
		{
			base.OnRelease();
			battleResultControl.Cleanup();
			battleResultControl = null;
		}
	}
}
