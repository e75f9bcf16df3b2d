/*
 * Wraps the gacha/list call: Serialize gives no body, and Deserialize decodes the MsgPack reply
 * into a GachaListResponse held in the inherited Response, which ApiResponse hands back typed. The
 * GachaInfo entries sit two levels down, under Value.Gachas.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
  public class ApiGachaList
    : ApiBase
  {
    public ApiGachaList()
    {
      Url = "gacha/list";
      IsMsgPack = true;
    }

    /// <summary>
    /// Returns null because this call has no request fields to encode.
    /// </summary>
    public override byte[] Serialize()
    {
      return null;
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new MsgPackSerializer();
      Response = ser.Deserialize<GachaListResponse>(bytes);
    }

    /// <summary>
    /// The cast matches because Deserialize here stores only GachaListResponse; a null Response
    /// yields null.
    /// </summary>
    public GachaListResponse ApiResponse
    {
      get { return (GachaListResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GachaListResponseData
  {
    public GachaListResponseData()
    {
    }

    [SerializeInfo("gachas")]
    public List<GachaInfo> Gachas { get; set; }
  }

  [Serializable]
  public class GachaListResponse : ApiResponseBase
  {
    public GachaListResponse()
    {
    }

    [SerializeInfo("response", isRequired: true)]
    public GachaListResponseData Value { get; set; }
  }
}
