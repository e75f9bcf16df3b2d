/*
 * Plays the commands queued under key 7 in the damage info one at a time, and finishes when that
 * list is empty and no unit action is running. If the key is absent the phase does nothing and
 * finishes at once. A received game-end push with a win also cuts it short.
 */
using UnityEngine;

using LANRIVEX;
using LANRIVEX.Units;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	public class RaidApraxia : PhaseBase
	{
		/// <summary>
		/// Gap between commands, reset to 1.5 seconds after each one. Three queued commands play at
		/// about 0, 1.5 and 3 seconds.
		/// </summary>
		private float m_commandWaitTime;
		
		private byte m_key = 7;
		
		
		public void Awake()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) )
				return;

			// ゲーム終了
			if( G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN ) return;
			

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.APRAXIA;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			m_commandWaitTime = 0.0f;
			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
		}
		
		public void LateUpdate()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) )
				return;
			
			// ゲーム終了
			if( G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN ) return;
			
			if( m_commandWaitTime > 0.0f )
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}
		
			
			if( G.g_stageTask.m_DamageInfo.m_commands[m_key].Count <= 0 ) return;
			
			Command command = G.g_stageTask.m_DamageInfo.m_commands[m_key][0];
			
			G.g_stageTask.m_units[command.m_casterid].UseCommand( command );

			// The command is removed from the front, so the list itself drains and IsFinished can
			// rely on its count.
			G.g_stageTask.m_DamageInfo.m_commands[m_key].RemoveAt(0);
			
			m_commandWaitTime = 1.5f;
		}
		
		public bool IsFinished()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) )
				return true;
			
			// ゲーム終了
			if( G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN ) return true;
			
			if( G.g_stageTask.m_DamageInfo.m_commands[m_key].Count > 0 ) return false;
			
			if( G.g_stageTask.IsAction() ) return false;
			
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

			return true;
		}
	}
}
