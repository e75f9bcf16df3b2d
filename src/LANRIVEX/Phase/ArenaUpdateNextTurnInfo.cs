/*
 * Phase that asks the stage task to update the next-turn info once in Awake and finishes on its
 * first check. When the game-end push has already arrived, both the update and the debug output
 * are skipped.
 */
using UnityEngine;

using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	public class ArenaUpdateNextTurnInfo : PhaseBase
	{
		public void Awake()
		{
			if ( G.g_stageTask.m_IsPushGameEndReceive ) return;
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.NEXTTURNINFO_UPDATE;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			
			G.g_stageTask.UpdateNextTurnInfo();
		}
		
		public void LateUpdate()
		{
		}
		
		public bool IsFinished()
		{			
			if( G.g_stageTask.m_IsPushGameEndReceive ) return true;
			
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

			return true;
		}
	}
}
