/*
 * Base class for scheduler tasks. OnAddTask runs when the task is added, OnInitialize runs on the
 * first scheduler LateUpdate, and OnLateUpdate runs every frame after that. HandleMessage receives
 * messages, and OnRelease runs on removal and also unloads any bundles loaded by LoadTaskData.
 * Subclasses name their bundles through GetPreRequiredBundles and GetRequiredBundles, which both
 * return empty lists here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace LANRIVEX.Task
{
	public class TaskBase
	{
		public enum TaskState
		{
			AddTask,
			Initialize,
			LoadComplete,
			Release,
		}
		
		public uint TaskId;
		public TaskType taskType;
		public TaskState taskState;
		protected TaskAssetBunldeData taskAssetBundle;
		
		public System.Action OnInitializeDelegate;

		protected List<string> loadedNecessaryAssetBundles = new List<string>();
		
		public TaskBase(TaskType taskType)
		{
			this.taskType = taskType;
		}
		
		public virtual void OnAddTask()
		{
			taskState = TaskState.AddTask;
		}
		public virtual void OnInitialize()
		{
			taskState = TaskState.Initialize;
			if (OnInitializeDelegate != null)
			{
				// The delegate runs only once, because clearing it keeps a later OnInitialize from
				// running it again.
				OnInitializeDelegate();
			}
			OnInitializeDelegate = null;
		}

		public virtual void OnRelease()
		{
			taskState = TaskState.Release;
			UnloadTaskData();
		}

		public virtual void OnLateUpdate()
		{
		}
		
		public virtual object HandleMessage(Message message)
		{
			return null;
		}



		public virtual void LoadBackground()
		{
			// The message is sent synchronously, so the background panels are already disabled
			// when this returns.
			G.taskScheduler.SendMessage(
				TaskType.Background,
				LANRIVEX.Task.BackgroundTask.MessageID_SetDisableAll,
				null
			);
		}

		
		public virtual IEnumerator LoadTaskData()
		{
			
			taskAssetBundle = new TaskAssetBunldeData();
			// Bundles from GetPreRequiredBundles load before those from GetRequiredBundles.
			yield return G.dataloadManager.StartCoroutine(taskAssetBundle.Load(this));
		}
		
		public virtual void UnloadTaskData()
		{
			TriLogger.Log("======== UnloadTaskData");
			if (taskAssetBundle != null)
			{
				taskAssetBundle.Unload();
				// Clearing the reference makes a second call do nothing.
				taskAssetBundle = null;
			}
		}

		public virtual List<string> GetPreRequiredBundles()
		{
			return new List<string>();
		}
		public virtual List<string> GetRequiredBundles()
		{
			return new List<string>();
		}
		public virtual void OnLoadingLateUpdate()
		{}
	}
}
