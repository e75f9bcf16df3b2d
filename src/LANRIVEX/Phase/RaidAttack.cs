/*
 * Plays the key-8 attack commands, then the follow-up directions the turn needs. LateUpdate plays
 * one command every 1.5 seconds by moving an index forward, without removing anything. Once all
 * commands have played and no unit action runs, each pass checks in order for: a part break, a won
 * game with the main target dead, a charge cancel, a counter, and a dropped faint ball. Each pass
 * plays at most one direction and waits out its time before checking again. IsFinished needs m_end
 * to be set.
 */
using UnityEngine;
using System.Linq;

using LANRIVEX;
using LANRIVEX.Units;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Managers;


namespace LANRIVEX.Phase
{
	public class RaidAttack : PhaseBase
	{
		/// <summary>
		/// Effect IDs are parsed from strings once, when the class is first used. The sphere plays
		/// on each caster's lane and the square plays at the centre when the combo is invoked.
		/// </summary>
		private static readonly ushort playerSphereEffectId = NyIDParser.EffectIDFromString("01_090_0_2");
		private static readonly ushort magicSquareEffectId = NyIDParser.EffectIDFromString("01_088_2_2");
		
		private float m_commandWaitTime;
		
		/// <summary>
		/// Wait after a follow-up direction. LateUpdate counts it down before the command wait, so
		/// a running direction holds off both further commands and further checks.
		/// </summary>
		private float m_directionWaitTime;

		private byte m_key = 8;
		
		private bool m_end;
		
		/// <summary>
		/// Position of the next command in the key-8 list. The list is left intact, so this index
		/// alone tracks progress.
		/// </summary>
		private int m_index;
		
		
		public void Awake()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) )
				return;

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.ATTACK;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			
			G.g_stageTask.CameraChange(eCAMERAINDEX.ATTACK);
			
			if (G.g_stageTask.IsInvokedPrivaVan) {
				G.audioManager.PlaySE( 2055, eSOUNDPRIORITY.BATTLE_SE );
				G.g_stageTask.PlayPrivavanComboEffectForCenter(magicSquareEffectId);
			}
			
			m_commandWaitTime = 0.0f;
			m_directionWaitTime = 0.0f;
			
			m_end = false;
			m_index = 0;
		}
		
		/// <summary>
		/// Looks only at the first dead region unit that is not yet showing its break effect. It
		/// returns false when the main target is also dead and that unit has no drops, and true
		/// otherwise.
		/// </summary>
		private bool IsRegionBreak()
		{
			foreach (UnitModel unit in G.g_stageTask.m_enemyGroupList) {
				if (unit.Param.IsRegion() && unit.IsDead() && !unit.isBreakEffect) {
					if (G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsDead() && unit.Param.DropNum <= 0) {
						return false;
					}
					else {
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Breaks every dead region unit without the break effect. Example: a unit with DropNum 3
		/// adds 3 to m_dropNum, queues 3 drops, has its DropNum set to 0, and raises the wait from
		/// 2 to 4 seconds. Zeroing DropNum keeps the same drops from being added again.
		/// </summary>
		private void RegionBreakDirection()
		{
			m_directionWaitTime = 2.0f;
			
			foreach (UnitModel unit in G.g_stageTask.m_enemyGroupList) {
				if (unit.Param.IsRegion() && unit.IsDead() && !unit.isBreakEffect) {
					unit.RegionBreak(true);

					// パーツ破壊報酬処理が実行されたら、ドロップで射出するモンスターのためにウェイトを4秒に
					if (unit.Param.DropNum > 0) {
						G.g_stageTask.m_regionBreakDropController.AddDropItem(unit.LocalNpcID, unit.Param.DropNum);
						G.g_stageTask.m_dropNum += unit.Param.DropNum;
						unit.Param.DropNum = 0;
						m_directionWaitTime = 4.0f;
					}
				}
			}
			
			G.g_stageTask.m_spriteEffectManager.AddEffect( new SpriteEffectArgs( "UI/Battle/Component/pre_Pnl_partsBreak", G.g_uiCamera.transform ) );
		}
		
		private bool IsCounter()
		{
			if( !G.g_stageTask.m_DamageInfo.m_bossCounter.ContainsKey( m_key ) )
				return false;
			
			if( G.g_stageTask.m_DamageInfo.m_bossCounter[m_key].Count <= 0 )
				return false;
			
			return true;
		}
		
		/// <summary>
		/// Each call dequeues and plays one counter, so every counter gets its own 2-second wait
		/// while IsCounter keeps finding more. The shields under key 165 are then run and ended.
		/// </summary>
		private void CounterDirection()
		{
			Command command = G.g_stageTask.m_DamageInfo.m_bossCounter[m_key].Dequeue();
			
			m_directionWaitTime = 2.0f;
						
			G.g_stageTask.m_units[command.m_casterid].UseCommand( command );

			G.g_stageTask.ShieldExec(165, false);

			if ( G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey((byte)165) ) {
				foreach (ShieldEndDetail shieldEnd in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[(byte)165]) {
					G.g_stageTask.m_units[shieldEnd.m_npcid].ShieldOff(shieldEnd.m_effecttype);
				}
			}
		}
		
		private bool IsChargeCancel()
		{
			if( G.g_stageTask.m_DamageInfo.m_cancelPoint == m_key ) return true;

			return false;
		}
		
		private void ChargeCancelDirection()
		{
			G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].ChargeCancel();
			G.g_stageTask.m_enemies.SetActiveGazeMarker(false);
			
			foreach( GameObject lane in G.g_stageTask.gazeLanes.Values ) {
				GameObject.Destroy( lane );
			}
			G.g_stageTask.gazeLanes.Clear();
			
			m_directionWaitTime = 2.0f;

			// Clearing the cancel point makes IsChargeCancel false on later passes, so the cancel
			// plays once.
			G.g_stageTask.m_DamageInfo.m_cancelPoint = 0;

			G.g_stageTask.m_CurrentTurnInfo.m_IsCharging = false;
			G.g_stageTask.m_CurrentTurnInfo.m_ChargingSkill = 0;
		}
		
		private bool IsFaintBallClearance ()
		{
			return G.g_stageTask.m_faintBallController.IsDropedBall();
		}
		
		private void FaintBallClearanceDirection ()
		{
			m_directionWaitTime = 0.7f;
			G.g_stageTask.m_faintBallController.ClearanceBallForBoss();
		}
		
		public void LateUpdate()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) )
				return;
			
			if( m_directionWaitTime > 0.0f )
			{
				m_directionWaitTime -= Time.deltaTime;
				return;
			}
			if( m_commandWaitTime > 0.0f )
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}
			
			if( m_index >= G.g_stageTask.m_DamageInfo.m_commands[m_key].Count )
			{
				// All commands have played, and the follow-ups wait until no unit action is still
				// running.
				if( G.g_stageTask.IsAction() ) return;

				if( IsRegionBreak() )
				{
					RegionBreakDirection();
					return;
				}
					
				// ゲーム終了
				if( G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN && G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsDead() )
				{
					G.g_stageTask.m_faintBallController.EvaporateBall();
					m_end = true;
					return;
				}
				
				if( IsChargeCancel() )
				{
					ChargeCancelDirection();
					return;
				}
				
				if( IsCounter() )
				{
					CounterDirection();
					return;
				}

				// Runs and ends the shields keyed by each player's target. This happens on every
				// pass that reaches this point, including the pass after a faint-ball clearance.
				foreach (PlayerController player in G.g_stageTask.GetPlayersController()) {
					//前のターンのあれを消す
					G.g_stageTask.ShieldExec(player.m_target, false);
					if ( G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey(player.m_target) ) {
						foreach (ShieldEndDetail shieldEnd in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[player.m_target]) {
							G.g_stageTask.m_units[shieldEnd.m_npcid].ShieldOff(shieldEnd.m_effecttype);
						}
					}
				}
				
				if ( IsFaintBallClearance() ) {
					FaintBallClearanceDirection();
					return;
				}
				
				m_end = true;
				
				return;
			}

			// The post-increment plays the command at m_index and moves the index on, so the pass
			// after the 1.5-second gap takes the next command.
			Command command = G.g_stageTask.m_DamageInfo.m_commands[m_key][m_index++];
			
			G.g_stageTask.m_units[command.m_casterid].UseCommand( command );

			if (G.g_stageTask.IsInvokedPrivaVan) {
				PlayerModel player = G.g_stageTask.m_units[command.m_casterid] as PlayerModel;
				if (player != null) {
					player.SetPrivavanMode();
					G.g_stageTask.PlayPrivavanComboEffectForLane(playerSphereEffectId, G.g_stageTask.m_units[command.m_casterid].Lane);
				}
			}

			m_commandWaitTime = 1.5f;
		}
		
		public bool IsFinished()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) )
				return true;
			
			// With the key present, only the end branches of LateUpdate let this phase finish.
			if( !m_end ) return false;
			
			if( m_directionWaitTime > 0.0f ) return false;
			
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

			return true;
		}
	}
}
