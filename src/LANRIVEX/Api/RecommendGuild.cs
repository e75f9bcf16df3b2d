/*
 * Fetches a list of guild summaries from the "guild/recommend" path with MsgPack on. No request
 * object exists. Deserialize stores a RecommendGuildResponse in the inherited Response, and
 * ApiResponse casts it back.
 */
using System;
using Belterio.Serialization;
using LANRIVEX.Api;
using System.Collections;
using System.Collections.Generic;

//----------------------------------------------------------------------------
//  ギルド情報取得
//----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
	public class ApiRecommendGuild : ApiBase
	{
	    public ApiRecommendGuild()
	    {
	        this.Url = "guild/recommend";
	        this.IsMsgPack = true;
	    }

	    public override byte[] Serialize()
	    {
	        // With no request type, this returns null instead of encoded bytes.
	        return null;
	    }

	    public override void Deserialize(byte[] bytes)
	    {
	        var serializer = new MsgPackSerializer();
	        this.Response = serializer.Deserialize<RecommendGuildResponse>(bytes);
	    }

	    public RecommendGuildResponse ApiResponse
	    {
	        // A null Response yields null; any other type throws on the cast.
	        get { return (RecommendGuildResponse)this.Response; }
	    }

	    protected override void onSetParameter(IDictionary response)
	    {
	    }
	}

	[System.Serializable]
	public class RecommendGuildResponseData
	{
		/// <summary>
		/// Holds the decoded summaries; no null fallback is applied.
		/// </summary>
		[SerializeInfo("guild_summaries")]
		public List<GuildSummary> GuildSummaries { get; set; }

	}

	[System.Serializable]
	public class RecommendGuildResponse : ApiResponseBase
	{
		[SerializeInfo("response", true)]
		public RecommendGuildResponseData Value { get; set; }
	}

}
