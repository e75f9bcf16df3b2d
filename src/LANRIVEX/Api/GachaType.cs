/*
 * Wraps a single Gacha enum value and compares instances by that value.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class GachaType {
        public GachaType() {
        }
        /// <summary>
        /// An instance made with the parameterless constructor has Type Normal, since 0 is the
        /// enum's default.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("type", false)]
        public LANRIVEX.Api.GachaType.Gacha Type { get; set; }
        public bool EqualsValue(LANRIVEX.Api.GachaType gachaType) {
            if (Type != gachaType.Type) {
                return false;
            }
            return true;
        }
        public class GachaTypeEqualityComparer : EqualityComparer<LANRIVEX.Api.GachaType> {
            public GachaTypeEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.GachaType v1, LANRIVEX.Api.GachaType v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.GachaType gachaType) {
                // Hashes the enum value, which is consistent with the != comparison in
                // EqualsValue.
                return gachaType.Type.GetHashCode();
            }
        }
        /// <summary>
        /// The explicit numbers fix each member's integer value, so reordering the members does not
        /// change those values.
        /// </summary>
        public enum Gacha {
            Normal = 0,
            Mix = 1,
            Knight = 2,
            Healer = 3,
            Hunter = 4,
            Campaign1 = 5,
            Campaign2 = 6,
            Campaign3 = 7,
            Event1 = 8,
            Event2 = 9,
            Event3 = 10,
        }
    }
}
