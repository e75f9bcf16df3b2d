/*
 * Describes one campaign as read from serialized data: its id, type, start and end values, days of
 * the week, optional rate fields and target ids. The optional numeric fields are stored as
 * nullable values and read through wrappers that turn a missing value into 0. EqualsValue compares
 * campaigns field by field, and the nested comparer hashes by Id so that sets and dictionaries can
 * use that comparison.
 */
using System.Collections.Generic;
using System.Linq;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ActiveCampaign
    {
        public ActiveCampaign()
        {
        }

        [SerializeInfo("id", false)]
        public int Id { get; set; }

        [SerializeInfo("type", false)]
        public int Type { get; set; }

        [SerializeInfo("start_at", false)]
        public int StartAt { get; set; }

        [SerializeInfo("end_at", false)]
        public int EndAt { get; set; }

        [SerializeInfo("day_of_weeks", false)]
        public List<int> DayOfWeeks { get; set; }

        /// <summary>
        /// Raw optional value, where null means the key was absent; read EffectRate for a plain
        /// number.
        /// </summary>
        [SerializeInfo("effect_rate", false)]
        public int? EffectRateNullable { get; set; }

        /// <summary>
        /// A missing rate becomes 0, so a campaign without "effect_rate" reads the same as one that
        /// sends 0.
        /// </summary>
        public int EffectRate
        {
            get
            {
                var result = EffectRateNullable;
                return result != null ? result.Value : 0;
            }
        }

        [SerializeInfo("rate_numerator", false)]
        public int? RateNumeratorNullable { get; set; }

        public int RateNumerator
        {
            get
            {
                var result = RateNumeratorNullable;
                return result != null ? result.Value : 0;
            }
        }

        [SerializeInfo("rate_denominator", false)]
        public int? RateDenominatorNullable { get; set; }

        public int RateDenominator
        {
            get
            {
                var result = RateDenominatorNullable;
                return result != null ? result.Value : 0;
            }
        }

        [SerializeInfo("target_ids", false)]
        public List<int> TargetIdsNullable { get; set; }

        /// <summary>
        /// Passes the list through unchanged, so null stays null.
        /// </summary>
        public List<int> TargetIds
        {
            get
            {
                return TargetIdsNullable;
            }
        }

        public class ActiveCampaignEqualityComparer : EqualityComparer<ActiveCampaign>
        {
            public override bool Equals(ActiveCampaign v1, ActiveCampaign v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(ActiveCampaign activeCampaign)
            {
                // The hash is Id alone. Campaigns that are equal by EqualsValue always share an
                // Id, so the hash stays consistent with equality.
                return activeCampaign.Id;
            }
        }

        /// <summary>
        /// Numeric fields are compared through the defaulting wrappers, so EffectRateNullable null
        /// on one side and 0 on the other counts as equal. Day and target lists are compared in
        /// order, so [1, 2] and [2, 1] differ. A null list differs from an empty one.
        /// </summary>
        public bool EqualsValue(ActiveCampaign activeCampaign)
        {
            if (Id != activeCampaign.Id)
            {
                return false;
            }
            if (Type != activeCampaign.Type)
            {
                return false;
            }
            if (StartAt != activeCampaign.StartAt)
            {
                return false;
            }
            if (EndAt != activeCampaign.EndAt)
            {
                return false;
            }
            if (DayOfWeeks == null)
            {
                if (activeCampaign.DayOfWeeks != null)
                {
                    return false;
                }
            }
            else
            {
                if (activeCampaign.DayOfWeeks == null)
                {
                    return false;
                }
                if (!DayOfWeeks.SequenceEqual(activeCampaign.DayOfWeeks))
                {
                    return false;
                }
            }
            if (EffectRate != activeCampaign.EffectRate)
            {
                return false;
            }
            if (RateNumerator != activeCampaign.RateNumerator)
            {
                return false;
            }
            if (RateDenominator != activeCampaign.RateDenominator)
            {
                return false;
            }
            if (TargetIds == null)
            {
                if (activeCampaign.TargetIds != null)
                {
                    return false;
                }
            }
            else
            {
                if (activeCampaign.TargetIds == null)
                {
                    return false;
                }
                if (!TargetIds.SequenceEqual(activeCampaign.TargetIds))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
