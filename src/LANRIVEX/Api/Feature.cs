/*
 * Stores an integer id with a viewed flag and compares both by value.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class Feature {
        public Feature() {
        }
        [Belterio.Serialization.SerializeInfo("id", false)]
        public int Id { get; set; }
        [Belterio.Serialization.SerializeInfo("viewed", false)]
        public bool Viewed { get; set; }
        /// <summary>
        /// The argument must be non-null. A feature with the same id but a different Viewed flag is
        /// not equal.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.Feature feature) {
            if (Id != feature.Id) {
                return false;
            }
            if (Viewed != feature.Viewed) {
                return false;
            }
            return true;
        }
        public class FeatureEqualityComparer : EqualityComparer<LANRIVEX.Api.Feature> {
            public FeatureEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.Feature v1, LANRIVEX.Api.Feature v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.Feature feature) {
                // Hashes by Id, which EqualsValue also requires to match.
                return feature.Id;
            }
        }
    }
}
