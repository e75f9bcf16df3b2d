/*
 * Wraps a single stage type taken from the nested MatchStageType enum. Equality and hashing are
 * both based on that one value.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class MatchStage
    {
        [Belterio.Serialization.SerializeInfo("type")]
        public LANRIVEX.Api.MatchStage.MatchStageType Type { get; set; }

        public bool EqualsValue(MatchStage matchStage)
        {
            if (!this.Type.Equals(matchStage.Type)) { return false; }

            return true;
        }

        public class MatchStageEqualityComparer : EqualityComparer<MatchStage>
        {
            public override bool Equals(MatchStage v1, MatchStage v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(MatchStage matchStage)
            {
                return matchStage.Type.GetHashCode();
            }
        }

        /// <summary>
        /// Values run from 0 to 2. Type can still hold a number outside that range, because C# does
        /// not range-check enums.
        /// </summary>
        public enum MatchStageType
        {
            Stage1 = 0,
            Stage2 = 1,
            Stage3 = 2,
        }
    }
}
