/*
 * Builds the request objects for equipping, enhancing, selling and removing jewels. Each request
 * is wrapped in its Api class, initialized with the UNSUPPORTED screen id and the caller's
 * callbacks, and handed to WebRequestManager. The methods return at once, so results reach the
 * caller only through those callbacks.
 */
using LANRIVEX.Api;

using System.Collections.Generic;
using LANRIVEX.Tables;
public class JewelTaskApi
{

    public void ApiItemEquipJewel(ulong baseItemId, JewelInfo info, ApiCompleteCallback onComplete, ApiErrorCallback onError)
    {
        var request = new ItemEquipJewelRequest();
        request.ItemId = baseItemId;
        request.JewelId = info.Id;
        // The socket is read from the inventory copy of the jewel found by id, not from the passed
        // info's own master; a jewel id that is not in the inventory makes this lookup fail.
        request.Socket = JewelInfoExtensions.GetItemInfoById(G.JewelInventory.Inventory, info.Id).Master.socket;


        var api = new ApiItemEquipJewel(request);
        // Initialize is called before WebRequest so the callbacks are attached before the request
        // can finish.
        api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, onComplete, onError);
        WebRequestManager.WebRequest(api);
    }


    // 玉を1段階分、強化する
    public void ApiJewelEnhance(ulong jewelId, ApiCompleteCallback onComplete, ApiErrorCallback onError)
    {
        var request = new JewelEnhanceRequest();
        request.JewelId = jewelId;

        var api = new ApiJewelEnhance(request);
        api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, onComplete, onError);
        WebRequestManager.WebRequest(api);
    }


    /// <summary>
    /// onError defaults to null, so callers that omit it get no notice when the request fails.
    /// </summary>
    public void ApiJewelSell(List<ulong> jewelIds, ApiCompleteCallback onComplete, ApiErrorCallback onError = null)
    {
        var request = new JewelSellRequest();
        request.JewelIds = jewelIds;

        var api = new ApiJewelSell(request);
        api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, onComplete, onError);
        WebRequestManager.WebRequest(api);

    }

    public void ApiRemoveJewelFromItem(ulong itemId, int socketNumber, ApiCompleteCallback onComplete, ApiErrorCallback onError = null)
	{
		var request = new ItemReleaseJewelRequest();
		request.ItemId = itemId;
		// Removal names the item and the socket; the jewel in that socket is the one released.
		request.Socket = socketNumber;

		var api = new ApiItemReleaseJewel(request);
		api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, onComplete, onError);
		WebRequestManager.WebRequest(api);
	}


}
