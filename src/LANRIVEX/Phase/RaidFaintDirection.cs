/*
 * Shows the faint cut-in. Awake takes one of two paths. A faint chance shows the lottery camera
 * and a message for 4 seconds and then calls FinishFaintChance. A faint that already occurred in
 * scene 171, 172 or 173 plays at once with a 4-second wait. FinishFaintChance either plays the
 * faint for those scenes or posts a message and returns the camera to default. IsFinished reports
 * done once waitTime is spent, the chance has resolved and the lead log is idle.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Managers;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{		
	/// <summary>
	/// ボスフェーズ：怯みカットイン演出フェーズ
	/// </summary>
	public class RaidFaintDirection : PhaseBase
	{
		/// <summary>
		/// Counted down every LateUpdate; each path sets it to 4 seconds, and with neither path it
		/// stays 0, so IsFinished ends as soon as the lead log is idle.
		/// </summary>
		private float waitTime;
		/// <summary>
		/// True until FinishFaintChance has run, so that call happens only once.
		/// </summary>
		private bool isWaitFaintChanceCamera;
		/// <summary>
		/// Together with isFinishFaintChance, keeps IsFinished returning false on the chance path
		/// until the chance resolves.
		/// </summary>
		private bool isShowFaintChance;
		private bool isFinishFaintChance;

		/// <summary>
		/// 怯み演出終了
		/// </summary>
		private void FinishFaintChance()
		{
			// If a faint occurred in scene 171, 172 or 173, the faint plays, with the break-down
			// effect only for 173, and waitTime goes back to 4 seconds so IsFinished waits again;
			// otherwise a lead log message is added and the camera returns to default.
			isFinishFaintChance = true;

			// 特定のシーンに該当したら怯み判定が起動する
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred == true)
			{
				if (171 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene ||
					172 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene ||
					173 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene)
				{
					// カメラ震わせ後カメラ戻す
					G.g_stageTask.CameraChange(eCAMERAINDEX.FAINT_SUCCESS);
					G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].StartFaint();
					// サイズ変更
					G.g_stageTask.m_enemies.InstantUpdateBossTired(G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Param.LeftTiredRatio());
					G.g_stageTask.m_enemies.PlayFaintDirection();

					// 怯みの場合は震え演出を行う
					if (G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 173)
					{
						G.g_stageTask.m_spriteEffectManager.AddEffect(new SpriteEffectArgs("UI/Battle/Component/pre_Pnl_breakDown", G.g_uiCamera.transform));
					}
					waitTime = 4.0f;
					return;
				}
			}
			G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(String.ConvertString(75767), null));
			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
		}

		public void Awake()
		{
			if (G.g_stageTask.m_IsPushGameEndReceive)
			{
				if (G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
				{
					return;
				}
			}

			// Reset after the win check, so each Awake that proceeds starts from a zero timer.
			waitTime = 0;
			isShowFaintChance = false;
			isFinishFaintChance = false;
			isWaitFaintChanceCamera = false;
		
			// The faint-chance path takes precedence; a faint that occurred is then played by
			// FinishFaintChance instead of below.
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsFaintChanceAfterUserAttack == true)
			{
				G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.FAINT;
				G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

				G.g_stageTask.CameraChange(eCAMERAINDEX.FAINT_LOTTERY);
				G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(String.ConvertString(75766), null));
				isShowFaintChance = true;
				isWaitFaintChanceCamera = true;
				waitTime = 4.0f;
				return;
			}

			if (G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred == true)
			{
				if (171 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene ||
					172 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene ||
					173 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene)
				{
					G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.FAINT;
					G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

					G.g_stageTask.CameraChange(eCAMERAINDEX.FAINT_SUCCESS);
					G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].StartFaint();
					// サイズ変更
					G.g_stageTask.m_enemies.InstantUpdateBossTired(G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Param.LeftTiredRatio());
					G.g_stageTask.m_enemies.PlayFaintDirection();

					// 怯みの場合は震え演出を行う
					if (G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 173)
					{
						G.g_stageTask.m_spriteEffectManager.AddEffect(new SpriteEffectArgs("UI/Battle/Component/pre_Pnl_breakDown", G.g_uiCamera.transform));
					}
					waitTime = 4.0f;
				}
			}
		}

		public void LateUpdate()
		{
			if (G.g_stageTask.m_IsPushGameEndReceive)
			{
				if (G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
				{
					return;
				}
			}

			// Example: on the chance path, 4.0 drops to zero after about four seconds,
			// FinishFaintChance runs once and may set the timer back to 4.0, and the countdown
			// continues.
			waitTime -= Time.deltaTime;

			if (waitTime <= 0)
			{
				if (isWaitFaintChanceCamera == true)
				{
					if (waitTime <= 0)
					{
						FinishFaintChance();
						isWaitFaintChanceCamera = false;
					}
				}
				return;
			}
		}

		/// <summary>
		/// フェーズ処理終了判定
		/// </summary>
		/// <returns>終了したかどうか</returns>
		public bool IsFinished()
		{
			if (G.g_stageTask.m_IsPushGameEndReceive)
			{
				if (G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
				{
					return true;
				}
			}

			// The lead log check lets a message added by Awake or FinishFaintChance finish playing
			// before the phase ends.
			if (waitTime <= 0)
			{
				if (isShowFaintChance && !isFinishFaintChance)
				{
					return false;
				}

				if (G.g_stageTask.m_LeadLog.IsPlaying())
				{
					return false;
				}

				G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

				return true;
			}
			return false;
		}
	}
}
