/*
 * Base phase that plays one battle scenario by id. Awake runs the OnAwake hook, sets the stage
 * task's direction state and starts PlayBattleScenario as a coroutine with OnEndDirection as its
 * callback. IsFinished turns true once that callback runs.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.TutorialPhase
{
	public class TutorialBattleScenario : LANRIVEX.Phase.PhaseBase, TutorialPhaseBase
	{
		private ushort PlayScenarioId = 0;
		private bool IsScenarioPlaying = false;

		public TutorialBattleScenario(ushort scenarioId)
		{
			PlayScenarioId = scenarioId;
		}

		public void OnPushButton () {}
		public void OnPlayTweenFinished () {}

		public virtual void Awake()
		{
			OnAwake();
			IsScenarioPlaying = true;
			G.g_stageTask.m_directionState = LANRIVEX.Task.eDIRECTIONSTATE.BATTLE_SCENARIO_PLAY;
			G.dataloadManager.StartCoroutine(G.g_stageTask.PlayBattleScenario( PlayScenarioId, OnEndDirection ));
		}

		protected virtual void OnAwake () {}
		public void LateUpdate () {}

		public bool IsFinished ()
		{
			return (!IsScenarioPlaying);
		}

		private void OnEndDirection ()
		{
			// Acts only while the direction state is still BATTLE_SCENARIO_PLAY; otherwise
			// IsScenarioPlaying stays true and IsFinished stays false.
			switch (G.g_stageTask.m_directionState) {
				case eDIRECTIONSTATE.BATTLE_SCENARIO_PLAY:
					G.g_stageTask.m_directionState = eDIRECTIONSTATE.NONE;
					IsScenarioPlaying = false;
					OnScenarioEnd();
					break;
			}
		}

		protected virtual void OnScenarioEnd(){}
	}
}
