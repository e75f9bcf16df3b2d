/*
 * Links a mission id to the abstract item it grants. Two rewards are equal when the ids match and
 * the items are either both null or equal by AbstractItem.EqualsValue. The comparer hashes by
 * MissionId.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class MissionReward
    {
        [Belterio.Serialization.SerializeInfo("mission_id")]
        public int MissionId { get; set; }
        [Belterio.Serialization.SerializeInfo("abstract_item")]
        public AbstractItem AbstractItem { get; set; }

        /// <summary>
        /// The argument must be non-null. The mission id is checked first, so a mismatch returns
        /// before the item comparison runs.
        /// </summary>
        public bool EqualsValue(MissionReward missionReward)
        {
            if (!this.MissionId.Equals(missionReward.MissionId)) { return false; }
            if (this.AbstractItem == null)
            {
                if (missionReward.AbstractItem != null) { return false; }
            }
            else
            {
                if (missionReward.AbstractItem == null) { return false; }
                if (!this.AbstractItem.EqualsValue(missionReward.AbstractItem)) { return false; }
            }

            return true;
        }

        public class MissionRewardEqualityComparer : EqualityComparer<MissionReward>
        {
            public override bool Equals(MissionReward v1, MissionReward v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(MissionReward missionReward)
            {
                // Equal rewards always share MissionId, which keeps this hash consistent with
                // equality.
                return missionReward.MissionId;
            }
        }
    }
}
