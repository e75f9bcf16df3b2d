/*
 * Holds a friend's name, friend and login codes, total power, level, last login value, a leader
 * face and several optional integers. Each optional integer is stored in a nullable property that
 * carries the SerializeInfo key. Beside it sits a read-only int property that yields 0 when the
 * value is absent. EqualsValue compares those read-only forms, so a missing value and an explicit
 * 0 count as equal. Guild compares its member lists through this file's comparer.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class Friend {
        public Friend() {
        }
        [Belterio.Serialization.SerializeInfo("name", false)]
        public string Name { get; set; }
        [Belterio.Serialization.SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }
        [Belterio.Serialization.SerializeInfo("login_code", false)]
        public string LoginCode { get; set; }
        [Belterio.Serialization.SerializeInfo("total_power", false)]
        public int TotalPower { get; set; }
        [Belterio.Serialization.SerializeInfo("level", false)]
        public int Level { get; set; }
        /// <summary>
        /// Only the nullable property carries the SerializeInfo attribute; ArenaRank below reads
        /// from it.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("arena_rank", false)]
        public int? ArenaRankNullable { get; set; }
        /// <summary>
        /// Returns 0 when ArenaRankNullable is null. For example, null gives 0 and 12 gives 12.
        /// </summary>
        public int ArenaRank {
            get {
                var result = this.ArenaRankNullable;
                return (result == null ? 0 : result.Value);
            }
        }
        [Belterio.Serialization.SerializeInfo("latest_logged_in_at", false)]
        public int LatestLoggedInAt { get; set; }
        [Belterio.Serialization.SerializeInfo("leader", false)]
        public LANRIVEX.Api.CharacterFace Leader { get; set; }
        /// <summary>
        /// Follows the arena_rank pattern: nullable storage plus a getter that defaults to 0.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("guild_id", false)]
        public int? GuildIdNullable { get; set; }
        public int GuildId {
            get {
                var result = this.GuildIdNullable;
                return (result == null ? 0 : result.Value);
            }
        }
        [Belterio.Serialization.SerializeInfo("chat_channel", false)]
        public int? ChatChannelNullable { get; set; }
        public int ChatChannel {
            get {
                var result = this.ChatChannelNullable;
                return (result == null ? 0 : result.Value);
            }
        }
        [Belterio.Serialization.SerializeInfo("received_at", false)]
        public int? ReceivedAtNullable { get; set; }
        public int ReceivedAt {
            get {
                var result = this.ReceivedAtNullable;
                return (result == null ? 0 : result.Value);
            }
        }
        /// <summary>
        /// The argument must be non-null. Fields are checked in declaration order, and the first
        /// difference returns false.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.Friend friend) {
            if (Name != friend.Name) {
                return false;
            }
            if (FriendCode != friend.FriendCode) {
                return false;
            }
            if (LoginCode != friend.LoginCode) {
                return false;
            }
            if (TotalPower != friend.TotalPower) {
                return false;
            }
            if (Level != friend.Level) {
                return false;
            }
            // Compares the defaulted values, so ArenaRankNullable null on one side and 0 on the
            // other passes this check.
            if (ArenaRank != friend.ArenaRank) {
                return false;
            }
            if (LatestLoggedInAt != friend.LatestLoggedInAt) {
                return false;
            }
            // A null Leader matches only a null one. Otherwise CharacterFace.EqualsValue compares
            // the job, hair and face codes.
            if ((Leader == null)) {
                if ((friend.Leader != null)) {
                    return false;
                }
            }
            else {
                if ((friend.Leader == null)) {
                    return false;
                }
                if (!Leader.EqualsValue(friend.Leader)) {
                    return false;
                }
            }
            if (GuildId != friend.GuildId) {
                return false;
            }
            if (ChatChannel != friend.ChatChannel) {
                return false;
            }
            if (ReceivedAt != friend.ReceivedAt) {
                return false;
            }
            return true;
        }
        public class FriendEqualityComparer : EqualityComparer<LANRIVEX.Api.Friend> {
            public FriendEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.Friend v1, LANRIVEX.Api.Friend v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.Friend friend) {
                // Hashes FriendCode with string's own hash, which matches the ordinal comparison
                // of FriendCode in EqualsValue. A null code gives 0.
                return friend.FriendCode == null ? 0 : friend.FriendCode.GetHashCode();
            }
        }
    }
}
