/*
 * Adds an HP buff group under the friend obelisk node in the battle footer and keeps it hidden
 * until the first damage score is attached. Initialize must run before AddDamageScore or
 * UpdateBuffs are used through arenaObeliskComponent.
 */
using UnityEngine;

namespace LANRIVEX.Controller
{
    public class ArenaObeliskHpBuffController
    {
		public ArenaObeliskHpBuffComponent arenaObeliskComponent;

        public bool IsTier { get; set; }

        public ArenaObeliskHpBuffController()
		{
		}

        public void Initialize()
        {
            var uiid = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_obeliskHPBuff", G.g_stageTask.BattleFooter.FriendObeliskNode.transform, string.Empty);
            this.arenaObeliskComponent = G.g_stageTask.m_uiManager.getGameObject(uiid).AddComponent<ArenaObeliskHpBuffComponent>();
            this.arenaObeliskComponent.SetActive(false);
        }

        public void AddDamageScore(GameObject score, bool issub)
        {
            this.arenaObeliskComponent.SetActive(true);
            // The score is reparented under damageNode with a reset transform before any sub
            // offset is applied.
            score.transform.SetParentAndReset( this.arenaObeliskComponent.damageNode.transform);
            if (issub)
            {
                // A sub score is moved by (0.075, 0.15) in world space and scaled to 0.75 so it
                // sits apart from the main score.
                score.transform.position += new Vector3(0.075f, 0.15f, 0f);
                score.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            }
        }
    }
}
