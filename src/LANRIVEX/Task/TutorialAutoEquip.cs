/*
 * Builds a phase list holding only Tutorial_4_03AutoEquip, then calls Awake on the current phase.
 */
using LANRIVEX.Phase;
using LANRIVEX.TutorialPhase;

namespace LANRIVEX.Task
{
	public class TutorialAutoEquip : Phase
	{
		public TutorialAutoEquip() : base(ePHASETYPE.TUTORIAL_AUTOEQUIP){}

		
	public override void Initialize(){
		m_phase.Add(new Tutorial_4_03AutoEquip());
		GetCurrentPhase().Awake();
	}
  }
}
