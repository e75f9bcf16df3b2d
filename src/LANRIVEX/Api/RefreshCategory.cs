/*
 * Has no properties, so every instance equals every other and all of them hash to 0. It also nests
 * the RefreshCategoryName enum, with Stone as 0 and Item as 1.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class RefreshCategory
    {
        /// <summary>
        /// Returns true without reading the argument, so even a null argument passes.
        /// </summary>
        public bool EqualsValue(RefreshCategory refreshCategory)
        {
            return true;
        }

        public class RefreshCategoryEqualityComparer : EqualityComparer<RefreshCategory>
        {
            public override bool Equals(RefreshCategory v1, RefreshCategory v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(RefreshCategory refreshCategory)
            {
                return 0;
            }
        }

        public enum RefreshCategoryName
        {
            Stone = 0,
            Item = 1,
        }
    }
}
