/*
 * Opens a turn: sets the field color, plays sound, shows enemy HP, works out the turns left and
 * brings the command input and header and footer up to date. On the first turn this is done at
 * once inside Awake; on later turns a coroutine does it around the command input's rendition and
 * sets EndDirection when done. IsFinished waits for both the timer and EndDirection, then opens
 * the shuffle tween and, near the turn limit, closes the limit-turn display.
 */
using UnityEngine;
using System.Collections;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	//================================================================
	// Raid Turn Start
	//================================================================
	public class RaidTurnStart : PhaseBase
	{
		float waitTime;
		byte leftturn;
		bool EndDirection;

		//=================
		// constructor 
		//=================
		public RaidTurnStart()
		{
		}

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNSTART_TURN;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			
			if(G.g_stageTask.m_CurrentTurnInfo.m_IsFaintField)
			{
				G.g_stageTask.m_fieldModel.SetTargetColor(Fields.eBGCOLOR.FAINT);
			}
			G.audioManager.PlaySE(2000, eSOUNDPRIORITY.BATTLE_SE);
			G.g_stageTask.m_enemies.SetActiveHp(true);
			// Turns left counting the current one, floored at 0: LimitTurn 10 on turn 8 gives 10 -
			// 7 = 3. A value above 255 would wrap in the byte cast.
			leftturn = (byte)Mathf.Max(0, G.g_stageTask.LimitTurn - (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn-1));
			G.g_stageTask.ForceUpdateHpBuff();
			if(!G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn)
			{
				// Later turns last at least 2 seconds and until this coroutine sets EndDirection.
				G.dataloadManager.StartCoroutine(AfterSecondTurnDirection());
				// キャストを待つ
				waitTime = 2.0f;
	
				EndDirection = false;
			}
			else
			{
				G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);
				G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
				G.g_stageTask.CommandInput.PlaySkillCommandsTween(Controller.CommandInputController.eSKILLCOMMAND_TWEEN.DOWN);
				foreach(var player in G.g_stageTask.m_players.Values)
				{
					player.clearCommands();
				}
				G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
				G.g_stageTask.BattleFooter.SetShuffleReloadTurn(G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn);
				waitTime = 0f;
				EndDirection = true;

			}
		}

		public void LateUpdate()
		{
			// Runs unchecked; waitTime just keeps falling below zero, which IsFinished treats the
			// same as zero.
			waitTime -= Time.deltaTime;
		}

		public bool IsFinished()
		{
			if(waitTime <= 0.0f)
			{
				if(EndDirection == true)
				{
					if(!G.g_stageTask.m_isAuto && G.g_stageTask.m_stage.stage_type != Tables.eSTAGETYPE.TUTORIAL)
					{
						G.g_stageTask.BattleFooter.PlayShuffleTween(Controller.BattleFooterController.eSHUFFLE_TWEEN.OPEN);
					}

					if (leftturn <= 3) 
					{
						G.g_stageTask.BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.LIMITTURN_CLOSE,null);
					}
					G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
					return true;
				}
			}
			return false;
		}

		IEnumerator AfterSecondTurnDirection () 
		{
			G.g_stageTask.CommandInput.PlaySkillCommandsTween(Controller.CommandInputController.eSKILLCOMMAND_TWEEN.DOWN); 
			G.g_stageTask.PlayLimitTurnEffect(leftturn);
			G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);
			//ゴリ押しレンダリング
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.AfterSecondTurnDealRendition());

			//コストレンダリング後にボタン更新
			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);
			G.g_stageTask.CommandInput.SetSkillDetailAllEnable(true);
			foreach(var player in G.g_stageTask.m_players.Values)
			{
				player.clearCommands();
			}
			G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
			G.g_stageTask.BattleFooter.SetShuffleReloadTurn(G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn);
			// Set only after the nested rendition coroutine has finished and the buttons were
			// refreshed, so IsFinished cannot pass before then.
			EndDirection = true;
			yield break;
		}
	}
}
