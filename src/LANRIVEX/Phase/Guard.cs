/*
 * Runs every command filed under key 4 of the turn's damage info in one frame on Awake, then holds
 * for 2 seconds rather than the 1.5 used by the similar keyed phases. It finishes immediately when
 * the key is missing; otherwise it finishes after the timer ends and no living player character is
 * still acting.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase{
public class Guard : PhaseBase
{
	float m_waitTime;
	private byte m_key = (byte)4;

	public Guard() {}
	public void Awake()
	{
		TriLogger.Log("Guard:Awake:" + G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key));
		if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))	return;
		
		m_waitTime = 2f;
		foreach(var command in G.g_stageTask.m_DamageInfo.m_commands[m_key]){
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
		}
	}

	public void LateUpdate()
	{
		if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))	return;
		if(m_waitTime > 0f) {
			m_waitTime -= Time.deltaTime;
			return;
		}
	}

	public bool IsFinished()
	{
		if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key) ) return true;
		
		if(m_waitTime > 0f) return false;
		
		foreach (var player in G.g_stageTask.m_players.Values)
		{
			foreach (var model in player.characters.Values)
			{
				if(model.IsDead()) continue;
				if(model.IsAction()) return false;
			}
		}
		
		return true;
	}
}
}
