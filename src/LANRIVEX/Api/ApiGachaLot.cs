/*
 * Sends a gacha draw. The constructor keeps a GachaLotRequest, Serialize encodes it with MsgPack
 * on each call, and Deserialize turns the reply into a GachaLotResponse stored in the inherited
 * Response for ApiResponse to cast back. The reply carries the lineup, a currency item, a Stones
 * value and the list of drawn items.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;

namespace LANRIVEX.Api
{
  public class ApiGachaLot
    : ApiBase
  {
    /// <summary>
    /// The request is kept by reference, so any change made to it before Serialize runs is what
    /// gets encoded.
    /// </summary>
    public ApiGachaLot(GachaLotRequest request)
    {
      Request = request;
      Url = "gacha/lot";
      IsMsgPack = true;
    }

    public GachaLotRequest Request { get; private set; }

    /// <summary>
    /// A fresh serializer is built on each call, and its output holds gacha_id and times from
    /// Request.
    /// </summary>
    public override byte[] Serialize()
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      return ser.Serialize(Request);
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      Response = ser.Deserialize<GachaLotResponse>(bytes);
    }

    public GachaLotResponse ApiResponse
    {
      get { return (GachaLotResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GachaLotRequest
  {
    public GachaLotRequest()
    {
    }

    [Belterio.Serialization.SerializeInfo("gacha_id")]
    public Int32 GachaId { get; set; }

    [Belterio.Serialization.SerializeInfo("times")]
    public Int32 Times { get; set; }
  }

  [Serializable]
  public class GachaLotResponseData
  {
    public GachaLotResponseData()
    {
    }

    [Belterio.Serialization.SerializeInfo("gacha_lineup")]
    public GachaInfo GachaLineup { get; set; }

    [Belterio.Serialization.SerializeInfo("currency_item")]
    public AbstractItem CurrencyItem { get; set; }

    [Belterio.Serialization.SerializeInfo("stones")]
    public Stones Stones { get; set; }

    [Belterio.Serialization.SerializeInfo("result")]
    public List<AbstractItem> Result { get; set; }
  }

  [Serializable]
  public class GachaLotResponse : ApiResponseBase
  {
    public GachaLotResponse()
    {
    }

    [Belterio.Serialization.SerializeInfo("response", isRequired: true)]
    public GachaLotResponseData Value { get; set; }
  }
}
