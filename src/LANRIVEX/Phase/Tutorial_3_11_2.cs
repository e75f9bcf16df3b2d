/*
 * Plays the boss defeat sequence as two chained coroutines on dataloadManager. BossDieDirection
 * starts only from DieDirectionCleanup's callback. When BossDieDirection calls back in turn, the
 * stage's direction state is reset to NONE and IsBossDieDirection is set, which is all IsFinished
 * checks.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
    /// <summary>撃破演出</summary>
    public class Tutorial_3_11_2 : PhaseBase
    {
        /// <summary>撃破演出フェーズ中ならTrue</summary>
        private bool IsBossDieDirection;

        public Tutorial_3_11_2()
        {
        }

        public void Awake()
        {
			this.IsBossDieDirection = false;
			G.dataloadManager.StartCoroutine( G.g_stageTask.DieDirectionCleanup( () => {
				G.dataloadManager.StartCoroutine( G.g_stageTask.BossDieDirection( () => {
					G.g_stageTask.m_directionState = Task.eDIRECTIONSTATE.NONE;
					this.IsBossDieDirection = true;
				} ) );
			} ) );
        }

        public void LateUpdate()
        {
        }

        public bool IsFinished()
        {
            if ( this.IsBossDieDirection )
            {
                return true;
            }
            return false;
        }
    }
}
