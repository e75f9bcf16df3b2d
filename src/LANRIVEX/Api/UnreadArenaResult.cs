/*
 * Serializable arena outcome that has not yet been read: the ArenaResult, a win flag, and lists of
 * mission rewards and mission progress. EqualsValue checks each part in order, hands nested
 * objects and list elements to their own EqualsValue or comparers, and stops at the first
 * difference. The nested comparer hashes only on Win, so every instance gets one of just two hash
 * values, 0 or 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Belterio.Serialization;
using MsgPack;

namespace LANRIVEX.Api
{
	[System.Serializable]
	public class UnreadArenaResult
	{
		public UnreadArenaResult () {}

		[SerializeInfo("arena_result", isMust : false)]	
		public ArenaResult ArenaResult { get; set; }
		
		[SerializeInfo("win", isMust : false)]	
		public bool Win { get; set; }
		
		[SerializeInfo("mission_rewards", isMust : false)]	
		public List<MissionReward> MissionRewards { get; set; }
		
		[SerializeInfo("mission_progresses", isMust : false)]	
		public List<ActiveMasterMission> MissionProgresses { get; set; }
		
		public bool EqualsValue(UnreadArenaResult unreadArenaResult) {
			// The same null rule applies to each reference member: both null counts as equal,
			// exactly one null as unequal, and only two non-null values are compared more deeply.
			if(this.ArenaResult == null) {
				if(unreadArenaResult.ArenaResult != null) return false;
			} else {
				if(unreadArenaResult.ArenaResult == null) return false;
				if(!this.ArenaResult.EqualsValue(unreadArenaResult.ArenaResult)) return false;
			}
			if(this.Win != unreadArenaResult.Win) return false;
			if(this.MissionRewards == null) {
				if(unreadArenaResult.MissionRewards != null) return false;
			} else {
				if(unreadArenaResult.MissionRewards == null) return false;
				// Lists are matched position by position, so the same rewards in a different order
				// are unequal, and null differs from an empty list.
				if(!this.MissionRewards.SequenceEqual(unreadArenaResult.MissionRewards, new MissionReward.MissionRewardEqualityComparer())) return false;
			}
			if(this.MissionProgresses == null) {
				if(unreadArenaResult.MissionProgresses != null) return false;
			} else {
				if(unreadArenaResult.MissionProgresses == null) return false;
				if(!this.MissionProgresses.SequenceEqual(unreadArenaResult.MissionProgresses, new ActiveMasterMission.ActiveMasterMissionEqualityComparer())) return false;
			}
			return true;
		}
		
		public class UnreadArenaResultEqualityComparer : EqualityComparer<UnreadArenaResult> {
			public override bool Equals(UnreadArenaResult v1, UnreadArenaResult v2) {
				return v1.EqualsValue(v2);
			}
			/// <summary>
			/// Hashes by Win, one of the fields Equals compares.
			/// </summary>
			public override int GetHashCode(UnreadArenaResult unreadArenaResult) {
				return unreadArenaResult.Win ? 1 : 0;
			}
		}
	}
}
