/*
 * Fetches pickup items for a gacha type. Serialize MsgPack-encodes the request object given to the
 * constructor, and Deserialize decodes the reply into a GachaPickupResponse whose
 * Value.PickupItems lists PickupItem entries.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;

namespace LANRIVEX.Api
{
  public class ApiGachaPickup
    : ApiBase
  {
    public ApiGachaPickup(GachaPickupRequest request)
    {
      Request = request;
      Url = "gacha/pickup";
      IsMsgPack = true;
    }

    public GachaPickupRequest Request { get; private set; }

    /// <summary>
    /// A new serializer is made per call, and only GachaTypeNullable carries a key.
    /// </summary>
    public override byte[] Serialize()
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      return ser.Serialize(Request);
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new Belterio.Serialization.MsgPackSerializer();
      Response = ser.Deserialize<GachaPickupResponse>(bytes);
    }

    public GachaPickupResponse ApiResponse
    {
      get { return (GachaPickupResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class GachaPickupRequest
  {
    public GachaPickupRequest()
    {
    }

    [Belterio.Serialization.SerializeInfo("gacha_type")]
    public int? GachaTypeNullable { get; set; }

    /// <summary>
    /// Read-only view with no SerializeInfo attribute and no setter. An unset GachaTypeNullable
    /// reads as 0, so null and an explicit 0 look the same here: null gives 0, and 5 gives 5.
    /// </summary>
    public int GachaType
    {
      get { return GachaTypeNullable ?? 0; }
    }
  }

  [Serializable]
  public class GachaPickupResponseData
  {
    public GachaPickupResponseData()
    {
    }

    [Belterio.Serialization.SerializeInfo("pickup_items")]
    public List<PickupItem> PickupItems { get; set; }
  }

  [Serializable]
  public class GachaPickupResponse : ApiResponseBase
  {
    public GachaPickupResponse()
    {
    }

    [Belterio.Serialization.SerializeInfo("response", isRequired: true)]
    public GachaPickupResponseData Value { get; set; }
  }
}
