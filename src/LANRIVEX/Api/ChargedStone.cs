/*
 * Records an Amount for a StoreType and compares two records by value, StoreType first and then
 * Amount.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class ChargedStone {
        public ChargedStone() {
        }
        [Belterio.Serialization.SerializeInfo("store_type", false)]
        public LANRIVEX.Api.Store.StoreType StoreType { get; set; }
        [Belterio.Serialization.SerializeInfo("amount", false)]
        public int Amount { get; set; }
        /// <summary>
        /// The argument must be non-null, and both fields must match for a true result.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.ChargedStone chargedStone) {
            if (StoreType != chargedStone.StoreType) {
                return false;
            }
            if (Amount != chargedStone.Amount) {
                return false;
            }
            return true;
        }
        public class ChargedStoneEqualityComparer : EqualityComparer<LANRIVEX.Api.ChargedStone> {
            public ChargedStoneEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.ChargedStone v1, LANRIVEX.Api.ChargedStone v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.ChargedStone chargedStone) {
                // Hashes by StoreType only. Records with the same StoreType but different Amounts
                // share a hash and are separated by Equals.
                return chargedStone.StoreType.GetHashCode();
            }
        }
    }
}
