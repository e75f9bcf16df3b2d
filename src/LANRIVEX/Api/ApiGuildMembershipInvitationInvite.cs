/*
 * Invites a user to the guild by friend code. Serialize encodes the constructor's request with a
 * fresh MsgPack serializer, and Deserialize decodes the reply into a
 * GuildMembershipInvitationInviteResponse. That response is held in the inherited Response and
 * read back through ApiResponse.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;

namespace LANRIVEX.Api
{
  public class ApiGuildMembershipInvitationInvite
    : ApiBase
  {
    public ApiGuildMembershipInvitationInvite(GuildMembershipInvitationInviteRequest request)
    {
      Request = request;
      Url = "guild_membership_invitation/invite";
      IsMsgPack = true;
    }

    public GuildMembershipInvitationInviteRequest Request { get; private set; }

    public override byte[] Serialize()
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      return ser.Serialize(Request);
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      Response = ser.Deserialize<GuildMembershipInvitationInviteResponse>(bytes);
    }

    /// <summary>
    /// The cast matches because Deserialize here stores only this type.
    /// </summary>
    public GuildMembershipInvitationInviteResponse ApiResponse
    {
      get { return (GuildMembershipInvitationInviteResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildMembershipInvitationInviteRequest
  {
    public GuildMembershipInvitationInviteRequest()
    {
    }

    /// <summary>
    /// This is the one encoded field, and a null string is handed to the serializer unchanged.
    /// </summary>
    [Belterio.Serialization.SerializeInfo("friend_code")]
    public string FriendCode { get; set; }
  }

  /// <summary>
  /// Declares no properties, so no data from the reply's response section is kept here.
  /// </summary>
  [Serializable]
  public class GuildMembershipInvitationInviteResponseData
  {
    public GuildMembershipInvitationInviteResponseData()
    {
    }
  }

  [Serializable]
  public class GuildMembershipInvitationInviteResponse : ApiResponseBase
  {
    public GuildMembershipInvitationInviteResponse()
    {
    }

    [Belterio.Serialization.SerializeInfo("response", isRequired: true)]
    public GuildMembershipInvitationInviteResponseData Value { get; set; }
  }
}
