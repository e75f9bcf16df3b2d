/*
 * Holds the state of an arena queue as read from serialized data: group and arena ids, a code,
 * joinable and lock flags, two member lists, an auto lock-in value, the owner's friend code, and a
 * connection address and port. Optional values are stored as nullable and read through wrappers
 * that default to 0 or an empty string. GetSelf and TotalMember read the member lists directly.
 * EqualsValue compares two snapshots field by field for the nested comparer.
 */
using System.Collections.Generic;
using System.Linq;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class QueueInfo
    {
        public QueueInfo()
        {
        }

        /// <summary>
        /// Scans Members in order and returns the first entry whose FriendCode equals
        /// G.UserInfo.FriendCode, or null if none does. Members must be non-null, or reading Count
        /// throws NullReferenceException.
        /// </summary>
        public ArenaMember GetSelf()
        {
            var members = Members;
            for (var i = 0; i < members.Count; i++)
            {
                if (members[i].FriendCode == G.UserInfo.FriendCode)
                {
                    return members[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Adds the two lists, so 3 members and 2 others give 5. Both lists must be non-null.
        /// </summary>
        public int TotalMember
        {
            get
            {
                return Members.Count + Others.Count;
            }
        }

        [SerializeInfo("group_id", false)]
        public int? GroupIdNullable { get; set; }

        /// <summary>
        /// A missing "group_id" reads as 0, and the comparer hashes by this value.
        /// </summary>
        public int GroupId
        {
            get
            {
                var result = GroupIdNullable;
                return result != null ? result.Value : 0;
            }
        }

        [SerializeInfo("master_arena_id", false)]
        public int MasterArenaId { get; set; }

        [SerializeInfo("code", false)]
        public string CodeNullable { get; set; }

        /// <summary>
        /// A missing "code" reads as an empty string, so null and "" compare equal in EqualsValue.
        /// </summary>
        public string Code
        {
            get
            {
                return CodeNullable ?? string.Empty;
            }
        }

        [SerializeInfo("joinable", false)]
        public bool Joinable { get; set; }

        [SerializeInfo("locked_in", false)]
        public bool LockedIn { get; set; }

        [SerializeInfo("members", false)]
        public List<LANRIVEX.Api.ArenaMember> Members { get; set; }

        [SerializeInfo("others", false)]
        public List<LANRIVEX.Api.ArenaMember> Others { get; set; }

        [SerializeInfo("auto_lock_in_at", false)]
        public int AutoLockInAt { get; set; }

        [SerializeInfo("owner_friend_code", false)]
        public string OwnerFriendCode { get; set; }

        [SerializeInfo("ip_address", false)]
        public string IpAddressNullable { get; set; }

        public string IpAddress
        {
            get
            {
                return IpAddressNullable ?? string.Empty;
            }
        }

        [SerializeInfo("port", false)]
        public int? PortNullable { get; set; }

        /// <summary>
        /// A missing "port" reads as 0.
        /// </summary>
        public int Port
        {
            get
            {
                var result = PortNullable;
                return result != null ? result.Value : 0;
            }
        }

        public class QueueInfoEqualityComparer : EqualityComparer<QueueInfo>
        {
            public override bool Equals(QueueInfo v1, QueueInfo v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(QueueInfo queueInfo)
            {
                return queueInfo.GroupId;
            }
        }

        /// <summary>
        /// Compares each field in turn and stops at the first difference. Code, IpAddress, GroupId
        /// and Port go through their defaults. OwnerFriendCode is compared raw, so only there do
        /// null and "" differ. Member lists must match in length and order under ArenaMember's
        /// comparer, and a null list matches only null.
        /// </summary>
        public bool EqualsValue(QueueInfo queueInfo)
        {
            if (GroupId != queueInfo.GroupId)
            {
                return false;
            }
            if (MasterArenaId != queueInfo.MasterArenaId)
            {
                return false;
            }
            if (Code != queueInfo.Code)
            {
                return false;
            }
            if (Joinable != queueInfo.Joinable)
            {
                return false;
            }
            if (LockedIn != queueInfo.LockedIn)
            {
                return false;
            }
            if (Members == null)
            {
                if (queueInfo.Members != null)
                {
                    return false;
                }
            }
            else
            {
                if (queueInfo.Members == null)
                {
                    return false;
                }
                if (!Members.SequenceEqual(queueInfo.Members, new LANRIVEX.Api.ArenaMember.ArenaMemberEqualityComparer()))
                {
                    return false;
                }
            }
            if (Others == null)
            {
                if (queueInfo.Others != null)
                {
                    return false;
                }
            }
            else
            {
                if (queueInfo.Others == null)
                {
                    return false;
                }
                if (!Others.SequenceEqual(queueInfo.Others, new LANRIVEX.Api.ArenaMember.ArenaMemberEqualityComparer()))
                {
                    return false;
                }
            }
            if (AutoLockInAt != queueInfo.AutoLockInAt)
            {
                return false;
            }
            if (OwnerFriendCode != queueInfo.OwnerFriendCode)
            {
                return false;
            }
            if (IpAddress != queueInfo.IpAddress)
            {
                return false;
            }
            if (Port != queueInfo.Port)
            {
                return false;
            }
            return true;
        }
    }
}
