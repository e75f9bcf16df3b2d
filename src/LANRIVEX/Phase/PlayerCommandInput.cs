/*
 * Handles the player's skill choice for the turn. In auto mode Awake picks, decides and executes
 * the skills at once, and the phase ends on the first check. Otherwise it opens a 12 second input
 * window with a gauge and a shuffle animation. The window ends early when every skill is decided;
 * on timeout IsFinished completes the choice itself before closing the input UI.
 */
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase{
public class PlayerCommandInput : PhaseBase
{
	private float waitTime;
	private float shuffleCloseTime;	//シャッフル演出を終了する時間
	private bool isInputAllEnd;
	
	public PlayerCommandInput() {}
	public void Awake()
	{
		G.g_stageTask.PhaseAuto = G.g_stageTask.m_isAuto;
		if (G.g_stageTask.PhaseAuto)
		{
			//自動選択の場合
			G.g_stageTask.m_players[G.g_stageTask.m_myLane].AutoSkillChoice();
			G.g_stageTask.OnPushCommandDecided();
			G.g_stageTask.m_players[G.g_stageTask.m_myLane].ExecGeneralCommand();
			waitTime = 0f;
			return;
		}
		
		G.g_stageTask.CameraChange(eCAMERAINDEX.COMMAND);
		
		//コマンド入力時間は12秒
		isInputAllEnd = false;
		waitTime = 12f;
		G.g_stageTask.CommandInput.SetCommandInputTime(G.g_stageTask.PhaseAuto, waitTime);
		// The shuffle closes 2.5 seconds before the input window ends: with 12 seconds, the close
		// timer starts at 9.5.
		shuffleCloseTime = waitTime - 2.5f;
		//シャッフル演出開始
		if (!G.g_stageTask.m_isAuto && G.g_stageTask.m_stage.stage_type != LANRIVEX.Tables.eSTAGETYPE.TUTORIAL)
		{
			G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.OPEN, null);
		}
	}
	
	public void LateUpdate()
	{
		//自動の場合は処理なし
		if(G.g_stageTask.PhaseAuto) return;
		
		//全てのスキルが選択された場合
		if(G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState == eSKILLBUTTONSTATE.DECIDED && !isInputAllEnd)
		{
			G.g_stageTask.m_players[G.g_stageTask.m_myLane].ExecGeneralCommand();
			isInputAllEnd = true;
			// Zeroing both timers makes the next IsFinished call skip its own selection step and
			// close the input UI right away.
			waitTime = 0f;
			shuffleCloseTime = 0f;
			return;
		}
		
		waitTime -= Time.deltaTime;
		G.g_stageTask.CommandInput.UpdateGauge(waitTime);
		if(shuffleCloseTime > 0f)
		{
			shuffleCloseTime -= Time.deltaTime;
			if(shuffleCloseTime <= 0f) 
			{
				//シャッフル演出終了
				G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE, null);
				shuffleCloseTime = 0f;
			}
		}
	}

	public bool IsFinished()
	{
		if(G.g_stageTask.PhaseAuto) return true;
		
		if(waitTime > 0f) return false;
		//スキル選択終了または決定off処理をここで行う
		if(!isInputAllEnd)
		{
			// Skills that were partly chosen are kept as they are; with nothing chosen, PhaseAuto
			// is set and the skills are picked automatically.
			if(G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState == eSKILLBUTTONSTATE.RESERVED) {
				//一部が選択できている場合はそれだけでcommandを作る
				G.g_stageTask.OnPushCommandDecided();
				
			} else {
				//未選択の場合は自動で決める
				G.g_stageTask.PhaseAuto = true;
				G.g_stageTask.m_players[G.g_stageTask.m_myLane].AutoSkillChoice();
				G.g_stageTask.OnPushCommandDecided();
			}
			G.g_stageTask.m_players[G.g_stageTask.m_myLane].ExecGeneralCommand();
			isInputAllEnd = true;
		}
		G.g_stageTask.CommandInput.EndCommandInput(null);
		G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE, null);
		return true;
	}
}
}
