/*
 * Records a master jewel id placed in a numbered slot. Item compares its random socket lists with
 * this type's comparer.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class RandomSocket
    {
        [Belterio.Serialization.SerializeInfo("master_jewel_id")]
        public int MasterJewelId { get; set; }
        [Belterio.Serialization.SerializeInfo("slot")]
        public int Slot { get; set; }

        /// <summary>
        /// Equal only when both the master jewel id and the slot match; the argument must be
        /// non-null.
        /// </summary>
        public bool EqualsValue(RandomSocket randomSocket)
        {
            if (!this.MasterJewelId.Equals(randomSocket.MasterJewelId)) { return false; }
            if (!this.Slot.Equals(randomSocket.Slot)) { return false; }

            return true;
        }

        public class RandomSocketEqualityComparer : EqualityComparer<RandomSocket>
        {
            public override bool Equals(RandomSocket v1, RandomSocket v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(RandomSocket randomSocket)
            {
                // The master jewel id is the hash, and equal sockets always share it.
                return randomSocket.MasterJewelId;
            }
        }
    }
}
