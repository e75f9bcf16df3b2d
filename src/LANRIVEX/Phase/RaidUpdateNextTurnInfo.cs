/*
 * Asks g_stageTask to update the next turn's info unless a game-end push has already been
 * received, in which case it skips the work. IsFinished always reports true, so the phase lasts a
 * single check; the Finished debug string is sent only when no game end was received.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	//================================================================
	// 次の行動をUpdate
	//================================================================
	public class RaidUpdateNextTurnInfo : PhaseBase
	{
		//=================
		// constructor 
		//=================
		public RaidUpdateNextTurnInfo()
		{
		}

		public void Awake()
		{
			if(G.g_stageTask.m_IsPushGameEndReceive)
			{
				return;
			}
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.NEXTTURNINFO_UPDATE;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			G.g_stageTask.UpdateNextTurnInfo();
		}

		public void LateUpdate()
		{
		}
		
		public bool IsFinished()
		{
			if(G.g_stageTask.m_IsPushGameEndReceive)
			{
				return true;
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
