/*
 * Runs a timed target-selection step. Awake moves the player's lane to the target-center position,
 * hides HP buff gauges 1 and 2, switches to the target camera and starts a 9-second countdown, and
 * in some cases picks a target automatically. LateUpdate drains the countdown held in
 * m_zakoTargetSelectTime and feeds the enemy gauge until one second remains. It then closes input
 * once and aims the target line at the chosen target. IsFinished returns true at zero and puts the
 * lane back at its normal position.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.Phase;

namespace LANRIVEX.Phase
{
    public class Tutorial_2_08_2 : PhaseBase
    {
        const float WAIT_TIME = 9.0f;
        private bool isShowCommand;

        public Tutorial_2_08_2()
        {
            // 何もしない
        }

        /// <summary>
        /// Orders units by HP ascending and breaks ties by LocalNpcID ascending. For example, (HP
        /// 10, id 5) sorts before (HP 20, id 1), and (HP 30, id 2) sorts before (HP 30, id 4).
        /// </summary>
        private int UnitSort(UnitModel a, UnitModel b)
        {
            //HPが同じならLocalNpcIDの昇順
            if (a.Param.Hp == b.Param.Hp)
            {
                return a.LocalNpcID.CompareTo(b.LocalNpcID);
            }

            //HPの昇順
            return a.Param.Hp.CompareTo(b.Param.Hp);
        }

        public void Awake()
        {
            LaneGroupPosInfo tPos = G.g_stageTask.m_laneGroup.getLaneGroupPosInfo(Task.eLANEINDEX.TARGET_CENTER);
            G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.localPosition = tPos.getLanePosInfo("center").pos;
            G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.eulerAngles = tPos.getLanePosInfo("center").angle;

            G.g_stageTask.PlayerHpBuffGauge.SetActive(1, false);
            G.g_stageTask.PlayerHpBuffGauge.SetActive(2, false);

            G.g_stageTask.CameraChange(Task.eCAMERAINDEX.TARGET);
            this.isShowCommand = false;

            // A copy is sorted, so the stage's enemy list keeps its order. allEnemies[0] is the
            // lowest-HP enemy and must exist whenever a branch below picks it.
            var allEnemies = new List<UnitModel>(G.g_stageTask.m_enemyGroupList);
            allEnemies.Sort(UnitSort);

            //ターゲットを選択させる
            //9秒目からゲージがでる
            G.g_stageTask.m_zakoTargetSelectTime = WAIT_TIME;
            // The gauge runs one second behind the timer, so the input time is 8 here. LateUpdate
            // keeps the same offset: a timer of 5.5 gives a gauge of 4.5.
            G.g_stageTask.m_enemies.SetCommandInputTime(G.g_stageTask.m_zakoTargetSelectTime - 1);

            var enemyCount = G.g_stageTask.m_enemies.GetSelectPartsNum(G.g_stageTask.m_enemyGroupList);
            G.g_stageTask.m_enemies.UpdatePartsButton(G.g_stageTask.m_enemyGroupList);
            // Auto mode, a single selectable enemy, or a lane whose characters cannot all act
            // skips the choice and locks onto the lowest-HP enemy. The countdown still runs in
            // every case.
            if(G.g_stageTask.m_isAuto)
            {
                G.g_stageTask.OnChangeTarget(allEnemies[0].LocalNpcID);
                G.g_stageTask.OnDecidedTarget();
            }
            else if (enemyCount <= 1)
            {
                G.g_stageTask.OnChangeTarget(allEnemies[0].LocalNpcID);
                G.g_stageTask.OnDecidedTarget();
            }
            else if(G.g_stageTask.m_players[G.g_stageTask.m_myLane].IsAllCharacterAction() == false){
                G.g_stageTask.OnChangeTarget(allEnemies[0].LocalNpcID);
                G.g_stageTask.OnDecidedTarget();
            }


            G.g_stageTask.TargetLine.SetActive(G.g_stageTask.m_myLane, false);

        }

        public void LateUpdate()
        {
            G.g_stageTask.m_zakoTargetSelectTime -= Time.deltaTime;

            if (G.g_stageTask.m_zakoTargetSelectTime <= 0)
            {
                return;
            }

            // In the last second, isShowCommand makes input close and the target line get pointed
            // only once. The line was hidden in Awake and is shown again in IsFinished.
            if (G.g_stageTask.m_zakoTargetSelectTime <= 1)
            {
                if (this.isShowCommand == false)
                {
                    G.g_stageTask.m_enemies.EndCommandInput();
                    G.g_stageTask.TargetLine.SetNode(G.g_stageTask.m_myLane, TargetLineComponent.eObject.END, G.g_stageTask.m_units[G.g_stageTask.GetMyPlayerController().m_target].GetNodeTransform(eMODELNODES.BODY).gameObject);
                    this.isShowCommand = true;
                }

                return;
            }

            G.g_stageTask.m_enemies.UpdateGauge(G.g_stageTask.m_zakoTargetSelectTime - 1);
        }

        public bool IsFinished()
        {
            if (G.g_stageTask.m_zakoTargetSelectTime <= 0)
            {
                LaneGroupPosInfo tPos = G.g_stageTask.m_laneGroup.getLaneGroupPosInfo(Task.eLANEINDEX.NORMAL);
                G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.localPosition = tPos.getLanePosInfo("center").pos;
                G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.eulerAngles = tPos.getLanePosInfo("center").angle;
                G.g_stageTask.TargetLine.SetActive(G.g_stageTask.m_myLane, true);

                return true;
            }

            return false;
        }
    }
}
