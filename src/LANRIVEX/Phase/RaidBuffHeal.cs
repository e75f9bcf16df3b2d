/*
 * Plays the commands under key 2 with the buff/debuff camera. Each LateUpdate after the 1.5-second
 * gap plays and removes the front command. IsFinished waits for an empty list and for no running
 * unit action, and a missing key makes the phase a no-op that finishes at once.
 */
using UnityEngine;

using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	public class RaidBuffHeal : PhaseBase
	{
		private float m_commandWaitTime;
		
		private byte m_key = 2;
		
		public void Awake()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) )
				return;

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.BUFFHEAL;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			m_commandWaitTime = 0.0f;
			G.g_stageTask.CameraChange(eCAMERAINDEX.BUFF_DEBUFF);
		}
		
		public void LateUpdate()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) )
				return;
			
			if( m_commandWaitTime > 0.0f )
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}

			// An empty list does nothing here, and IsFinished then waits only for unit actions to
			// end.
			if( G.g_stageTask.m_DamageInfo.m_commands[m_key].Count <= 0 ) return;
			
			Command command = G.g_stageTask.m_DamageInfo.m_commands[m_key][0];
			
			G.g_stageTask.m_units[command.m_casterid].UseCommand( command );

			G.g_stageTask.m_DamageInfo.m_commands[m_key].RemoveAt(0);
			
			m_commandWaitTime = 1.5f;
		}
		
		public bool IsFinished()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) )
				return true;

			if( G.g_stageTask.m_DamageInfo.m_commands[m_key].Count > 0 ) return false;

			if( G.g_stageTask.IsAction() ) return false;
			
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

			return true;
		}
	}
}
