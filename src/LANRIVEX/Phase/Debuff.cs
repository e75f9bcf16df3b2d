/*
 * Runs the commands filed under key 6 of the turn's damage info, all in the same frame on Awake,
 * then holds the phase for at least 1.5 seconds. IsFinished returns true straight away when no
 * such commands exist; otherwise it waits for the timer and then for every living player character
 * to stop acting.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Units;

namespace LANRIVEX.Phase{
public class Debuff : PhaseBase
{
	float m_waitTime;
	private byte m_key = (byte)6;

	public Debuff() {}
	public void Awake()
	{
		TriLogger.Log("Debuff:Awake:" + G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key));
		if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))	return;
		
		m_waitTime = 1.5f;
		foreach(var command in G.g_stageTask.m_DamageInfo.m_commands[m_key]){
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
		}
	}
	
	public void LateUpdate()
	{
		if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))	return;
		
		// The timer only counts down while positive, so it stops at its first non-positive value.
		if(m_waitTime > 0f) {
			m_waitTime -= Time.deltaTime;
			return;
		}
	}
	
	public bool IsFinished()
	{
		if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key)) return true;
		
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
