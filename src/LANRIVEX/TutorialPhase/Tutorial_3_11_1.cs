/*
 * Tutorial battle step that passes its scenario id to TutorialBattleScenario and overrides OnAwake
 * with an empty body.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using LANRIVEX.Tables;

namespace LANRIVEX.TutorialPhase
{
	public class Tutorial_3_11_1 : TutorialBattleScenario
	{
		public Tutorial_3_11_1(ushort scenarioId) : base (scenarioId)
		{
		}
		
		protected override void OnAwake ()
		{
		}
	}
}
