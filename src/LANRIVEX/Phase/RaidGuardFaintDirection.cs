/*
 * Plays the guard-faint chance sequence for a raid turn. Awake skips it when a win has been
 * received or a faint occurred in a scene other than guard. Otherwise, if a faint chance followed
 * the enemy turn, Awake shows the lottery camera and log line and starts a 4-second wait.
 * LateUpdate counts the shared waitTime down, then FinishFaintChance plays either the boss faint
 * with a further 4 seconds or a log line. IsFinished holds the phase until the timer, that
 * resolution and the lead log have all ended.
 */
using UnityEngine;
using LANRIVEX.Tables;
using Damage;
using Controller.Judge;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Units;

namespace LANRIVEX.Phase {
	/// <summary>
	/// レイドで気絶した演出とログから流れるフェーズ
	/// </summary>
	public class RaidGuardFaintDirection : PhaseBase {

		/// <summary>
		/// Seconds left before the next step. LateUpdate lets it drop below zero, and every check
		/// treats zero or less as elapsed.
		/// </summary>
		float waitTime;

		/// <summary>
		/// Set together in Awake when the lottery is shown: isShowFaintChance marks that a chance
		/// was presented, isWaitFaintChanceCamera that FinishFaintChance is still due, and
		/// isFinishFaintChance that it has run.
		/// </summary>
		bool isShowFaintChance;
		bool isFinishFaintChance;
		bool isWaitFaintChanceCamera;

		public RaidGuardFaintDirection() {
		}

		private void FinishFaintChance() {
			isFinishFaintChance = true;

			if ( G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred && G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == StageTaskBase.ACTION_GUARD ) {
				G.g_stageTask.CameraChange( eCAMERAINDEX.FAINT_SUCCESS );
				G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].StartFaint();
				G.g_stageTask.m_enemies.InstantUpdateBossTired( G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].Param.LeftTiredRatio() );
				G.g_stageTask.m_enemies.PlayFaintDirection();
				// A second 4-second wait, so IsFinished keeps the phase open while the faint
				// presentation plays.
				this.waitTime = 4f;
			}
			else {
				G.g_stageTask.m_LeadLog.Add( new LeadLogArgs( Tables.String.ConvertString( 75767 ) , null) );
				G.g_stageTask.CameraChange( eCAMERAINDEX.DEFAULT );
			}
		}

		[Judge( eJUDGE_TYPE.PHASE_BATTLE_RAID_GUARDFAINT, Order:0 )]
		public void Awake() {
			if ( G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN ) {
				return;
			}

			// Zeroed before the skip check, so in the skip case IsFinished sees the timer as
			// elapsed and ends the phase at once.
			waitTime = 0f;

			// スキップ気絶の対象なので、この演出には入らない
			if ( G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred && G.g_stageTask.m_CurrentTurnInfo.m_FaintScene != StageTaskBase.ACTION_GUARD ) {
				return;
			}

			isShowFaintChance = false;
			isFinishFaintChance = false;
			isWaitFaintChanceCamera = false;

			if ( G.g_stageTask.m_CurrentTurnInfo.m_IsFaintChanceAfterEnemyDot ) {

				G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.GUARDFAINT;
				G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake" );

				G.g_stageTask.CameraChange( eCAMERAINDEX.FAINT_LOTTERY );
				G.g_stageTask.m_LeadLog.Add( new LeadLogArgs( Tables.String.ConvertString( 75766 ) , null) );
				isShowFaintChance = true;
				isWaitFaintChanceCamera = true;
				this.waitTime = 4f;

			}
		}
		
		public void LateUpdate() {
			if ( G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN ) {
				return;
			}

			this.waitTime -= Time.deltaTime;
			if ( this.waitTime > 0f ) {
				return;
			}

			if( isWaitFaintChanceCamera && waitTime <= 0f ) {
				FinishFaintChance();
				isWaitFaintChanceCamera = false;
			}
		}
		
		public bool IsFinished() {
			if ( G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN ) {
				return true;
			}

			if ( this.waitTime <= 0f ) {
				// スキップ気絶の対象なので、この演出には入らない
				if ( G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred && G.g_stageTask.m_CurrentTurnInfo.m_FaintScene != StageTaskBase.ACTION_GUARD ) {
					return true;
				}

				// ガード気絶演出
				if( isShowFaintChance && !isFinishFaintChance ) {
					return false;
				}

				if( G.g_stageTask.m_LeadLog.IsPlaying() ) {
					return false;
				}

				G.g_stageTask.CameraChange( eCAMERAINDEX.DEFAULT );

				G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished" );

				return true;
			}
			return false;
		}

	}
}
