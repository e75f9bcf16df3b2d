/*
 * Gathers the damage that one skill cast deals per target, keyed by local NPC id and split into
 * main and sub hits, along with each half's effect type. Add appends EffectDamage records. The
 * totals Damage and AdditionalTiredness and the DamagedLocalNpcIds query are all computed from
 * those records on demand, and ToA flattens the command into nested ArrayLists for output.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;

namespace Damage
{
    /** スキル演出 Ver1.1用のデータ型 */
    public class LaneCommand
    {
        public byte CasterLocalNpcId;
        public ushort MasterSkillId;
        public IDictionary<byte, IList<EffectDamage>> Mains;
        public byte MainEffectType;
        public IDictionary<byte, IList<EffectDamage>> Subs;
        public byte SubEffectType;

        /** コンストラクタ */
        public LaneCommand(byte casterLocalNpcId,
                           ushort masterSkillId,
                           byte mainEffectType,
                           byte subEffectType)
        {
            this.CasterLocalNpcId = casterLocalNpcId;
            this.MasterSkillId = masterSkillId;
            this.Mains = new Dictionary<byte, IList<EffectDamage>>();
            this.MainEffectType = mainEffectType;
            this.Subs = new Dictionary<byte, IList<EffectDamage>>();
            this.SubEffectType = subEffectType;
        }

        /** ダメージ登録 */
        public void Add(bool isMain, byte targetLocalNpcId, EffectDamage effectDamage)
        {
            var profoundDamages = isMain ? this.Mains : this.Subs;
            // A target's list is created on its first record, so every key in Mains or Subs has at
            // least one record.
            if (!profoundDamages.ContainsKey(targetLocalNpcId))
            {
                profoundDamages[targetLocalNpcId] = new List<EffectDamage>();
            }

            var damages = profoundDamages[targetLocalNpcId];
            damages.Add(effectDamage);
        }

        /** ダメージを受けた全てのローカルNPCIDとダメージを返す */
        public IList<byte> DamagedLocalNpcIds(bool isMain)
        {
            var results = new List<byte>();
            var effectType = isMain ? this.MainEffectType : this.SubEffectType;
            // Only effect types 1 and 64 report damaged targets; for any other type of the chosen
            // half the list is empty, even if damage was recorded.
            switch (effectType)
            {
            case 1:
            case 64:
                var profoundDamages = isMain ? this.Mains : this.Subs;
                foreach (var damages in profoundDamages)
                {
                    // A target is listed only when its summed damage is above zero; records of 0
                    // and 30 sum to 30 and count, while records of only 0 do not.
                    if (SumEffectDamage(damages.Value) > 0)
                    {
                        results.Add(damages.Key);
                    }
                }
                break;
            default:
                break;
            }

            return results;
        }

        private uint SumEffectDamage(IList<EffectDamage> effectDamages)
        {
            uint results = 0;
            foreach (var damage in effectDamages)
            {
                results += damage.Damage;
            }

            return results;
        }

        /** ダメージ数 */
        public uint Damage
        {
            get
            {
                // Adds every record of both halves whatever its effect type, unlike
                // DamagedLocalNpcIds.
                return SumDamage(this.Mains.Values) + SumDamage(this.Subs.Values);
            }
        }

        /** 追加疲労 */
        public uint AdditionalTiredness
        {
            get
            {
                // For records of effect type 65 this sums ActionCount, not Damage, across both
                // halves; for example two such records with ActionCount 2 and 3 give 5.
                return SumArg1(this.Mains.Values, 65) + SumArg1(this.Subs.Values, 65);
            }
        }

        private uint SumArg1(ICollection<IList<EffectDamage>> damagesList, byte effectType)
        {
            uint results = 0;
            foreach (var damages in damagesList)
            {
                foreach (var damage in damages)
                {
                    if (damage.EffectType == effectType)
                    {
                        results += damage.ActionCount;
                    }
                }
            }

            return results;
        }

        private uint SumDamage(ICollection<IList<EffectDamage>> damagesList)
        {
            uint results = 0;
            foreach (var damages in damagesList)
            {
                foreach (var damage in damages)
                {
                    results += damage.Damage;
                }
            }
            return results;
        }

        private ArrayList ToAForDamagesMap(IDictionary<byte, IList<EffectDamage>> damagesMap)
        {
            ArrayList results = new ArrayList();
            foreach (var e in damagesMap)
            {
                IList<ArrayList> damages = new List<ArrayList>();
                foreach (var f in e.Value)
                {
                    damages.Add(f.ToA());
                }

                // Each target becomes a two-element pair: its id, then its list of
                // EffectDamage.ToA arrays.
                ArrayList target = new ArrayList();
                // localNpcId
                target.Add(e.Key);
                // damages
                target.Add(damages);

                // damagesりすと
                results.Add(target);
            }
            return results;
        }

        /// <summary>
        /// MainEffectType and SubEffectType are not written; the array holds caster id, skill id,
        /// main pairs and sub pairs, in that order.
        /// </summary>
        public ArrayList ToA()
        {
            // 疑似構造体を作る
            ArrayList results = new ArrayList();
            results.Add(CasterLocalNpcId);
            // 必殺ワザID
            results.Add(MasterSkillId);
            results.Add(ToAForDamagesMap(Mains));
            results.Add(ToAForDamagesMap(Subs));
            return results;
        }
    }
}
