/*
 * Holds the raid turn in the cut-in phase for a fixed time after starting the cut-in, then hides
 * both bet buttons. Awake starts the cut-in and sets the wait, LateUpdate counts it down each
 * frame, and IsFinished ends the phase once it reaches zero.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using Debug = TriLogger;

namespace LANRIVEX.Phase
{
    public class RaidCutin : LANRIVEX.Phase.PhaseBase
    {
        private float waitTime;

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Awake()
        {
            G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.CUTIN;
            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

            // StartCutin's result picks the hold: 5 seconds when it returns true, 2 otherwise;
            // training stages add the tier's CUTIN time, e.g. 2 plus 3 gives 5.
            bool isSuperMove = G.g_stageTask.StartCutin();
            if (isSuperMove)
            {
                this.waitTime = 5f;
            }
            else
            {
                this.waitTime = 2f;
            }

            if (G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING)
            {
                this.waitTime += G.g_stageTask.m_TrainingTimeMaster.GetTime(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID, eTIPSPHASE.CUTIN);

                // 説明ポップアップ
                System.Collections.Generic.List<TrainingTipsDetail> tipsList = G.g_stageTask.m_TrainingTipsMaster.GetTips(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID, eTIPSPHASE.CUTIN);

                if (tipsList.Count > 0)
                {
                    G.g_stageTask.m_BattleTipsController.SetMessages(tipsList);
                }
            }
        }

        /// <summary>
        /// 更新呼び出し
        /// </summary>
        public void LateUpdate()
        {
            this.waitTime -= Time.deltaTime;
        }

        /// <summary>
        /// 終了
        /// </summary>
        /// <returns></returns>
        public bool IsFinished()
        {
            // Returns false until the countdown reaches zero; the cleanup below runs on the call
            // that returns true.
            if (this.waitTime > 0f)
            {
                return false;
            }

            if (G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING)
            {
                G.g_stageTask.m_BattleTipsController.ResetMessages();
            }

            // コマンド入力終了前にUI削除
            G.g_stageTask.CommandInput.SetBetButtonActive(eUILANE.LEFT, false);
            G.g_stageTask.CommandInput.SetBetButtonActive(eUILANE.RIGHT, false);

            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

            return true;
        }
    }
}
