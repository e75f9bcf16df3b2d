/*
 * Holds a guild record: id, name, introduction, information, recruitment and initiation values,
 * members as Friend objects, the owner's friend code and a bonus rate. It compares two records by
 * value. EqualsValue checks the id, the three strings and the two integers, then the members in
 * order through Friend's comparer, then the owner code and bonus rate. It returns false at the
 * first mismatch.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class Guild {
        public Guild() {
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
        [Belterio.Serialization.SerializeInfo("members", false)]
        public List<LANRIVEX.Api.Friend> Members { get; set; }
        [Belterio.Serialization.SerializeInfo("owner_friend_code", false)]
        public string OwnerFriendCode { get; set; }
        [Belterio.Serialization.SerializeInfo("guild_bonus_rate", false)]
        public int GuildBonusRate { get; set; }
        /// <summary>
        /// The argument must be non-null. Strings compare ordinally and case-sensitively, with null
        /// matching only null.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.Guild guild) {
            if (Id != guild.Id) {
                return false;
            }
            if (Name != guild.Name) {
                return false;
            }
            if (Introduction != guild.Introduction) {
                return false;
            }
            if (Information != guild.Information) {
                return false;
            }
            if (Recruitment != guild.Recruitment) {
                return false;
            }
            if (Initiation != guild.Initiation) {
                return false;
            }
            // The casts to object make these reference null checks. A null member list and an
            // empty one are unequal.
            if (((object)Members == null)) {
                if (((object)guild.Members != null)) {
                    return false;
                }
            }
            else {
                if (((object)guild.Members == null)) {
                    return false;
                }
                // Each member pair goes through Friend.EqualsValue, so an absent optional value
                // that reads as 0 matches one that holds 0. The lists must also have the same
                // length and order.
                if (!Members.SequenceEqual(guild.Members, new LANRIVEX.Api.Friend.FriendEqualityComparer())) {
                    return false;
                }
            }
            if (OwnerFriendCode != guild.OwnerFriendCode) {
                return false;
            }
            if (GuildBonusRate != guild.GuildBonusRate) {
                return false;
            }
            return true;
        }
        public class GuildEqualityComparer : EqualityComparer<LANRIVEX.Api.Guild> {
            public GuildEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.Guild v1, LANRIVEX.Api.Guild v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.Guild guild) {
                // Hashes by Id, a field that EqualsValue requires to match.
                return guild.Id;
            }
        }
    }
}
