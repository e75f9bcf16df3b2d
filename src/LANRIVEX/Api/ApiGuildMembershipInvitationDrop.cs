/*
 * Drops a guild membership invitation addressed by friend code. Serialize MsgPack-encodes the
 * request given to the constructor, and Deserialize stores the decoded
 * GuildMembershipInvitationDropResponse in the inherited Response for ApiResponse to cast. The
 * response data type declares no fields, so nothing from the reply body is read into it.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;

namespace LANRIVEX.Api
{
  public class ApiGuildMembershipInvitationDrop
    : ApiBase
  {
    /// <summary>
    /// Stores the request by reference, so edits made to it before Serialize runs are encoded.
    /// </summary>
    public ApiGuildMembershipInvitationDrop(GuildMembershipInvitationDropRequest request)
    {
      Request = request;
      Url = "guild_membership_invitation/drop";
      IsMsgPack = true;
    }

    public GuildMembershipInvitationDropRequest Request { get; private set; }

    public override byte[] Serialize()
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      return ser.Serialize(Request);
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      Response = ser.Deserialize<GuildMembershipInvitationDropResponse>(bytes);
    }

    public GuildMembershipInvitationDropResponse ApiResponse
    {
      get { return (GuildMembershipInvitationDropResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildMembershipInvitationDropRequest
  {
    public GuildMembershipInvitationDropRequest()
    {
    }

    /// <summary>
    /// A null FriendCode is handed to the serializer as is, because nothing here checks it.
    /// </summary>
    [Belterio.Serialization.SerializeInfo("friend_code")]
    public string FriendCode { get; set; }
  }

  [Serializable]
  public class GuildMembershipInvitationDropResponseData
  {
    public GuildMembershipInvitationDropResponseData()
    {
    }
  }

  [Serializable]
  public class GuildMembershipInvitationDropResponse : ApiResponseBase
  {
    public GuildMembershipInvitationDropResponse()
    {
    }

    [Belterio.Serialization.SerializeInfo("response", isRequired: true)]
    public GuildMembershipInvitationDropResponseData Value { get; set; }
  }
}
