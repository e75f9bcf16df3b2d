/*
 * Battle phases the tutorial boss fight runs between its scripted steps: target selection, turn
 * start, turn end and cutin end. Each one does its work in Awake or IsFinished and reports
 * completion through IsFinished. None of them keeps any state beyond a wait timer. They all act on
 * the shared G.g_stageTask, so their order decides what the target lines, command buttons and
 * damage info hold.
 */
using UnityEngine;
using System.Collections;
using UniLinq;
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Phase;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using System.Collections.Generic;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase
{
	#region BossTargetSelect
	public class Tutorial_BossTargetSelect : PhaseBase
	{
		/// <summary>セットアップ</summary>
		public Tutorial_BossTargetSelect()
		{
		}
	
		/// <summary>開始</summary>
		public void Awake()
		{
			// The HP buff gauge is hidden for every character of the local player; Tutorial_3_10_1
			// turns it back on when it ends.
			G.g_stageTask.PlayerHpBuffGauge.SetActive( G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), false );
			
			G.g_stageTask.m_enemies.UpdatePartsButton();
			G.g_stageTask.OnChangeTarget( G.g_stageTask.m_players[ G.g_stageTask.m_myLane ].m_target );
			// The local lane's current target is selected and confirmed before its target line is
			// pointed at that unit's body node.
			G.g_stageTask.OnDecidedTarget();
	        G.g_stageTask.TargetLine.SetNode( G.g_stageTask.m_myLane, TargetLineComponent.eObject.END, G.g_stageTask.m_units[ G.g_stageTask.GetMyPlayerController().m_target ].GetNodeTransform( eMODELNODES.BODY ).gameObject );
			// Commands queued by every player are dropped, so the turn starts with empty command
			// lists.
			foreach(PlayerController player in G.g_stageTask.m_players.Values)
			{
				player.clearCommands();
			}

			G.g_stageTask.TargetLine.SetActive( G.g_stageTask.m_myLane, true );
			
			// The left and right lanes get the same treatment: the enemies side is told each
			// lane's target, and that lane's line is attached to the target's body and shown.
			G.g_stageTask.m_enemies.ChangeTarget( G.g_stageTask.m_players[eLANETYPE.LEFT].userinfo.uilane, G.g_stageTask.m_players[eLANETYPE.LEFT].m_target, G.g_stageTask.m_players[eLANETYPE.LEFT].m_target );
			G.g_stageTask.TargetLine.SetNode( eLANETYPE.LEFT, TargetLineComponent.eObject.END, G.g_stageTask.m_units[ G.g_stageTask.m_players[eLANETYPE.LEFT].m_target ].GetNodeTransform( eMODELNODES.BODY ).gameObject );
	        G.g_stageTask.TargetLine.SetActive( eLANETYPE.LEFT, true );
			
			G.g_stageTask.m_enemies.ChangeTarget( G.g_stageTask.m_players[eLANETYPE.RIGHT].userinfo.uilane, G.g_stageTask.m_players[eLANETYPE.RIGHT].m_target, G.g_stageTask.m_players[eLANETYPE.RIGHT].m_target );
			G.g_stageTask.TargetLine.SetNode( eLANETYPE.RIGHT, TargetLineComponent.eObject.END, G.g_stageTask.m_units[ G.g_stageTask.m_players[eLANETYPE.RIGHT].m_target ].GetNodeTransform( eMODELNODES.BODY ).gameObject );
	        G.g_stageTask.TargetLine.SetActive( eLANETYPE.RIGHT, true );
		}

		public void LateUpdate()
		{
		}
		
		public bool IsFinished()
		{
			// All setup happens in Awake, so the phase ends on its first poll.
			return true;
		}
	}
	#endregion BossTargetSelect

	#region BossTurnStart
	public class Tutorial_BossTurnStart : PhaseBase
	{
		float waitTime;
		public Tutorial_BossTurnStart()
		{
		}
	
		public void Awake()
		{
			G.audioManager.PlaySE( 2000, eSOUNDPRIORITY.BATTLE_SE );
			G.g_stageTask.m_enemies.SetActiveHp( true );
			// IsFinished waits on this 4.5-second timer alone, not on the coroutine started next,
			// which keeps running on dataloadManager.
			waitTime = 4.5f;
			G.dataloadManager.StartCoroutine (AfterSecondTurnDirection());
		}
	
		public void LateUpdate()
		{
			waitTime -= Time.deltaTime;
		}
		
		public bool IsFinished()
		{
			if( waitTime <= 0f )
			{
				return true;
			}
			return false;
		}
		
		private IEnumerator AfterSecondTurnDirection()
		{
			// Refills the local player's cost by the turn's skill cost and shows it, then disables
			// every command button. It waits for the deal rendition before it refreshes the
			// buttons, clears all queued commands and shows the turn number.
			G.g_stageTask.m_players[ G.g_stageTask.m_myLane ].SupplementationCost( G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost );
			G.g_stageTask.BattleFooter.UpdateCost( G.g_stageTask.m_players[ G.g_stageTask.m_myLane ].NowCost  );
			G.g_stageTask.CommandInput.SetCommandButtonAllEnable (false);
			G.g_stageTask.CommandInput.UpdateButtonState (G.g_stageTask.m_players [G.g_stageTask.m_myLane]);
			yield return G.dataloadManager.StartCoroutine (G.g_stageTask.CommandInput.AfterSecondTurnDealRendition ());
			G.g_stageTask.CommandInput.UpdateButtonState (G.g_stageTask.m_players [G.g_stageTask.m_myLane]);
			foreach(PlayerController player in G.g_stageTask.m_players.Values)
				{
					player.clearCommands();
				}
			G.g_stageTask.BattleHeader.UpdateNowTurn( G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn );
			yield break;
		}
	}
	#endregion BossTurnStart

	#region TurnEnd
	public class Tutorial_TurnEnd : PhaseBase
	{
		float waitTime;
		public Tutorial_TurnEnd()
		{
		}
	
		public void Awake()
		{
			G.g_stageTask.CameraChange( eCAMERAINDEX.ATTACK );
			// ExecTurnEnd's result replaces the stage damage info; Tutorial_3_10_2 later swaps out
			// its privavan fields for the cutin.
			G.g_stageTask.m_DamageInfo = G.g_stageTask.m_offlineBattleController.ExecTurnEnd();
			G.g_stageTask.m_players[ G.g_stageTask.m_myLane ].WeaponReady();
            // With the timer starting at zero, IsFinished succeeds on its first call and hides
            // every target line at that point.
            waitTime = 0;
		}
	
		public void LateUpdate()
		{
			waitTime -= Time.deltaTime;
		}
		
		public bool IsFinished()
		{
			if( waitTime <= 0f )
			{
				G.g_stageTask.TargetLine.SetAllActive( false );
				return true;
			}
			return false;
		}
	}
	#endregion TurnEnd

	#region ForceEndCutin
	public class Tutorial_EndCutin : PhaseBase
	{
		/// <summary>セットアップ</summary>
		public Tutorial_EndCutin()
		{
		}

		/// <summary>開始</summary>
		public void Awake()
		{
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			// EndCutin runs each time IsFinished is called, and the phase reports done at once.
			G.g_stageTask.EndCutin();
			return true;
		}
	}
	#endregion

}
