/*
 * Requests the player's inventory jewels from the server through the web request manager. On
 * success it passes the caller a list with one new JewelInfo per response jewel; on failure it
 * calls the optional error callback. Callbacks live in fields, so a later Request on the same
 * instance replaces them for any reply still pending.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
public class ApiGetInventoryJewels
{
    Action<List<JewelInfo>> OnComplete;
    Action OnError;

    public void Request(Action<List<JewelInfo>> onComplete)
    {
        Request(onComplete, null);
    }

    public void Request(Action<List<JewelInfo>> onComplete, Action onError)
    {
        OnComplete = onComplete;
        OnError = onError;

        var api = new ApiInventoryJewels();
		api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED,
		               ApiInventoryJewelsComplete,
		               ApiInventoryItemsError);
        WebRequestManager.WebRequest(api);
    }

    void ApiInventoryJewelsComplete(ApiBase data)
    {
        var api = (ApiInventoryJewels)data;
        if (OnComplete != null)
		{
			// Select keeps the response order, so the list matches the server's jewel order.
			OnComplete(api.ApiResponse.Value.Jewels.Select(jewel => new JewelInfo(jewel)).ToList());
		}
    }

    void ApiInventoryItemsError(ApiBase data, ApiErrorConfig.eACTION reaction)
    {
        // The reaction passed in is not used; the caller only learns that the request failed.
        if (OnError != null)
            OnError();
    }
}
