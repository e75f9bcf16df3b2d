/*
 * Looks up guilds for a set of friend codes. The constructor keeps a request holding the code
 * list, Serialize MsgPack-encodes it, and Deserialize decodes the reply into a
 * GuildSearchByFriendCodesResponse stored in the inherited Response. The matches come back as
 * AffiliationGuild entries under Value.AffiliationGuilds, reached through ApiResponse.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;
using LANRIVEX;

namespace LANRIVEX.Api
{
  public class ApiGuildSearchByFriendCodes
    : ApiBase
  {
    /// <summary>
    /// Keeps the request by reference, so codes added to its list before Serialize runs are
    /// encoded.
    /// </summary>
    public ApiGuildSearchByFriendCodes(GuildSearchByFriendCodesRequest request)
    {
      Request = request;
      Url = "guild/search_by_friend_codes";
      IsMsgPack = true;
    }

    public GuildSearchByFriendCodesRequest Request { get; private set; }

    public override byte[] Serialize()
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      return ser.Serialize(Request);
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      Response = ser.Deserialize<GuildSearchByFriendCodesResponse>(bytes);
    }

    /// <summary>
    /// The cast matches the type that Deserialize stores.
    /// </summary>
    public GuildSearchByFriendCodesResponse ApiResponse
    {
      get { return (GuildSearchByFriendCodesResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildSearchByFriendCodesRequest
  {
    public GuildSearchByFriendCodesRequest()
    {
    }

    /// <summary>
    /// Sent as one list, and an empty or null list reaches the serializer unchanged.
    /// </summary>
    [Belterio.Serialization.SerializeInfo("friend_codes")]
    public List<string> FriendCodes { get; set; }
  }

  [Serializable]
  public class GuildSearchByFriendCodesResponseData
  {
    public GuildSearchByFriendCodesResponseData()
    {
    }

    [Belterio.Serialization.SerializeInfo("affiliation_guilds")]
    public List<AffiliationGuild> AffiliationGuilds { get; set; }
  }

  [Serializable]
  public class GuildSearchByFriendCodesResponse : ApiResponseBase
  {
    public GuildSearchByFriendCodesResponse()
    {
    }

    [Belterio.Serialization.SerializeInfo("response", isRequired: true)]
    public GuildSearchByFriendCodesResponseData Value { get; set; }
  }
}
