/*
 * Rejects a guild membership invitation by guild id. Serialize MsgPack-encodes the request passed
 * to the constructor on each call, and Deserialize stores the decoded
 * GuildMembershipInvitationRejectResponse in the inherited Response for ApiResponse to return
 * typed.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;

namespace LANRIVEX.Api
{
  public class ApiGuildMembershipInvitationReject
    : ApiBase
  {
    public ApiGuildMembershipInvitationReject(GuildMembershipInvitationRejectRequest request)
    {
      Request = request;
      Url = "guild_membership_invitation/reject";
      IsMsgPack = true;
    }

    public GuildMembershipInvitationRejectRequest Request { get; private set; }

    /// <summary>
    /// Creates a new serializer each time, and its output holds only guild_id.
    /// </summary>
    public override byte[] Serialize()
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      return ser.Serialize(Request);
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      Response = ser.Deserialize<GuildMembershipInvitationRejectResponse>(bytes);
    }

    public GuildMembershipInvitationRejectResponse ApiResponse
    {
      get { return (GuildMembershipInvitationRejectResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildMembershipInvitationRejectRequest
  {
    public GuildMembershipInvitationRejectRequest()
    {
    }

    /// <summary>
    /// Unlike the invite and drop calls, this one names the guild rather than a friend code. An
    /// unset id stays at the int default of 0.
    /// </summary>
    [Belterio.Serialization.SerializeInfo("guild_id")]
    public Int32 GuildId { get; set; }
  }

  /// <summary>
  /// No properties, so nothing from the reply's response section is kept.
  /// </summary>
  [Serializable]
  public class GuildMembershipInvitationRejectResponseData
  {
    public GuildMembershipInvitationRejectResponseData()
    {
    }
  }

  [Serializable]
  public class GuildMembershipInvitationRejectResponse : ApiResponseBase
  {
    public GuildMembershipInvitationRejectResponse()
    {
    }

    [Belterio.Serialization.SerializeInfo("response", isRequired: true)]
    public GuildMembershipInvitationRejectResponseData Value { get; set; }
  }
}
