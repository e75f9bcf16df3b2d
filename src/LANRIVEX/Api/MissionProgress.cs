/*
 * Holds a mission's current and target counts. Each count is optional on the record and is read
 * through a getter that turns null into 0. Equality and hashing use those getters, so a missing
 * count equals an explicit 0.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class MissionProgress
    {
        [Belterio.Serialization.SerializeInfo("current")]
        public int? CurrentNullable { get; set; }
        /// <summary>
        /// For example, a CurrentNullable of null and a CurrentNullable of 0 both read as Current
        /// 0.
        /// </summary>
        public int Current { get
        {
            {
                return this.CurrentNullable ?? default(int);
            }
        }
        }
        [Belterio.Serialization.SerializeInfo("target")]
        public int? TargetNullable { get; set; }
        public int Target { get
        {
            {
                return this.TargetNullable ?? default(int);
            }
        }
        }

        public bool EqualsValue(MissionProgress missionProgress)
        {
            if (!this.Current.Equals(missionProgress.Current)) { return false; }
            if (!this.Target.Equals(missionProgress.Target)) { return false; }

            return true;
        }

        public class MissionProgressEqualityComparer : EqualityComparer<MissionProgress>
        {
            public override bool Equals(MissionProgress v1, MissionProgress v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(MissionProgress missionProgress)
            {
                // Hashing on Current agrees with EqualsValue; progress of 3 of 10 and 3 of 20
                // share a hash but differ.
                return missionProgress.Current;
            }
        }
    }
}
