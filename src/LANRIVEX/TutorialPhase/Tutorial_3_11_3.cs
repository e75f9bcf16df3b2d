/*
 * Tutorial battle step that only passes its scenario id to TutorialBattleScenario.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using LANRIVEX.Tables;

namespace LANRIVEX.TutorialPhase
{
	public class Tutorial_3_11_3 : TutorialBattleScenario
	{
		public Tutorial_3_11_3(ushort scenarioId) : base (scenarioId)
		{
		}
	}
}
