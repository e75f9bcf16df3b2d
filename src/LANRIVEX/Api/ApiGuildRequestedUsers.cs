/*
 * Requests guild/requested_users with no body and decodes the MsgPack reply into a
 * GuildRequestedUsersResponse, read back through ApiResponse's cast of the inherited Response. The
 * users arrive as Friend entries in Value.Users.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
  public class ApiGuildRequestedUsers
    : ApiBase
  {
    public ApiGuildRequestedUsers()
    {
      Url = "guild/requested_users";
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
      Response = ser.Deserialize<GuildRequestedUsersResponse>(bytes);
    }

    public GuildRequestedUsersResponse ApiResponse
    {
      get { return (GuildRequestedUsersResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildRequestedUsersResponseData
  {
    public GuildRequestedUsersResponseData()
    {
    }

    /// <summary>
    /// Same key and element type as the invited users reply.
    /// </summary>
    [SerializeInfo("users")]
    public List<Friend> Users { get; set; }
  }

  [Serializable]
  public class GuildRequestedUsersResponse : ApiResponseBase
  {
    public GuildRequestedUsersResponse()
    {
    }

    [SerializeInfo("response", isRequired: true)]
    public GuildRequestedUsersResponseData Value { get; set; }
  }
}
