/*
 * Exchanges one store lineup entry by sending its LineupId to the server through
 * WebRequestManager. On completion, the returned currency item is consumed, the player's stones
 * are replaced from the response and onFinish gets true. On error, onFinish gets false and the
 * chosen error action is ignored.
 */
using System;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
public class BuyExchangeRoutine
{
	ExchangeStoreLineup item;
	Action<bool> onFinish;

	public BuyExchangeRoutine( ExchangeStoreLineup item, Action<bool> onFinish )
	{
		this.item = item;

		this.onFinish = onFinish;
	}

	public void Run()
	{
		RequestExchange( item );
	}

	private void RequestExchange( ExchangeStoreLineup item )
	{
		var request = new ExchangeRequest();
		request.LineupId = item.LineupId;
		var apiExchange = new ApiExchange( request );
		apiExchange.Initialize(
			ApiErrorConfig.eSCREENID.STORE_TOP,
			new ApiCompleteCallback( ApiExchangeComplete ),
			new ApiErrorCallback( ApiExchangeError ) );
		WebRequestManager.WebRequest( apiExchange );
	}

	void ApiExchangeComplete( ApiBase data )
	{
		var apiExchange = data as ApiExchange;

		//アイテム消費
		G.UserInfo.ConsumeItem( apiExchange.ApiResponse.Value.CurrencyItem );
		// The stones are replaced wholesale from the response, not adjusted locally.
		G.UserInfo.stone = new UserInfo.StoneInfo( apiExchange.ApiResponse.Value.Stones );
		onFinish( true );
	}

	void ApiExchangeError( ApiBase data, ApiErrorConfig.eACTION selecedAction )
	{
		onFinish( false );
	}
}
}
