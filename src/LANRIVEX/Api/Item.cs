/*
 * Holds one item record as plain properties keyed by SerializeInfo names, and gives it a value
 * equality that other records reuse when they compare item lists. EqualsValue checks the scalar
 * fields in declaration order, then both socket lists element by element through the socket types'
 * own comparers, then CreatedAt, and stops at the first difference. ItemEqualityComparer wraps
 * EqualsValue so the same rule can feed LINQ and hashed collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANRIVEX.Api
{
    [Serializable]
    public class Item
    {
        [Belterio.Serialization.SerializeInfo("id")]
        public ulong Id { get; set; }
        [Belterio.Serialization.SerializeInfo("master_item_id")]
        public int MasterItemId { get; set; }
        [Belterio.Serialization.SerializeInfo("level")]
        public int Level { get; set; }
        [Belterio.Serialization.SerializeInfo("exp")]
        public int Exp { get; set; }
        [Belterio.Serialization.SerializeInfo("master_skill_id")]
        public int MasterSkillId { get; set; }
        [Belterio.Serialization.SerializeInfo("skill_level")]
        public int SkillLevel { get; set; }
        [Belterio.Serialization.SerializeInfo("evolution")]
        public int Evolution { get; set; }
        [Belterio.Serialization.SerializeInfo("guard")]
        public bool Guard { get; set; }
        [Belterio.Serialization.SerializeInfo("normal_sockets")]
        public List<LANRIVEX.Api.NormalSocket> NormalSockets { get; set; }
        [Belterio.Serialization.SerializeInfo("random_sockets")]
        public List<LANRIVEX.Api.RandomSocket> RandomSockets { get; set; }
        [Belterio.Serialization.SerializeInfo("created_at")]
        public int CreatedAt { get; set; }

        /// <summary>
        /// Compares every property, so the argument must be non-null because its fields are read
        /// directly. A null list equals only a null list, which means null and an empty list count
        /// as different.
        /// </summary>
        public bool EqualsValue(Item item)
        {
            if (!this.Id.Equals(item.Id)) { return false; }
            if (!this.MasterItemId.Equals(item.MasterItemId)) { return false; }
            if (!this.Level.Equals(item.Level)) { return false; }
            if (!this.Exp.Equals(item.Exp)) { return false; }
            if (!this.MasterSkillId.Equals(item.MasterSkillId)) { return false; }
            if (!this.SkillLevel.Equals(item.SkillLevel)) { return false; }
            if (!this.Evolution.Equals(item.Evolution)) { return false; }
            if (!this.Guard.Equals(item.Guard)) { return false; }
            if (this.NormalSockets == null)
            {
                if (item.NormalSockets != null) { return false; }
            }
            else
            {
                if (item.NormalSockets == null) { return false; }
                // SequenceEqual is order-sensitive and needs equal lengths: sockets in slots [1,
                // 2] against [2, 1] make the items unequal even with the same contents.
                if (!this.NormalSockets.SequenceEqual(item.NormalSockets, new NormalSocket.NormalSocketEqualityComparer())) { return false; }
            }
            if (this.RandomSockets == null)
            {
                if (item.RandomSockets != null) { return false; }
            }
            else
            {
                if (item.RandomSockets == null) { return false; }
                if (!this.RandomSockets.SequenceEqual(item.RandomSockets, new RandomSocket.RandomSocketEqualityComparer())) { return false; }
            }
            if (!this.CreatedAt.Equals(item.CreatedAt)) { return false; }

            return true;
        }

        public class ItemEqualityComparer : EqualityComparer<Item>
        {
            public override bool Equals(Item v1, Item v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Hashing only Id stays consistent with Equals, because equal items always share Id;
            /// items with the same Id but other differences just collide.
            /// </summary>
            public override int GetHashCode(Item item)
            {
                return item.Id.GetHashCode();
            }
        }
    }
}
