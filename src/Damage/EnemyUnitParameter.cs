/*
 * Adds enemy-only fields to the shared unit parameters and answers what the damage code asks about
 * an enemy: whether it can be attacked, whether it is a boss or zako, whether it draws targeting,
 * and which units have taunted it. Every answer is computed from the settable properties and the
 * inherited debuff list, so those properties must be filled in before any of these checks are
 * called.
 */
using System.Linq;
using System.Collections.Generic;
using LANRIVEX.Tables;

namespace Damage
{
    internal class EnemyUnitParameter : UnitParameter
    {
        /** コンストラクタ */
        public EnemyUnitParameter(byte localNpcId,
                                  uint hp,
                                  AttributeInfo attributeInfo,
                                  IList<BuffAndDebuffParameter> buffs,
                                  IList<BuffAndDebuffParameter> debuffs,
                                  RelapseResistanceManager relapseResistanceManager)
            : base(localNpcId, hp, attributeInfo, buffs, debuffs, relapseResistanceManager)
        {
        }

        /** Setter/Getter Properties */
        public byte NpcType { get; set; }
        public byte ReachLane { get; set; }
        public byte Element { get; set; }
        public eSPECIES Species { get; set; }
        public DamageScale DamageScale { get; set; }
        public byte WeaknessStat { get; set; }
        public byte DamageSyncRatio { get; set; }

        /** 攻撃可能かどうかを判別する(デスゲージを含む) */
        public override bool IsAttackable()
        {
            // Adds one condition to the base check: an enemy whose WeaknessStat is 0 is never
            // attackable, whatever the base class decides.
            return base.IsAttackable() &&
                   this.WeaknessStat != 0;
        }

        /** ボスかどうかを判別する(アシストボスを含む) */
        public bool IsBoss()
        {
            // Every NpcType other than 3 counts as a boss here, so type 1 and any other non-zako
            // value both return true.
            return !IsZako();
        }

        /** ボス本体かどうか */
        public bool IsBossBody()
        {
            return this.NpcType == 1;
        }

        /** ザコかどうか */
        public bool IsZako()
        {
            return this.NpcType == 3;
        }

        /** ターゲットにされやすいかどうか */
        public bool IsTargetable()
        {
            // ザコキャラは常にターゲットにされやすい
            if (IsZako())
            {
                return true;
            }

            // ウィークポイント属性が2～7なら、ターゲットにされやすい
            return 2 <= WeaknessStat && WeaknessStat <= 7;
        }

        /** 挑発状態なら対象者のローカルNPCIDを返す - ラインが指定されている場合は、そのラインの対象者のみを返す */
        public IList<byte> Taunted(byte lane = 4)
        {
            IList<byte> results = new List<byte>();

            foreach (var item in Debuffs)
            {
                // Only debuffs with effect type 60 count as taunts, and Arg1 holds the taunting
                // unit's local NPC id, narrowed to a byte.
                if (item.EffectType == 60) {
                    byte localNpcId = (byte)item.Arg1;

                    // 挑発対象をラインで判別する
                    if (lane == 4)
                    {
                        results.Add(localNpcId);
                    }
                    else if (Util.ToLane(localNpcId) == lane)
                    {
                        results.Add(localNpcId);
                    }
                }
            }

            // One unit can appear in several taunt debuffs, so duplicates are removed; for example
            // Arg1 values 5, 5, 7 give [5, 7].
            return results.Distinct().ToList();
        }
    }
}
