/*
 * Reply for the area info call. Under the "response" key it carries the user info, a battle in
 * progress, an arena queue in progress and a list of features.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class AreaInfoResponseData
    {
        public AreaInfoResponseData()
        {
        }

        [SerializeInfo("user_info", false)]
        public LANRIVEX.Api.UserInfo UserInfo { get; set; }

        [SerializeInfo("battle_in_progress", false)]
        public LANRIVEX.Api.BattleStartBoss BattleInProgress { get; set; }

        /// <summary>
        /// Uses the same QueueInfo shape as the arena queue replies.
        /// </summary>
        [SerializeInfo("arena_in_progress", false)]
        public LANRIVEX.Api.QueueInfo ArenaInProgress { get; set; }

        [SerializeInfo("features", false)]
        public List<LANRIVEX.Api.Feature> Features { get; set; }
    }

    [System.Serializable]
    public class AreaInfoResponse : LANRIVEX.Api.ApiResponseBase
    {
        public AreaInfoResponse()
        {
        }

        [SerializeInfo("response", true)]
        public LANRIVEX.Api.AreaInfoResponseData Value { get; set; }
    }
}
