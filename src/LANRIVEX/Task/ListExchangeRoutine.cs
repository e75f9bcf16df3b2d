/*
 * Fetches the exchange store lineup, optionally for one category, and hands it to onFinish. Run
 * sends the request through WebRequestManager. The completion callback logs each entry and passes
 * the list to AddLineup for filtering. The error callback passes an empty list, so the caller
 * receives a list from both callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
public class ListExchangeRoutine
{
	Action<List<ExchangeStoreLineup>> onFinish;
	int? category;

	public ListExchangeRoutine( Action<List<ExchangeStoreLineup>> onFinish ) : this( onFinish, null )
	{
	}

	public ListExchangeRoutine( Action<List<ExchangeStoreLineup>> onFinish, int? category )
	{
		this.onFinish = onFinish;

		this.category = category;
	}

	public void Run()
	{
		var request = new ExchangeStoreLineupsRequest();
		request.StoreCategoryNullable = category;
		var apiExchangeStoreLineups = new ApiExchangeStoreLineups( request );
		apiExchangeStoreLineups.Initialize(
			ApiErrorConfig.eSCREENID.STORE_TOP,
			new ApiCompleteCallback( ApiExchangeStoreLineupsComplete ),
			new ApiErrorCallback( ( data, reaction ) => ApiExchangeStoreLineupsError( data, reaction ) ) );
		WebRequestManager.WebRequest( apiExchangeStoreLineups );
	}

	void ApiExchangeStoreLineupsComplete( ApiBase data )
	{
		var apiExchangeStoreLineups = data as ApiExchangeStoreLineups;
		for( int i = 0; i < apiExchangeStoreLineups.ApiResponse.Value.ExchangeStoreLineups.Count; i++ )
		{
			var lineup = apiExchangeStoreLineups.ApiResponse.Value.ExchangeStoreLineups[ i ];
			TriLogger.LogD( "[List] [Echange " + i + "] category(" + lineup.StoreCategory + ") id(" + lineup.Item.Id + ")" );
		}

		AddLineup( apiExchangeStoreLineups.ApiResponse.Value.ExchangeStoreLineups );
	}

	void ApiExchangeStoreLineupsError( ApiBase data, ApiErrorConfig.eACTION selecedAction )
	{
		onFinish( new List<ExchangeStoreLineup>() );
	}

	void AddLineup( List<ExchangeStoreLineup> lineup )
	{
		// Removes entries that have the total limit type and are sold out, editing the response
		// list in place. Sold-out entries with any other limit type stay in the list.
		lineup.RemoveAll( item => item.LimitType == Constants.STORE_LIMIT_TYPE_TOTAL && item.IsSoldOut );
		onFinish( lineup );
	}
}
}
