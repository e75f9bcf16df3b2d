/*
 * Announces a charge skill when the current tier has one and its charge counter has reached
 * charge_turn, and otherwise ends at once. Awake marks the turn as charging, switches to the
 * charge camera, sets the gaze marker and lanes, and queues a lead-log message whose callback sets
 * isFinishLeadLog. IsFinished waits on that flag and then restores the default camera.
 */
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using Debug = TriLogger;

namespace LANRIVEX.Phase
{
    public class RaidChargeSkillReady : LANRIVEX.Phase.PhaseBase
    {
        private bool isFinishLeadLog = false;

        /// <summary>
        /// Passed to LeadLogArgs as its callback; in the charging branch it is the only thing that
        /// sets the flag.
        /// </summary>
        private void FinishLeadLog()
        {
            isFinishLeadLog = true;
        }

        public void Awake()
        {
            G.g_stageTask.m_enemies.SetActiveHp(false);

            isFinishLeadLog = false;

            // A charge_skill_id of 0 means the tier has no charge skill; otherwise the
            // announcement runs only when m_CurrentChargeTurn equals charge_turn, e.g. both 3.
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id != 0 && G.g_stageTask.m_CurrentTurnInfo.m_CurrentChargeTurn == G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_turn)
            {
                G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.CHARGESKILL_READY;
                G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

                G.g_stageTask.m_CurrentTurnInfo.m_IsCharging = true;
                G.g_stageTask.m_CurrentTurnInfo.m_ChargingSkill = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id;
                G.g_stageTask.CameraChange(LANRIVEX.Task.eCAMERAINDEX.CHARGE);

                // The marker needs a unit under the region id in m_units and a hide flag of 0.
                if (G.g_stageTask.m_units.ContainsKey(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_region_id) && G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_region_hide == 0)
                {
                    G.g_stageTask.m_enemies.SetGazeMarkerTarget(G.g_stageTask.m_units[G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_region_id]);
                    G.g_stageTask.m_enemies.SetActiveGazeMarker(true);
                }

                LANRIVEX.Tables.Skill chargeSkill = new LANRIVEX.Tables.Skill(G.g_stageTask.m_CurrentTurnInfo.m_ChargingSkill);

                // Only the first effect entry decides: an ENEMY_RAID target shows the BOSS lane,
                // and any other target shows each lane in chargeLanes.
                if (chargeSkill.effect_param[0].target_type == LANRIVEX.Tables.eTARGETTYPE.ENEMY_RAID)
                {
                    G.g_stageTask.ShowGazeLane(eLANETYPE.BOSS);
                }
                else
                {
                    foreach (var lane in G.g_stageTask.m_CurrentTurnInfo.GuardCharacters.chargeLanes)
                    {
                        G.g_stageTask.ShowGazeLane(lane);
                    }
                }

                string speakString = chargeSkill.skill_name_str_id + " " + LANRIVEX.Tables.String.ConvertString(75745u);
                G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(speakString, this.FinishLeadLog));

                G.audioManager.PlaySE(2012, eSOUNDPRIORITY.BATTLE_SE);
            }
            else
            {
                // Without a charge only the flag is set, so IsFinished ends the phase on its first
                // call.
                this.isFinishLeadLog = true;
                return;
            }
        }


        public void LateUpdate()
        {
        }

        /// <summary>
        /// 終了
        /// </summary>
        /// <returns></returns>
        public bool IsFinished()
        {
            if (this.isFinishLeadLog)
            {
                G.g_stageTask.CameraChange(LANRIVEX.Task.eCAMERAINDEX.DEFAULT);

                G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

                return true;
            }

            return false;
        }
    }
}
