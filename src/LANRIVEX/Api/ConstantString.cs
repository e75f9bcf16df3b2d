/*
 * Pairs a string key with a string value and compares both by ordinal string equality.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class ConstantString {
        public ConstantString() {
        }
        [Belterio.Serialization.SerializeInfo("key", false)]
        public string Key { get; set; }
        [Belterio.Serialization.SerializeInfo("value", false)]
        public string Value { get; set; }
        /// <summary>
        /// The argument must be non-null. Either field may be null, and a null field matches only
        /// null.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.ConstantString constantString) {
            if (Key != constantString.Key) {
                return false;
            }
            if (Value != constantString.Value) {
                return false;
            }
            return true;
        }
        public class ConstantStringEqualityComparer : EqualityComparer<LANRIVEX.Api.ConstantString> {
            public ConstantStringEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.ConstantString v1, LANRIVEX.Api.ConstantString v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.ConstantString constantString) {
                // Multiplies the key hash by 31 and adds the value hash, treating null as 0, so a
                // null key and null value give 0. unchecked lets the product wrap instead of
                // throwing.
                return unchecked((constantString.Key == null ? 0 : constantString.Key.GetHashCode()) * 31 + (constantString.Value == null ? 0 : constantString.Value.GetHashCode()));
            }
        }
    }
}
