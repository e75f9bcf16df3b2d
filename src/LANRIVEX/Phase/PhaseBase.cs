/*
 * Declares a phase contract with Awake and LateUpdate hooks and a check for when the phase is
 * finished.
 */
namespace LANRIVEX.Phase {
	public interface PhaseBase {
		void Awake();
		void LateUpdate();
		bool IsFinished();
	}
}
