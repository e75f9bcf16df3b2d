/*
 * Applies to join a guild by id. The constructor keeps the request, Serialize encodes it with
 * MsgPack, and Deserialize stores the decoded GuildMembershipRequestApplyResponse in the inherited
 * Response. The reply may carry a Guild, exposed both as GuildNullable and through the read-only
 * Guild alias.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;

namespace LANRIVEX.Api
{
  public class ApiGuildMembershipRequestApply
    : ApiBase
  {
    public ApiGuildMembershipRequestApply(GuildMembershipRequestApplyRequest request)
    {
      Request = request;
      Url = "guild_membership_request/apply";
      IsMsgPack = true;
    }

    public GuildMembershipRequestApplyRequest Request { get; private set; }

    /// <summary>
    /// A new serializer is built per call and encodes guild_id from the current Request.
    /// </summary>
    public override byte[] Serialize()
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      return ser.Serialize(Request);
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      Response = ser.Deserialize<GuildMembershipRequestApplyResponse>(bytes);
    }

    public GuildMembershipRequestApplyResponse ApiResponse
    {
      get { return (GuildMembershipRequestApplyResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildMembershipRequestApplyRequest
  {
    public GuildMembershipRequestApplyRequest()
    {
    }

    [Belterio.Serialization.SerializeInfo("guild_id")]
    public Int32 GuildId { get; set; }
  }

  [Serializable]
  public class GuildMembershipRequestApplyResponseData
  {
    public GuildMembershipRequestApplyResponseData()
    {
    }

    /// <summary>
    /// Bound to the guild key, and nothing in this class fills it in when the value is absent.
    /// </summary>
    [Belterio.Serialization.SerializeInfo("guild")]
    public Guild GuildNullable { get; set; }

    /// <summary>
    /// Returns GuildNullable unchanged, so a null stays null. It adds no default and no attribute,
    /// and has no setter.
    /// </summary>
    public Guild Guild
    {
      get { return GuildNullable; }
    }
  }

  [Serializable]
  public class GuildMembershipRequestApplyResponse : ApiResponseBase
  {
    public GuildMembershipRequestApplyResponse()
    {
    }

    [Belterio.Serialization.SerializeInfo("response", isRequired: true)]
    public GuildMembershipRequestApplyResponseData Value { get; set; }
  }
}
