/*
 * Ready step. Awake marks the phase SENDREADY, logs it and calls NextReady on the stage task;
 * there is no per-frame work, and the phase ends on the first IsFinished call.
 */
using UnityEngine;
using Controller.Judge;
using LANRIVEX.Task;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase {
	public class RaidSendReady : PhaseBase {

		public RaidSendReady() {
		}

		[Judge( eJUDGE_TYPE.PHASE_BATTLE_RAID_SENDREADY, Order:0 )]
		public void Awake() {

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.SENDREADY;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake" );

			G.g_stageTask.NextReady();
		}
		
		public void LateUpdate() { }

		public bool IsFinished() {
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished" );
			return true;
		}
	}
}
