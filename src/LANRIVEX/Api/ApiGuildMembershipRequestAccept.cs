/*
 * Accepts a guild membership request named by friend code. Serialize MsgPack-encodes the request
 * given to the constructor, and Deserialize turns the reply into a
 * GuildMembershipRequestAcceptResponse kept in the inherited Response. ApiResponse casts it back.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;

namespace LANRIVEX.Api
{
  public class ApiGuildMembershipRequestAccept
    : ApiBase
  {
    public ApiGuildMembershipRequestAccept(GuildMembershipRequestAcceptRequest request)
    {
      Request = request;
      Url = "guild_membership_request/accept";
      IsMsgPack = true;
    }

    public GuildMembershipRequestAcceptRequest Request { get; private set; }

    public override byte[] Serialize()
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      return ser.Serialize(Request);
    }

    /// <summary>
    /// Each run replaces any earlier Response with the newly decoded one.
    /// </summary>
    public override void Deserialize(byte[] bytes)
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      Response = ser.Deserialize<GuildMembershipRequestAcceptResponse>(bytes);
    }

    public GuildMembershipRequestAcceptResponse ApiResponse
    {
      get { return (GuildMembershipRequestAcceptResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildMembershipRequestAcceptRequest
  {
    public GuildMembershipRequestAcceptRequest()
    {
    }

    /// <summary>
    /// Encoded under friend_code, and a null value goes to the serializer as is.
    /// </summary>
    [Belterio.Serialization.SerializeInfo("friend_code")]
    public string FriendCode { get; set; }
  }

  /// <summary>
  /// An empty type, so the reply's response section leaves no data here.
  /// </summary>
  [Serializable]
  public class GuildMembershipRequestAcceptResponseData
  {
    public GuildMembershipRequestAcceptResponseData()
    {
    }
  }

  [Serializable]
  public class GuildMembershipRequestAcceptResponse : ApiResponseBase
  {
    public GuildMembershipRequestAcceptResponse()
    {
    }

    [Belterio.Serialization.SerializeInfo("response", isRequired: true)]
    public GuildMembershipRequestAcceptResponseData Value { get; set; }
  }
}
