/*
 * Gathers what a reward grants: level and experience before and after, gold, exp and stamina, a
 * first-time flag, lists of items, stacked items, monolith and gems, and an optional breaking
 * reward. EqualsValue walks these in declaration order and returns at the first difference. Nested
 * records go to their own EqualsValue, and lists go to SequenceEqual with the matching element
 * comparer. The flag is compared through a getter that supplies a default, so a missing first flag
 * matches false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANRIVEX.Api
{
    [Serializable]
    public class Reward
    {
        [Belterio.Serialization.SerializeInfo("before")]
        public LevelAndExp Before { get; set; }
        [Belterio.Serialization.SerializeInfo("after")]
        public LevelAndExp After { get; set; }
        [Belterio.Serialization.SerializeInfo("gold")]
        public int Gold { get; set; }
        [Belterio.Serialization.SerializeInfo("exp")]
        public int Exp { get; set; }
        [Belterio.Serialization.SerializeInfo("stamina")]
        public int Stamina { get; set; }
        [Belterio.Serialization.SerializeInfo("first")]
        public bool? FirstNullable { get; set; }
        /// <summary>
        /// True only when the flag is present and true; for example, null and false both read as
        /// false.
        /// </summary>
        public bool First { get
        {
            {
                var ret = this.FirstNullable;
                return ret.HasValue && ret.Value;
            }
        }
        }
        [Belterio.Serialization.SerializeInfo("items")]
        public List<Item> Items { get; set; }
        [Belterio.Serialization.SerializeInfo("stacked_items")]
        public List<StackedItem> StackedItems { get; set; }
        [Belterio.Serialization.SerializeInfo("monolith")]
        public List<StackedItem> Monolith { get; set; }
        [Belterio.Serialization.SerializeInfo("gem")]
        public List<Jewel> Gem { get; set; }
        [Belterio.Serialization.SerializeInfo("breaking")]
        public BreakingReward BreakingNullable { get; set; }
        /// <summary>
        /// Returns the stored object unchanged, so null stays null rather than being replaced by a
        /// default.
        /// </summary>
        public BreakingReward Breaking { get { return this.BreakingNullable; } }

        /// <summary>
        /// The argument must be non-null. Nested records follow one pattern: both null matches,
        /// exactly one null fails, and otherwise their EqualsValue decides.
        /// </summary>
        public bool EqualsValue(Reward reward)
        {
            if (this.Before == null)
            {
                if (reward.Before != null) { return false; }
            }
            else
            {
                if (reward.Before == null) { return false; }
                if (!this.Before.EqualsValue(reward.Before)) { return false; }
            }
            if (this.After == null)
            {
                if (reward.After != null) { return false; }
            }
            else
            {
                if (reward.After == null) { return false; }
                if (!this.After.EqualsValue(reward.After)) { return false; }
            }
            if (!this.Gold.Equals(reward.Gold)) { return false; }
            if (!this.Exp.Equals(reward.Exp)) { return false; }
            if (!this.Stamina.Equals(reward.Stamina)) { return false; }
            // Comparing First rather than FirstNullable makes a null flag on one side equal to
            // false on the other.
            if (this.First != reward.First) { return false; }
            if (this.Items == null)
            {
                if (reward.Items != null) { return false; }
            }
            else
            {
                if (reward.Items == null) { return false; }
                // Order and length both count: items [A, B] against [B, A] fail, even when each
                // item matches one on the other side.
                if (!this.Items.SequenceEqual(reward.Items, new Item.ItemEqualityComparer())) { return false; }
            }
            if (this.StackedItems == null)
            {
                if (reward.StackedItems != null) { return false; }
            }
            else
            {
                if (reward.StackedItems == null) { return false; }
                if (!this.StackedItems.SequenceEqual(reward.StackedItems, new StackedItem.StackedItemEqualityComparer())) { return false; }
            }
            if (this.Monolith == null)
            {
                if (reward.Monolith != null) { return false; }
            }
            else
            {
                if (reward.Monolith == null) { return false; }
                // Monolith holds StackedItem entries, so it reuses the stacked item comparer.
                if (!this.Monolith.SequenceEqual(reward.Monolith, new StackedItem.StackedItemEqualityComparer())) { return false; }
            }
            if (this.Gem == null)
            {
                if (reward.Gem != null) { return false; }
            }
            else
            {
                if (reward.Gem == null) { return false; }
                if (!this.Gem.SequenceEqual(reward.Gem, new Jewel.JewelEqualityComparer())) { return false; }
            }
            // Breaking and BreakingNullable return the same object, so this is a plain null check.
            if (this.Breaking == null)
            {
                if (reward.Breaking != null) { return false; }
            }
            else
            {
                if (reward.Breaking == null) { return false; }
                if (!this.Breaking.EqualsValue(reward.Breaking)) { return false; }
            }

            return true;
        }

        public class RewardEqualityComparer : EqualityComparer<Reward>
        {
            public override bool Equals(Reward v1, Reward v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(Reward reward)
            {
                // Hashing on Gold agrees with equality, because equal rewards always have the same
                // gold. Rewards with equal gold but other differences simply collide.
                return reward.Gold;
            }
        }
    }
}
