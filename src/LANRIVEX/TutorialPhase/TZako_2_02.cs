/*
 * Two scenario phases that only pass their scenario id to TutorialBattleScenario; their empty
 * overrides leave its Awake and end handling unchanged.
 */
using LANRIVEX.Phase;
using LANRIVEX.TutorialPhase;

namespace LANRIVEX.TutorialPhase
{
	public class Tutorial_2_01 : TutorialBattleScenario
	{
		public Tutorial_2_01 (ushort scenarioId) : base(scenarioId){}
		protected override void OnAwake () {}
		protected override void OnScenarioEnd () {}
	}

	public class Tutorial_2_02 : TutorialBattleScenario
	{
		public Tutorial_2_02 (ushort scenarioId) : base(scenarioId){}
		protected override void OnAwake () {}
	}
}
