/*
 * Restores the ground UI to full alpha and calls TierChange on both obelisks in Awake; IsFinished
 * always returns true, so the phase ends on its first check.
 */
using UnityEngine;
using LANRIVEX.Units;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase
{
    public class ArenaTierChange : PhaseBase
    {
        public ArenaTierChange()
        {
        }

        /// <summary>
        /// フェイズ開始直後に1回される処理
        /// </summary>
        public void Awake()
        {
            G.g_stageTask.groundUIController.SetAlpha(1f);
            // Both indexers need each obelisk ID to be present in m_units.
            G.g_stageTask.m_units[G.g_stageTask.GetFriendObelisk()].TierChange();
            G.g_stageTask.m_units[G.g_stageTask.GetEnemyObelisk()].TierChange();
        }

        public void LateUpdate()
        {
        }

        public bool IsFinished()
        {
            return true;
        }
    }
}
