/*
 * Runs a store purchase and builds the list of purchasable products as chains of Unity coroutines
 * started on G.dataloadManager. BuyRoutine steps through the setting, age, game-server, store,
 * client-purchase and stone-refresh steps in order. Any step may set m_stopBuying, and Routine
 * checks that flag after each step, so no later step runs once it is set. ListRoutine loads the
 * game products, fetches their store records and drops those not valid in the store, and
 * m_stopListing plays the same role there. Each class calls its onFinish only after its chain
 * ends, from a try/catch that logs exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Tables;

public class BuyRoutine
{
	/// <summary>
	/// The product being bought; its ProductCode and ProductVersion feed both the game-server
	/// validation and the store calls.
	/// </summary>
	LANRIVEX.Api.Product m_product;
	Action<bool> onFinish;

	/// <summary>
	/// Set by any failing step or by an outside StopBuying call, but only read between steps, so a
	/// step that is already running completes before the chain halts.
	/// </summary>
	bool m_stopBuying;
	/// <summary>
	/// Starts as a failure message and is cleared to string.Empty only after the last step passes,
	/// so a stopped run reports an error; checkGameProduct may replace it with a more specific
	/// message.
	/// </summary>
	string m_buyErrorMessage = LANRIVEX.Tables.String.ConvertString( 393822u );	// 商品情報の取得に失敗しました。

	public BuyRoutine( Product product, Action<bool> onFinish )
	{
		m_product = product;
		this.onFinish = onFinish;
	}

	public Coroutine Run()
	{
		return G.dataloadManager.StartCoroutine( _routine() );
	}

	public void StopBuying()
	{
		m_stopBuying = true;
	}

	IEnumerator _routine()
	{
		// The returned flag must be handed back to Hide. Hide comes after the try/catch, so the
		// loading UI is dismissed even if FinalyRoutine or onFinish throws.
		byte loadingUIFlag = LoadingUITask.Show();
		TriLogger.LogD( "[Buy] ---- Routine start ----" );
		yield return G.dataloadManager.StartCoroutine( Routine() );
		TriLogger.LogD( "[Buy] ---- Routine end ----" );

		try
		{
			FinalyRoutine();
		}
		catch( Exception e )
		{
			TriLogger.LogE( e );
		}

		LoadingUITask.Hide( loadingUIFlag );
	}

	IEnumerator Routine()
	{
		//
		// ゲーム側の設定チェック
		//
		yield return G.dataloadManager.StartCoroutine( checkSettingAvailable() );
		if( m_stopBuying )
		{
			yield break;
		}

		//
		// ゲーム側の制限年齢チェック
		//
		yield return G.dataloadManager.StartCoroutine( checkAgeAvailable() );
		if( m_stopBuying )
		{
			yield break;
		}

		//
		// ゲーム側の商材情報チェック
		//
		yield return G.dataloadManager.StartCoroutine( checkGameProduct() );
		if( m_stopBuying )
		{
			yield break;
		}

		//
		// ストア側の商材情報チェック
		//
		yield return G.dataloadManager.StartCoroutine( checkStoreProduct() );
		if( m_stopBuying )
		{
			yield break;
		}

		//
		// 購入 (クライアントでの処理)
		//
		yield return G.dataloadManager.StartCoroutine( buyProduct() );
		if( m_stopBuying )
		{
			yield break;
		}

		//
		// 購入 (サーバーへ同期)
		//
		yield return G.dataloadManager.StartCoroutine( updateStone() );
		if( m_stopBuying )
		{
			yield break;
		}

		m_buyErrorMessage = string.Empty;
	}

	/// <summary>
	/// The outcome is decided by the message alone. An empty message means every step passed, and
	/// onFinish(true) runs at once. Otherwise the message is shown and onFinish(false) runs only
	/// from the message's close callback.
	/// </summary>
	void FinalyRoutine()
	{
		if( m_buyErrorMessage == string.Empty )
		{
			TriLogger.LogD( "[Buy] Completed successfully" );
			onFinish( true );
		}
		else
		{
			TriLogger.LogD( "[Buy] Completed with error: " + m_buyErrorMessage );
			G.ShowSystemMessage( m_buyErrorMessage, () => onFinish( false ) );
		}
	}
	// -----------------------------------------------

	IEnumerator checkSettingAvailable()
	{
		TriLogger.LogD( "[Buy] checkSettingAvailable ..." );
		// Defaults to ERROR_UNKNOWN, so only an explicit AVAILABLE delivered by the callback lets
		// the purchase continue.
		LinkErrorHandle.ResultCode settingResult = LinkErrorHandle.ResultCode.ERROR_UNKNOWN;
		yield return WaitUtil.WaitFor(
			( done ) =>
			{
				LinkPurchase.CheckSettingAvailable( ( _result ) =>
				{
					settingResult = _result;
					done.Invoke();
				}
				);
			}
		);

		TriLogger.LogD( "[Buy] checkSettingAvailable result: " + settingResult );
		if( settingResult != LinkErrorHandle.ResultCode.AVAILABLE )
		{
			TriLogger.LogD( "[Buy] Stop; because of checkSettingAvailable" );
			StopBuying();
		}
	}

	IEnumerator checkAgeAvailable()
	{
		TriLogger.LogD( "[Buy] checkAgeAvailable ..." );
		// Same pattern as the setting check: any result other than AVAILABLE stops the purchase.
		LinkErrorHandle.ResultCode ageResult = LinkErrorHandle.ResultCode.ERROR_UNKNOWN;
		yield return WaitUtil.WaitFor(
			( done ) =>
			{
				LinkPurchase.CheckAgeAvailable( ( _result ) =>
				{
					ageResult = _result;
					done.Invoke();
				}
				);
			}
		);

		TriLogger.LogD( "[Buy] checkAgeAvailable result: " + ageResult );
		if( ageResult != LinkErrorHandle.ResultCode.AVAILABLE )
		{
			TriLogger.LogD( "[Buy] Stop; because of checkAgeAvailable" );
			StopBuying();
		}
	}

	IEnumerator checkGameProduct()
	{
		TriLogger.LogD( "[Buy] checkGameProduct ..." );
		// Validates the product against the game server by code and version before the store is
		// contacted.
		var reqValidate = new ProductValidateRequest();
		reqValidate.ProductCode = m_product.ProductCode;
		reqValidate.ProductVersion = m_product.ProductVersion;
		var apiValidate = new ApiProductValidate( reqValidate );
		yield return apiValidate.RequestSync();

		TriLogger.LogD( "[Buy] checkGameProduct result: " + apiValidate.ApiResponse.Value.Succeeded );
		if( !apiValidate.ApiResponse.Value.Succeeded )
		{
			TriLogger.LogD( "[Buy] Stop; because of checkGameProduct. FailureType:" + apiValidate.ApiResponse.Value.FailureType );
			StopBuying();

			// Two failure types map to the "cannot buy any more" message. ProductNotFound ends the
			// step and keeps the initial message. Any other type throws, after the stop flag has
			// already been set.
			if( apiValidate.ApiResponse.Value.FailureType == LANRIVEX.Api.Product.FailureType.NotEnoughFreeNotes || apiValidate.ApiResponse.Value.FailureType == LANRIVEX.Api.Product.FailureType.FreeStoneFull )
			{
				m_buyErrorMessage = LANRIVEX.Tables.String.ConvertString( 393720u );		// このアイテムはこれ以上買えません
			}
			else if( apiValidate.ApiResponse.Value.FailureType == LANRIVEX.Api.Product.FailureType.ProductNotFound )
			{
				yield break;
			}
			else
			{
				throw new System.Exception( "Unknown FailureType: " + apiValidate.ApiResponse.Value.FailureType );
			}
		}
	}

	IEnumerator checkStoreProduct()
	{
		TriLogger.LogD( "[Buy] checkStoreProduct ..." );
		var fetch = new PurchaseFetchWait();
	    // Fetches store information for this single product code only.
	    yield return fetch.Request( new string[] { m_product.ProductCode } );

		TriLogger.LogD( "[Buy] checkStoreProduct result: " + fetch.IsSuccess() );
		if( !fetch.IsSuccess() )
		{
			TriLogger.LogW( "[Buy] Stop; because of checkStoreProduct fetch error" );
			StopBuying();
			yield break;
		}
		else if( !ProductExt.IsValidInStore( m_product, fetch.m_products ) )
		{
			TriLogger.LogD( "[Buy] Stop; because of checkStoreProduct check result" );
			StopBuying();
		}
	}

	IEnumerator buyProduct()
	{
		TriLogger.LogD( "[Buy] buyProduct... " + m_product.ToDetailedString() );
		LinkErrorHandle.ResultCode buyResult = LinkErrorHandle.ResultCode.ERROR_UNKNOWN;
		yield return WaitUtil.WaitFor(
			( done ) =>
			{
				// Sends the product code together with a JSON form of a PurchaseGameInfo built
				// from the product. The callback's productId and gameInfo are ignored; only the
				// result code is kept.
				LinkPurchase.BuyProduct( m_product.ProductCode, new PurchaseGameInfo( m_product ).ToJson(), ( productId, gameInfo, result ) =>
				{
					buyResult = result;
					done.Invoke();
				}
				);
			}
		);

		TriLogger.LogD( "[Buy] buyProduct result: " + buyResult );

		// Only SUCCESS continues; any other code, including the ERROR_UNKNOWN default, stops
		// before the server sync.
		if( buyResult != LinkErrorHandle.ResultCode.SUCCESS )
		{
			TriLogger.LogD( "[Buy] Stop; because of buyProduct failure" );
			StopBuying();
			yield break;
		}
	}

	IEnumerator updateStone()
	{
		// 石を更新
		TriLogger.LogD( "[Buy] updateStone ..." );
		// Requests only the Stone category and replaces G.UserInfo.rpStone.Value with a new
		// StoneInfo built from the returned stones. This step never calls StopBuying, so reaching
		// it means the run ends as a success.
		var request = new RefreshRequest();
		request.Category = RefreshCategory.RefreshCategoryName.Stone;
		var apiRefresh = new ApiRefresh( request );
		apiRefresh.Initialize(ApiErrorConfig.eSCREENID.STONE_SHOP,null,null);
		yield return apiRefresh.RequestSync();

	    G.UserInfo.rpStone.Value = new UserInfo.StoneInfo( apiRefresh.ApiResponse.Value.Stones );
		TriLogger.LogD( "[Buy] updateStone result: " + G.UserInfo.rpStone.Value.ToString() );
	}
}


/// <summary>
/// Builds the list of buyable products: game-server products that also pass IsValidInStore against
/// the fetched store data. onFinish still receives m_gameProducts after a stop, and that list is
/// empty when a load step fails.
/// </summary>
public class ListRoutine
{
	Action<List<LANRIVEX.Api.Product>> onFinish;
	public List<LANRIVEX.Api.Product> m_gameProducts = new List<LANRIVEX.Api.Product>();
	public List<ProductInfo> m_storeProducts = new List<ProductInfo>();
	/// <summary>
	/// An optional store category copied straight into the request; the one-argument constructor
	/// passes null.
	/// </summary>
	int? category;

	bool m_stopListing;

	public ListRoutine( Action<List<LANRIVEX.Api.Product>> onFinish ) : this( onFinish, null )
	{
	}

	public ListRoutine( Action<List<LANRIVEX.Api.Product>> onFinish, int? category )
	{
		this.onFinish = onFinish;
		this.category = category;
	}

	public Coroutine Run()
	{
		return G.dataloadManager.StartCoroutine( _routine() );
	}

	public void StopListing()
	{
		m_stopListing = true;
	}

	IEnumerator _routine()
	{
		TriLogger.LogD( "[List] ---- Routine start ----" );
		yield return G.dataloadManager.StartCoroutine( Routine() );
		TriLogger.LogD( "[List] ---- Routine end ----" );

		try
		{
			FinalyRoutine();
		}
		catch( Exception e )
		{
			TriLogger.LogE( e );
		}
	}

	IEnumerator Routine()
	{
		//
		// 商品情報の取得
		//
		yield return G.dataloadManager.StartCoroutine( loadGameProducts() );
		if( m_stopListing )
		{
			yield break;
		}

		//
		// ストア側の商品情報取得
		//
		yield return G.dataloadManager.StartCoroutine( loadStoreProducts() );
		if( m_stopListing )
		{
			yield break;
		}

		yield return G.dataloadManager.StartCoroutine( filterProducts() );
		if( m_stopListing )
		{	
			yield break;
		}
	}

	void FinalyRoutine()
	{
		TriLogger.LogD( "[List] Completed: " + m_gameProducts.Count );
		onFinish( m_gameProducts );
	}

	IEnumerator loadGameProducts()
	{
		TriLogger.LogD( "[List] loadGameProducts ..." );
		var request = new ProductListRequest();
		request.StoreType = LANRIVEX.Api.Store.StoreType.GooglePlay;
		request.StoreCategoryNullable = category;
		var apiProductList = new ApiProductList( request );
		apiProductList.Initialize(ApiErrorConfig.eSCREENID.STONE_SHOP,null,null);
		yield return apiProductList.RequestSync();
		if( apiProductList.GetWaitObject().IsError() )
		{
			TriLogger.LogD( "[List] Stop; because of loadGameProducts error" );
			StopListing();
			yield break;
		}

		// Replaces the initial empty list with the server's own list object, which filterProducts
		// later edits in place.
		m_gameProducts = apiProductList.ApiResponse.Value.Products;
		TriLogger.LogD( "[List] loadGameProducts result: " + m_gameProducts.Count );

		int i = 0;
		foreach( var p in m_gameProducts )
		{
			TriLogger.LogD( "[List] [GameProduct " + (i++) + "] " + p.ToDetailedString() );
		}
		TriLogger.LogD( string.Empty );
	}

	/// <summary>
	/// A standalone version of loadGameProducts that needs no instance. It always sends a null
	/// category and does no store check or filtering. On error it passes an empty list to
	/// onFinished instead of stopping.
	/// </summary>
	public static IEnumerator RequestGameProducts( Action<List<LANRIVEX.Api.Product>> onFinished )
	{
		TriLogger.LogD( "[List] loadGameProducts ..." );
		var request = new ProductListRequest();
		request.StoreType = LANRIVEX.Api.Store.StoreType.GooglePlay;
		request.StoreCategoryNullable = null;
		var apiProductList = new ApiProductList( request );
		apiProductList.Initialize(ApiErrorConfig.eSCREENID.STONE_SHOP,null,null);
		yield return apiProductList.RequestSync();
		if( apiProductList.GetWaitObject().IsError() )
		{
			TriLogger.LogD( "[List] Stop; because of loadGameProducts error" );
			onFinished.Invoke( new List<LANRIVEX.Api.Product>() );
			yield break;
		}

		var gameProducts = apiProductList.ApiResponse.Value.Products;
		TriLogger.LogD( "[List] loadGameProducts result: " + gameProducts.Count );

		int i = 0;
		foreach( var p in gameProducts )
		{
			TriLogger.LogD( "[List] [GameProduct " + (i++) + "] " + p.ToDetailedString() );
		}
		TriLogger.LogD( string.Empty );
		onFinished.Invoke( gameProducts );
	}

	IEnumerator loadStoreProducts()
	{
		TriLogger.LogD( "[List] loadStoreProducts... " );
		var fetch = new PurchaseFetchWait();
		// Requests store data for every game product code in one fetch; for example, five server
		// products give one fetch for five codes.
		yield return fetch.Request( from x in m_gameProducts select x.ProductCode );

		if( !fetch.IsSuccess() )
		{
			TriLogger.LogD( "[List] Stop; because of loadStoreProducts error" );
			// Clearing the list here makes FinalyRoutine deliver an empty list rather than game
			// products that the store never confirmed.
			m_gameProducts.Clear();
			StopListing();
			yield break;
		}

		m_storeProducts = fetch.m_products;
		TriLogger.LogD( "[List] loadStoreProducts result: " + m_storeProducts.Count );

		int i = 0;
		foreach( var p in m_storeProducts )
		{
			TriLogger.LogD( "[List] [StoreProduct " + (i++) + "] " + p.ToString() );
		}
		TriLogger.LogD( string.Empty );
	}

	IEnumerator filterProducts()
	{
		TriLogger.LogD( "[List] filterProducts ..." );
		// Keeps only the products IsValidInStore accepts. If the server returned five products and
		// three pass, onFinish receives those three.
		m_gameProducts.RemoveAll( ( LANRIVEX.Api.Product p ) =>
			{
				return !ProductExt.IsValidInStore( p, m_storeProducts );
			}
		);

		TriLogger.LogD( "[List] filterProducts result: " + m_gameProducts.Count );
		
		// Yields once so the method fits the StartCoroutine chain in Routine; the filtering has
		// already finished by this point.
		yield return null;
	}
}
