/*
 * Tutorial phases extend PhaseBase with callbacks for a finished tween and for a button press.
 */
using UnityEngine;
using LANRIVEX.Phase;

namespace LANRIVEX.TutorialPhase{
	public interface TutorialPhaseBase : PhaseBase {
		void OnPlayTweenFinished();
		void OnPushButton();
	}
}
