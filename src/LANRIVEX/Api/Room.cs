/*
 * Describes a room: its id, an optional code, the member list, the owner's friend code, a stage id
 * and an expiry. EqualsValue compares these in that order and matches members in sequence with
 * RoomMember's comparer. RoomEqualityComparer hashes by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANRIVEX.Api
{
    [Serializable]
    public class Room
    {
        [Belterio.Serialization.SerializeInfo("id")]
        public int Id { get; set; }
        [Belterio.Serialization.SerializeInfo("code")]
        public string CodeNullable { get; set; }
        /// <summary>
        /// A null code reads as empty. This gives the Equals call in EqualsValue a non-null
        /// receiver and makes null and empty codes compare equal.
        /// </summary>
        public string Code { get
        {
            {
                return this.CodeNullable ?? String.Empty;
            }
        }
        }
        [Belterio.Serialization.SerializeInfo("members")]
        public List<RoomMember> Members { get; set; }
        [Belterio.Serialization.SerializeInfo("owner_friend_code")]
        public string OwnerFriendCode { get; set; }
        [Belterio.Serialization.SerializeInfo("master_stage_id")]
        public int MasterStageId { get; set; }
        [Belterio.Serialization.SerializeInfo("expires_at")]
        public int ExpiresAt { get; set; }

        public bool EqualsValue(Room room)
        {
            if (!this.Id.Equals(room.Id)) { return false; }
            if (!this.Code.Equals(room.Code)) { return false; }
            if (this.Members == null)
            {
                if (room.Members != null) { return false; }
            }
            else
            {
                if (room.Members == null) { return false; }
                // Members must match in count and order, so the same players listed in a different
                // order make the rooms unequal.
                if (!this.Members.SequenceEqual(room.Members, new RoomMember.RoomMemberEqualityComparer())) { return false; }
            }
            if (this.OwnerFriendCode != room.OwnerFriendCode) { return false; }
            if (!this.MasterStageId.Equals(room.MasterStageId)) { return false; }
            if (!this.ExpiresAt.Equals(room.ExpiresAt)) { return false; }

            return true;
        }

        public class RoomEqualityComparer : EqualityComparer<Room>
        {
            public override bool Equals(Room v1, Room v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(Room room)
            {
                // Equal rooms always share Id, so it serves as a consistent hash.
                return room.Id;
            }
        }
    }
}
