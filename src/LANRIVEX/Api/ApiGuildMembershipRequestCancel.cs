/*
 * Cancels a guild membership request by guild id. Serialize MsgPack-encodes the request object
 * handed to the constructor, and Deserialize decodes the reply into a
 * GuildMembershipRequestCancelResponse stored in the inherited Response, which ApiResponse casts
 * back.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;

namespace LANRIVEX.Api
{
  public class ApiGuildMembershipRequestCancel
    : ApiBase
  {
    public ApiGuildMembershipRequestCancel(GuildMembershipRequestCancelRequest request)
    {
      Request = request;
      Url = "guild_membership_request/cancel";
      IsMsgPack = true;
    }

    public GuildMembershipRequestCancelRequest Request { get; private set; }

    public override byte[] Serialize()
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      return ser.Serialize(Request);
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      Response = ser.Deserialize<GuildMembershipRequestCancelResponse>(bytes);
    }

    /// <summary>
    /// The cast matches because Deserialize stores only this type; a null Response yields null.
    /// </summary>
    public GuildMembershipRequestCancelResponse ApiResponse
    {
      get { return (GuildMembershipRequestCancelResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildMembershipRequestCancelRequest
  {
    public GuildMembershipRequestCancelRequest()
    {
    }

    /// <summary>
    /// Uses the same key and type as the apply request: guild_id as Int32, with an unset value
    /// staying at 0.
    /// </summary>
    [Belterio.Serialization.SerializeInfo("guild_id")]
    public Int32 GuildId { get; set; }
  }

  /// <summary>
  /// Declares no properties, so nothing from the reply's response section is kept.
  /// </summary>
  [Serializable]
  public class GuildMembershipRequestCancelResponseData
  {
    public GuildMembershipRequestCancelResponseData()
    {
    }
  }

  [Serializable]
  public class GuildMembershipRequestCancelResponse : ApiResponseBase
  {
    public GuildMembershipRequestCancelResponse()
    {
    }

    [Belterio.Serialization.SerializeInfo("response", isRequired: true)]
    public GuildMembershipRequestCancelResponseData Value { get; set; }
  }
}
