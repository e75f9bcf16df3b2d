/*
 * Runs the turn-start phase: Awake records the phase, plays a sound, works out the turns left and
 * prepares the command UI, and IsFinished opens the shuffle once the timer has run out and the
 * direction has ended. On the first turn the UI is set directly, the timer starts at zero and the
 * direction counts as ended, so the phase can finish on its first check. On later turns a
 * coroutine plays the deal direction while a two-second timer runs down, and both must be done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	public class ArenaTurnStart : PhaseBase
	{
		/// <summary>
		/// Seconds left to wait. LateUpdate lowers it every frame, so it goes negative after it
		/// expires, and IsFinished accepts that.
		/// </summary>
		private float waitTime;
		private byte leftturn;
		private bool EndDirection;

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNSTART_TURN;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.audioManager.PlaySE( 2000, eSOUNDPRIORITY.BATTLE_SE );
			
			// 残りターン演算
			leftturn = (byte)System.Math.Max(0, G.g_stageTask.LimitTurn - (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn - 1));

			if ( !G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn ) {
				// On later turns the direction runs as a coroutine hosted by the data-load
				// manager, and only its last step sets EndDirection to true.
				G.dataloadManager.StartCoroutine(AfterSecondTurnDirection());
			}
			else {
				G.g_stageTask.CommandInput.UpdateButtonState( G.g_stageTask.GetMyPlayerController() );
				G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
				G.g_stageTask.CommandInput.PlaySkillCommandsTween(CommandInputController.eSKILLCOMMAND_TWEEN.DOWN);
				G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
				G.g_stageTask.BattleFooter.SetShuffleReloadTurn( G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn );
			}		

			waitTime = G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn ? 0.0f : 2;

			// The first turn has no direction to wait for, so it counts as already ended.
			EndDirection = G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn;
		}
		
		public void LateUpdate()
		{
			waitTime -= Time.deltaTime;
		}
		
		public bool IsFinished()
		{	
			if( waitTime <= 0 && EndDirection )
			{
				// シャッフル開始
				G.g_stageTask.BattleFooter.PlayShuffleTween( BattleFooterController.eSHUFFLE_TWEEN.OPEN, null );

				// Example: LimitTurn 10 on turn 8 gives leftturn 10 - 7 = 3, so the limit-turn
				// close tween plays. On turn 7 it is 4 and the tween does not play.
				if( leftturn <= 3 )
					G.g_stageTask.BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.LIMITTURN_CLOSE);

				G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
				
				return true;
			}

			return false;
		}
		
		IEnumerator AfterSecondTurnDirection() {
			G.g_stageTask.CommandInput.PlaySkillCommandsTween(CommandInputController.eSKILLCOMMAND_TWEEN.DOWN);
			G.g_stageTask.PlayLimitTurnEffect((byte)leftturn);
			G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);

			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetMyPlayerController()); // 先にコストだけ更新
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.AfterSecondTurnDealRendition());
			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetMyPlayerController()); // ボタン状態更新

			G.g_stageTask.CommandInput.SetSkillDetailAllEnable(true);

			foreach (PlayerController player in G.g_stageTask.GetPlayersController()) {
				// Commands held from the previous turn are cleared for every player before the new
				// turn's input.
				player.clearCommands();
			}

			G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
			G.g_stageTask.BattleFooter.SetShuffleReloadTurn( G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn );

			EndDirection = true;
		}
	}
}
