/*
 * Refreshes the header's turn display from the current turn info, then holds the phase for three
 * seconds. LateUpdate subtracts each frame's deltaTime, and IsFinished returns true once waitTime
 * reaches zero or below.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.Phase;

namespace LANRIVEX.TutorialPhase {
    public class Tutorial_2_08_1 : LANRIVEX.Phase.PhaseBase,TutorialPhaseBase {
    
        float waitTime;

        public void OnPlayTweenFinished(){

        }

        public void OnPushButton(){

        }

        public void OnClipPushButton(){

        }

        public void Awake(){

            G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);

            //3秒待り
            waitTime=3;
        }

        public void LateUpdate(){
            waitTime-=Time.deltaTime;
        }

        public bool IsFinished(){
            if(waitTime<=0){
                return true;
            }
            return false;
        }

    }
}
