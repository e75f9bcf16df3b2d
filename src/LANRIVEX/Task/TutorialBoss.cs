/*
 * Builds the fixed phase list for the boss tutorial, then calls Awake on the current phase once
 * the list is complete. The list covers three boss rounds, each starting with RaidInitialize.
 * Numbered tutorial phases sit between the raid phases. Five scenario phases take their ids from
 * TutorialBossTask.BattleScenarioIds in list order.
 */
using LANRIVEX.Phase;
using LANRIVEX.TutorialPhase;

namespace LANRIVEX.Task
{
	public class TutorialBoss : Phase
	{
		public TutorialBoss() : base(ePHASETYPE.TUTORIAL_BOSS){}
	
	
	public override void Initialize()
	{
		// Incremented at each scenario phase, so those phases receive indexes 0 to 4 in list
		// order. The array needs at least five entries, and moving one of these Add calls changes
		// which id each phase gets.
		int sid = 0;
		m_phase.Add(new Tutorial_3_01_1(TutorialBossTask.BattleScenarioIds[sid++]));
		m_phase.Add(new Tutorial_3_01_2());
		//ボス初期化
		m_phase.Add(new RaidInitialize());
		m_phase.Add(new Tutorial_3_01_3());
		// view ターゲット選択カーソル
		m_phase.Add(new Tutorial_BossTargetSelect());
		m_phase.Add(new Tutorial_3_03_1());
		m_phase.Add(new Tutorial_3_03_2());
		m_phase.Add(new Tutorial_TurnEnd());
		// view カットイン
		m_phase.Add(new RaidCutin());
		m_phase.Add(new Tutorial_EndCutin());
		// view 攻撃エフェクト
		m_phase.Add(new RaidAttack());
		m_phase.Add(new Tutorial_3_04_1());
		// view 敵攻撃
		m_phase.Add(new RaidEnemyAttack());
		m_phase.Add(new Tutorial_3_04_2());
		m_phase.Add(new Tutorial_3_05_1(TutorialBossTask.BattleScenarioIds[sid++]));
		m_phase.Add(new Tutorial_3_05_2());
		m_phase.Add(new UpdateNextTurnInfo());
		m_phase.Add(new Tutorial_3_06());
		//ボス初期化
		m_phase.Add(new RaidInitialize());
		// Tutorial_BossTurnStart appears only in the second and third rounds; the first round goes
		// straight from RaidInitialize to Tutorial_3_01_3.
		m_phase.Add(new Tutorial_BossTurnStart());
		
		m_phase.Add(new Tutorial_BossTargetSelect());
		m_phase.Add(new Tutorial_3_07());
		m_phase.Add(new Tutorial_TurnEnd());
		// view カットイン
		m_phase.Add(new RaidCutin());
		m_phase.Add(new Tutorial_EndCutin());
		// view 攻撃
		m_phase.Add(new RaidAttack());
		m_phase.Add(new Tutorial_3_08_1());
		m_phase.Add(new Tutorial_3_08_2());
		m_phase.Add(new Tutorial_3_09_1(TutorialBossTask.BattleScenarioIds[sid++]));
		m_phase.Add(new Tutorial_3_09_2());
		
		// 画面更新
		m_phase.Add(new UpdateNextTurnInfo());
		//ボス初期化
		m_phase.Add(new RaidInitialize());
		m_phase.Add(new Tutorial_BossTurnStart());
		m_phase.Add(new Tutorial_BossTargetSelect());
		m_phase.Add(new Tutorial_3_10_1());
		m_phase.Add(new Tutorial_TurnEnd());
		m_phase.Add(new Tutorial_3_10_2());
		// The final turn has no cut-in; attack goes straight into the privavan combo.
		m_phase.Add(new RaidAttack());
		m_phase.Add(new RaidPrivavanCombo());
		m_phase.Add(new Tutorial_3_10_3());
		
		m_phase.Add(new Tutorial_3_11_1(TutorialBossTask.BattleScenarioIds[sid++]));
		m_phase.Add(new Tutorial_3_11_2());
		m_phase.Add(new Tutorial_3_11_3(TutorialBossTask.BattleScenarioIds[sid++]));
		m_phase.Add(new Tutorial_3_11_4());

		// Called only after every phase has been added.
		GetCurrentPhase().Awake();
	}
  }
}
