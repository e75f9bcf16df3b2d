/*
 * Wraps the list of cleared master mission ids. Equality requires both lists to be null, or both
 * present with the same ids in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANRIVEX.Api
{
    [Serializable]
    public class Notifications
    {
        [Belterio.Serialization.SerializeInfo("cleared_master_mission_ids")]
        public List<int> ClearedMasterMissionIds { get; set; }

        public bool EqualsValue(Notifications notifications)
        {
            if (this.ClearedMasterMissionIds == null)
            {
                if (notifications.ClearedMasterMissionIds != null) { return false; }
            }
            else
            {
                if (notifications.ClearedMasterMissionIds == null) { return false; }
                // Uses the default int comparer, so [3, 7] and [7, 3] count as different.
                if (!this.ClearedMasterMissionIds.SequenceEqual(notifications.ClearedMasterMissionIds)) { return false; }
            }

            return true;
        }

        public class NotificationsEqualityComparer : EqualityComparer<Notifications>
        {
            public override bool Equals(Notifications v1, Notifications v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(Notifications notifications)
            {
                // A constant hash never contradicts EqualsValue, but it puts every instance in one
                // bucket.
                return 0;
            }
        }
    }
}
