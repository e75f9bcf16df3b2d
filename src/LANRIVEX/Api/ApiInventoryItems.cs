/*
 * Requests inventory/items with no body and decodes the MsgPack reply into an
 * InventoryItemsResponse, which ApiResponse returns by casting the inherited Response. The
 * inventory comes as Item entries in Value.Items.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
  public class ApiInventoryItems
    : ApiBase
  {
    public ApiInventoryItems()
    {
      Url = "inventory/items";
      IsMsgPack = true;
    }

    /// <summary>
    /// Returns null since there is no request object to encode.
    /// </summary>
    public override byte[] Serialize()
    {
      return null;
    }

    public override void Deserialize(byte[] bytes)
    {
      var ser = new MsgPackSerializer();
      Response = ser.Deserialize<InventoryItemsResponse>(bytes);
    }

    /// <summary>
    /// The cast matches because Deserialize stores only this type.
    /// </summary>
    public InventoryItemsResponse ApiResponse
    {
      get { return (InventoryItemsResponse)Response; }
    }
    
    protected override void onSetParameter(System.Collections.IDictionary response)
    {
    }
  }

  [Serializable]
  public class InventoryItemsResponseData
  {
    public InventoryItemsResponseData()
    {
    }

    [SerializeInfo("items")]
    public List<Item> Items { get; set; }
  }

  [Serializable]
  public class InventoryItemsResponse : ApiResponseBase
  {
    public InventoryItemsResponse()
    {
    }

    [SerializeInfo("response", isRequired: true)]
    public InventoryItemsResponseData Value { get; set; }
  }
}
