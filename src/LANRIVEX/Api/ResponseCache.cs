/*
 * Bundles an unread stage result and an unread arena result, and either one may be absent.
 * EqualsValue compares each in turn: both null matches, one null fails, and two present values
 * defer to their own EqualsValue.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ResponseCache
    {
        [Belterio.Serialization.SerializeInfo("unread_stage_result")]
        public UnreadStageResult UnreadStageResult { get; set; }
        [Belterio.Serialization.SerializeInfo("unread_arena_result")]
        public UnreadArenaResult UnreadArenaResult { get; set; }

        /// <summary>
        /// The argument must be non-null. The stage result is checked before the arena result, so a
        /// stage mismatch returns first.
        /// </summary>
        public bool EqualsValue(ResponseCache responseCache)
        {
            if (this.UnreadStageResult == null)
            {
                if (responseCache.UnreadStageResult != null) { return false; }
            }
            else
            {
                if (responseCache.UnreadStageResult == null) { return false; }
                if (!this.UnreadStageResult.EqualsValue(responseCache.UnreadStageResult)) { return false; }
            }
            if (this.UnreadArenaResult == null)
            {
                if (responseCache.UnreadArenaResult != null) { return false; }
            }
            else
            {
                if (responseCache.UnreadArenaResult == null) { return false; }
                if (!this.UnreadArenaResult.EqualsValue(responseCache.UnreadArenaResult)) { return false; }
            }

            return true;
        }

        public class ResponseCacheEqualityComparer : EqualityComparer<ResponseCache>
        {
            public override bool Equals(ResponseCache v1, ResponseCache v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(ResponseCache responseCache)
            {
                // Every instance hashes to 0, which agrees with EqualsValue but puts all caches in
                // one bucket.
                return 0;
            }
        }
    }
}
