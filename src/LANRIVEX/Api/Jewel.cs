/*
 * Holds one jewel record keyed by SerializeInfo names and defines its value equality as a match on
 * all five properties. Reward uses that rule when comparing its Gem list. JewelEqualityComparer
 * exposes the rule and hashes by Id.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class Jewel
    {
        [Belterio.Serialization.SerializeInfo("id")]
        public ulong Id { get; set; }
        [Belterio.Serialization.SerializeInfo("master_jewel_id")]
        public int MasterJewelId { get; set; }
        [Belterio.Serialization.SerializeInfo("level")]
        public int Level { get; set; }
        [Belterio.Serialization.SerializeInfo("sub")]
        public int Sub { get; set; }
        [Belterio.Serialization.SerializeInfo("created_at")]
        public int CreatedAt { get; set; }

        /// <summary>
        /// Stops at the first differing property; the argument must be non-null.
        /// </summary>
        public bool EqualsValue(Jewel jewel)
        {
            if (!this.Id.Equals(jewel.Id)) { return false; }
            if (!this.MasterJewelId.Equals(jewel.MasterJewelId)) { return false; }
            if (!this.Level.Equals(jewel.Level)) { return false; }
            if (!this.Sub.Equals(jewel.Sub)) { return false; }
            if (!this.CreatedAt.Equals(jewel.CreatedAt)) { return false; }

            return true;
        }

        public class JewelEqualityComparer : EqualityComparer<Jewel>
        {
            public override bool Equals(Jewel v1, Jewel v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Equal jewels always share Id, so hashing on Id alone agrees with Equals.
            /// </summary>
            public override int GetHashCode(Jewel jewel)
            {
                return jewel.Id.GetHashCode();
            }
        }
    }
}
