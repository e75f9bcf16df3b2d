/*
 * Plays the commands filed under one key of the turn's damage info. Awake makes each listed caster
 * use its command at once, and LateUpdate counts down a 1.5 second wait. IsFinished reports done
 * when the key is absent, or once the wait has run out and no living player character is still
 * acting.
 */
using UnityEngine;
using LANRIVEX.Units;
using LANRIVEX.Task;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase{
public class BuffHeal : PhaseBase
{
	float m_waitTime;
	private byte m_key = (byte)2;

	public BuffHeal() {}
	
	public void Awake()
	{
		TriLogger.Log("BuffHeal:Awake");
		if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key)) return;
		
		m_waitTime = 1.5f;
		foreach (var command in G.g_stageTask.m_DamageInfo.m_commands[m_key])
		{
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
		}
	}
	
	public void LateUpdate()
	{
		if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))	return;
		
		m_waitTime -= Time.deltaTime;
		if(m_waitTime <= 0f) return;
	}
	
	public bool IsFinished()
	{
		if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key)) return true;
		
		if(m_waitTime > 0f) return false;
		
		foreach (var player in G.g_stageTask.m_players.Values)
		{
			foreach (var character in player.characters.Values)
			{
				if(character.IsDead()) continue;
				
				if(character.IsAction()) return false;
			}
		}
		return true;
	}
}
}
