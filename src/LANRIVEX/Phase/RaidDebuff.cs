/*
 * Plays the commands queued under m_key in m_DamageInfo.m_commands one at a time, each through its
 * caster unit, 1.5 seconds apart. When no list exists under that key, every method returns early
 * and IsFinished reports done at once.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using Debug = TriLogger;

namespace LANRIVEX.Phase
{
    public class RaidDebuff : LANRIVEX.Phase.PhaseBase
    {
        private byte m_key = 6;
        private float m_commandWaitTime;

        public void Awake()
        {
            //デバッグなどでcommandがない場合スキップ

            if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
            {
                return;
            }

            G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.DEBUFF;
            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

            this.m_commandWaitTime = 0f;
            G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
        }

        public void LateUpdate()
        {
            //デバッグなどでcommandがない場合スキップ
            if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
            {
                return;
            }

            // The gap counts from the last command; Awake sets the wait to 0, so three queued
            // commands start at 0, 1.5 and 3 seconds.
            if (this.m_commandWaitTime > 0f)
            {
                this.m_commandWaitTime -= Time.deltaTime;
                return;
            }

            if (G.g_stageTask.m_DamageInfo.m_commands[m_key].Count <= 0)
            {
                return;
            }

            Command c = G.g_stageTask.m_DamageInfo.m_commands[m_key][0];

            G.g_stageTask.m_units[c.m_casterid].UseCommand(c);

            G.g_stageTask.m_DamageInfo.m_commands[m_key].RemoveAt(0);

            this.m_commandWaitTime = 1.5f;
        }

        /// <summary>
        /// 終了
        /// </summary>
        /// <returns></returns>
        public bool IsFinished()
        {
            if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
            {
                return true;
            }

            if (G.g_stageTask.m_DamageInfo.m_commands[m_key].Count > 0)
            {
                return false;
            }

            // With the queue empty the phase still waits until IsAction returns false.
            if (G.g_stageTask.IsAction())
            {
                return false;
            }

            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

            return true;
        }
    }
}
