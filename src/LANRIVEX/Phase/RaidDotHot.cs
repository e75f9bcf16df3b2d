/*
 * Applies damage-over-time and heal-over-time results for one side, chosen by the constructor's
 * type: 1 runs m_dotAndHotInfo.m_player, 2 runs m_enemy. Awake starts the effects and a 1.5 second
 * wait. IsFinished then refreshes buffs and debuffs for that side, clears a dropped faint ball,
 * and adds a 2 second wait when any buffs remain before reporting done. A received game end with a
 * WIN result skips the phase in all three methods.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using LANRIVEX.Task;
using Debug = TriLogger;

namespace LANRIVEX.Phase
{
    public class RaidDotHot : LANRIVEX.Phase.PhaseBase
    {
        byte type;
        private float waitTime;
        /// <summary>
        /// Marks that the buff refresh in IsFinished has run, so it happens once per Awake.
        /// </summary>
        bool isUpdate = false;
        public RaidDotHot(byte type)
        {
            this.type = type;
        }

        public void Awake()
        {
            if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
            {
                return;
            }

            waitTime = 0f;
            isUpdate = false;
            // Types 1 and 2 return early with waitTime 0 when there is no damage info or the list
            // is empty, so IsFinished skips the wait; any other type reaches the 1.5 second wait
            // without running anything.
            switch (type)
            {
                case 1:
                    if (G.g_stageTask.m_DamageInfo == null)
                    {
                        waitTime = 0f;
                        return;
                    }
                    if (G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_player.Count <= 0)
                    {
                        return;
                    }

                    G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.DOTHOT_ETOP;
                    G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

                    G.g_stageTask.DotHotExec(G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_player);
                    break;
                case 2:
                    if (G.g_stageTask.m_DamageInfo == null)
                    {
                        waitTime = 0f;
                        return;
                    }
                    if (G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_enemy.Count <= 0)
                    {
                        return;
                    }

                    G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.DOTHOT_PTOE;
                    G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

                    G.g_stageTask.DotHotExec(G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_enemy);
                    break;
            }
            waitTime = 1.5f;
        }

        public void LateUpdate()
        {
            if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
            {
                return;
            }

            if (waitTime <= 0f)
            {
                return;
            }

            waitTime -= Time.deltaTime;
        }

        /// <summary>
        /// 終了
        /// </summary>
        /// <returns></returns>
        public bool IsFinished()
        {
            if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
            {
                return true;
            }

            if (waitTime <= 0f)
            {
                // The refresh runs on the first call after the wait ends and returns false; the
                // phase then finishes on a later call once any added wait has also run out.
                if (!isUpdate)
                {
                    byte buffCount = 0;
                    switch (type)
                    {
                        case 1:
                            foreach (PlayerController l_pc in G.g_stageTask.m_players.Values)
                            {
                                foreach (PlayerModel item in l_pc.characters.Values)
                                {
                                    item.UpdateBuff();
                                    item.UpdateDeBuff();
                                    buffCount += item.Param.LeftBuffs();
                                }
                            }
                            break;
                        case 2:
                            foreach (UnitModel item in G.g_stageTask.m_enemyGroupList)
                            {
                                item.UpdateBuff();
                                item.UpdateDeBuff();
                                buffCount += item.Param.LeftBuffs();
                            }
                            break;
                    }

                    if (G.g_stageTask.m_faintBallController.IsDropedBall())
                    {
                        G.g_stageTask.m_faintBallController.ClearanceBallForBoss();
                    }

                    // E.g. two units each with one buff left give buffCount 2 and a further 2
                    // second hold.
                    if (buffCount > 0)
                    {
                        waitTime = 2;
                    }

                    isUpdate = true;
                    return false;
                }

                G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

                return true;
            }

            return false;
        }
    }
}
