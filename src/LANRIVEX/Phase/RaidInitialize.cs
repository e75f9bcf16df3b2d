/*
 * Opening raid phase. Awake marks the current phase as INITIALIZE, logs it and resets the camera
 * to the default view; LateUpdate does nothing, and IsFinished ends the phase on its first call.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Controller;
using Controller.Judge;
using LANRIVEX.Units;
using LANRIVEX.Task;

namespace LANRIVEX.Phase {
	public class RaidInitialize : PhaseBase {

		public RaidInitialize() {
		}

		[Judge( eJUDGE_TYPE.PHASE_BATTLE_RAID_INITIALIZE, Order:0 )]
		public void Awake() {

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.INITIALIZE;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake" );

			G.g_stageTask.CameraChange( eCAMERAINDEX.DEFAULT );
		}

		public void LateUpdate() { }

		public bool IsFinished() {
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished" );
			return true;
		}
	}
}
