/*
 * Drives the gacha screen as a task. It shows a loading overlay, loads bundles and the active
 * gacha list through GachaController, and builds the UI. On initialize it opens the gacha screen,
 * or opens the menu instead after an API error. A fatal API error ends loading early without
 * setting requestGotoHome.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using UnityEngine;

namespace LANRIVEX.Task
{
	public class GachaTask : TaskBase
	{
		public enum eLOADSTATE : byte
		{
			INITIALIZE = 0,
			WAITING_LOAD_ALTER,
			WAITING_UI,
			UPDATE_UI,
			LOAD_COMPLETE,
			LOAD_ERROR,
		}

		/// <summary>
		/// Handle from LoadingUITask.Show; 0 means no overlay is shown, so a second HideLoading
		/// call does nothing.
		/// </summary>
		byte loadingFlag = 0;


		GachaController controller;

		public GachaTask() : base(TaskType.GachaTask)
		{
		}

		void ShowLoading()
		{
			loadingFlag = LoadingUITask.Show();
		}

		void HideLoading()
		{
			if (loadingFlag != 0)
			{
				LoadingUITask.Hide(loadingFlag);
				loadingFlag = 0;
			}
		}

		public override List<string> GetRequiredBundles()
		{
			List<string> bundleNames = new List<string>();
			bundleNames.Add("shaders.unity3d");

			bundleNames.Add("gacha_icons.unity3d");	

			List<string> list = GetPCAssetList();
			bundleNames.AddRange(list);

			return bundleNames;
		}

		List<string> GetPCAssetList()
		{
			List<string> list = new List<string>();
			foreach (string str in G.dataloadManager.StartupBundleNames)
			{
				// Keeps only startup bundles whose names begin with "pc_".
				if (str.IndexOf("pc_") == 0)
				{
					list.Add(str);
				}
			}
			return list;
		}


		bool requestGotoHome = false;
		public override IEnumerator LoadTaskData()
		{
			this.ShowLoading();
			
			yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());

			if (WebRequestManager.IsEmergenceFatalApiError == true)
			{
				yield break;
			}
			controller = new GachaController();

			bool isApiError = false;
			// The callback only flags the failure; the decision is made after the coroutine
			// returns.
			yield return G.dataloadManager.StartCoroutine(
				controller.RequestActiveGachaList(() => {
					isApiError = true;
				}));

			if (WebRequestManager.IsEmergenceFatalApiError == true)
			{
				yield break;
			}

			if (isApiError == true)
			{
				// Read in OnInitialize, which then skips controller.Open.
				requestGotoHome = true;
				yield break;
			}


			yield return G.dataloadManager.StartCoroutine(MakeUI());
			yield break;
		}

		IEnumerator MakeUI()
		{
			controller.MakeUI();
			// Waits one fixed update after building the UI before loading finishes.
			yield return new WaitForFixedUpdate();
			yield break;
		}

		public override void OnAddTask()
		{
			base.OnAddTask();

			HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(
				this,
				true,
				true
			));
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButton, HeaderFooterTask.FooterButtonType.GachaTop);
		

			// Sends SetEnable with 0 to the background task.
			G.taskScheduler.SendMessage(TaskType.Background, BackgroundTask.MessageID_SetEnable, 0);

			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_RefreshHeaderFooter, false);
		}

		public override void OnInitialize()
		{
			base.OnInitialize();

			if (requestGotoHome == true)
			{
				G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_OnMenuUIOpen, false);
			}
			else
			{
				controller.Open();
			}

			// The overlay from LoadTaskData is hidden on both paths.
			this.HideLoading();
		}

		public override void OnLateUpdate()
		{
			base.OnLateUpdate();

			controller.OnLateUpdate();
		}

		public override void OnRelease()
		{
			if (controller != null)
			{
				controller.OnRelease();
			}

			// Hides the overlay here too, for a task released before OnInitialize.
			this.HideLoading();
			base.OnRelease();
		}

	}
}
