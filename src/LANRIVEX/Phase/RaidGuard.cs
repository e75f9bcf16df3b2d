/*
 * Runs the boss's guard phase from the commands stored under scene key 4. Awake registers every
 * caster as a guard character before any of them uses its command, and LateUpdate then counts down
 * a 2-second wait. IsFinished ends at once when no guard commands exist; otherwise it ends after
 * the wait, once the stage task reports no action.
 */
using UnityEngine;
using LANRIVEX.Units;
using LANRIVEX.Task;
using LANRIVEX.Managers;

namespace LANRIVEX.Phase
{		
	/// <summary>
	/// ボスフェーズ：防御フェーズ
	/// </summary>
	public class RaidGuard : PhaseBase
	{
		private float m_waitTime;
		private byte m_key;

		public RaidGuard()
		{
			m_key = 4;//ボス防御のシーンは4番で固定
		}

		public void Awake()
		{
			if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{//防御無しならば終了
				return;
			}

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.GUARD;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			
			m_waitTime = 2.0f;//防御状態にする前に少し待つ
			G.g_stageTask.CameraChange(eCAMERAINDEX.GUARD);

			// The two loops are separate, so the guard list is complete before the first
			// UseCommand call.
			foreach(Command command in G.g_stageTask.m_DamageInfo.m_commands[m_key])
			{
				G.g_stageTask.m_CurrentTurnInfo.GuardCharacters.AddGuardCharacter(command.m_casterid);
			}

			foreach(Command command in G.g_stageTask.m_DamageInfo.m_commands[m_key])
			{
				G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
			}
		}

		public void LateUpdate()
		{
			if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{//防御無しならば終了
				return;
			}

			if (m_waitTime > 0)
			{//演出が終わるまで来たら終了
				m_waitTime -= Time.deltaTime;
				return;
			}
		}

		/// <summary>
		/// フェーズ処理終了判定
		/// </summary>
		/// <returns>終了したかどうか</returns>
		public bool IsFinished()
		{
			if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{//防御無しならば終了
				return true;
			}

			if (m_waitTime > 0)
			{//演出が終わるまで来たら終了
				return false;
			}

			if (G.g_stageTask.IsAction())
			{//防御終わってないだろうなーw
				return false;
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
