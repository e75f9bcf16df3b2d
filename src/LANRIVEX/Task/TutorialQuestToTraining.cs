/*
 * Builds a phase list holding only Tutorial_4_05, then calls Awake on the current phase once the
 * list is filled.
 */
using LANRIVEX.Phase;
using LANRIVEX.TutorialPhase;

namespace LANRIVEX.Task
{
	public class TutorialQuestToTraining : Phase
	{
		public TutorialQuestToTraining() : base(ePHASETYPE.TUTORIAL_QUEST_TO_TRAINING){}
	
	
	public override void Initialize()
	{
		m_phase.Add(new Tutorial_4_05());
		GetCurrentPhase().Awake();
	}
  }
}
