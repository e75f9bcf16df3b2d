/*
 * Tier-change step. Awake marks the phase, uses the change camera only when the next turn's tier
 * skill id is 0, and starts TierChange on the main target. IsFinished returns to the default
 * camera and ends on its first call.
 */
using UnityEngine;
using Controller.Judge;
using LANRIVEX.Units;
using LANRIVEX.Task;

namespace LANRIVEX.Phase {
	public class RaidTierChange : PhaseBase {

		public RaidTierChange() {
		}

		[Judge( eJUDGE_TYPE.PHASE_BATTLE_RAID_TIERCHANGE, Order:0 )]
		public void Awake() {
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TIERCHANGE;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake" );

			if( G.g_stageTask.m_NextTurnInfo.tierCommands.m_tierSkillInfo.m_skillid == 0 ) {
				G.g_stageTask.CameraChange( eCAMERAINDEX.CHANGE );	// ティア変更スキルじゃない時はこれで演出
			}

			G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].TierChange();
		}

		public void LateUpdate() { }

		public bool IsFinished() {
			G.g_stageTask.CameraChange( eCAMERAINDEX.DEFAULT );
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished" );
			return true;
		}
	}
}
