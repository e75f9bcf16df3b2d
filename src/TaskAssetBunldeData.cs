/*
 * Loads a task's asset bundles in two batches and later unloads them. Load runs as a coroutine on
 * G.dataloadManager and loads the task's pre-required bundles before its required ones. Each path
 * is recorded, so Unload releases the same set through the asset bundle manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Managers.AssetBundleFeature;

public class TaskAssetBunldeData
{
	List<string> loadedNecessaryAssetBundles = new List<string>();
	
	public virtual IEnumerator Load(LANRIVEX.Task.TaskBase task)
	{
		DataloadManager dataloadManager = G.dataloadManager;
		yield return dataloadManager.StartCoroutine(LoadTaskNecessaryAssetBundle(dataloadManager, task));
	}
	
	public virtual void Unload()
	{
		UnloadTaskNecessaryAssetBundle();
	}


	IEnumerator LoadTaskNecessaryAssetBundle(MonoBehaviour loader, LANRIVEX.Task.TaskBase task)
	{
		TriLogger.Log("==== TaskNecessaryAssetBundle GetPreRequiredBundles()");
		yield return loader.StartCoroutine(LoadTaskAssetBundle(loader, task.GetPreRequiredBundles()));
		TriLogger.Log("==== TaskNecessaryAssetBundle GetRequiredBundles()");
		yield return loader.StartCoroutine(LoadTaskAssetBundle(loader, task.GetRequiredBundles()));
		TriLogger.Log("==== TaskNecessaryAssetBundle LoadDone");
	}
	IEnumerator LoadTaskAssetBundle(MonoBehaviour loader, List<string> requestBundles)
	{
		// Each batch starts with a full garbage collection and waits one frame before loading.
		System.GC.Collect();

		yield return null;

		AssetBundleManager manager = G.GetAssetBundleManager();
		foreach (string assetBundlePath in requestBundles)
		{
			string bundleRelativePath = assetBundlePath;
			
			TriLogger.Log("==== Task.LoadAssetBundle = " + bundleRelativePath);
			// The path is recorded before its load starts, so Unload also covers a bundle whose
			// load has not finished.
			loadedNecessaryAssetBundles.Add(bundleRelativePath);
			yield return loader.StartCoroutine(manager.LoadAssetBundle(bundleRelativePath));
		}
	}

	void UnloadTaskNecessaryAssetBundle()
	{
		AssetBundleManager manager = G.GetAssetBundleManager();
		foreach (string bundleRelativePath in loadedNecessaryAssetBundles)
		{
			TriLogger.Log("==== Task.UnloadAssetBundle = " + bundleRelativePath);
			manager.UnloadAssetBundle(bundleRelativePath);
		}
	}
}
