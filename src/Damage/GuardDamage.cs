/*
 * Collects the damage records that guards and counters produce for one caster and master skill,
 * kept in a main list and a sub list. A guarding/guarded id pair must first be created with
 * Register; Add, SetContinue and SetSuccess then reach it through Find, which throws if the pair
 * is missing on that side. ToA flattens everything into nested ArrayLists, with each entry
 * serialized by GuardDamagePerEffect.ToA.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;

namespace Damage
{
    /** 防御・反撃に伴う、ダメージ */
    public class GuardDamage
    {
        private byte casterLocalNpcId;
        private ushort masterSkillId;
        private IList<GuardDamagePerEffect> mains;
        private IList<GuardDamagePerEffect> subs;

        public GuardDamage(byte casterLocalNpcId, ushort masterSkillId)
        {
            this.casterLocalNpcId = casterLocalNpcId;
            this.masterSkillId = masterSkillId;
            this.mains = new List<GuardDamagePerEffect>();
            this.subs = new List<GuardDamagePerEffect>();
        }

        /** costを考慮して、ダメージ情報を作成しておく */
        public void Register(bool main, byte guardingLocalNpcId, byte guardedLocalNpcId)
        {
            // No check for an existing pair is made, so registering the same pair twice adds a
            // second entry, and Find only ever returns the first.
            var profoundDamages = main ? mains : subs;

            profoundDamages.Add(new GuardDamagePerEffect(guardingLocalNpcId, guardedLocalNpcId));
        }

        /** ダメージ情報を登録する */
        public void Add(byte guardingLocalNpcId,
                        uint guardingDamage,
                        byte guardingEffectType,
                        byte guardianActionCount,
                        IList<uint[]> guardingOptions,
                        byte guardedLocalNpcId,
                        uint guardedDamage,
                        byte guardedEffectType,
                        byte guardedActionCount,
                        IList<uint[]> guardedOptions,
                        bool main)
        {
            var damagePerEffects = Find(main, guardingLocalNpcId, guardedLocalNpcId);

            // One guarding record is appended on every call, even when its damage is 0.
            damagePerEffects.AddGuardingEffectDamage(new EffectDamage(guardingDamage, guardingEffectType, guardianActionCount, guardingOptions));

            // The guarded record is skipped only when both its damage and its effect type are 0; a
            // guarded record with damage 0 but a nonzero effect type is still kept.
            if (guardedDamage != 0 || guardedEffectType != 0) {
                damagePerEffects.AddGuardedEffectDamage(new EffectDamage(guardedDamage, guardedEffectType, guardedActionCount, guardedOptions));
            }
        }

        /** 指定したlane・Npcの情報を返す */
        private GuardDamagePerEffect Find(bool main, byte guardingLocalNpcId, byte guardedLocalNpcId)
        {
            var profoundDamages = main ? mains : subs;

            // Linear search over the chosen side; the first entry matching both ids wins.
            foreach (var d in profoundDamages)
            {
                if (d.GuardingLocalNpcId == guardingLocalNpcId && d.GuardedLocalNpcId == guardedLocalNpcId)
                {
                    return d;
                }
            }
            // Reaching this point means Register was not called for this pair on this main/sub
            // side.
            throw new Exception("not initialized");
        }

        /** 防御成立フラグをセットする */
        public void SetContinue(byte guardingLocalNpcId, byte guardedLocalNpcId, bool continueValue, bool main)
        {
            var guardDamagePerEffect = Find(main, guardingLocalNpcId, guardedLocalNpcId);
            guardDamagePerEffect.SetContinue(continueValue);
        }

        /** 成功フラグをセットする */
        public void SetSuccess(byte guardingLocalNpcId, byte guardedLocalNpcId, bool success, bool main)
        {
            var guardDamagePerEffect = Find(main, guardingLocalNpcId, guardedLocalNpcId);
            guardDamagePerEffect.SetSuccess(success);
        }

        /// <summary>
        /// Fixed positional layout: caster id, skill id, the list of main entries, then the list of
        /// sub entries.
        /// </summary>
        public ArrayList ToA()
        {
            ArrayList results = new ArrayList();
            results.Add(casterLocalNpcId);
            results.Add(masterSkillId);
            {
                ArrayList damages = new ArrayList();
                foreach (var g in mains)
                {
                    damages.Add(g.ToA());
                }
                results.Add(damages);
            }
            {
                ArrayList damages = new ArrayList();
                foreach (var g in subs)
                {
                    damages.Add(g.ToA());
                }
                results.Add(damages);
            }
            return results;
        }
    }
}
