/*
 * Turn-end step. Awake marks the phase FINISHTURNEND, logs it and calls FinishTurnEnd on the stage
 * task; there is no per-frame work, and IsFinished returns true on its first call.
 */
using UnityEngine;
using LANRIVEX.Tables;
using Controller.Judge;
using LANRIVEX.Controller;
using LANRIVEX.Task;

namespace LANRIVEX.Phase {
	public class RaidSendFinishTurnEnd : PhaseBase {

		public RaidSendFinishTurnEnd() {
		}

		[Judge( eJUDGE_TYPE.PHASE_BATTLE_RAID_SENDFINISHTURNEND, Order:0 )]
		public void Awake() {

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.FINISHTURNEND;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake" );

			G.g_stageTask.FinishTurnEnd();
		}

		public void LateUpdate() { }

		public bool IsFinished() {
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished" );
			return true;
		}
	}
}
