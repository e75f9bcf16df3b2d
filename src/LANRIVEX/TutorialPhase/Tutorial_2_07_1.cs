/*
 * A scenario phase that passes its scenarioId to TutorialBattleScenario and adds nothing in
 * OnAwake.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.Phase;

namespace LANRIVEX.TutorialPhase {
	public class Tutorial_2_07_1 : TutorialBattleScenario {

		public Tutorial_2_07_1(ushort scenarioId) : base(scenarioId) { }

		protected override void OnAwake() {

		}
	}
}
