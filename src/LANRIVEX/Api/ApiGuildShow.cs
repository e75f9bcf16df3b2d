/*
 * Fetches one guild by id. Serialize MsgPack-encodes the request given to the constructor, and
 * Deserialize decodes the reply into a GuildShowResponse kept in the inherited Response. The guild
 * sits in Value.GuildNullable and can also be read as Value.Guild.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;

namespace LANRIVEX.Api
{
  public class ApiGuildShow
    : ApiBase
  {
    public ApiGuildShow(GuildShowRequest request)
    {
      Request = request;
      Url = "guild/show";
      IsMsgPack = true;
    }

    public GuildShowRequest Request { get; private set; }

    /// <summary>
    /// A new serializer is made on each call.
    /// </summary>
    public override byte[] Serialize()
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      return ser.Serialize(Request);
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      Response = ser.Deserialize<GuildShowResponse>(bytes);
    }

    public GuildShowResponse ApiResponse
    {
      get { return (GuildShowResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildShowRequest
  {
    public GuildShowRequest()
    {
    }

    /// <summary>
    /// This is the one encoded field, and an unset id stays at the default of 0.
    /// </summary>
    [Belterio.Serialization.SerializeInfo("guild_id")]
    public Int32 GuildId { get; set; }
  }

  [Serializable]
  public class GuildShowResponseData
  {
    public GuildShowResponseData()
    {
    }

    [Belterio.Serialization.SerializeInfo("guild")]
    public Guild GuildNullable { get; set; }

    /// <summary>
    /// Read-only alias with no attribute that returns GuildNullable as is, null included.
    /// </summary>
    public Guild Guild
    {
      get { return GuildNullable; }
    }
  }

  [Serializable]
  public class GuildShowResponse : ApiResponseBase
  {
    public GuildShowResponse()
    {
    }

    [Belterio.Serialization.SerializeInfo("response", isRequired: true)]
    public GuildShowResponseData Value { get; set; }
  }
}
