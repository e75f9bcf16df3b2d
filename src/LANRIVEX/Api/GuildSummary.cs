/*
 * Carries the same id, name, introduction, information, recruitment, initiation and owner code
 * fields as Guild, with a member count instead of a member list and no bonus rate. EqualsValue
 * compares the fields in declaration order and returns false at the first difference. The nested
 * comparer lets collections and LINQ apply that rule, using Id as the hash.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class GuildSummary {
        public GuildSummary() {
        }
        [Belterio.Serialization.SerializeInfo("id", false)]
        public int Id { get; set; }
        [Belterio.Serialization.SerializeInfo("name", false)]
        public string Name { get; set; }
        [Belterio.Serialization.SerializeInfo("introduction", false)]
        public string Introduction { get; set; }
        [Belterio.Serialization.SerializeInfo("information", false)]
        public string Information { get; set; }
        [Belterio.Serialization.SerializeInfo("recruitment", false)]
        public int Recruitment { get; set; }
        [Belterio.Serialization.SerializeInfo("initiation", false)]
        public int Initiation { get; set; }
        [Belterio.Serialization.SerializeInfo("member_count", false)]
        public int MemberCount { get; set; }
        [Belterio.Serialization.SerializeInfo("owner_friend_code", false)]
        public string OwnerFriendCode { get; set; }
        /// <summary>
        /// The argument must be non-null. All fields are integers or strings, so no nested comparer
        /// is involved. Strings match ordinally, and null equals only null.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.GuildSummary guildSummary) {
            if (Id != guildSummary.Id) {
                return false;
            }
            if (Name != guildSummary.Name) {
                return false;
            }
            if (Introduction != guildSummary.Introduction) {
                return false;
            }
            if (Information != guildSummary.Information) {
                return false;
            }
            if (Recruitment != guildSummary.Recruitment) {
                return false;
            }
            if (Initiation != guildSummary.Initiation) {
                return false;
            }
            // Only the count is compared here. Two summaries whose guilds have different members
            // but the same count are equal if the other fields match.
            if (MemberCount != guildSummary.MemberCount) {
                return false;
            }
            if (OwnerFriendCode != guildSummary.OwnerFriendCode) {
                return false;
            }
            return true;
        }
        public class GuildSummaryEqualityComparer : EqualityComparer<LANRIVEX.Api.GuildSummary> {
            public GuildSummaryEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.GuildSummary v1, LANRIVEX.Api.GuildSummary v2) {
                // Calls EqualsValue on v1, so v1 must be non-null.
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.GuildSummary guildSummary) {
                // Hashes by Id, which EqualsValue also checks, so equal summaries hash alike.
                return guildSummary.Id;
            }
        }
    }
}
