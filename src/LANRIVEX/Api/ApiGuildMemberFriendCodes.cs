/*
 * Requests guild/member_friend_codes with no body. Deserialize decodes the MsgPack reply into a
 * GuildMemberFriendCodesResponse kept in the inherited Response, and ApiResponse casts it back.
 * The codes come as plain strings in Value.FriendCodes.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
  public class ApiGuildMemberFriendCodes
    : ApiBase
  {
    public ApiGuildMemberFriendCodes()
    {
      Url = "guild/member_friend_codes";
      IsMsgPack = true;
    }

    /// <summary>
    /// Returns null since this request has no fields to encode.
    /// </summary>
    public override byte[] Serialize()
    {
      return null;
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new MsgPackSerializer();
      Response = ser.Deserialize<GuildMemberFriendCodesResponse>(bytes);
    }

    public GuildMemberFriendCodesResponse ApiResponse
    {
      get { return (GuildMemberFriendCodesResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildMemberFriendCodesResponseData
  {
    public GuildMemberFriendCodesResponseData()
    {
    }

    /// <summary>
    /// These are strings, not the Friend objects used in the invited and requested user lists.
    /// </summary>
    [SerializeInfo("friend_codes")]
    public List<string> FriendCodes { get; set; }
  }

  [Serializable]
  public class GuildMemberFriendCodesResponse : ApiResponseBase
  {
    public GuildMemberFriendCodesResponse()
    {
    }

    [SerializeInfo("response", isRequired: true)]
    public GuildMemberFriendCodesResponseData Value { get; set; }
  }
}
