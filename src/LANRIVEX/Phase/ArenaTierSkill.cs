/*
 * Plays tier commands queued under key byte.MaxValue in arenaNextTurnInfo.tierCommands, one every
 * 1.5 s, while ArenaObeliskHpBuff.IsTier is set. The phase ends only after the list is empty, no
 * obelisk action is running and the last 1.5 s gap has passed; it then clears IsTier and forces an
 * HP buff refresh.
 */
using UnityEngine;
using LANRIVEX.Units;
using System;
using LANRIVEX.Controller;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
    public class ArenaTierSkill : PhaseBase
    {
        public ArenaTierSkill()
        {
        }

        private const byte key = byte.MaxValue;
        private float m_commandWaitTime;

        /// <summary>
        /// フェイズ開始直後に1回される処理
        /// </summary>
        public void Awake()
        {
            if (G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands.ContainsKey(key) == false) return;

            // IsTier stays true from here until IsFinished clears it after the last command.
            G.g_stageTask.ArenaObeliskHpBuff.IsTier = true;
            // A zero wait lets the first command run on the first LateUpdate.
            m_commandWaitTime = 0.0f;

            G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.DEFAULT);
        }

        public void LateUpdate()
        {
            if (G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands.ContainsKey(key) == false) return;

            if (m_commandWaitTime > 0.0f)
            {
                m_commandWaitTime -= Time.deltaTime;
                return;
            }

            if (G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands[key].Count <= 0) return;

            var command = G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands[key][0];
            G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
            // The head is removed after use, so the count reaches zero after the last command.
            G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands[key].RemoveAt(0);
            m_commandWaitTime = 1.5f;
        }

        public bool IsFinished()
        {
            // Even with no tier commands, the HP display is refreshed before the phase ends.
            if (G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands.ContainsKey(key) == false)
            {
                // ここでHPを更新しておく
                G.g_stageTask.ForceUpdateHpBuff();
                return true;
            }

            if (G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands[key].Count > 0) return false;
            if (G.g_stageTask.IsObeliskAction()) return false;
            // Unlike the taunt phase, this phase also waits out the gap after the last command.
            if (m_commandWaitTime > 0.0f) return false;

            G.g_stageTask.ArenaObeliskHpBuff.IsTier = false;
            G.g_stageTask.ForceUpdateHpBuff();

            return true;
        }
    }
}
