/*
 * One exchange store lineup entry as read from the server by key name. Optional values arrive as
 * nullable properties, each paired with a plain getter that reads a missing value as 0, and
 * IsSoldOut combines the limit type with the remaining count.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    /// <summary>
    /// An exchange store entry: the item given, the currency item spent, its schedule and limit.
    /// </summary>
    [Serializable]
    public class ExchangeStoreLineup {
        public ExchangeStoreLineup() {
        }
        [Belterio.Serialization.SerializeInfo("lineup_id", false)]
        public int LineupId { get; set; }
        [Belterio.Serialization.SerializeInfo("store_category", false)]
        public int StoreCategory { get; set; }
        [Belterio.Serialization.SerializeInfo("item", false)]
        public LANRIVEX.Api.MasterAbstractItem Item { get; set; }
        [Belterio.Serialization.SerializeInfo("currency_item", false)]
        public LANRIVEX.Api.MasterAbstractItem CurrencyItem { get; set; }
        [Belterio.Serialization.SerializeInfo("ribbon", false)]
        public int? RibbonNullable { get; set; }
        public int Ribbon {
            get {
                var result = this.RibbonNullable;
                return (result == null ? 0 : result.Value);
            }
        }
        [Belterio.Serialization.SerializeInfo("limit_type", false)]
        public int LimitType { get; set; }
        [Belterio.Serialization.SerializeInfo("limit_count", false)]
        public int LimitCount { get; set; }
        [Belterio.Serialization.SerializeInfo("remaining_count", false)]
        public int RemainingCount { get; set; }
        public bool IsSoldOut {
            get {
                // Unlimited entries are never sold out, whatever RemainingCount says; any other
                // limit type is sold out once the remaining count is 0.
                return LimitType != Constants.STORE_LIMIT_TYPE_UNLIMITED && RemainingCount == 0;
            }
        }
        [Belterio.Serialization.SerializeInfo("end_at", false)]
        public int? EndAtNullable { get; set; }
        /// <summary>
        /// A missing end time reads as 0 here; EndAtNullable keeps the difference between none and
        /// a value.
        /// </summary>
        public int EndAt {
            get {
                var result = this.EndAtNullable;
                return (result == null ? 0 : result.Value);
            }
        }
        [Belterio.Serialization.SerializeInfo("resell_at", false)]
        public int? ResellAtNullable { get; set; }
        /// <summary>
        /// Same for the resell time: null becomes 0.
        /// </summary>
        public int ResellAt {
            get {
                var result = this.ResellAtNullable;
                return (result == null ? 0 : result.Value);
            }
        }
        [Belterio.Serialization.SerializeInfo("updated_at", false)]
        public int UpdatedAt { get; set; }
    }
}
