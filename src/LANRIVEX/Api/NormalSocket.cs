/*
 * Records a jewel id placed in a numbered slot. Item compares its normal socket lists through this
 * type's comparer.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class NormalSocket
    {
        [Belterio.Serialization.SerializeInfo("jewel_id")]
        public ulong JewelId { get; set; }
        [Belterio.Serialization.SerializeInfo("slot")]
        public int Slot { get; set; }

        /// <summary>
        /// Equal only when both the jewel id and the slot match; the argument must be non-null.
        /// </summary>
        public bool EqualsValue(NormalSocket normalSocket)
        {
            if (!this.JewelId.Equals(normalSocket.JewelId)) { return false; }
            if (!this.Slot.Equals(normalSocket.Slot)) { return false; }

            return true;
        }

        public class NormalSocketEqualityComparer : EqualityComparer<NormalSocket>
        {
            public override bool Equals(NormalSocket v1, NormalSocket v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(NormalSocket normalSocket)
            {
                // Hashes the jewel id alone, which equal sockets always share.
                return normalSocket.JewelId.GetHashCode();
            }
        }
    }
}
