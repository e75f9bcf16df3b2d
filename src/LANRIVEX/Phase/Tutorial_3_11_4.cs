/*
 * Plays the victory sequence and then leaves the battle. Awake starts WinDirection and WinPause
 * side by side. Only WinDirection's callback resets the direction state and sets IsWinDirection.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
    public class Tutorial_3_11_4 : PhaseBase
    {
        /// <summary>勝利演出フェーズ中ならTrue</summary>
        private bool IsWinDirection;

        public Tutorial_3_11_4()
        {
        }

        public void Awake()
        {
			this.IsWinDirection = false;
			G.dataloadManager.StartCoroutine( G.g_stageTask.WinDirection( () => {
				G.g_stageTask.m_directionState = Task.eDIRECTIONSTATE.NONE;
				this.IsWinDirection = true;
			} ) );
			G.dataloadManager.StartCoroutine( G.g_stageTask.WinPause(null) );
        }

        public void LateUpdate()
        {
        }

        public bool IsFinished()
        {
            // Once the win direction is done, the stage state is cleared, the BATTLE tutorial flag
            // is marked visited and a load into CharacterCreateTask is requested for the current
            // stage. IsFinished returns false in both branches.
            if ( this.IsWinDirection )
            {
                G.g_stageTask.m_stageState = eSTAGESTATE.NONE;
				G.TutorialFlagControl.SetVisited( G.eTUTORIALFLAG.BATTLE );
				LoadTaskManager.Load(new LoadTask.LoadSetting(G.g_stageTask, new CharacterCreateTask(), G.g_stageTask.m_stageid, LANRIVEX.Tables.Tips.eSTAGESTATE.MAINSTORY));
                return false;
            }
            return false;
        }
    }
}
