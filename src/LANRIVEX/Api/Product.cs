/*
 * Carries one store product as the serializer reads it from the keys in the attributes, then
 * exposes derived views on top of those values. The ribbon, banner code, end time and resell time
 * may be absent from the payload. Each of them has a nullable raw property and a plain getter that
 * turns a missing value into 0 or an empty string. IsSoldOut combines the limit type with the
 * remaining count, and the bonus items reuse MasterAbstractItem.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    /// <summary>
    /// A stone product sold through the platform store: its code and version, price, the stones
    /// and bonus items it gives, its schedule and limit.
    /// </summary>
    [Serializable]
    public class Product {
        public Product() {
        }
        /// <summary>
        /// Why the server refused a product at validation.
        /// </summary>
        public enum FailureType {
            /// <summary>
            /// The members keep their implicit values 0, 1 and 2 in declaration order, so
            /// reordering them changes the number each name maps to.
            /// </summary>
            ProductNotFound,
            NotEnoughFreeNotes,
            FreeStoneFull,
        }
        [Belterio.Serialization.SerializeInfo("product_code", false)]
        public string ProductCode { get; set; }
        [Belterio.Serialization.SerializeInfo("product_version", false)]
        public int ProductVersion { get; set; }
        [Belterio.Serialization.SerializeInfo("name", false)]
        public string Name { get; set; }
        [Belterio.Serialization.SerializeInfo("description", false)]
        public string Description { get; set; }
        [Belterio.Serialization.SerializeInfo("store_category", false)]
        public int StoreCategory { get; set; }
        [Belterio.Serialization.SerializeInfo("price", false)]
        public int Price { get; set; }
        [Belterio.Serialization.SerializeInfo("charged", false)]
        public int Charged { get; set; }
        [Belterio.Serialization.SerializeInfo("free", false)]
        public int Free { get; set; }
        [Belterio.Serialization.SerializeInfo("bonus_items", false)]
        public List<LANRIVEX.Api.MasterAbstractItem> BonusItems { get; set; }
        [Belterio.Serialization.SerializeInfo("ribbon", false)]
        public int? RibbonNullable { get; set; }
        public int Ribbon {
            get {
                var result = this.RibbonNullable;
                // A missing ribbon reads as 0, so callers of Ribbon cannot tell an absent ribbon
                // from one sent as 0. Only RibbonNullable keeps that difference.
                return (result == null ? 0 : result.Value);
            }
        }
        [Belterio.Serialization.SerializeInfo("icon_code", false)]
        public string IconCode { get; set; }
        [Belterio.Serialization.SerializeInfo("icon_background", false)]
        public int IconBackground { get; set; }
        [Belterio.Serialization.SerializeInfo("banner_code", false)]
        public string BannerCodeNullable { get; set; }
        public string BannerCode {
            get {
                var result = this.BannerCodeNullable;
                // Returns string.Empty instead of null, so callers can use the result without a
                // null check.
                return (result == null ? string.Empty : result);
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
                // An unlimited product is never sold out, whatever RemainingCount holds. Any other
                // limit type counts as sold out only when exactly 0 remain; for example, a limited
                // product with LimitCount 3 and RemainingCount 0 gives true, and with
                // RemainingCount 1 gives false.
                return LimitType != Constants.STORE_LIMIT_TYPE_UNLIMITED && RemainingCount == 0;
            }
        }
        [Belterio.Serialization.SerializeInfo("end_at", false)]
        public int? EndAtNullable { get; set; }
        public int EndAt {
            get {
                var result = this.EndAtNullable;
                // An absent end time becomes 0, as the ribbon does; ResellAt below follows the
                // same rule.
                return (result == null ? 0 : result.Value);
            }
        }
        [Belterio.Serialization.SerializeInfo("resell_at", false)]
        public int? ResellAtNullable { get; set; }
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
