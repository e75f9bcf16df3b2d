/*
 * Describes the shape of a mock user-profile reply. MockUserProfileResponse holds a
 * MockUserProfileResponseData under the "response" key. That data carries codes, name, comment,
 * level, guild, and lists of attribute infos, items, jewels and bags.
 */
using System.Collections.Generic;
using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
	[System.Serializable]
	public class MockUserProfileResponseData
	{
		[SerializeInfo("login_code")]
		public string LoginCode { get; set; }

		[SerializeInfo("friend_code")]
		public string FriendCode { get; set; }

		[SerializeInfo("name")]
		public string Name { get; set; }

		[SerializeInfo("comment")]
		public string Comment { get; set; }

		[SerializeInfo("last_master_stage_id")]
		public int? LastMasterStageIdNullable { get; set; }

		/// <summary>
		/// Falls back to 0 when the stage id is null, so a missing value and an explicit 0 read the
		/// same: null gives 0, and 17 gives 17.
		/// </summary>
		public int LastMasterStageId
		{
		    get
		    {
		        return !this.LastMasterStageIdNullable.HasValue ? 0 : this.LastMasterStageIdNullable.Value;
		    }
		}

		[SerializeInfo("level")]
		public int Level { get; set; }

		[SerializeInfo("guild")]
		public Guild GuildNullable { get; set; }

		/// <summary>
		/// Returns GuildNullable as is, with no fallback, so callers can still get null here.
		/// </summary>
		public Guild Guild
		{
		    get
		    {
		        return this.GuildNullable;
		    }
		}

		[SerializeInfo("character_attribute_infos")]
		public List<CharacterAttributeInfo> CharacterAttributeInfos { get; set; }

		[SerializeInfo("items")]
		public List<Item> Items { get; set; }

		[SerializeInfo("jewels")]
		public List<Jewel> Jewels { get; set; }

		[SerializeInfo("bags")]
		public List<StackedItem> Bags { get; set; }

	}

	[System.Serializable]
	public class MockUserProfileResponse : ApiResponseBase
	{
		/// <summary>
		/// The second argument true marks the nested payload as a model object.
		/// </summary>
		[SerializeInfo("response", true)]
		public MockUserProfileResponseData Value { get; set; }
	}

}
