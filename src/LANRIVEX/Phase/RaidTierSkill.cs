/*
 * Plays a tier skill for the turn and brings any monsters it summons onto the field. Awake, when
 * the next turn's tier skill id is non-zero, switches camera, hides enemy HP and has the main
 * target unit use the skill; LateUpdate counts a 2-second wait and births each summon still
 * WAITING, and IsFinished waits for that time and for every summon to be IDLE.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	public class RaidTierSkill : PhaseBase
	{
		float waitTime;
		//=================
		// constructor 
		//=================
		public RaidTierSkill()
		{
		}

		public void Awake()
		{
			if(G.g_stageTask.m_NextTurnInfo.tierCommands.m_tierSkillInfo.m_skillid == 0)
			{
				return;
			}
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TIERSKILL;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			G.g_stageTask.CameraChange(eCAMERAINDEX.CHANGE);
			G.g_stageTask.m_enemies.SetActiveHp(false);
			G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].UseTierSkill(G.g_stageTask.m_NextTurnInfo.tierCommands.m_tierSkillInfo);
			waitTime = 2.0f;
		}

		public void LateUpdate()
		{
			if(waitTime > 0.0f)
			{
				waitTime -= Time.deltaTime;
			}

			foreach(var monster in G.g_stageTask.m_SummonMonster)
			{
				if(monster.State == Units.eUNITSTATE.WAITING)
				{
					G.g_stageTask.SetLesserIntervalPos(monster);
					monster.UnitObject.transform.localRotation = Quaternion.Euler(new Vector3 (0f, 0f, 0f));
					monster.Birth();
					G.g_stageTask.m_enemyGroupList.Add(monster);
				}
			}
		}

		public bool IsFinished()
		{
			if(G.g_stageTask.m_NextTurnInfo.tierCommands.m_tierSkillInfo.m_skillid == 0)
			{
				return true;
			}
			if(waitTime > 0.0f)
				return false;
			
			foreach(var monster in G.g_stageTask.m_SummonMonster)
			{
				if(monster.State != Units.eUNITSTATE.IDLE)
				{
					return false;
				}
			}

			// On the first check that passes, each summon is registered with m_enemies and the
			// list is cleared so none is registered twice.
			foreach(var monster in G.g_stageTask.m_SummonMonster)
			{
				G.g_stageTask.m_enemies.AddSummonZako(monster);
			}
			G.g_stageTask.m_SummonMonster.Clear();

			if(G.g_stageTask.m_CurrentTurnInfo.m_IsTierChange == false)
			{
				G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
			}
			
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
