/*
 * Holds the settings of one gacha entry: id, type and view codes, optional start and end values, a
 * consumed item, limit fields, a resell value and tab and banner codes. Optional integers are
 * stored in nullable properties that carry the SerializeInfo keys. They are read through int
 * properties that substitute 0 when a value is absent. EqualsValue compares those substituted
 * values and the other fields in declaration order, stopping at the first difference. The consumed
 * item is compared by MasterAbstractItem's own EqualsValue.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class GachaInfo {
        public GachaInfo() {
        }
        [Belterio.Serialization.SerializeInfo("id", false)]
        public int Id { get; set; }
        /// <summary>
        /// This GachaType is a plain int, separate from the GachaType class and its Gacha enum.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("gacha_type", false)]
        public int GachaType { get; set; }
        [Belterio.Serialization.SerializeInfo("view_type", false)]
        public int ViewType { get; set; }
        /// <summary>
        /// Only the nullable form is tagged with SerializeInfo, and StartAt returns its value or 0.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("start_at", false)]
        public int? StartAtNullable { get; set; }
        /// <summary>
        /// Example: if StartAtNullable is null this yields 0, so a missing start and a start of 0
        /// compare equal in EqualsValue.
        /// </summary>
        public int StartAt {
            get {
                var result = this.StartAtNullable;
                return (result == null ? 0 : result.Value);
            }
        }
        [Belterio.Serialization.SerializeInfo("end_at", false)]
        public int? EndAtNullable { get; set; }
        public int EndAt {
            get {
                var result = this.EndAtNullable;
                return (result == null ? 0 : result.Value);
            }
        }
        [Belterio.Serialization.SerializeInfo("consume_item", false)]
        public LANRIVEX.Api.MasterAbstractItem ConsumeItem { get; set; }
        [Belterio.Serialization.SerializeInfo("limit_type", false)]
        public int LimitType { get; set; }
        /// <summary>
        /// LimitCount and RemainingCount follow the same nullable-with-default pattern, so absent
        /// counts read as 0.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("limit_count", false)]
        public int? LimitCountNullable { get; set; }
        public int LimitCount {
            get {
                var result = this.LimitCountNullable;
                return (result == null ? 0 : result.Value);
            }
        }
        [Belterio.Serialization.SerializeInfo("remaining_count", false)]
        public int? RemainingCountNullable { get; set; }
        public int RemainingCount {
            get {
                var result = this.RemainingCountNullable;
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
        [Belterio.Serialization.SerializeInfo("tab_code", false)]
        public string TabCode { get; set; }
        [Belterio.Serialization.SerializeInfo("banner_code", false)]
        public string BannerCode { get; set; }
        public bool EqualsValue(LANRIVEX.Api.GachaInfo gachaInfo) {
            if (Id != gachaInfo.Id) {
                return false;
            }
            if (GachaType != gachaInfo.GachaType) {
                return false;
            }
            if (ViewType != gachaInfo.ViewType) {
                return false;
            }
            // Compares the defaulted values, not the nullable properties.
            if (StartAt != gachaInfo.StartAt) {
                return false;
            }
            if (EndAt != gachaInfo.EndAt) {
                return false;
            }
            // A null ConsumeItem matches only a null one. When both are set, ConsumeItem's
            // EqualsValue decides.
            if ((ConsumeItem == null)) {
                if ((gachaInfo.ConsumeItem != null)) {
                    return false;
                }
            }
            else {
                if ((gachaInfo.ConsumeItem == null)) {
                    return false;
                }
                if (!ConsumeItem.EqualsValue(gachaInfo.ConsumeItem)) {
                    return false;
                }
            }
            if (LimitType != gachaInfo.LimitType) {
                return false;
            }
            if (LimitCount != gachaInfo.LimitCount) {
                return false;
            }
            if (RemainingCount != gachaInfo.RemainingCount) {
                return false;
            }
            if (ResellAt != gachaInfo.ResellAt) {
                return false;
            }
            // TabCode and BannerCode compare by ordinal string equality, and null matches only
            // null.
            if (TabCode != gachaInfo.TabCode) {
                return false;
            }
            if (BannerCode != gachaInfo.BannerCode) {
                return false;
            }
            return true;
        }
        public class GachaInfoEqualityComparer : EqualityComparer<LANRIVEX.Api.GachaInfo> {
            public GachaInfoEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.GachaInfo v1, LANRIVEX.Api.GachaInfo v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.GachaInfo gachaInfo) {
                // Hashes by Id alone, which EqualsValue requires to match.
                return gachaInfo.Id;
            }
        }
    }
}
