/*
 * Runs the boss-appearance sequence for a tutorial battle step and reports when it is done. Awake
 * hides the damage UI group and starts BossSpawn on the data-load manager's coroutine runner.
 * BossSpawn plays four stage directions one after another, and the callback of the last one sets
 * IsBossSpawn. IsFinished polls that flag; once it is set, it shows the damage group and the local
 * player's HP/buff gauges again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアル会話
	/// </summary>
	public class Tutorial_3_01_2 : PhaseBase
	{
		/// <summary>
		/// Set only inside the callback of the final direction in BossSpawn, so IsFinished returns
		/// false until that direction ends.
		/// </summary>
		private bool IsBossSpawn;

		/// <summary>
		/// プッシュボタンイベント
		/// </summary>
		public void OnPushButton()
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Awake()
		{
			G.g_stageTask.m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.GRP_DAMAGES], false);
			G.dataloadManager.StartCoroutine(BossSpawn());
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void LateUpdate()
		{

		}

		/// <summary>
		/// 正常終了チェック
		/// </summary>
		/// <returns>True:正常終了 False:非正常終了</returns>
		public bool IsFinished()
		{
			if(IsBossSpawn)
			{
				G.g_stageTask.m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.GRP_DAMAGES], true);
				G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), true);
				return true;
			}

			return false;
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public void OnPlayTweenFinished()
		{
		}

		/// <summary>
		/// BOSS出現演出
		/// </summary>
		public IEnumerator BossSpawn()
		{
			// Each yield waits for the whole nested coroutine, so the wipe close, wipe open and
			// charge directions each start only after the previous one has ended.
			IsBossSpawn = false;
			// BOSS出現演出.
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.BossSpawnDirection());

			// UI演出(wipeClose).
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.WipeCloseDirection());

			// UI演出(wipeOpen).
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.WipeOpenDirection());
			// 「チャージしました」演出.
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.SkillDealRendition(() => { 
				// The direction state goes back to NONE before the flag is raised, so it is
				// already NONE when IsFinished next sees IsBossSpawn set.
				G.g_stageTask.m_directionState = eDIRECTIONSTATE.NONE;
				IsBossSpawn = true;
			}));
		}
	}
}
