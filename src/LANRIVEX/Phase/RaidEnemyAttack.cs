/*
 * Runs the boss's attack phase. Awake resets the phase flags and decides whether anything plays.
 * LateUpdate takes boss commands one at a time from the shared damage info queue and hands each to
 * its caster, and IsFinished reports done once the queue is empty and the last command's end event
 * has run. When a command ends, the units listed under its lane's scene key drop their shields,
 * and a faint recorded for that same scene starts a 4-second faint sequence that also waits for a
 * lead log message. A received win, an empty queue after game end, a fainted main target or a
 * faint in scene 171, 172, 173 or 166 skip the work and end the phase. With nothing queued at
 * Awake, the phase only holds the camera for one second.
 */
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using LANRIVEX.Managers;
using LANRIVEX.Task;
using LANRIVEX.Tables;

namespace LANRIVEX.Phase
{		
	/// <summary>
	/// ボスフェーズ：敵攻撃
	/// </summary>
	public class RaidEnemyAttack : PhaseBase
	{
		/// <summary>
		/// Seconds left on the faint sequence or the no-attack hold; LateUpdate counts it down and
		/// IsFinished compares it with zero.
		/// </summary>
		private float waitTime;
		/// <summary>
		/// Set by FaintDirection once a faint plays; from then on LateUpdate only counts down
		/// waitTime and takes no further commands.
		/// </summary>
		private bool isFaintDirection;
		/// <summary>
		/// Set in Awake when the boss has no commands this turn, which turns the phase into a
		/// one-second camera hold.
		/// </summary>
		private bool isNoAttack;
		/// <summary>
		/// Keeps the faint lead log message from being added again, since IsFinished is polled
		/// every frame.
		/// </summary>
		private bool isShowLeadLog;
		/// <summary>
		/// Set by the FinishLeadLog callback; during a faint sequence IsFinished keeps returning
		/// false until this is true.
		/// </summary>
		private bool isFinishLeadLog;
		/// <summary>
		/// True after a command is handed to its caster; LateUpdate then waits on the unit stored
		/// under key 100 in m_units before running the end event.
		/// </summary>
		private bool isAction;
		/// <summary>
		/// Command whose end event has not yet run; IsFinished requires it to be null before
		/// finishing.
		/// </summary>
		private Command command;

		public void Awake()
		{
			// A received game end with a win skips all setup, and IsFinished then returns true at
			// once.
			if (G.g_stageTask.m_IsPushGameEndReceive)
			{
				if (G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
				{
					return;
				}
			}

			// Reset before the remaining early returns, so LateUpdate and IsFinished read fresh
			// values even when the phase is skipped below.
			waitTime = 0;
			isFaintDirection = false;
			isShowLeadLog = false;
			isFinishLeadLog = false;
			isNoAttack = false;
			isAction = false;

			if (G.g_stageTask.m_IsPushGameEndReceive)
			{
				if (G.g_stageTask.m_DamageInfo.m_bossCommands.Count <= 0)
				{
					return;
				}
			}

			// A main target that has already fainted skips the phase; LateUpdate and IsFinished
			// repeat this check and end the phase.
			if (G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsFaint())
			{
				return;
			}

			if (G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred == true) {
				if (171 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene ||
					172 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene ||
					173 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene ||
					166 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene
				) {
					return;
				}
			}

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.ENEMYATTACK;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			// With nothing queued, waitTime of 1.0 counts down in LateUpdate; IsFinished then
			// restores the default camera and returns true.
			if (G.g_stageTask.m_DamageInfo.m_bossCommands.Count <= 0)
			{
				isNoAttack = true;
				waitTime = 1.0f;
			}

			G.g_stageTask.CameraChange(eCAMERAINDEX.BOSS_ATTACK);

			// While charging, the gaze markers and lanes are hidden for the attack and shown again
			// by IsFinished; with idle_flag 1 the main target idles in the FIGHTING motion
			// meanwhile.
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsCharging == true)
			{
				#region 図解の見た目を消す
				G.g_stageTask.m_enemies.SetActiveGazeMarker(false);
				foreach(var lane in G.g_stageTask.gazeLanes.Values)
				{
					lane.SetActive(false);
				}
				#endregion

				if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.idle_flag == 1)
				{
					G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].SetIdleMotion(eUNITMOTION.FIGHTING);
					G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Fighting();
				}
			}

			command = null;
		}

		/// <summary>
		/// Plays the faint sequence only if the turn recorded a faint in exactly this scene, and
		/// returns whether it did; the boss size follows the main target's LeftTiredRatio, and the
		/// 4-second wait plus isFaintDirection stop LateUpdate from taking further commands.
		/// </summary>
		private bool FaintDirection(byte scene)
		{
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred && G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == scene)
			{
				G.g_stageTask.CameraChange(eCAMERAINDEX.FAINT_SUCCESS);

				// 図解を消す
				G.g_stageTask.m_faintBallController.EvaporateBall();

				// クリア演出
				G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].StartFaint();
				// サイズ変更
				G.g_stageTask.m_enemies.InstantUpdateBossTired(G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Param.LeftTiredRatio());
				G.g_stageTask.m_enemies.PlayFaintDirection();
				G.g_stageTask.m_spriteEffectManager.AddEffect(new SpriteEffectArgs("UI/Battle/Component/pre_Pnl_guardDown", G.g_uiCamera.transform));
				waitTime = 4.0f;
				isFaintDirection = true;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Runs after a non-zero skill command finishes. It snaps the enemy root to the attack
		/// angle for the command's lane and then handles that lane's scene key (CENTER 167, LEFT
		/// 168, RIGHT 169). For example, a LEFT command turns off the shields of each unit listed
		/// under 168, may start the faint for 168, and sets the main target's Lane to LEFT unless
		/// the pattern is NOMOVE_ALL.
		/// </summary>
		private void CommandEndEvent()
		{
			// Stopping the tween first keeps the 0.3-second rotation started in LateUpdate from
			// overriding the angle set below.
			iTween.Stop(G.g_stageTask.m_objs[eGOBJID.ENEMY_GROUP_ROOT]);
			if (command == null)
			{
				return;
			}

			#region 共通演出

			if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern != eTARGETPATTERN.NOMOVE_ALL)
			{
				G.g_stageTask.m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.eulerAngles = G.g_stageTask.getEnemyAttackAngles(command.m_lane);
			}
			#endregion

			// A lane outside these three cases only clears command.
			switch (command.m_lane)
			{
			case eLANETYPE.CENTER:
				if (G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey(167))
				{
					foreach (ShieldEndDetail detail in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[167])
					{
						G.g_stageTask.m_units[detail.m_npcid].ShieldOff(detail.m_effecttype);
					}
				}
				FaintDirection(167);
				#region NOAMOVE_ALL以外ならばレーンを戻す
				if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern != eTARGETPATTERN.NOMOVE_ALL)
				{
					G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Lane = eLANETYPE.CENTER;
				}
				#endregion
				break;
			case eLANETYPE.LEFT:
				if (G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey(168))
				{
					foreach (ShieldEndDetail detail in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[168])
					{
						G.g_stageTask.m_units[detail.m_npcid].ShieldOff(detail.m_effecttype);
					}
				}
				FaintDirection(168);
				#region NOAMOVE_ALL以外ならばレーンを戻す
				if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern != eTARGETPATTERN.NOMOVE_ALL)
				{
					G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Lane = eLANETYPE.LEFT;
				}
				#endregion
				break;
			case eLANETYPE.RIGHT:
				if (G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey(169))
				{
					foreach (ShieldEndDetail detail in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[169])
					{
						G.g_stageTask.m_units[detail.m_npcid].ShieldOff(detail.m_effecttype);
					}
				}
				FaintDirection(169);
				#region NOAMOVE_ALL以外ならばレーンを戻す
				if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern != eTARGETPATTERN.NOMOVE_ALL)
				{
					G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Lane = eLANETYPE.RIGHT;
				}
				#endregion
				break;
			}
			command = null;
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

			// During the faint sequence or the no-attack hold only the timer runs; IsFinished
			// decides when either ends.
			if (isFaintDirection)
			{
				waitTime -= Time.deltaTime;
				return;
			}

			if (isNoAttack)
			{
				waitTime -= Time.deltaTime;
				return;
			}

			if (G.g_stageTask.m_IsPushGameEndReceive)
			{
				if (G.g_stageTask.m_DamageInfo.m_bossCommands.Count <= 0)
				{
					return;
				}
			}

			if (G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsFaint())
			{
				return;
			}

			if (G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred == true) {
				if (171 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene ||
					172 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene ||
					173 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene ||
					166 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene
				) {
					return;
				}
			}

			// While the unit stored under key 100 is still acting, the phase waits. Once it stops,
			// the finished command's end event runs, and an empty queue leaves LateUpdate idle so
			// that IsFinished sees command null.
			if (isAction)
			{
				if (G.g_stageTask.m_units[100].IsAction())
				{
					return;
				}
				else
				{
					#region 攻撃終了イベント
					if (command != null)
					{
						CommandEndEvent();
					}
					#endregion
					if (G.g_stageTask.m_DamageInfo.m_bossCommands.Count <= 0)
					{
						return;
					}
				}
			}

			command = G.g_stageTask.m_DamageInfo.m_bossCommands.Dequeue();
			isAction = false;
			// Skill id 0 only turns the boss toward the lane. The command is cleared, isAction
			// stays false, and no end event runs; after the last one IsFinished ends the phase.
			if (command.m_skillid == 0)
			{
				if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern != eTARGETPATTERN.NOMOVE_ALL)
				{
					G.g_stageTask.m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.eulerAngles = G.g_stageTask.getEnemyAttackAngles(command.m_lane);
				}
				command = null;
				return;
			}

			#region NOAMOVE_ALL以外ならばレーンを移動させる
			// Turns the enemy root to the lane's idle angle over 0.3 seconds; CommandEndEvent
			// later stops this tween and sets the attack angle.
			if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern != eTARGETPATTERN.NOMOVE_ALL)
			{
				iTween.RotateTo(G.g_stageTask.m_objs[eGOBJID.ENEMY_GROUP_ROOT], iTween.Hash("rotation", G.g_stageTask.getEnemyIdleAngles(command.m_lane), "time", 0.3f, "easetype", iTween.EaseType.linear));
			}
			#endregion

			// The caster is looked up by m_casterid, and isAction makes later frames wait for its
			// action before taking another command.
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
			isAction = true;
		}

		/// <summary>
		/// Callback passed with the lead log message in IsFinished; it releases the faint
		/// sequence's final wait.
		/// </summary>
		private void FinishLeadLog()
		{
			isFinishLeadLog = true;
		}

		/// <summary>
		/// フェーズ処理終了判定
		/// </summary>
		/// <returns>終了したかどうか</returns>
		public bool IsFinished()
		{
			// A received win ends the phase at once, matching the early returns in Awake and
			// LateUpdate.
			if (G.g_stageTask.m_IsPushGameEndReceive)
			{
				if (G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
				{
					return true;
				}
			}

			// Once waitTime reaches zero, the faint sequence or the no-attack hold ends here and
			// the camera returns to default. A faint also queues one lead log message and keeps
			// returning false until that message's FinishLeadLog callback fires.
			if ((isFaintDirection && waitTime <= 0) | (isNoAttack && waitTime <= 0))
			{
				G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
				if (isFaintDirection && !isShowLeadLog)
				{
					G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(String.ConvertString(75770), FinishLeadLog));
					isShowLeadLog = true;
				}
				
				if (isFaintDirection && !isFinishLeadLog)
				{
					return false;
				}
				return true;
			}
			// The same skip conditions checked in Awake also end the phase here.
			if (G.g_stageTask.m_IsPushGameEndReceive)
			{
				if (G.g_stageTask.m_DamageInfo.m_bossCommands.Count <= 0)
				{
					return true;
				}
			}

			if (G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsFaint())
			{
				return true;
			}
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred == true) {
				if (171 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene ||
					172 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene ||
					173 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene ||
					166 == G.g_stageTask.m_CurrentTurnInfo.m_FaintScene
				) {
					return true;
				}
			}
		
			// The phase ends only when the queue is empty and the last command's end event has
			// run (a skill id 0 command has none).
			if ((G.g_stageTask.m_DamageInfo.m_bossCommands.Count <= 0) && (this.command == null))
			{
				// Restores the gaze visuals hidden in Awake; with idle_flag 1 the main target's
				// idle motion comes from the tier table's idle_animation_id.
				if (G.g_stageTask.m_CurrentTurnInfo.m_IsCharging == true)
				{
					#region 図解の見た目を戻す
					G.g_stageTask.m_enemies.SetActiveGazeMarker(true);
					foreach(var lane in G.g_stageTask.gazeLanes.Values)
					{
						lane.SetActive(true);
					}
					#endregion

					if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.idle_flag == 1)
					{
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].SetIdleMotion((eUNITMOTION)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.idle_animation_id);
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Fighting();
					}

				}

				// A dropped faint ball is cleared for the boss before the phase reports finished.
				if (G.g_stageTask.m_faintBallController.IsDropedBall() == true)
				{
					G.g_stageTask.m_faintBallController.ClearanceBallForBoss();
				}

				G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
				return true;
			}
			return false;
		}
	}
}
