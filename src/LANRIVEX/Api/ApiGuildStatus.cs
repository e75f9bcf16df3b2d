/*
 * Sends guild/update_status with a guild's name, introduction and information plus two integer
 * settings. Serialize MsgPack-encodes the request passed to the constructor, and Deserialize
 * stores the decoded GuildStatusResponse in the inherited Response for ApiResponse to cast.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;

namespace LANRIVEX.Api
{
  public class ApiGuildStatus
    : ApiBase
  {
    public ApiGuildStatus(GuildStatusRequest request)
    {
      Request = request;
      Url = "guild/update_status";
      IsMsgPack = true;
    }

    public GuildStatusRequest Request { get; private set; }

    /// <summary>
    /// A fresh serializer is built on each call.
    /// </summary>
    public override byte[] Serialize()
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      return ser.Serialize(Request);
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      Response = ser.Deserialize<GuildStatusResponse>(bytes);
    }

    public GuildStatusResponse ApiResponse
    {
      get { return (GuildStatusResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GuildStatusRequest
  {
    public GuildStatusRequest()
    {
    }

    /// <summary>
    /// Each of the five properties carries a SerializeInfo key, so each is part of the object
    /// Serialize hands to the encoder.
    /// </summary>
    [Belterio.Serialization.SerializeInfo("name")]
    public string Name { get; set; }

    [Belterio.Serialization.SerializeInfo("introduction")]
    public string Introduction { get; set; }

    [Belterio.Serialization.SerializeInfo("information")]
    public string Information { get; set; }

    /// <summary>
    /// Plain ints, so unset values stay at 0.
    /// </summary>
    [Belterio.Serialization.SerializeInfo("recruitment")]
    public int Recruitment { get; set; }

    [Belterio.Serialization.SerializeInfo("initiation")]
    public int Initiation { get; set; }
  }

  /// <summary>
  /// No properties, so nothing from the reply's response section is kept.
  /// </summary>
  [Serializable]
  public class GuildStatusResponseData
  {
    public GuildStatusResponseData()
    {
    }
  }

  [Serializable]
  public class GuildStatusResponse : ApiResponseBase
  {
    public GuildStatusResponse()
    {
    }

    [Belterio.Serialization.SerializeInfo("response", isRequired: true)]
    public GuildStatusResponseData Value { get; set; }
  }
}
