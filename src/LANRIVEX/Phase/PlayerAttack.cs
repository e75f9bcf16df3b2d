/*
 * Plays the player side's attack commands filed under key 8, one per LateUpdate call, with 1.5
 * seconds between them. Once the list is exhausted and no living player character is acting, it
 * runs ShieldExec on the current target, turns off the shields recorded for that target, and sets
 * m_end, which IsFinished waits for.
 */
using System.Linq;
using UnityEngine;
using System;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase{
public class PlayerAttack : PhaseBase
{
	private float m_commandWaitTime;
	private bool m_end;
	private int m_index;
	private byte m_key = 8;
	
	public PlayerAttack() {}
	public void Awake()
	{
		TriLogger.Log("Attack:Awake");
		
		if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key)) return;
		
		m_commandWaitTime = 0f;
		m_end = false;
		m_index = 0;
	}
	
	private bool IsAction()
	{
		foreach (var player in G.g_stageTask.m_players.Values)
		{
			foreach (var model in player.characters.Values)
			{
				if(model.IsDead()) continue;
				if(model.IsAction()) return true;
			}
		}
		
		return false;
	}
	
	public void LateUpdate()
	{
		if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))	return;
		
		if(m_commandWaitTime > 0f) {
			m_commandWaitTime -= Time.deltaTime;
			return;
		}
		
		// With three commands, indices 0, 1 and 2 are used 1.5 seconds apart. Only after the third
		// command's wait has passed does m_index reach Count and the end step run.
		if(m_index >= G.g_stageTask.m_DamageInfo.m_commands[m_key].Count)
		{
			if(IsAction()) return;
			
			G.g_stageTask.ShieldExec(G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target, false);
			
			//攻撃終了後消す盾
			if(G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey(G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target))
			{
				foreach(var detail in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target])
				{
					G.g_stageTask.m_units[detail.m_npcid].ShieldOff(detail.m_effecttype);
				}
			}
			
			m_end = true;
			return;
		}
		
		var command = G.g_stageTask.m_DamageInfo.m_commands[m_key][m_index++];
		G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
		m_commandWaitTime = 1.5f;
	}

	public bool IsFinished()
	{
		if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))	return true;
		if(!m_end)	return false;
		
		return true;
	}
}
}
