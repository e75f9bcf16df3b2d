/*
 * Serializable user profile from the server: identity, progression, gold, Stamina and Stones
 * objects, leader job code, item limit, and optional guild and arena values. The three optional
 * values are stored as nullable ints for deserialization and exposed through read-only int
 * properties that turn a missing value into 0. EqualsValue compares every member in order and
 * hands Stamina and Stones to their own EqualsValue.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;
using MsgPack;

namespace LANRIVEX.Api
{
	[System.Serializable]
	public class UserInfo
	{
		public UserInfo () {}

		[SerializeInfo("name", isMust : false)]	
		public string Name { get; set; }
		
		[SerializeInfo("friend_code", isMust : false)]	
		public string FriendCode { get; set; }
		
		[SerializeInfo("level", isMust : false)]	
		public int Level { get; set; }
		
		[SerializeInfo("exp", isMust : false)]	
		public int Exp { get; set; }
		
		[SerializeInfo("gold", isMust : false)]	
		public int Gold { get; set; }
		
		[SerializeInfo("stamina", isMust : false)]	
		public Stamina Stamina { get; set; }
		
		[SerializeInfo("leader_job_code", isMust : false)]	
		public int LeaderJobCode { get; set; }
		
		[SerializeInfo("stones", isMust : false)]	
		public Stones Stones { get; set; }
		
		[SerializeInfo("item_limit_count", isMust : false)]	
		public int ItemLimitCount { get; set; }
		
		[SerializeInfo("guild_id", isMust : false)] 
		public int? GuildIdNullable { get; set; }
    /// <summary>
    /// A null GuildIdNullable maps to 0, so a user with no guild id and one whose guild id is 0
    /// read the same here.
    /// </summary>
    public int GuildId
		{
			get { return this.GuildIdNullable.HasValue ? this.GuildIdNullable.Value : 0; }
		}
		
		[SerializeInfo("arena_rate", isMust : false)] 
		public int? ArenaRateNullable { get; set; }
    public int ArenaRate
		{
			get { return this.ArenaRateNullable.HasValue ? this.ArenaRateNullable.Value : 0; }
		}
		
		[SerializeInfo("arena_rank", isMust : false)] 
		public int? ArenaRankNullable { get; set; }
    public int ArenaRank
		{
			get { return this.ArenaRankNullable.HasValue ? this.ArenaRankNullable.Value : 0; }
		}
		
		public bool EqualsValue(UserInfo userInfo) {
			if(this.Name != userInfo.Name) return false;
			if(this.FriendCode != userInfo.FriendCode) return false;
			if(this.Level != userInfo.Level) return false;
			if(this.Exp != userInfo.Exp) return false;
			if(this.Gold != userInfo.Gold) return false;
			// Nested objects follow the same rule: both null match, one null does not, and
			// otherwise they are compared by value.
			if(this.Stamina == null) {
				if(userInfo.Stamina != null) return false;
			} else {
				if(userInfo.Stamina == null) return false;
				if(!this.Stamina.EqualsValue(userInfo.Stamina)) return false;
			}
			if(this.LeaderJobCode != userInfo.LeaderJobCode) return false;
			if(this.Stones == null) {
				if(userInfo.Stones != null) return false;
			} else {
				if(userInfo.Stones == null) return false;
				if(!this.Stones.EqualsValue(userInfo.Stones)) return false;
			}
			if(this.ItemLimitCount != userInfo.ItemLimitCount) return false;
			// This compares the mapped ints rather than the nullable fields, so null and 0 count
			// as equal: null against 0 becomes 0 == 0, which is true.
			if(this.GuildId != userInfo.GuildId) return false;
			if(this.ArenaRate != userInfo.ArenaRate) return false;
			if(this.ArenaRank != userInfo.ArenaRank) return false;
			return true;
		}
		
		public class UserInfoEqualityComparer : EqualityComparer<UserInfo> {
			public override bool Equals(UserInfo v1, UserInfo v2) {
				return v1.EqualsValue(v2);
			}
			/// <summary>
			/// Hashes by Level, one of the fields Equals compares.
			/// </summary>
			public override int GetHashCode(UserInfo userInfo) {
				return userInfo.Level;
			}
		}
	}
}
