/*
 * Pairs a string key with an integer value and compares both fields by value.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class ConstantInteger {
        public ConstantInteger() {
        }
        [Belterio.Serialization.SerializeInfo("key", false)]
        public string Key { get; set; }
        [Belterio.Serialization.SerializeInfo("value", false)]
        public int Value { get; set; }
        public bool EqualsValue(LANRIVEX.Api.ConstantInteger constantInteger) {
            // Keys compare by ordinal string equality, and null equals only null.
            if (Key != constantInteger.Key) {
                return false;
            }
            if (Value != constantInteger.Value) {
                return false;
            }
            return true;
        }
        public class ConstantIntegerEqualityComparer : EqualityComparer<LANRIVEX.Api.ConstantInteger> {
            public ConstantIntegerEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.ConstantInteger v1, LANRIVEX.Api.ConstantInteger v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.ConstantInteger constantInteger) {
                // The ordinal string hash agrees with the ordinal key comparison in EqualsValue. A
                // null key hashes to 0.
                int hash = constantInteger.Key == null ? 0 : StringComparer.Ordinal.GetHashCode(constantInteger.Key);
                // Example: a null key with value 5 gives 0*31+5 = 5. unchecked lets large hashes
                // wrap instead of throwing.
                return unchecked(hash * 31 + constantInteger.Value);
            }
        }
    }
}
