/*
 * Adds the auto-equip tutorial phase on top of the character menu. The phase controller is created
 * after the base initialization and advanced on each late update until it reports finished.
 */
namespace LANRIVEX.Task
{
	/// <summary>
	/// チュートリアル中のキャラクターメニュー: おすすめ装備の案内を重ねる
	/// </summary>
	public class TutorialCharacterMenuTask : CharacterMenuTask
	{
		PhaseController phaseController;

		public TutorialCharacterMenuTask(Tables.eCLASS classcode) : base(classcode)
		{
		}

		public override void OnInitialize()
		{
			base.OnInitialize();
			phaseController = new PhaseController(ePHASETYPE.TUTORIAL_AUTOEQUIP);
		}

		public override void OnLateUpdate()
		{
			base.OnLateUpdate();
			// The null check covers late updates that come before OnInitialize has run.
			if (phaseController != null && !phaseController.IsFinished()) phaseController.LateUpdate();
		}
	}
}
