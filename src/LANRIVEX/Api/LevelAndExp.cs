/*
 * Pairs a level with an experience value, and Reward keeps one from before and one from after. Two
 * instances are equal only when both numbers match.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class LevelAndExp
    {
        [Belterio.Serialization.SerializeInfo("level")]
        public int Level { get; set; }
        [Belterio.Serialization.SerializeInfo("exp")]
        public int Exp { get; set; }

        public bool EqualsValue(LevelAndExp levelAndExp)
        {
            if (!this.Level.Equals(levelAndExp.Level)) { return false; }
            if (!this.Exp.Equals(levelAndExp.Exp)) { return false; }

            return true;
        }

        public class LevelAndExpEqualityComparer : EqualityComparer<LevelAndExp>
        {
            public override bool Equals(LevelAndExp v1, LevelAndExp v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Level alone is the hash, so level 5 with exp 100 and level 5 with exp 200 collide
            /// yet compare unequal.
            /// </summary>
            public override int GetHashCode(LevelAndExp levelAndExp)
            {
                return levelAndExp.Level;
            }
        }
    }
}
