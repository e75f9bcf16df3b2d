/*
 * Holds 21 integer stats as serialized fields: max HP, attack, defense, accuracy, evasion, the
 * critical values, technique, five element values and several ailment chances. It compares two
 * sets of stats by value. EqualsValue compares every field in a fixed order and stops at the first
 * difference. The nested comparer forwards Equals to EqualsValue and builds a hash from the same
 * 21 values gathered into an array, so equal instances hash equal. A stat put into the hash array
 * must also be compared in EqualsValue, or equal instances could get different hashes.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 能力値（クエストで使う）
    /// </summary>
    [Serializable]
    public class AttributeInfo
    {
        /// <summary>
        /// HP最大値
        /// </summary>
        [Belterio.Serialization.SerializeInfo("max_hp", false)]
        public int MaxHp { get; set; }

        /// <summary>
        /// 攻撃力
        /// </summary>
        [Belterio.Serialization.SerializeInfo("atk", false)]
        public int Atk { get; set; }

        /// <summary>
        /// 防御力
        /// </summary>
        [Belterio.Serialization.SerializeInfo("def", false)]
        public int Def { get; set; }

        /// <summary>
        /// 命中
        /// </summary>
        [Belterio.Serialization.SerializeInfo("accuracy", false)]
        public int Accuracy { get; set; }

        /// <summary>
        /// 回避
        /// </summary>
        [Belterio.Serialization.SerializeInfo("evasion", false)]
        public int Evasion { get; set; }

        /// <summary>
        /// クリティカル
        /// </summary>
        [Belterio.Serialization.SerializeInfo("critical", false)]
        public int Critical { get; set; }

        /// <summary>
        /// クリティカルダメージ確率
        /// </summary>
        [Belterio.Serialization.SerializeInfo("critical_damage_probability", false)]
        public int CriticalDamageProbability { get; set; }

        /// <summary>
        /// テクニック
        /// </summary>
        [Belterio.Serialization.SerializeInfo("technique", false)]
        public int Technique { get; set; }

        /// <summary>
        /// 火属性
        /// </summary>
        [Belterio.Serialization.SerializeInfo("fire", false)]
        public int Fire { get; set; }

        /// <summary>
        /// 水属性
        /// </summary>
        [Belterio.Serialization.SerializeInfo("water", false)]
        public int Water { get; set; }

        /// <summary>
        /// 木属性
        /// </summary>
        [Belterio.Serialization.SerializeInfo("tree", false)]
        public int Tree { get; set; }

        /// <summary>
        /// 光属性
        /// </summary>
        [Belterio.Serialization.SerializeInfo("light", false)]
        public int Light { get; set; }

        /// <summary>
        /// 闇属性
        /// </summary>
        [Belterio.Serialization.SerializeInfo("dark", false)]
        public int Dark { get; set; }

        /// <summary>
        /// 出血付与確率
        /// </summary>
        [Belterio.Serialization.SerializeInfo("bleed", false)]
        public int Bleed { get; set; }

        /// <summary>
        /// 毒付与確率
        /// </summary>
        [Belterio.Serialization.SerializeInfo("poison", false)]
        public int Poison { get; set; }

        /// <summary>
        /// 睡眠付与確率
        /// </summary>
        [Belterio.Serialization.SerializeInfo("sleep", false)]
        public int Sleep { get; set; }

        /// <summary>
        /// スタン付与確率
        /// </summary>
        [Belterio.Serialization.SerializeInfo("stun", false)]
        public int Stun { get; set; }

        /// <summary>
        /// 気化付与確率
        /// </summary>
        [Belterio.Serialization.SerializeInfo("vaporize", false)]
        public int Vaporize { get; set; }

        /// <summary>
        /// ステータスダウン系付与確率
        /// </summary>
        [Belterio.Serialization.SerializeInfo("status_down", false)]
        public int StatusDown { get; set; }

        /// <summary>
        /// 属性ダウン系付与確率
        /// </summary>
        [Belterio.Serialization.SerializeInfo("element_down", false)]
        public int ElementDown { get; set; }

        /// <summary>
        /// 回復封じ付与確率
        /// </summary>
        [Belterio.Serialization.SerializeInfo("block_heal", false)]
        public int BlockHeal { get; set; }

        /// <summary>
        /// 値比較クラス
        /// </summary>
        public class AttributeInfoEqualityComparer : EqualityComparer<AttributeInfo>
        {
            /// <summary>
            /// 等しいか判定
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public override bool Equals(AttributeInfo v1, AttributeInfo v2)
            {
                // Forwards to EqualsValue with v1 as the receiver.
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Hash値取得（Dictionaryのキー指定等で使用）
            /// </summary>
            /// <param name="attributeInfo"></param>
            /// <returns></returns>
            public override int GetHashCode(AttributeInfo attributeInfo)
            {
                // The hash is built from all of the stat values.
                int[] values =
                {
                    attributeInfo.MaxHp, attributeInfo.Atk, attributeInfo.Def, attributeInfo.Accuracy,
                    attributeInfo.Evasion, attributeInfo.Critical, attributeInfo.CriticalDamageProbability,
                    attributeInfo.Technique, attributeInfo.Fire, attributeInfo.Water, attributeInfo.Tree,
                    attributeInfo.Light, attributeInfo.Dark, attributeInfo.Bleed, attributeInfo.Poison,
                    attributeInfo.Sleep, attributeInfo.Stun, attributeInfo.Vaporize, attributeInfo.StatusDown,
                    attributeInfo.ElementDown, attributeInfo.BlockHeal
                };
                // Seeded with 17, then each value is folded in, in array order, as hash*31+value.
                // Example: MaxHp 100 gives 17*31+100 = 627, then Atk 50 gives 627*31+50 = 19487,
                // and the remaining 19 values continue the same way.
                int hash = 17;
                foreach (int value in values)
                {
                    // With 21 multiplications by 31 the value overflows quickly. unchecked makes
                    // it wrap instead of throwing when the build runs in a checked context.
                    hash = unchecked(hash * 31 + value);
                }
                // Swapping two stats, for example Atk and Def, usually changes the result, because
                // each position is multiplied by a different power of 31.
                return hash;
            }
        }

        /// <summary>
        /// 等しいか取得
        /// </summary>
        /// <param name="attributeInfo"></param>
        /// <returns></returns>
        public bool EqualsValue(AttributeInfo attributeInfo)
        {
            // Fields are compared in declaration order. The order only affects which check returns
            // first, not the result.
            if (MaxHp != attributeInfo.MaxHp)
            {
                return false;
            }
            if (Atk != attributeInfo.Atk)
            {
                return false;
            }
            if (Def != attributeInfo.Def)
            {
                return false;
            }
            if (Accuracy != attributeInfo.Accuracy)
            {
                return false;
            }
            if (Evasion != attributeInfo.Evasion)
            {
                return false;
            }
            if (Critical != attributeInfo.Critical)
            {
                return false;
            }
            if (CriticalDamageProbability != attributeInfo.CriticalDamageProbability)
            {
                return false;
            }
            if (Technique != attributeInfo.Technique)
            {
                return false;
            }
            // The element values from Fire through Dark are compared the same way as the other
            // stats, as exact integers.
            if (Fire != attributeInfo.Fire)
            {
                return false;
            }
            if (Water != attributeInfo.Water)
            {
                return false;
            }
            if (Tree != attributeInfo.Tree)
            {
                return false;
            }
            if (Light != attributeInfo.Light)
            {
                return false;
            }
            if (Dark != attributeInfo.Dark)
            {
                return false;
            }
            // The ailment chances from Bleed through BlockHeal also need an exact integer match.
            if (Bleed != attributeInfo.Bleed)
            {
                return false;
            }
            if (Poison != attributeInfo.Poison)
            {
                return false;
            }
            if (Sleep != attributeInfo.Sleep)
            {
                return false;
            }
            if (Stun != attributeInfo.Stun)
            {
                return false;
            }
            if (Vaporize != attributeInfo.Vaporize)
            {
                return false;
            }
            if (StatusDown != attributeInfo.StatusDown)
            {
                return false;
            }
            if (ElementDown != attributeInfo.ElementDown)
            {
                return false;
            }
            if (BlockHeal != attributeInfo.BlockHeal)
            {
                return false;
            }
            // Reached only when all 21 fields are identical.
            return true;
        }
    }
}
