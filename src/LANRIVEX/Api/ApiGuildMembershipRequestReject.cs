/*
 * Rejects a guild membership request named by friend code. Serialize encodes the constructor's
 * request with MsgPack, and Deserialize stores the decoded GuildMembershipRequestRejectResponse in
 * the inherited Response for ApiResponse to cast back.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;

namespace LANRIVEX.Api
{
  public class ApiGuildMembershipRequestReject
    : ApiBase
  {
    public ApiGuildMembershipRequestReject(GuildMembershipRequestRejectRequest request)
    {
      Request = request;
      Url = "guild_membership_request/reject";
      IsMsgPack = true;
    }

    public GuildMembershipRequestRejectRequest Request { get; private set; }

    /// <summary>
    /// Builds a new serializer per call and encodes the current Request.
    /// </summary>
    public override byte[] Serialize()
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      return ser.Serialize(Request);
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      Response = ser.Deserialize<GuildMembershipRequestRejectResponse>(bytes);
    }

    public GuildMembershipRequestRejectResponse ApiResponse
    {
      get { return (GuildMembershipRequestRejectResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildMembershipRequestRejectRequest
  {
    public GuildMembershipRequestRejectRequest()
    {
    }

    /// <summary>
    /// Addressed by friend code like the request accept call, whereas the apply and cancel calls
    /// send a guild id.
    /// </summary>
    [Belterio.Serialization.SerializeInfo("friend_code")]
    public string FriendCode { get; set; }
  }

  /// <summary>
  /// No properties, so any data under the reply's response key is not kept.
  /// </summary>
  [Serializable]
  public class GuildMembershipRequestRejectResponseData
  {
    public GuildMembershipRequestRejectResponseData()
    {
    }
  }

  [Serializable]
  public class GuildMembershipRequestRejectResponse : ApiResponseBase
  {
    public GuildMembershipRequestRejectResponse()
    {
    }

    [Belterio.Serialization.SerializeInfo("response", isRequired: true)]
    public GuildMembershipRequestRejectResponseData Value { get; set; }
  }
}
