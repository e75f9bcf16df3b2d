/*
 * Plays the stored damage commands filed under m_key and holds the phase until they have played
 * out. Awake has each command's caster unit use it and starts a 1.5-second wait, LateUpdate counts
 * that wait down, and IsFinished then waits until no living character of any player is still
 * acting. When the damage info has no entry for m_key, every method returns at once and IsFinished
 * reports true.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	public class Apraxia : PhaseBase
	{
		const byte m_key = 7;	//アプラクシアのindex
		//==============
		// member	
		//==============

		float m_waitTime;
		float m_commandWaitTime;

		//=================
		// constructor 
		//=================
		public Apraxia()
		{
		}

		public void Awake()
		{
			TriLogger.Log("Apraxia:Awake");

			// 例外処理
			if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{
				return;
			}

			m_waitTime = 1.5f;

			foreach(var command in G.g_stageTask.m_DamageInfo.m_commands[m_key])
			{
				G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
			}


		}

		public void LateUpdate()
		{
			// 例外処理
			if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{
				return;
			}

			if(m_waitTime > 0.0f)
			{
				m_waitTime -= Time.deltaTime;
				return;
			}
		}

		public bool IsFinished()
		{
			// 例外処理
			if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{
				return true;
			}

			if(m_waitTime > 0.0f)
				return false;

			//もし生きてるモンスターのいるレーンのプレイヤーがアニメーション終わるまで待つ
			foreach(var player in G.g_stageTask.m_players.Values)
			{
				foreach(var character in player.characters.Values)
				{
					//死んでるやつは判定しない
					if(character.IsDead())
					{
						continue;
					}
					if(character.IsAction())
					{
						return false;
					}
				}
			}

			return true;
		}
	}
}
