/*
 * Plays the lesser enemies' attacks from a queue of command batches. Awake takes the first batch,
 * LateUpdate fires one command every 1.5 seconds and moves to the next batch when the current one
 * empties, and IsFinished waits until no living LESSER unit in the enemy group is still acting.
 * Each command's end event runs just before the next command or at the end, and turns off the
 * shields listed under its lane's scene key.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Units;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{		
	/// <summary>
	/// ボスフェーズ：敵（ザコ）攻撃
	/// </summary>
	public class RaidEnemyZakoAttack : PhaseBase
	{
		/// <summary>
		/// Seconds until the next command may fire; it starts at 0, so the first command goes out
		/// on the first LateUpdate.
		/// </summary>
		private float waitTime;
		/// <summary>
		/// Created before the empty check, so the field is not left null when Awake returns early.
		/// </summary>
		private Queue<Command> commands;
		/// <summary>
		/// Last fired command, kept so its end event runs when the next one is taken.
		/// </summary>
		private Command command;
		private bool isEnd;

		public void Awake()
		{
			commands = new Queue<Command>();
			// With no batches, isEnd makes LateUpdate return at once and IsFinished go straight to
			// its unit check.
			if (G.g_stageTask.m_DamageInfo.m_zakoCommands.Count <= 0)
			{
				isEnd = true;
				return;
			}
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.ENEMYZAKOATTACK;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
		
			isEnd = false;
			waitTime = 0;
			
			commands = G.g_stageTask.m_DamageInfo.m_zakoCommands.Dequeue();
			G.g_stageTask.CameraChange(eCAMERAINDEX.BOSS_ATTACK);

			if (G.g_stageTask.m_CurrentTurnInfo.m_IsCharging == true)
			{
				#region 図解の見た目を消す
				G.g_stageTask.m_enemies.SetActiveGazeMarker(false);
				foreach(var lane in G.g_stageTask.gazeLanes.Values)
				{
					lane.SetActive(false);
				}
				#endregion
			}

			command = null;
		}

		/// <summary>
		/// Maps CENTER, LEFT and RIGHT to scene keys 174, 175 and 176 and calls ShieldOff for each
		/// unit listed there; any other lane does nothing. Callers only invoke it with a non-null
		/// command.
		/// </summary>
		private void CommandEndEvent()
		{
			switch (command.m_lane)
			{
			case eLANETYPE.CENTER:
				if (G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey(174))
				{
					foreach (ShieldEndDetail detail in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[174])
					{
						G.g_stageTask.m_units[detail.m_npcid].ShieldOff(detail.m_effecttype);
					}
				}
				break;
			case eLANETYPE.LEFT:
				if (G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey(175))
				{
					foreach (ShieldEndDetail detail in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[175])
					{
						G.g_stageTask.m_units[detail.m_npcid].ShieldOff(detail.m_effecttype);
					}
				}
				break;
			case eLANETYPE.RIGHT:
				if (G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey(176))
				{
					foreach (ShieldEndDetail detail in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[176])
					{
						G.g_stageTask.m_units[detail.m_npcid].ShieldOff(detail.m_effecttype);
					}
				}
				break;
			}
		}

		public void LateUpdate()
		{
			if (isEnd)
			{
				return;
			}

			// Example: after a command waitTime is 1.5, so at 60 frames per second about 90 frames
			// pass before the branch below runs again.
			waitTime -= Time.deltaTime;

			if (waitTime <= 0)
			{
				// An emptied batch is replaced by the next one; with no batches left, the last
				// command's end event runs and the phase ends.
				if (commands.Count <= 0)
				{
					if (G.g_stageTask.m_DamageInfo.m_zakoCommands.Count <= 0)
					{
						if (command != null)
						{
							CommandEndEvent();
						}
						isEnd = true;
						return;
					}

					commands = G.g_stageTask.m_DamageInfo.m_zakoCommands.Dequeue();
				}
				#region 攻撃終了イベント（レーン等を戻す処理）
				if (command != null)
				{
					CommandEndEvent();
				}
				#endregion
				command = commands.Dequeue();

				// A command whose caster is not in m_units is dropped without an end event;
				// waitTime is still at or below zero, so the next frame takes the next command.
				if (!G.g_stageTask.m_units.ContainsKey(command.m_casterid))
				{
					command = null;
					return;//コマンドを消化処理に戻す
				}
			}
			else
			{
				return;
			}

			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
			// Fixed spacing between commands, set without checking how long the caster's action
			// runs.
			waitTime = 1.5f;
		}

		/// <summary>
		/// フェーズ処理終了判定
		/// </summary>
		/// <returns>終了したかどうか</returns>
		public bool IsFinished()
		{
			// After all commands are sent, the phase still waits for every living LESSER unit in
			// m_enemyGroupList to stop acting; other NPC types and dead units are ignored.
			if (!isEnd)
			{
				return false;
			}

			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
			foreach(UnitModel unit in G.g_stageTask.m_enemyGroupList)
			{
				if (unit.Param.NpcType != eNPCTYPE.LESSER)
				{
					continue;
				}
				if (unit.IsDead())
				{
					continue;
				}
				if (unit.IsAction())
				{
					return false;
				}
			}
		
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsCharging == true)
			{
				#region 図解の見た目を戻す
				G.g_stageTask.m_enemies.SetActiveGazeMarker(true);
				foreach(var lane in G.g_stageTask.gazeLanes.Values)
				{
					lane.SetActive(true);
				}
				#endregion
			}


			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
