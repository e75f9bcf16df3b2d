/*
 * Lists guild membership requests with no request body. Deserialize decodes the MsgPack reply into
 * a GuildMembershipRequestListResponse in the inherited Response, and ApiResponse returns it
 * typed, with the entries as GuildSummary items in Value.GuildSummaries.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
  public class ApiGuildMembershipRequestList
    : ApiBase
  {
    public ApiGuildMembershipRequestList()
    {
      Url = "guild_membership_request/list";
      IsMsgPack = true;
    }

    /// <summary>
    /// Returns null, since there is no request object to encode.
    /// </summary>
    public override byte[] Serialize()
    {
      return null;
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new MsgPackSerializer();
      Response = ser.Deserialize<GuildMembershipRequestListResponse>(bytes);
    }

    public GuildMembershipRequestListResponse ApiResponse
    {
      get { return (GuildMembershipRequestListResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildMembershipRequestListResponseData
  {
    public GuildMembershipRequestListResponseData()
    {
    }

    /// <summary>
    /// Same key and element type as the invitation list reply.
    /// </summary>
    [SerializeInfo("guild_summaries")]
    public List<GuildSummary> GuildSummaries { get; set; }
  }

  [Serializable]
  public class GuildMembershipRequestListResponse : ApiResponseBase
  {
    public GuildMembershipRequestListResponse()
    {
    }

    [SerializeInfo("response", isRequired: true)]
    public GuildMembershipRequestListResponseData Value { get; set; }
  }
}
