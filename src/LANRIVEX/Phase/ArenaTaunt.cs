/*
 * Plays taunt commands queued under key 3 in arenaDamageInfo.arenaCommands, taking them from the
 * head of the list one every 2.5 s. When that key is absent the phase does nothing and finishes at
 * once; otherwise it finishes when the list is empty and no action is running.
 */
using UnityEngine;
using LANRIVEX.Units;
using System;
using LANRIVEX.Controller;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
    public class ArenaTaunt : PhaseBase
    {
        public ArenaTaunt()
        {
        }

        private float m_commandWaitTime;
        byte m_key = 3;

        /// <summary>
        /// フェイズ開始直後に1回される処理
        /// </summary>
        public void Awake()
        {
            if (G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key) == false) return;

            G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TAUNT;
            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

            // A zero wait lets the first command fire on the first LateUpdate.
            m_commandWaitTime = 0.0f;

            G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.SUPPORTSKILL);
        }

        public void LateUpdate()
        {
            if (G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key) == false) return;

            if (m_commandWaitTime > 0.0f)
            {
                m_commandWaitTime -= Time.deltaTime;
                return;
            }

            // With an empty list nothing is used and the wait stays at zero.
            if (G.g_stageTask.arenaDamageInfo.arenaCommands[m_key].Count <= 0) return;

            var command = G.g_stageTask.arenaDamageInfo.arenaCommands[m_key][0];
            G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
            // Removing only after UseCommand keeps index 0 as the next command; IsFinished waits
            // for the count to reach zero.
            G.g_stageTask.arenaDamageInfo.arenaCommands[m_key].RemoveAt(0);

            m_commandWaitTime = 2.5f;
        }

        public bool IsFinished()
        {
            if (G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key) == false) return true;
            if (G.g_stageTask.arenaDamageInfo.arenaCommands[m_key].Count > 0) return false;
            // IsFinished does not wait out the 2.5 s gap, only a running action.
            if (G.g_stageTask.IsAction()) return false;

            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

            return true;
        }
    }
}
