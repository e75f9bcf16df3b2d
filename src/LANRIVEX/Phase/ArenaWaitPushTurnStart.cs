/*
 * Waiting phase that shows the boss-wait panel until a turn-start push arrives, then hides it and
 * finishes. On turns after the first, Awake also tops up the local player's cost by the turn's
 * skill cost and shows the new total in the footer.
 */
using UnityEngine;

using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	public class ArenaWaitPushTurnStart : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNSTART_WAIT;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			G.g_stageTask.m_uiManager.setActive( G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], true );
			
			// 初回ターンのコスト計算は、全員交代時にされているのでスキップ
			if( !G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn ) {
				G.g_stageTask.GetMyPlayerController().SupplementationCost(G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost);
				G.g_stageTask.BattleFooter.UpdateCost(G.g_stageTask.GetMyPlayerController().NowCost);
			}
		}
		
		public void LateUpdate()
		{
		}
		
		/// <summary>
		/// On the first turn, either the first-turn-start flag or the ordinary turn-start flag ends
		/// the phase. Later turns need the ordinary flag, and both paths hide the panel before
		/// returning true.
		/// </summary>
		public bool IsFinished()
		{
			// 初回ターン
			if( G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn && G.g_stageTask.m_CurrentTurnInfo.m_IsPushFirstTurnStartReceive )
			{
				G.g_stageTask.m_uiManager.setActive( G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], false );
				
				G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
				
				return true;
			}

			// ターン開始通知受信済み
			if( !G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnStartReceive )
				return false;

			G.g_stageTask.m_uiManager.setActive( G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], false );
			
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

			return true;
		}
	}
}
