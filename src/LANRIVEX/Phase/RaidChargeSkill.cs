/*
 * Plays the boss's charge skill, then an optional faint direction. Awake skips everything when the
 * game was won or the charge skill id is 0, and IsFinished then reports done at once. Otherwise
 * Awake uses the charge command, removes the gaze marker and lanes, resets the charging state and
 * starts a 5-second wait. When that wait ends, IsFinished either starts the faint with another
 * 5-second wait or returns the boss to its fighting idle.
 */
using UnityEngine;

using LANRIVEX;
using LANRIVEX.Units;
using LANRIVEX.Task;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase
{
	public class RaidChargeSkill : PhaseBase
	{
		private float waitTime = 0;
		/// <summary>
		/// Set once the faint starts. The second expiry of the wait then skips the shield and faint
		/// checks and only resets the camera.
		/// </summary>
		private bool isFaintDirection;

		public void Awake()
		{
			//ゲーム終了
			if( G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN ) {
				waitTime = 0.0f;
				return;
			}

			//チャージ技がない場合はスキップ
			if(G.g_stageTask.m_DamageInfo.m_chargeSkillInfo.m_skillid == 0) {
				waitTime = 0.0f;
				return;
			}
			
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.CHARGESKILL;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.CameraChange(eCAMERAINDEX.CHARGE_ATTACK);
			isFaintDirection = false;
			
			Command command = G.g_stageTask.m_DamageInfo.m_chargeSkillInfo;			
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
			
			G.g_stageTask.m_enemies.SetActiveGazeMarker(false);
			
			foreach( GameObject lane in G.g_stageTask.gazeLanes.Values )
			{
				GameObject.Destroy( lane );
			}
			G.g_stageTask.gazeLanes.Clear();
			
			waitTime = 5.0f;

			G.g_stageTask.m_CurrentTurnInfo.m_IsCharging = false;
			G.g_stageTask.m_CurrentTurnInfo.m_ChargingSkill = 0;
		}
		
		public void LateUpdate()
		{
			// ゲーム終了
			if( G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN ) return;
			
			//チャージ技がない場合はスキップ
			if ( G.g_stageTask.m_DamageInfo.m_chargeSkillInfo.m_skillid == 0 ) return;

			waitTime -= Time.deltaTime;
		}
		
		/// <summary>
		/// Starts the faint only when one occurred and its scene equals 166. Otherwise any dropped
		/// faint ball is cleared for the boss and the method returns false.
		/// </summary>
		private bool FaintDirection()
		{
			if( G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred && G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 166) {
				G.g_stageTask.CameraChange(eCAMERAINDEX.FAINT_SUCCESS);
				G.g_stageTask.m_faintBallController.EvaporateBall();

				G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].StartFaint();
				G.g_stageTask.m_enemies.InstantUpdateBossTired(G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Param.LeftTiredRatio());
				G.g_stageTask.m_enemies.PlayFaintDirection();

				G.g_stageTask.m_spriteEffectManager.AddEffect( new Managers.SpriteEffectArgs( "UI/Battle/Component/pre_Pnl_guardDown", G.g_uiCamera.transform ) );					
				
				// Restarts the wait. Example: with a faint the phase lasts about 5 + 5 = 10
				// seconds, and without one about 5.
				waitTime = 5.0f;
				isFaintDirection = true;
				
				return true;
			}
			else {
				if (G.g_stageTask.m_faintBallController.IsDropedBall()) {
					G.g_stageTask.m_faintBallController.ClearanceBallForBoss();
				}
			}
			
			return false;
		}

		public bool IsFinished()
		{
			//ゲーム終了
			if( G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN ) return true;
			
			//チャージ技がない場合はスキップ
			if(G.g_stageTask.m_DamageInfo.m_chargeSkillInfo.m_skillid == 0) return true;
			
			if( waitTime <= 0.0f )
			{
				if( !isFaintDirection )
				{
					// Shields under key 166 end here, and only on the first expiry of the wait.
					if( G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey( (byte)166 ) ) {	
						foreach (ShieldEndDetail shieldEnd in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[ (byte)166 ]) {
							G.g_stageTask.m_units[shieldEnd.m_npcid].ShieldOff(shieldEnd.m_effecttype);
						}
					}
					
					if ( FaintDirection() ) {
						// Returning false keeps the phase going through the restarted faint wait.
						return false;
					}

					//ボスちゃんの待機モーションに戻す
					G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].SetIdleMotion(eUNITMOTION.FIGHTING);
					G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Fighting();
				}
				else
				{
					G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
				}


				
				G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

				return true;
			}

			return false;
		}
	}
}
