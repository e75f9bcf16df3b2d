/*
 * Records the outcome of one guarding unit covering one guarded unit: an EffectDamage list for
 * each side, plus success and continue flags that start true and change only through their
 * setters. GuardDamage looks entries up by the two ids, fills their lists and sets their flags,
 * and ToA writes them out in a fixed positional order.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;

namespace Damage
{
    /** 防御・反撃に伴う、ダメージ */
    public class GuardDamagePerEffect
    {
        /** 防御のダメージ */
        public IList<EffectDamage> GuardingEffectDamages;

        /** 防御された側のダメージ */
        public IList<EffectDamage> GuardedEffectDamages;

        private bool _success;
        private bool _continue;

        public GuardDamagePerEffect(byte guardingLocalNpcId, byte guardedLocalNpcId)
        {
            // Both flags default to true, so an entry that is never updated is reported as
            // succeeded and continuing.
            this._success = true;
            this._continue = true;
            this.GuardingLocalNpcId = guardingLocalNpcId;
            this.GuardedLocalNpcId = guardedLocalNpcId;

            this.GuardingEffectDamages = new List<EffectDamage>();
            this.GuardedEffectDamages = new List<EffectDamage>();
        }

        /** 成功フラグ参照 */
        public bool IsSuccess
        {
            get
            {
                return _success;
            }
        }

        /** ContinueFlag参照 */
        public bool IsContinue
        {
            get
            {
                return _continue;
            }
        }

        /** 成功フラグをセットする */
        public void SetSuccess(bool value)
        {
            _success = value;
        }

        /// <summary>
        /// The ids are fixed by the constructor, which is what lets GuardDamage.Find match entries
        /// by them reliably.
        /// </summary>
        public byte GuardingLocalNpcId { get; private set; }

        public byte GuardedLocalNpcId { get; private set; }

        /** 発動継続フラグをセットする */
        public void SetContinue(bool value)
        {
            _continue = value;
        }

        public void AddGuardingEffectDamage(EffectDamage effectDamage)
        {
            GuardingEffectDamages.Add(effectDamage);
        }

        public void AddGuardedEffectDamage(EffectDamage effectDamage)
        {
            GuardedEffectDamages.Add(effectDamage);
        }

        /// <summary>
        /// Layout: success, continue, guarding id, guarding damages, guarded id, guarded damages;
        /// each id sits directly before its own side's list.
        /// </summary>
        public ArrayList ToA()
        {
            ArrayList results = new ArrayList();
            results.Add(_success);
            results.Add(_continue);
            results.Add(GuardingLocalNpcId);
            {
                ArrayList damages = new ArrayList();
                foreach (var g in GuardingEffectDamages)
                {
                    damages.Add(g.ToA());
                }
                results.Add(damages);
            }
            results.Add(GuardedLocalNpcId);
            {
                ArrayList damages = new ArrayList();
                foreach (var g in GuardedEffectDamages)
                {
                    damages.Add(g.ToA());
                }
                results.Add(damages);
            }
            return results;
        }
    }
}
