/*
 * An obelisk unit built on MonsterModel that keeps a three-level break state in step with its
 * faint and weakness status. It also copies every HP change into the stage's enemy list, the arena
 * obelisk HP buff and the PvP battle header. Damaged, Dot and Healed each read the HP ratio before
 * the change, apply it through Param or the base class, then push the new ratio to those displays.
 * Faint, SetLayerForArena and CheckBreakStat set BreakStat and then call ChangeBreakStat to show
 * the matching break object and idle motion.
 */
using LANRIVEX.Controller;
using LANRIVEX.Fields;
using LANRIVEX.Managers;
using LANRIVEX.Tables;
using UnityEngine;

namespace LANRIVEX.Units
{
    public class ObeliskModel : MonsterModel
    {
        /// <summary>
        /// Current break level. Only ChangeBreakStat reads it, so callers assign it first and then
        /// call ChangeBreakStat.
        /// </summary>
        private eBreakType BreakStat;

        public ObeliskModel(eLANETYPE lane, byte localNpcId, Npc record) : base(lane, localNpcId, record)
        {
        }

        #region Abnormal

        /// <summary>
        /// Derives the level from the faint flag and the weakness stat. Faint with NORMAL or VITAL,
        /// or not faint with WEAK, gives BREAK1. Faint with WEAK or FATAL, or not faint with VITAL,
        /// gives BREAK2. Every other pairing, such as not faint with NORMAL or not faint with
        /// FATAL, falls through to BREAK0.
        /// </summary>
        private eBreakType GetNowBreakStat()
        {
            if (IsFaint() && Param.NowWeakStat == eWEAKNESSSTAT.NORMAL ||
                IsFaint() && Param.NowWeakStat == eWEAKNESSSTAT.VITAL ||
                !IsFaint() && Param.NowWeakStat == eWEAKNESSSTAT.WEAK)
            {
                return eBreakType.BREAK1;
            }
            if (IsFaint() && Param.NowWeakStat == eWEAKNESSSTAT.WEAK ||
                IsFaint() && Param.NowWeakStat == eWEAKNESSSTAT.FATAL ||
                !IsFaint() && Param.NowWeakStat == eWEAKNESSSTAT.VITAL)
            {
                return eBreakType.BREAK2;
            }
            return eBreakType.BREAK0;
        }

        /// <summary>
        /// Activates exactly one of the three Breaks objects and picks IDLE, FAINT or DOWN as the
        /// idle motion. It expects Breaks to hold all three keys. Any other value leaves objects
        /// and motion unchanged.
        /// </summary>
        private void ChangeBreakStat()
        {
            switch (BreakStat)
            {
                case eBreakType.BREAK0:
                    Breaks[eBreakType.BREAK0].SetActive(true);
                    Breaks[eBreakType.BREAK1].SetActive(false);
                    Breaks[eBreakType.BREAK2].SetActive(false);
                    SetIdleMotion(eUNITMOTION.IDLE);
                    break;
                case eBreakType.BREAK1:
                    Breaks[eBreakType.BREAK0].SetActive(false);
                    Breaks[eBreakType.BREAK1].SetActive(true);
                    Breaks[eBreakType.BREAK2].SetActive(false);
                    SetIdleMotion(eUNITMOTION.FAINT);
                    break;
                case eBreakType.BREAK2:
                    Breaks[eBreakType.BREAK0].SetActive(false);
                    Breaks[eBreakType.BREAK1].SetActive(false);
                    Breaks[eBreakType.BREAK2].SetActive(true);
                    SetIdleMotion(eUNITMOTION.DOWN);
                    break;
            }
        }

        public override uint Damaged(uint damage)
        {
            if (damage == 0)
            {
                return 0;
            }

            // Taken before Param.Damaged so the HP buff component receives both the old and the
            // new ratio.
            float prevObeliskHp = Param.LeftHpRatio();
            var result = Param.Damaged(damage);
            G.g_stageTask.m_enemies.UpdateHp(LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(damage));
            G.g_stageTask.ArenaObeliskHpBuff.arenaObeliskComponent.hpBuffComponent.UpdateHp(prevObeliskHp, Param.LeftHpRatio(), false);

            if (IsNormalMotion())
            {
                // Only while in a normal motion. A hit worth at least 5% of HP plays KNOCKOUT and
                // a lighter one plays DAMAGE.
                if (Param.DamageRatio(damage) >= 0.05f)
                    m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
                else
                    m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
            }

            var color = BattleHeaderPvPComponent.eTeamColor.BLUE;
            // The stage's enemy obelisk updates the enemy HP display and paints the PvP gauge red.
            // Any other obelisk updates the own-side display and stays blue.
            if (LocalNpcID == G.g_stageTask.GetEnemyObelisk())
            {
                color = BattleHeaderPvPComponent.eTeamColor.RED;
                G.g_stageTask.BattleHeader.BattleStatus.UpdateEnemyObeliskHp(Param.LeftHpRatio());
            }
            else
            {
                G.g_stageTask.BattleHeader.BattleStatus.UpdateObeliskHp(Param.LeftHpRatio());
            }
            G.g_stageTask.BattleHeader.UpdatePvPGauge(color, Param.LeftHpRatio());
            // Only direct damage moves the unit to DYING. Dot never changes State.
            if (Param.Hp <= 0)
            {
                State = eUNITSTATE.DYING;
            }
            return result;
        }

        public override uint Dot(uint damage)
        {
            // Unlike Damaged, this also returns 0 when HP is already at or below zero, so ticks on
            // a dead obelisk push no display updates.
            if (damage == 0 || Param.Hp <= 0)
            {
                return 0;
            }
            float prevObeliskHp = Param.LeftHpRatio();
            var result = Param.Dot(damage);
            G.g_stageTask.m_enemies.UpdateHp(LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(damage));
            G.g_stageTask.ArenaObeliskHpBuff.arenaObeliskComponent.hpBuffComponent.UpdateHp(prevObeliskHp, Param.LeftHpRatio(), false);

            if (IsNormalMotion())
            {
                if (Param.DamageRatio(damage) >= 0.05f)
                    m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
                else
                    m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
            }

            var color = BattleHeaderPvPComponent.eTeamColor.BLUE;
            if (LocalNpcID == G.g_stageTask.GetEnemyObelisk())
            {
                color = BattleHeaderPvPComponent.eTeamColor.RED;
                G.g_stageTask.BattleHeader.BattleStatus.UpdateEnemyObeliskHp(Param.LeftHpRatio());
            }
            else
            {
                G.g_stageTask.BattleHeader.BattleStatus.UpdateObeliskHp(Param.LeftHpRatio());
            }
            G.g_stageTask.BattleHeader.UpdatePvPGauge(color, Param.LeftHpRatio());
            return result;
        }

        public override void Healed(uint healpoint)
        {
            if (healpoint == 0)
            {
                return;
            }
            float prevObeliskHp = Param.LeftHpRatio();
            // HP change goes through the base class. The displays are then told this was a heal,
            // never a heavy blow.
            base.Healed(healpoint);
            G.g_stageTask.m_enemies.UpdateHp(LocalNpcID, Param.LeftHpRatio(), true, true, false);
            G.g_stageTask.ArenaObeliskHpBuff.arenaObeliskComponent.hpBuffComponent.UpdateHp(prevObeliskHp, Param.LeftHpRatio(), true);

            var color = BattleHeaderPvPComponent.eTeamColor.BLUE;
            if (LocalNpcID == G.g_stageTask.GetEnemyObelisk())
            {
                color = BattleHeaderPvPComponent.eTeamColor.RED;
                G.g_stageTask.BattleHeader.BattleStatus.UpdateEnemyObeliskHp(Param.LeftHpRatio());
            }
            else
            {
                G.g_stageTask.BattleHeader.BattleStatus.UpdateObeliskHp(Param.LeftHpRatio());
            }
            G.g_stageTask.BattleHeader.UpdatePvPGauge(color, Param.LeftHpRatio());
        }
        protected override Tables.Tier GetTierTable()
        {
            // With no stage task there is no table. Otherwise the tier comes from the stage's
            // obelisk entry for this LocalNpcID.
            if (G.g_stageTask == null)
            {
                return null;
            }
            return G.g_stageTask.GetObelisk(LocalNpcID).Tier;
        }
        #endregion

        #region Faint

        public override void Faint()
        {
            // The background target tint changes only when the enemy obelisk faints.
            SetFaint();
            if (LocalNpcID == G.g_stageTask.GetEnemyObelisk())
            {
                G.g_stageTask.m_fieldModel.SetTargetColor(eBGCOLOR.FAINT);
            }
            // NORMAL moves to BREAK1 and WEAK to BREAK2, each adding its own lead-log line. Other
            // weakness stats keep the previous BreakStat, which ChangeBreakStat then shows again.
            switch (Param.NowWeakStat)
            {
                case eWEAKNESSSTAT.NORMAL:
                    G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(String.ConvertString(75778), null));
                    BreakStat = eBreakType.BREAK1;
                    break;
                case eWEAKNESSSTAT.WEAK:
                    G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(String.ConvertString(75779), null));
                    BreakStat = eBreakType.BREAK2;
                    break;
            }
            ChangeBreakStat();
        }

        #endregion
        public override void SetLayerForArena(ChangeLayer.eLAYER model, ChangeLayer.eLAYER shadow)
        {
            // Moves the model to the arena layer. Without a ShadowComponent the method returns
            // before the shadow layer and the break reset.
            ChangeLayer.Change(UnitObject, model, true);

            var comp = UnitObject.GetComponent<ShadowComponent>();
            if (comp == null)
            {
                return;
            }
            ChangeLayer.Change(comp.m_shadow, shadow, true);
            // Arena setup always starts from BREAK0.
            BreakStat = eBreakType.BREAK0;
            ChangeBreakStat();
        }
        public override void CheckBreakStat()
        {
            // Rebuilds the break display from the current faint and weakness state rather than
            // from any earlier value.
            BreakStat = GetNowBreakStat();
            ChangeBreakStat();
        }
    }
}
