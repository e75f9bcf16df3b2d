/*
 * Serializable stage outcome that has not yet been read: reward, master stage id, win flag,
 * mission rewards and mission progress. EqualsValue checks the members in declaration order and
 * returns false at the first mismatch, handing Reward and the list elements to their own
 * comparisons. The comparer hashes on MasterStageId, so results for the same stage share a hash
 * and are then told apart by EqualsValue.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Belterio.Serialization;
using MsgPack;

namespace LANRIVEX.Api
{
	[System.Serializable]
	public class UnreadStageResult
	{
		public UnreadStageResult () {}

		[SerializeInfo("reward", isMust : false)]	
		public Reward Reward { get; set; }
		
		[SerializeInfo("master_stage_id", isMust : false)]	
		public int MasterStageId { get; set; }
		
		[SerializeInfo("win", isMust : false)]	
		public bool Win { get; set; }
		
		[SerializeInfo("mission_rewards", isMust : false)]	
		public List<MissionReward> MissionRewards { get; set; }
		
		[SerializeInfo("mission_progresses", isMust : false)]	
		public List<ActiveMasterMission> MissionProgresses { get; set; }
		
		public bool EqualsValue(UnreadStageResult unreadStageResult) {
			// Both null is a match and one null is a mismatch; otherwise Reward decides through
			// its own EqualsValue.
			if(this.Reward == null) {
				if(unreadStageResult.Reward != null) return false;
			} else {
				if(unreadStageResult.Reward == null) return false;
				if(!this.Reward.EqualsValue(unreadStageResult.Reward)) return false;
			}
			if(this.MasterStageId != unreadStageResult.MasterStageId) return false;
			if(this.Win != unreadStageResult.Win) return false;
			if(this.MissionRewards == null) {
				if(unreadStageResult.MissionRewards != null) return false;
			} else {
				if(unreadStageResult.MissionRewards == null) return false;
				// Compared in order with SequenceEqual, and a null list differs from an empty one.
				if(!this.MissionRewards.SequenceEqual(unreadStageResult.MissionRewards, new MissionReward.MissionRewardEqualityComparer())) return false;
			}
			if(this.MissionProgresses == null) {
				if(unreadStageResult.MissionProgresses != null) return false;
			} else {
				if(unreadStageResult.MissionProgresses == null) return false;
				if(!this.MissionProgresses.SequenceEqual(unreadStageResult.MissionProgresses, new ActiveMasterMission.ActiveMasterMissionEqualityComparer())) return false;
			}
			return true;
		}
		
		public class UnreadStageResultEqualityComparer : EqualityComparer<UnreadStageResult> {
			public override bool Equals(UnreadStageResult v1, UnreadStageResult v2) {
				return v1.EqualsValue(v2);
			}
			/// <summary>
			/// Hashes by MasterStageId, one of the fields Equals compares.
			/// </summary>
			public override int GetHashCode(UnreadStageResult unreadStageResult) {
				return unreadStageResult.MasterStageId;
			}
		}
	}
}
