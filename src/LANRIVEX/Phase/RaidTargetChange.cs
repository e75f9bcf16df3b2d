/*
 * Turns the boss toward the lane the current turn targets. When the main target is already in that
 * lane, Awake only zeroes the timer and the phase ends on the first IsFinished call. Otherwise
 * Awake rotates the enemy group root to that lane's idle angles with a linear iTween and plays a
 * turn or walk motion, both lasting 2 seconds. LateUpdate counts the timer down, and IsFinished
 * stops the tween and returns the boss to its fighting motion.
 */
using LANRIVEX.Tables;
using UnityEngine;
using Controller.Judge;
using LANRIVEX.Units;
using LANRIVEX.Task;

namespace LANRIVEX.Phase {

	public class RaidTargetChange : PhaseBase {

		float waitTime;

		public RaidTargetChange() {
		}

		[Judge( eJUDGE_TYPE.PHASE_BATTLE_RAID_TARGETCHANGE, Order:0 )]
		public void Awake() {
			if( G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Lane == G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane ) {
				waitTime = 0f;
				return;
			}

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TARGET_CHANGE;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake" );
			G.g_stageTask.CameraChange( eCAMERAINDEX.DEFAULT );

			// The same 2 seconds drive the tween, the motion and the phase end, so they finish
			// together.
			waitTime = 2.0f;

			iTween.RotateTo( G.g_stageTask.m_objs[eGOBJID.ENEMY_GROUP_ROOT], iTween.Hash( "rotation", G.g_stageTask.getEnemyIdleAngles( G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane )
				, "time", waitTime, "easetype", iTween.EaseType.linear ) );

			// The motion is picked from the current and destination lane; from LEFT to RIGHT, for
			// example, the boss plays TURNR for 2 seconds. Any other pair falls to WALK, and a
			// current lane outside the three cases plays no motion.
			switch ( G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Lane ) {
				case eLANETYPE.CENTER:
				switch ( G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane ) {
					case eLANETYPE.LEFT:
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Walk( eUNITMOTION.TURNR, waitTime );
						break;
					case eLANETYPE.RIGHT:
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Walk( eUNITMOTION.TURNL, waitTime );
						break;
					default:
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Walk( eUNITMOTION.WALK, waitTime );
						break;
				}
				break;

				case eLANETYPE.LEFT:
				switch ( G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane ) {
					case eLANETYPE.CENTER:
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Walk( eUNITMOTION.TURNL, waitTime );
						break;
					case eLANETYPE.RIGHT:
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Walk( eUNITMOTION.TURNR, waitTime );
						break;
					default:
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Walk( eUNITMOTION.WALK, waitTime );
						break;
				}
				break;

				case eLANETYPE.RIGHT:
				switch ( G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane ) {
					case eLANETYPE.LEFT:
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Walk( eUNITMOTION.TURNL, waitTime );
						break;
					case eLANETYPE.CENTER:
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Walk( eUNITMOTION.TURNR, waitTime );
						break;
					default:
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Walk( eUNITMOTION.WALK, waitTime );
						break;
				}
				break;
			}
		}

		public void LateUpdate() {
			if ( waitTime <= 0f ) {
				return;
			}

			waitTime -= Time.deltaTime;
		}

		public bool IsFinished() {
			if ( waitTime <= 0f ) {
				iTween.Stop( G.g_stageTask.m_objs[eGOBJID.ENEMY_GROUP_ROOT] );
				G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Fighting();
				G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished" );
				return true;
			}

			return false;
		}
	}
}
