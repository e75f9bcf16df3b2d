/*
 * Waiting phase that holds until all players are in sync, with the boss-wait panel shown. It
 * finishes when the next-turn push arrives, hiding the panel, or when the game-end push arrives,
 * in which case it plays the boss-death direction instead.
 */
using UnityEngine;

using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	public class ArenaWaitSyncAllPlayer : PhaseBase
	{
		private float waitTime = 0;
		
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.SYNCALLPLAYER_WAIT;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			G.g_stageTask.m_uiManager.setActive( G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], true );

			// This is a forty-second timeout counted down in LateUpdate. Once it reaches zero,
			// each IsFinished call that sees neither push shows a system message, and the phase
			// still does not finish.
			waitTime = 40f;
		}
		
		public void LateUpdate()
		{
		    waitTime -= Time.deltaTime;
		}
		
		public bool IsFinished()
		{
			// 次ターン情報受信済み
			if( G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive )
			{
				G.g_stageTask.m_uiManager.setActive( G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], false );

				G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
				return true;
			}
			
			// バトル終了通知受信済み
			if( G.g_stageTask.m_IsPushGameEndReceive ) {
				G.g_stageTask.PlayBossDieDirection();
				return true;
			}
			
			if (waitTime <= 0) {
				G.ShowSystemMessage("Server Connect Error(kari)");
				// サーバが規定時間まで受信応答しなかった
				return false;
			}
			return false;
		}
	}
}
