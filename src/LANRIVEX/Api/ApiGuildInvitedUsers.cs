/*
 * Requests guild/invited_users with no body and decodes the MsgPack reply into a
 * GuildInvitedUsersResponse, which ApiResponse returns by casting the inherited Response. The
 * users arrive as Friend entries under Value.Users.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
  public class ApiGuildInvitedUsers
    : ApiBase
  {
    public ApiGuildInvitedUsers()
    {
      Url = "guild/invited_users";
      IsMsgPack = true;
    }

    /// <summary>
    /// Returns null because the call has no fields to encode.
    /// </summary>
    public override byte[] Serialize()
    {
      return null;
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new MsgPackSerializer();
      Response = ser.Deserialize<GuildInvitedUsersResponse>(bytes);
    }

    /// <summary>
    /// The cast holds because Deserialize stores only this type.
    /// </summary>
    public GuildInvitedUsersResponse ApiResponse
    {
      get { return (GuildInvitedUsersResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildInvitedUsersResponseData
  {
    public GuildInvitedUsersResponseData()
    {
    }

    [SerializeInfo("users")]
    public List<Friend> Users { get; set; }
  }

  [Serializable]
  public class GuildInvitedUsersResponse : ApiResponseBase
  {
    public GuildInvitedUsersResponse()
    {
    }

    [SerializeInfo("response", isRequired: true)]
    public GuildInvitedUsersResponseData Value { get; set; }
  }
}
