/*
 * Runs the commands filed under key 1 of the turn's damage info, all on Awake, and keeps the phase
 * open for 1.5 seconds. With no such commands it finishes at once; otherwise IsFinished waits for
 * the timer and then for every living player character to stop acting. LateUpdate lets the timer
 * fall below zero, and IsFinished only tests whether it is still positive.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase{
public class Rebirth : PhaseBase
{
	float m_waitTime;
	private byte m_key = (byte)1;

	public Rebirth() {}
	public void Awake()
	{
		TriLogger.Log("Rebirth:Awake:" + G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key));
		if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))	return;
		
		m_waitTime = 1.5f;
		foreach(var command in G.g_stageTask.m_DamageInfo.m_commands[m_key]){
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
