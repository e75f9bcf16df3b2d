/*
 * Accepts a guild membership invitation. The constructor takes a request carrying the guild id,
 * Serialize encodes it with MsgPack, and Deserialize decodes the reply into a
 * GuildMembershipInvitationAcceptResponse stored in the inherited Response. The reply holds a
 * Guild under Value.Guild, which is read through the typed ApiResponse.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;

namespace LANRIVEX.Api
{
  public class ApiGuildMembershipInvitationAccept
    : ApiBase
  {
    public ApiGuildMembershipInvitationAccept(GuildMembershipInvitationAcceptRequest request)
    {
      Request = request;
      Url = "guild_membership_invitation/accept";
      IsMsgPack = true;
    }

    public GuildMembershipInvitationAcceptRequest Request { get; private set; }

    /// <summary>
    /// Builds a new serializer on each call and encodes the request's one keyed field, guild_id.
    /// </summary>
    public override byte[] Serialize()
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      return ser.Serialize(Request);
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      Response = ser.Deserialize<GuildMembershipInvitationAcceptResponse>(bytes);
    }

    /// <summary>
    /// The cast matches because Deserialize stores only this type.
    /// </summary>
    public GuildMembershipInvitationAcceptResponse ApiResponse
    {
      get { return (GuildMembershipInvitationAcceptResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildMembershipInvitationAcceptRequest
  {
    public GuildMembershipInvitationAcceptRequest()
    {
    }

    /// <summary>
    /// The guild is named by id here, while the drop and invite calls address a user by friend
    /// code.
    /// </summary>
    [Belterio.Serialization.SerializeInfo("guild_id")]
    public Int32 GuildId { get; set; }
  }

  [Serializable]
  public class GuildMembershipInvitationAcceptResponseData
  {
    public GuildMembershipInvitationAcceptResponseData()
    {
    }

    [Belterio.Serialization.SerializeInfo("guild")]
    public Guild Guild { get; set; }
  }

  [Serializable]
  public class GuildMembershipInvitationAcceptResponse : ApiResponseBase
  {
    public GuildMembershipInvitationAcceptResponse()
    {
    }

    [Belterio.Serialization.SerializeInfo("response", isRequired: true)]
    public GuildMembershipInvitationAcceptResponseData Value { get; set; }
  }
}
