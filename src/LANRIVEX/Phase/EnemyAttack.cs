/*
 * Plays enemy commands one at a time, 1.5 seconds apart. m_zakoCommands is a queue of command
 * batches: Awake takes the first batch, and LateUpdate pulls the next one whenever the current
 * batch runs dry. Before each new command, and once after the last, CommandEndEvent removes the
 * shields listed under key 174. IsFinished waits for the end and for every living enemy to stop
 * acting.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase{
public class EnemyAttack : PhaseBase
{
	private float waitTime;
	private Queue<Command> commands;
	private Command command;
	private bool isEnd;
	
	public EnemyAttack() {}
	public void Awake()
	{
		TriLogger.Log("EnemyAttack:Awake");
		commands = new Queue<Command>();
		if(G.g_stageTask.m_DamageInfo.m_zakoCommands.Count <= 0) {
			isEnd = true;
			return;
		}
		
		isEnd = false;
		waitTime = 0f;
		commands = G.g_stageTask.m_DamageInfo.m_zakoCommands.Dequeue();
		command = null;
	}
	
	private void CommandEndEvent()
	{
		if (G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey((byte)174))
		{
			foreach(var detail in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[(byte)174])
			{
				G.g_stageTask.m_units[detail.m_npcid].ShieldOff(detail.m_effecttype);
			}
		}
	}
	
	public void LateUpdate()
	{
		if(isEnd) return;
		
		waitTime -= Time.deltaTime;
		
		if(waitTime <= 0f)
		{
			if(commands.Count <= 0)	//コマンドが尽きたらupdate終了
			{
				if(G.g_stageTask.m_DamageInfo.m_zakoCommands.Count <= 0) {
					CommandEndEvent();
					isEnd = true;
					return;
				} else commands = G.g_stageTask.m_DamageInfo.m_zakoCommands.Dequeue();
			}
			
			if(command != null) CommandEndEvent();		//直前のコマンドのシールドオフ
			
			command = commands.Dequeue();
			// A command whose caster is no longer among the units is dropped; waitTime stays at or
			// below zero, so the next frame moves straight on.
			if (!G.g_stageTask.m_units.ContainsKey(command.m_casterid)) {
				command = null;
				return;
			}
		}
		else return;
		
		G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
		waitTime = 1.5f;
	}
	
	public bool IsFinished()
	{
		if(!isEnd) return false;
		
		foreach (var model in G.g_stageTask.m_enemyGroupList)
		{
			if(model.IsDead()) continue;
			
			if(model.IsAction()) return false;
		}
		
		return true;
	}
}
}
