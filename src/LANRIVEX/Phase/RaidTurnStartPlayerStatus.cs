/*
 * Holds the turn start for an extra time only in TRAINING stages, showing any tips for the current
 * tier during that time. Awake reads the time and tips for the current tier at the TURN_START tips
 * phase, LateUpdate counts the time down and IsFinished ends the phase once it reaches zero,
 * clearing the tips in training. Other stage types keep the time at 0 and finish on the first
 * check.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Tables;

namespace LANRIVEX.Phase
{
	//================================================================
	// Raid Turn Start PlayerStatus
	//================================================================
	public class RaidTurnStartPlayerStatus : PhaseBase
	{
		float m_extratime;

		//=================
		// constructor 
		//=================
		public RaidTurnStartPlayerStatus()
		{
		}

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNSTART_PLAYERSTATUS;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			
			m_extratime = 0.0f;
			if(G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING)
			{
				m_extratime = G.g_stageTask.m_TrainingTimeMaster.GetTime(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID, eTIPSPHASE.TURN_START);
				var tmpTipsList = G.g_stageTask.m_TrainingTipsMaster.GetTips(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID, eTIPSPHASE.TURN_START);
				if(tmpTipsList.Count > 0)
				{
					G.g_stageTask.m_BattleTipsController.SetMessages(tmpTipsList);
				}
			}
		}

		public void LateUpdate()
		{
			if(m_extratime > 0)
			{
				m_extratime -= Time.deltaTime;
			}
		}
		
		public bool IsFinished()
		{
			if(m_extratime <= 0)
			{
				if(G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING)
				{
					G.g_stageTask.m_BattleTipsController.ResetMessages();
				}
				return true;
			}
			return false;
		}
	}
}
