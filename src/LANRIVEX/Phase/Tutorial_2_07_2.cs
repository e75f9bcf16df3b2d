/*
 * Starts the stage task's CharacterComeRunning coroutine with argument 2 on the data-load manager
 * when the phase wakes, and reports finished only after that coroutine calls OnEndDirection to set
 * IsMoveEnd.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
    public class Tutorial_2_07_2 : PhaseBase
    {
        bool IsMoveEnd;

        public void Awake()
        {
            IsMoveEnd = false;

            G.dataloadManager.StartCoroutine(G.g_stageTask.CharacterComeRunning(2, OnEndDirection));
        }

        public void LateUpdate()
        {

        }

        public bool IsFinished()
        {
            if (IsMoveEnd == true)
            {
                return true;
            }

            return false;
        }

        void OnEndDirection()
        {
            IsMoveEnd = true;
        }

    }
}
