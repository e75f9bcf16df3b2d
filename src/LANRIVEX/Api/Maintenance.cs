/*
 * Describes a maintenance window with a title, description, start, optional end and announcement
 * link. Unpack builds an instance from a string-keyed dictionary of boxed values. EqualsValue
 * compares the fields using EndAt, so a missing end time counts as 0.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class Maintenance
    {
        [Belterio.Serialization.SerializeInfo("title")]
        public string Title { get; set; }
        [Belterio.Serialization.SerializeInfo("description")]
        public string Description { get; set; }
        [Belterio.Serialization.SerializeInfo("start_at")]
        public int StartAt { get; set; }
        [Belterio.Serialization.SerializeInfo("end_at")]
        public int? EndAtNullable { get; set; }
        /// <summary>
        /// Reads a null end time as 0, so EqualsValue treats a null end and an end of 0 as the
        /// same.
        /// </summary>
        public int EndAt { get
        {
            {
                return this.EndAtNullable ?? default(int);
            }
        }
        }
        [Belterio.Serialization.SerializeInfo("announcement_url")]
        public string AnnouncementUrl { get; set; }

        public bool EqualsValue(Maintenance maintenance)
        {
            // String != compares contents and accepts null on either side.
            if (this.Title != maintenance.Title) { return false; }
            if (this.Description != maintenance.Description) { return false; }
            if (!this.StartAt.Equals(maintenance.StartAt)) { return false; }
            if (!this.EndAt.Equals(maintenance.EndAt)) { return false; }
            if (this.AnnouncementUrl != maintenance.AnnouncementUrl) { return false; }

            return true;
        }

        /// <summary>
        /// Each key must be present because the indexer is read directly. Numbers must arrive boxed
        /// as Int64: unboxing them straight to int would throw, so each one is unboxed to Int64
        /// first and then narrowed to int.
        /// </summary>
        public static Maintenance Unpack(IDictionary<string, object> hash)
        {
            var ret = new Maintenance();
            ret.Title = (string)hash["title"];
            ret.Description = (string)hash["description"];
            ret.StartAt = (int)(Int64)hash["start_at"];
            // Same two-step cast as start_at when a value is present; a null end time stays null.
            ret.EndAtNullable = hash["end_at"] == null ? (int?)null : (int)(Int64)hash["end_at"];
            ret.AnnouncementUrl = (string)hash["announcement_url"];
            return ret;
        }

        public class MaintenanceEqualityComparer : EqualityComparer<Maintenance>
        {
            public override bool Equals(Maintenance v1, Maintenance v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(Maintenance maintenance)
            {
                // Equal windows always share StartAt, so hashing on it agrees with EqualsValue.
                return maintenance.StartAt;
            }
        }
    }
}
