/*
 * Holds the items granted as a break reward and compares two rewards by value. The items are split
 * into a list of Item and a list of StackedItem. EqualsValue checks each list with a null-aware
 * pattern, then with Enumerable.SequenceEqual using the element type's own comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// ブレイク報酬
    /// </summary>
    [Serializable]
    public class BreakingReward
    {
        /// <summary>
        /// 非スタック品のみ報酬の配列
        /// </summary>
        [Belterio.Serialization.SerializeInfo("items", false)]
        public List<Item> Items { get; set; }

        /// <summary>
        /// 非スタック品以外の所持品アイテムを配列で
        /// </summary>
        [Belterio.Serialization.SerializeInfo("stacked_items", false)]
        public List<StackedItem> StackedItems { get; set; }

        /// <summary>
        /// 値比較クラス
        /// </summary>
        public class BreakingRewardEqualityComparer : EqualityComparer<BreakingReward>
        {
            /// <summary>
            /// 等しいか判定
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public override bool Equals(BreakingReward v1, BreakingReward v2)
            {
                // Forwards to EqualsValue with v1 as the receiver.
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Hash値取得（Dictionaryのキー指定等で使用）
            /// </summary>
            /// <param name="breakingReward"></param>
            /// <returns></returns>
            public override int GetHashCode(BreakingReward breakingReward)
            {
                // Every value gets the same hash, which agrees with Equals.
                return 0;
            }
        }

        /// <summary>
        /// 等しいか取得
        /// </summary>
        /// <param name="breakingReward"></param>
        /// <returns></returns>
        public bool EqualsValue(BreakingReward breakingReward)
        {
            // A null list equals only another null list. A null list and an empty list are
            // unequal, while two empty lists are equal through SequenceEqual.
            if (Items == null)
            {
                if (breakingReward.Items != null)
                {
                    return false;
                }
            }
            else if (breakingReward.Items == null)
            {
                return false;
            }
            else if (!Items.SequenceEqual(breakingReward.Items, new Item.ItemEqualityComparer()))
            {
                // SequenceEqual needs the same count and the same order, so [A, B] against [B, A]
                // is a mismatch even though the contents match. Each pair is judged by
                // Item.ItemEqualityComparer.
                return false;
            }
            if (StackedItems == null)
            {
                if (breakingReward.StackedItems != null)
                {
                    return false;
                }
            }
            else if (breakingReward.StackedItems == null)
            {
                return false;
            }
            else if (!StackedItems.SequenceEqual(breakingReward.StackedItems, new StackedItem.StackedItemEqualityComparer()))
            {
                // Stacked items are compared the same way, element by element in order, with
                // StackedItem.StackedItemEqualityComparer.
                return false;
            }
            // Returns true only when both lists match.
            return true;
        }
    }
}
