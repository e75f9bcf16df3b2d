/*
 * Runs one scenario as a scheduled task and reports its end through a callback. The constructor
 * builds a ScenarioController in normal mode, and LoadTaskData loads that controller's data for
 * the single scenario id. OnInitialize waits for the fade-in to finish before starting Play. Play
 * polls the controller until it is done, restores the earlier BGM unless the type is STAGE_START
 * or STAGE_WIN, and then fires the callback. Two static helpers start the task and yield until
 * that callback sets their local flag; two others release the running task.
 */
using Assets.Scripts.Managers.AssetBundleFeature;using AssetBundlePathManager=Assets.Scripts.Managers.AssetBundleFeature.AssetBundlePathManager;using UnityEngine;
using LANRIVEX;
using System.Collections;
using System.Collections.Generic;

namespace LANRIVEX.Task
{
	public class ScenarioTask : TaskBase
	{
		public enum eSCENARIO_TYPE
		{
			NONE,
			STAGE_START,
			STAGE_WIN,
		}

		/// <summary>
		/// HandleMessage answers this id with the controller's quit request, which cuts playback
		/// short; the rest of Play, including the end callback, still runs.
		/// </summary>
		public const ushort	MessageID_SkipSenario = 10001;

		ScenarioController	controller;
		eSCENARIO_TYPE				scenarioType;
		
		ushort		playScenarioId;
		System.Action	onScenarioEnd;
		
		public ScenarioTask(eSCENARIO_TYPE scenarioType, ushort scenarioId, System.Action onScenarioEnd) : base(TaskType.ScenarioTask)
		{
			this.scenarioType		= scenarioType;
			this.playScenarioId		= scenarioId;
			this.onScenarioEnd		= onScenarioEnd;

			controller = new ScenarioController( ScenarioController.MODE.NORMAL );
		}

		/**
		 * フェードアウトを伴って演出再生
		 */
		public static IEnumerator FadeOutToPlayScenario(eSCENARIO_TYPE scenarioType, ushort scenarioId, ushort tips_stageId, LANRIVEX.Tables.Tips.eSTAGESTATE tips_stageState, bool showUI)
		{
			bool isScenarioDone = false;
			var task = new ScenarioTask(scenarioType, scenarioId, ()=>{isScenarioDone = true;});
			LoadTaskManager.Load(new LoadTask.LoadSetting(null, task, tips_stageId, tips_stageState, showUI));
			while (!isScenarioDone)
			{
				yield return null;
			}
		}

		/**
		 * シナリオ再生タスクを開始する（フェードを伴わず再生、シナリオを先に見る場合に使用）
		 */
		public static IEnumerator DirectPlayScenario(eSCENARIO_TYPE scenarioType, ushort scenarioId)
		{
			bool isScenarioDone = false;
			var task = new ScenarioTask(scenarioType, scenarioId, ()=>{isScenarioDone = true;});
			// Here the task's data is loaded before the task is handed to the scheduler, instead
			// of going through LoadTaskManager as FadeOutToPlayScenario does.
			yield return G.dataloadManager.StartCoroutine(task.LoadTaskData());
			G.taskScheduler.AddTask(task, 50);
			while (!isScenarioDone)
			{
				yield return null;
			}
		}


		/**
		 * ヒントタスクから見れば上位のメニュータスクが開始されることを担保する
		 */
		public static IEnumerator FadeOutToReleaseScenarioTask(ushort tips_stageId, LANRIVEX.Tables.Tips.eSTAGESTATE tips_stageState, bool showUI)
		{
			TaskBase task = G.taskScheduler.GetTask(TaskType.ScenarioTask);
			if (task == null) yield break;
			// The scenario task is passed as the outgoing task with no incoming one; the loop
			// below waits until the scheduler no longer holds it, and only then fades back in.
			LoadTaskManager.Load(new LoadTask.LoadSetting(task, null, tips_stageId, tips_stageState, showUI));
			while (G.taskScheduler.IsTask(TaskType.ScenarioTask)) yield return null;
			LoadTaskManager.FadeIn(null);
		}

		/**
		 * シナリオタスクを即時開放する
		 */
		public static void DirectReleaseScenarioTask()
		{
			TaskBase task = G.taskScheduler.GetTask(TaskType.ScenarioTask);
			if (task != null) G.taskScheduler.ReleaseTask(task);
		}

		public override List<string> GetRequiredBundles ()
		{
			return this.controller.GetRequiredBundles();
		}

		public override IEnumerator LoadTaskData ()
		{
			yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());
			yield return G.dataloadManager.StartCoroutine(
				this.controller.LoadData (
					new List<ushort> (){ playScenarioId }
				)
			);
		}

		public override void UnloadTaskData ()
		{
			this.controller.UnloadTaskData();

			base.UnloadTaskData();
		}

		public override void OnInitialize ()
		{
			base.OnInitialize ();
			LoadTaskManager.FadeIn(()=>{
				// フェードインが終わったら動かす。
				G.dataloadManager.StartCoroutine(Play (playScenarioId));
			});
		}

		public override object HandleMessage(Message message)
		{
			switch (message.ID)
			{
			case MessageID_SkipSenario:
				controller.RequestQuit();
				break;
			}
			return base.HandleMessage(message);
		}


		/// <summary>
		/// Returns false only for STAGE_START and STAGE_WIN, so NONE and any other value restore
		/// the BGM after playback.
		/// </summary>
		bool IsBGMResetMode()
		{
			if (scenarioType == eSCENARIO_TYPE.STAGE_START) return false;
			if (scenarioType == eSCENARIO_TYPE.STAGE_WIN) return false;
			return true;
		}

		
		IEnumerator Play(ushort scenarioId)
		{
			// Captured before playback because scenario pages can change or stop the BGM; 0 is
			// treated below as no BGM, so a scenario started in silence ends with StopBGM.
			ushort beforeBGMId = G.audioManager.CurrentBGMId;
			controller.Play(scenarioId);
			while (!controller.IsDone)
			{
				yield return null;
			}

			//BGMを止める指示は演出側に依存するため、タスク側で再設定する
			if (IsBGMResetMode())
			{
				if (beforeBGMId == 0)
				{
					G.audioManager.StopBGM();
				}else
				{
					G.audioManager.PlayBGM(beforeBGMId, 1f);
				}
			}
			
			onScenarioEnd();
		}


		public static IEnumerator PreviewEditScenario(ushort scenarioId, System.Action onEnd = null)
		{
			yield break;
		}
	}
}
