/*
 * Restores store purchases as a coroutine on G.dataloadManager in three awaited steps: a settings
 * check, the purchase restore, then a stone refresh. Any step can set m_stopRestoring, which skips
 * the remaining steps. m_resultMessage carries the text shown at the end, whether or not the run
 * was stopped. A static flag lets only one run proceed at a time across all instances, and a
 * loading screen covers the whole run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class RestoreRoutine
{


	bool m_stopRestoring = false;
	/// <summary>
	/// Starts as the same string the restore error branch uses, so a run stopped by the settings
	/// check shows that text.
	/// </summary>
	string m_resultMessage = LANRIVEX.Tables.String.ConvertString(393823);


	/// <summary>
	/// Static, so a Run started while any instance is still restoring ends at once and shows
	/// nothing.
	/// </summary>
	static bool IsLoading { get; set; }

	public Coroutine Run()
	{
		return G.dataloadManager.StartCoroutine (_routine ());
	}

	public void StopRestoring()
	{
		m_stopRestoring = true;
	}



	IEnumerator _routine()
	{
		if (IsLoading)
		{
			yield break;
		}
		IsLoading = true;
		//リロード中は画面を消しておく
		byte loadingUIFlag = LANRIVEX.Task.LoadingUITask.Show();

		TriLogger.LogD("[Restore] ---- Routine start ----");
		yield return G.dataloadManager.StartCoroutine (Routine ());
		TriLogger.LogD("[Restore] ---- Routine end ----");

		// The try keeps an exception in the final message from skipping Hide and the IsLoading
		// reset below.
		try
		{
			FinalyRoutine();
		}
		catch (System.Exception e)
		{
			TriLogger.LogE(e);
		}

		LANRIVEX.Task.LoadingUITask.Hide(loadingUIFlag);
		IsLoading = false;
	}



	IEnumerator Routine()
	{
		// Each step is awaited before the flag is checked, since a step reports its result only
		// through its callback.
		yield return G.dataloadManager.StartCoroutine (checkSettingAvailable ());

		if (m_stopRestoring)
		{
			yield break;
		}

		yield return G.dataloadManager.StartCoroutine (restoreProducts ());

		if (m_stopRestoring)
		{
			yield break;
		}
	
		yield return G.dataloadManager.StartCoroutine (updateStone ());

		if (m_stopRestoring)
		{
			yield break;
		}
	}

	//完了時の処理
	void FinalyRoutine()
	{
		TriLogger.LogD("[Restore] Completed: " + m_resultMessage);
		G.ShowSystemMessage(m_resultMessage, null);
	}




	IEnumerator checkSettingAvailable()
	{

		TriLogger.LogD("[Restore] checkSettingAvailable ...");
		LinkErrorHandle.ResultCode settingResult = LinkErrorHandle.ResultCode.ERROR_UNKNOWN;
		yield return WaitUtil.WaitFor(done =>
		{
			LinkPurchase.CheckSettingAvailable((_result)=> 
			{
				settingResult = _result;
				done();
			});
		});

		TriLogger.LogD("[Restore] checkSettingAvailable result: " + settingResult);

		// Any result other than AVAILABLE, including the ERROR_UNKNOWN default left if the
		// callback reports nothing else, stops the run.
		if(settingResult != LinkErrorHandle.ResultCode.AVAILABLE)
		{
			TriLogger.LogD("[Restore] Stop; because of checkSettingAvailable");
			StopRestoring();
		}
	}



	//リストア
	IEnumerator restoreProducts()
	{
		TriLogger.LogD("[Restore] restoreProducts... ");

		string message = string.Empty;
		// Starts at the no-need result; after the wait, the method branches on this value for all
		// three outcomes.
		LinkErrorHandle.ResultCode result = LinkErrorHandle.ResultCode.ERROR_NO_NEED_TO_RESTORE;
		var restoreSucceed = new List<string>();
		var restoreFailed = new List<string>();
		yield return WaitUtil.WaitFor(done =>
		{
			Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
			Handheld.StartActivityIndicator();

			LinkPurchase.RestoreProducts((code, detail, restoreSucceededPurchases, restoreFailedPurchase) =>
			{
				Handheld.StopActivityIndicator();

				TriLogger.LogD("---: end restore:" + code);

				result = code;
				if (result == LinkErrorHandle.ResultCode.RESTORE_FINISHED)
				{
					if (restoreSucceededPurchases != null && restoreSucceededPurchases.Length > 0)
					{
						message += "SUCCEEDED\n";
						message += "restoreSucceededPurchases\n";
						for (int i = 0; i < restoreSucceededPurchases.Length; ++i)
						{
							message += restoreSucceededPurchases[i] + "\n";
							restoreSucceed.Add(restoreSucceededPurchases[i]);
						}
					}
					if (restoreFailedPurchase != null && restoreFailedPurchase.Length > 0)
					{
						message += "restoreFailedPurchase\n";
						for (int i = 0; i < restoreFailedPurchase.Length; ++i)
						{
							message += restoreFailedPurchase[i] + "\n";
							restoreFailed.Add(restoreFailedPurchase[i]);
						}
						TriLogger.LogError(message);
					}
				}
				else //リストア失敗
				{
					message = "FAILED. Error = " + result;
					TriLogger.LogError(message);
				}

				LinkSystem.Log(message);
				done();
			});
		});

		// On success the number of restored purchases, for example "2", is formatted into the
		// message, and only this branch lets updateStone run.
		if (result == LinkErrorHandle.ResultCode.RESTORE_FINISHED) //成功時
		{
			m_resultMessage = LANRIVEX.Tables.String.Format(393818, restoreSucceed.Count.ToString());
		}
		else if(result == LinkErrorHandle.ResultCode.ERROR_NO_NEED_TO_RESTORE)
		{
			m_resultMessage = LANRIVEX.Tables.String.ConvertString(393821);
			TriLogger.LogD("[Restore] Stop; because of restoreProducts no need");
			StopRestoring();
		}
		else //失敗時
		{
			m_resultMessage = LANRIVEX.Tables.String.ConvertString(393823);
			TriLogger.LogD("[Restore] Stop; because of restoreProducts error");
			StopRestoring();
		}

		yield break;
	}

	//ストーンを更新する
	IEnumerator updateStone()
	{
		TriLogger.LogD("[Restore] updateStone ...");

		var request = new LANRIVEX.Api.RefreshRequest();
		request.Category = LANRIVEX.Api.RefreshCategory.RefreshCategoryName.Stone;

		var apiRefresh = new LANRIVEX.Api.ApiRefresh(request);
		apiRefresh.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.STONE_SHOP, null, null);
		yield return apiRefresh.RequestSync();

		// The refreshed stones replace the user's stone info.
		var stoneInfo = new UserInfo.StoneInfo(apiRefresh.ApiResponse.Value.Stones);
		G.UserInfo.rpStone.Value = stoneInfo;

		TriLogger.LogD("[Restore] updateStone result: " + G.UserInfo.rpStone.Value.ToString());
	}
}
