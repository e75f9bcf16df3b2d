/*
 * Plays the queued buff and heal commands of an arena turn one every 2.5 seconds, from the front
 * of their list. Awake sets the BUFFHEAL phase and the support-skill camera. LateUpdate has each
 * command's caster use it and then removes it. IsFinished reports done once the list is empty and
 * IsAction is false. Unlike the attack and debuff phases, it changes no obelisk layer.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	public class ArenaBuffHeal : PhaseBase
    {
		byte m_key = StageTaskBase.ACTION_BUFF_HEAL;

		float m_commandWaitTime = 0f;
		
		public void Awake()
		{
			if(!G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key))	// 不発？
			{
				return;
			}
			
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.BUFFHEAL;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			m_commandWaitTime = 0f;
			G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.SUPPORTSKILL);
		}

		public void LateUpdate()
		{
			if(!G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key))	// 不発？
			{
				return;
			}
			
			if(m_commandWaitTime > 0f)
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}

			if(G.g_stageTask.arenaDamageInfo.arenaCommands[m_key].Count<=0)
			{
				return;
			}

			Command command = G.g_stageTask.arenaDamageInfo.arenaCommands[m_key][0];
		    G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
			G.g_stageTask.arenaDamageInfo.arenaCommands[m_key].RemoveAt(0);
			// Removing each used command lets the list count alone track progress.
			m_commandWaitTime = 2.5f;
		}

		public bool IsFinished()
		{
			if(!G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key))	// 不発？
			{
				return true;
			}
			if(G.g_stageTask.arenaDamageInfo.arenaCommands[m_key].Count>0)
			{
				return false;
			}
			
			if(G.g_stageTask.IsAction())
			{
				return false;
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			
			return true;
		}
    }
}
