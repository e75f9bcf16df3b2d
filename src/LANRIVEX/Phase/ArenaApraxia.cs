/*
 * Plays the queued debuff (ACTION_APRAXIA) commands of an arena turn one at a time. Awake switches
 * the phase to DEBUFF, hides the friend obelisk and sets the attack-skill camera. LateUpdate has
 * the front command's caster use it and removes it, waiting 2.5 seconds between commands.
 * IsFinished reports done once the list is empty and IsAction is false, and on that call restores
 * the obelisk's layers.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	public class ArenaApraxia : PhaseBase
    {
		byte m_key = StageTaskBase.ACTION_APRAXIA;

		float m_commandWaitTime = 0f;
		
		public void Awake()
		{
			// A missing key means no command of this kind this turn; every method then does
			// nothing, and IsFinished returns true.
			if(!G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key))	// 不発？
			{
				return;
			}
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.DEBUFF;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			ChangeLayer.Change(G.g_stageTask.m_units[G.g_stageTask.GetFriendObelisk()].UnitObject, ChangeLayer.eLAYER.OBJECTHIDE);

			m_commandWaitTime = 0f;
			G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.ATTACKSKILL);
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
			// Removing each command as it is used lets the list count alone track progress.
			G.g_stageTask.arenaDamageInfo.arenaCommands[m_key].RemoveAt(0);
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

			G.g_stageTask.m_units[G.g_stageTask.GetFriendObelisk()].SetLayerForArena(ChangeLayer.eLAYER.CUTIN, ChangeLayer.eLAYER.ENEMY);

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			
			return true;
		}
    }
}
