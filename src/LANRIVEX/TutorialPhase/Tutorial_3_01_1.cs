/*
 * Tutorial battle scenario whose only start-up action is posting FadeIn to the load task, which
 * closes the loading screen as the scenario begins.
 */
using LANRIVEX.Tables;
using LANRIVEX.Controller;
using LANRIVEX.Units;

namespace LANRIVEX.TutorialPhase
{
	/// <summary>
	/// チュートリアル戦闘シナリオ1
	/// </summary>
	public class Tutorial_3_01_1 : TutorialBattleScenario
	{
		public Tutorial_3_01_1(ushort scenarioId) : base(scenarioId)
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void OnAwake()
		{
			LoadTaskManager.FadeIn();
		}
	}
}
