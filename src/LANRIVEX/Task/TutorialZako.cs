/*
 * Builds the fixed phase list for the Zako tutorial, then calls Awake on the current phase once
 * the list is complete. The list has three turns of EnemyCommandInput, Tutorial_TurnEnd and
 * attacks, with numbered tutorial phases between them. Four scenario phases take
 * TutorialZakoTask.BattleScenarioIds indexes 0 to 3 through sid, in list order.
 */
using LANRIVEX.Phase;
using LANRIVEX.TutorialPhase;

namespace LANRIVEX.Task
{
	public class TutorialZako : Phase
	{
		public TutorialZako() : base(ePHASETYPE.TUTORIAL_ZAKO){}
	
	
	public override void Initialize()
	{
		int sid = 0;
		m_phase.Add(new Tutorial_2_01(TutorialZakoTask.BattleScenarioIds[sid++]));
		m_phase.Add(new Tutorial_2_02(TutorialZakoTask.BattleScenarioIds[sid++]));
		m_phase.Add(new Tutorial_2_03_1());
		m_phase.Add(new Tutorial_2_03_2());
		m_phase.Add(new Tutorial_2_03_3());
		m_phase.Add(new Tutorial_2_03_4());
		m_phase.Add(new Tutorial_2_04());
		m_phase.Add(new EnemyCommandInput());
		m_phase.Add(new Tutorial_TurnEnd());
		m_phase.Add(new PlayerAttack() );
		m_phase.Add(new EnemyAttack());
		m_phase.Add(new Tutorial_2_05());
		m_phase.Add(new UpdateNextTurnInfo());
		m_phase.Add(new Tutorial_2_06());
		m_phase.Add(new Tutorial_2_07_1(TutorialZakoTask.BattleScenarioIds[sid++]));
		m_phase.Add(new Tutorial_2_07_2());
		m_phase.Add(new Tutorial_2_08_1());
		m_phase.Add(new Tutorial_2_08_2());
		m_phase.Add(new Tutorial_2_08_3());
		m_phase.Add(new EnemyCommandInput());
		m_phase.Add(new Tutorial_TurnEnd());
		// Only the second turn adds BuffHeal, and it places Tutorial_2_09_1 before the player
		// attack and Tutorial_2_09_2 after it.
		m_phase.Add(new BuffHeal());
		m_phase.Add(new Tutorial_2_09_1());
		m_phase.Add(new PlayerAttack());
		m_phase.Add(new Tutorial_2_09_2());
		m_phase.Add(new EnemyAttack());
		m_phase.Add(new UpdateNextTurnInfo());
		m_phase.Add(new Tutorial_2_10_1( TutorialZakoTask.BattleScenarioIds[sid++] ));
		m_phase.Add(new Tutorial_2_10_2());
		// Initialize here is a phase type created with new, not a call to this method. The third
		// turn restarts with Initialize, TurnStart and TargetSelect before its tutorial step.
		m_phase.Add(new Initialize());
		m_phase.Add(new TurnStart());
		m_phase.Add(new TargetSelect());
		m_phase.Add(new Tutorial_2_11());
		m_phase.Add(new EnemyCommandInput());
		m_phase.Add(new Tutorial_TurnEnd());
		// The third turn ends after the player attack; it has no EnemyAttack.
		m_phase.Add(new PlayerAttack());
		m_phase.Add(new Tutorial_2_12_1());
		m_phase.Add(new Tutorial_2_12_2());
		GetCurrentPhase().Awake();
	}
  }
}
