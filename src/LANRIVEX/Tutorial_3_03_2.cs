/*
 * Queues the main target's first skill as an enemy action on the center lane, then activates the
 * HP buff gauges for all of the player's characters and ends at the first IsFinished check.
 */
using UnityEngine;
using System.Linq;




namespace LANRIVEX
{
	namespace Phase
	{
		public class Tutorial_3_03_2 : PhaseBase
		{
			public Tutorial_3_03_2()
			{
				
			}
			

			public void Awake()
			{
				Units.MonsterModel mon = (Units.MonsterModel)G.g_stageTask.m_units[G.g_stageTask.m_mainTarget];
				G.g_stageTask.m_offlineBattleController.InputEnemySkill(
					G.g_stageTask.m_mainTarget, 
					mon.record.skills[0],
					Units.eLANETYPE.CENTER
				);
			}
			

			public void LateUpdate()
			{

			}


			public bool IsFinished()
			{
				G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), true);

				return true;
			}
		}
	}
}
