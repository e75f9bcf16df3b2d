/*
 * Searches guilds by name, recruitment and initiation on the "guild/search" path with MsgPack on.
 * Serialize encodes the SearchGuildRequest. Deserialize stores a SearchGuildResponse in the
 * inherited Response, whose data holds guild summaries, and ApiResponse casts it back.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System.Collections;
using System.Collections.Generic;

//----------------------------------------------------------------------------
//  ギルド検索
//----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
	public class ApiSearchGuild : ApiBase
	{
	    public ApiSearchGuild(SearchGuildRequest request)
	    {
	        this.Request = request;

	        this.Url = "guild/search";
	        this.IsMsgPack = true;
	    }
	    public SearchGuildRequest Request { get; private set; }

	    public override byte[] Serialize()
	    {
	        var serializer = new MsgPackSerializer();
	        // Only the properties with SerializeInfo keys, the three nullable ones, carry wire
	        // names.
	        return serializer.Serialize(this.Request);
	    }

	    public override void Deserialize(byte[] bytes)
	    {
	        var serializer = new MsgPackSerializer();
	        this.Response = serializer.Deserialize<SearchGuildResponse>(bytes);
	    }

	    public SearchGuildResponse ApiResponse
	    {
	        // A null Response yields null, and a Response of another type throws
	        // InvalidCastException.
	        get { return (SearchGuildResponse)this.Response; }
	    }

	    protected override void onSetParameter(IDictionary response)
	    {
	    }
	}

	[System.Serializable]
	public class SearchGuildRequest
	{
		[SerializeInfo("name")]
		public string NameNullable { get; set; }

		/// <summary>
		/// Gives string.Empty when NameNullable is null.
		/// </summary>
		public string Name
		{
		    get
		    {
		        return this.NameNullable ?? string.Empty;
		    }
		}

		[SerializeInfo("recruitment")]
		public int? RecruitmentNullable { get; set; }

		/// <summary>
		/// Falls back to 0 for a null RecruitmentNullable, so null and an explicit 0 read the same:
		/// null gives 0, and 2 gives 2.
		/// </summary>
		public int Recruitment
		{
		    get
		    {
		        return !this.RecruitmentNullable.HasValue ? 0 : this.RecruitmentNullable.Value;
		    }
		}

		[SerializeInfo("initiation")]
		public int? InitiationNullable { get; set; }

		/// <summary>
		/// Same fallback as Recruitment: null InitiationNullable gives 0, and any set value passes
		/// through.
		/// </summary>
		public int Initiation
		{
		    get
		    {
		        return !this.InitiationNullable.HasValue ? 0 : this.InitiationNullable.Value;
		    }
		}

	}

	[System.Serializable]
	public class SearchGuildResponseData
	{
		[SerializeInfo("guild_summaries")]
		public List<GuildSummary> GuildSummaries { get; set; }

	}

	[System.Serializable]
	public class SearchGuildResponse : ApiResponseBase
	{
		[SerializeInfo("response", true)]
		public SearchGuildResponseData Value { get; set; }
	}

}
