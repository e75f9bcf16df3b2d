/*
 * Fetches team-history users from the "team_history/list" path with MsgPack on and no request
 * object. Deserialize stores a TeamHistoryListResponse in the inherited Response, and ApiResponse
 * casts it back.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System;
using System.Collections;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
	public class ApiTeamHistoryList : ApiBase
	{
	    public ApiTeamHistoryList()
	    {
	        this.Url = "team_history/list";
	        this.IsMsgPack = true;
	    }

	    public override byte[] Serialize()
	    {
	        // Returns null because the call has no request type.
	        return null;
	    }

	    public override void Deserialize(byte[] bytes)
	    {
	        var serializer = new MsgPackSerializer();
	        this.Response = serializer.Deserialize<TeamHistoryListResponse>(bytes);
	    }

	    public TeamHistoryListResponse ApiResponse
	    {
	        // A null Response yields null; another type throws.
	        get { return (TeamHistoryListResponse)this.Response; }
	    }

	    protected override void onSetParameter(IDictionary response)
	    {
	    }
	}

	[System.Serializable]
	public class TeamHistoryListResponseData
	{
		/// <summary>
		/// Decoded into Friend entries under the "users" key.
		/// </summary>
		[SerializeInfo("users")]
		public List<Friend> Users { get; set; }

	}

	[System.Serializable]
	public class TeamHistoryListResponse : ApiResponseBase
	{
		[SerializeInfo("response", true)]
		public TeamHistoryListResponseData Value { get; set; }
	}

}
