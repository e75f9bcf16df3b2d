/*
 * Lists guild membership invitations. No body is built, and the MsgPack reply is decoded into a
 * GuildMembershipInvitationListResponse whose Value.GuildSummaries holds GuildSummary entries,
 * reached through ApiResponse.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
  public class ApiGuildMembershipInvitationList
    : ApiBase
  {
    public ApiGuildMembershipInvitationList()
    {
      Url = "guild_membership_invitation/list";
      IsMsgPack = true;
    }

    /// <summary>
    /// Returns null instead of an encoded body, since this call takes no request object.
    /// </summary>
    public override byte[] Serialize()
    {
      return null;
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new MsgPackSerializer();
      Response = ser.Deserialize<GuildMembershipInvitationListResponse>(bytes);
    }

    public GuildMembershipInvitationListResponse ApiResponse
    {
      get { return (GuildMembershipInvitationListResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildMembershipInvitationListResponseData
  {
    public GuildMembershipInvitationListResponseData()
    {
    }

    /// <summary>
    /// Has the same shape as the membership request list reply: both decode a guild_summaries array
    /// of GuildSummary.
    /// </summary>
    [SerializeInfo("guild_summaries")]
    public List<GuildSummary> GuildSummaries { get; set; }
  }

  [Serializable]
  public class GuildMembershipInvitationListResponse : ApiResponseBase
  {
    public GuildMembershipInvitationListResponse()
    {
    }

    [SerializeInfo("response", isRequired: true)]
    public GuildMembershipInvitationListResponseData Value { get; set; }
  }
}
