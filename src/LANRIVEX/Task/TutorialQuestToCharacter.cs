/*
 * Builds a phase list holding only Tutorial_4_01, then calls Awake on the current phase once the
 * list is filled.
 */
using LANRIVEX.Phase;
using LANRIVEX.TutorialPhase;

namespace LANRIVEX.Task
{
	public class TutorialQuestToCharacter : Phase
	{
		public TutorialQuestToCharacter() : base(ePHASETYPE.TUTORIAL_QUEST_TO_CHARACTER){}
	
	
	public override void Initialize()
	{
		m_phase.Add(new Tutorial_4_01());
		GetCurrentPhase().Awake();
	}
  }
}
