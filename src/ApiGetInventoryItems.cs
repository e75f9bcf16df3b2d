/*
 * Requests the player's inventory items from the server through the web request manager. On
 * success it passes the caller a list with one new ItemInfo per response item; on failure it calls
 * the optional error callback. Callbacks live in fields, so a later Request on the same instance
 * replaces them for any reply still pending.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
public class ApiGetInventoryItems
{
    Action<List<ItemInfo>> OnComplete;
    Action OnError;

    public void Request(Action<List<ItemInfo>> onComplete)
    {
        Request(onComplete, null);
    }

    public void Request(Action<List<ItemInfo>> onComplete, Action onError)
    {
        OnComplete = onComplete;
        OnError = onError;

        var api = new ApiInventoryItems();
		api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED,
		               ApiInventoryItemsComplete,
		               ApiInventoryItemsError);
        WebRequestManager.WebRequest(api);
    }

    void ApiInventoryItemsComplete(ApiBase data)
    {
        var api = (ApiInventoryItems)data;
        if (OnComplete != null)
		{
			// Select keeps the response order, so the list matches the server's item order.
			OnComplete(api.ApiResponse.Value.Items.Select(item => new ItemInfo(item)).ToList());
		}
    }

    void ApiInventoryItemsError(ApiBase data, ApiErrorConfig.eACTION reaction)
    {
        // The reaction passed in is not used; the caller only learns that the request failed.
        if (OnError != null)
            OnError();
    }
}
