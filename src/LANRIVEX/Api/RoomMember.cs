/*
 * Describes one room member: friend code, name, ready flag, total power, level and leader.
 * Equality checks each in turn and passes the leader to CharacterFace.EqualsValue when both sides
 * have one. The comparer hashes by friend code.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class RoomMember
    {
        [Belterio.Serialization.SerializeInfo("friend_code")]
        public string FriendCode { get; set; }
        [Belterio.Serialization.SerializeInfo("name")]
        public string Name { get; set; }
        [Belterio.Serialization.SerializeInfo("ready")]
        public bool Ready { get; set; }
        [Belterio.Serialization.SerializeInfo("total_power")]
        public int TotalPower { get; set; }
        [Belterio.Serialization.SerializeInfo("level")]
        public int Level { get; set; }
        [Belterio.Serialization.SerializeInfo("leader")]
        public LANRIVEX.Api.CharacterFace Leader { get; set; }

        public bool EqualsValue(RoomMember roomMember)
        {
            // String != compares contents and accepts null on either side, so two null friend
            // codes match.
            if (this.FriendCode != roomMember.FriendCode) { return false; }
            if (this.Name != roomMember.Name) { return false; }
            if (!this.Ready.Equals(roomMember.Ready)) { return false; }
            if (!this.TotalPower.Equals(roomMember.TotalPower)) { return false; }
            if (!this.Level.Equals(roomMember.Level)) { return false; }
            // Two null leaders count as a match, and exactly one null fails before EqualsValue
            // would be called.
            if (this.Leader == null)
            {
                if (roomMember.Leader != null) { return false; }
            }
            else
            {
                if (roomMember.Leader == null) { return false; }
                if (!this.Leader.EqualsValue(roomMember.Leader)) { return false; }
            }

            return true;
        }

        public class RoomMemberEqualityComparer : EqualityComparer<RoomMember>
        {
            public override bool Equals(RoomMember v1, RoomMember v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(RoomMember roomMember)
            {
                // A null friend code hashes to 0 instead of throwing. Equal members always share
                // the friend code, so the hash stays consistent.
                return roomMember.FriendCode == null ? 0 : roomMember.FriendCode.GetHashCode();
            }
        }
    }
}
