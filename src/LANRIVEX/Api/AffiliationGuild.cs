/*
 * Holds a guild affiliation read from serialized data: a friend code, an optional id and an
 * optional name. Wrappers default a missing id to 0 and a missing name to an empty string, and
 * equality compares all three fields through those wrappers.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class AffiliationGuild
    {
        public AffiliationGuild()
        {
        }

        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }

        [SerializeInfo("id", false)]
        public int? IdNullable { get; set; }

        /// <summary>
        /// An absent "id" reads as 0, and this is also the value the comparer hashes by.
        /// </summary>
        public int Id
        {
            get
            {
                var result = IdNullable;
                return result != null ? result.Value : 0;
            }
        }

        [SerializeInfo("name", false)]
        public string NameNullable { get; set; }

        public string Name
        {
            get
            {
                return NameNullable ?? string.Empty;
            }
        }

        public class AffiliationGuildEqualityComparer : EqualityComparer<AffiliationGuild>
        {
            public override bool Equals(AffiliationGuild v1, AffiliationGuild v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(AffiliationGuild affiliationGuild)
            {
                return affiliationGuild.Id;
            }
        }

        /// <summary>
        /// Name and Id go through their defaults, so a guild with no name equals one whose name is
        /// empty. FriendCode is compared raw, so there null and an empty string differ.
        /// </summary>
        public bool EqualsValue(AffiliationGuild affiliationGuild)
        {
            if (FriendCode != affiliationGuild.FriendCode)
            {
                return false;
            }
            if (Id != affiliationGuild.Id)
            {
                return false;
            }
            if (Name != affiliationGuild.Name)
            {
                return false;
            }
            return true;
        }
    }
}
