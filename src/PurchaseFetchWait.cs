/*
 * Request starts a product fetch and returns a coroutine that yields each frame until the fetch
 * callback stores the result code and product list and marks the state done; callers then check
 * IsSuccess.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商品情報の取得結果を記録するクラス
/// </summary>
public class PurchaseFetchWait
{
	private enum State
	{
		WAIT,
		DONE,
	}

	/// <summary>
	/// Starts as WAIT, the enum's zero value, so wait loops until onFetchResult runs.
	/// </summary>
	private State m_state;
	public List<ProductInfo> m_products;
	public LinkErrorHandle.ResultCode m_resultCode;

	private void onFetchResult(LinkErrorHandle.ResultCode result, List<ProductInfo> products)
	{
		m_state = State.DONE;
		m_products = products;
		m_resultCode = result;
		TriLogger.LogD("onFetchResult. result:" + result + " products:" + (products != null ? products.Count : 0));
	}

	private IEnumerator wait()
	{
		while(m_state == State.WAIT)
		{
			yield return null;
		}
	}

	public Coroutine Request(IEnumerable<string> productIds)
	{
		LinkPurchase.FetchProducts(productIds, onFetchResult);
		return LinkSystemObject.Instance().StartCoroutine(wait());
	}

	/// <summary>
	/// Requires both a non-null product list and a SUCCESS code.
	/// </summary>
	public bool IsSuccess()
	{
		if(m_products == null)
		{
			return false;
		}
		if(m_resultCode != LinkErrorHandle.ResultCode.SUCCESS)
		{
			return false;
		}
		return true;
	}
}
