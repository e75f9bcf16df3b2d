/*
 * Plays the queued rebirth commands one at a time. Awake returns early when the damage info has no
 * rebirth list; otherwise it sets the phase and switches to the buff camera. LateUpdate uses the
 * first queued command through its caster unit, removes it and waits 1.5 seconds, so three
 * commands fire at about 0, 1.5 and 3 seconds. IsFinished waits until the list is empty and no
 * unit action is running.
 */
using UnityEngine;
using LANRIVEX.Tables;
using Controller.Judge;
using LANRIVEX.Controller;
using LANRIVEX.Task;

namespace LANRIVEX.Phase {
	/// <summary>
	/// レイド:蘇生
	/// </summary>
	public class RaidRebirth : PhaseBase {

		float m_commandWaitTime;
		byte m_key = StageTaskBase.ACTION_REBIRTH;

		public RaidRebirth() {
		}
		
		[Judge( eJUDGE_TYPE.PHASE_BATTLE_RAID_REBIRTH, Order:0 )]
		public void Awake() {
			// そもそも無い
			if ( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( this.m_key ) ) {
				return;
			}

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.REBIRTH;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake" );

			m_commandWaitTime = 0f;
			G.g_stageTask.CameraChange( eCAMERAINDEX.BUFF_DEBUFF );
		}
		
		public void LateUpdate() {
			// バフが無いなら
			if ( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( this.m_key ) ) {
				return;
			}

			// コマンドを使った間隔待ち
			if ( this.m_commandWaitTime > 0f ) {
				this.m_commandWaitTime -= Time.deltaTime;
				return;
			}

			// An empty list leaves nothing to play; IsFinished then only waits on the running
			// action.
			if ( G.g_stageTask.m_DamageInfo.m_commands[this.m_key].Count <= 0 ) {
				return;
			}

			// 使おうとしているコマンド
			Command commandInfo = G.g_stageTask.m_DamageInfo.m_commands[this.m_key][0];

			// コマンドを使う
			G.g_stageTask.m_units[commandInfo.m_casterid].UseCommand( commandInfo );

			// コマンドを消す
			G.g_stageTask.m_DamageInfo.m_commands[this.m_key].RemoveAt( 0 );

			// コマンド発動間隔時間
			this.m_commandWaitTime = 1.5f;
		}
		
		public bool IsFinished() {
			// バフが無いなら
			if ( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( this.m_key ) ) {
				return true;
			}

			//全演出終了か
			if ( G.g_stageTask.m_DamageInfo.m_commands[this.m_key].Count > 0 ) {
				return false;
			}
			
			// アクションが終了したら
			if ( G.g_stageTask.IsAction() ) {
				return false;
			}
			
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished" );
			return true;
		}
	}
}
