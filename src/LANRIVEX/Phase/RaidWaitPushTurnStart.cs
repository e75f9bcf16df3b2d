/*
 * Shows the boss wait panel while waiting for the server push that starts the turn, and hides it
 * when that push arrives. On any turn after the first, Awake first adds the current skill cost to
 * the local player and refreshes the footer cost.
 */
using UnityEngine;
using LANRIVEX.Units;
using LANRIVEX.Task;
using LANRIVEX.Managers;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase
{
	//================================================================
	// 次のターンのスキルデータを受信待機
	//================================================================
	public class RaidWaitPushTurnStart : PhaseBase
	{
		//=================
		// constructor 
		//=================
		public RaidWaitPushTurnStart()
		{
		}

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNSTART_WAIT;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], true);
			if(!G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn)
			{
				G.g_stageTask.m_players[G.g_stageTask.m_myLane].SupplementationCost(G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost);
				G.g_stageTask.BattleFooter.UpdateCost(G.g_stageTask.m_players[G.g_stageTask.m_myLane].NowCost);
			}
		}

		public void LateUpdate()
		{
		}
		
		public bool IsFinished()
		{
			// On the first turn the first-turn-start push ends the wait; the general turn-start
			// flag below also ends it on any turn, including the first.
			if(G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn && G.g_stageTask.m_CurrentTurnInfo.m_IsPushFirstTurnStartReceive)
			{
				G.g_stageTask.m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], false);
				G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
				return true;
			}

			if(!G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnStartReceive)
				return false;

			G.g_stageTask.m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], false);
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
