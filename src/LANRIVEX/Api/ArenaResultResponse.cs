/*
 * The arena battle result response: the base response's error and notice fields plus, under the
 * response key, the result itself, mission rewards and updated mission progress.
 */
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	/// <summary>
	/// アリーナ対戦終了時に届く結果
	/// </summary>
	[System.Serializable]
	public class ArenaResultResponseData
	{
		[SerializeInfo("arena_result", false)]
		public ArenaResult ArenaResult { get; set; }

		[SerializeInfo("mission_rewards", false)]
		public List<MissionReward> MissionRewards { get; set; }

		[SerializeInfo("mission_progresses", false)]
		public List<ActiveMasterMission> MissionProgresses { get; set; }
	}

	[System.Serializable]
	public class ArenaResultResponse : ApiResponseBase
	{
		[SerializeInfo("response", true)]
		public ArenaResultResponseData Value { get; set; }
	}
}
