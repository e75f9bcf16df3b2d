/*
 * Pairs a stage id with a user status value, with value equality over both fields and a comparer
 * that hashes by Id.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ActiveMasterStage
    {
        public ActiveMasterStage()
        {
        }

        [SerializeInfo("id", false)]
        public int Id { get; set; }

        [SerializeInfo("user_status", false)]
        public int UserStatus { get; set; }

        public class ActiveMasterStageEqualityComparer : EqualityComparer<ActiveMasterStage>
        {
            public override bool Equals(ActiveMasterStage v1, ActiveMasterStage v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(ActiveMasterStage activeMasterStage)
            {
                return activeMasterStage.Id;
            }
        }

        /// <summary>
        /// Two records match only when both Id and UserStatus are equal. Stages with the same Id
        /// but a different status share a hash but compare unequal.
        /// </summary>
        public bool EqualsValue(ActiveMasterStage activeMasterStage)
        {
            if (Id != activeMasterStage.Id)
            {
                return false;
            }
            if (UserStatus != activeMasterStage.UserStatus)
            {
                return false;
            }
            return true;
        }
    }
}
