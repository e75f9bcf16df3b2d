/*
 * Triggers, in a single Awake call, every command that the turn's damage info lists under key 5,
 * then waits 1.5 seconds. IsFinished returns false until the timer reaches zero, and afterwards
 * while any living player character is still acting; a missing key ends the phase immediately.
 */
using UnityEngine;
using LANRIVEX.Units;
using LANRIVEX.Task;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase{
public class Shield : PhaseBase
{
	float m_waitTime;
	private byte m_key = (byte)5;

	public Shield() {}
	public void Awake()
	{
		TriLogger.Log("Shield:Awake:" + G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key));
		if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))	return;
		
		m_waitTime = 1.5f;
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
		if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key)) return true;
		
		if(m_waitTime > 0f) return false;
		
		foreach (var player in G.g_stageTask.m_players.Values)
		{
			foreach (var model in player.characters.Values)
			{
				if(model.IsDead())	continue;
				if(model.IsAction()) return false;
			}
		}
		
		return true;
	}
}
}
