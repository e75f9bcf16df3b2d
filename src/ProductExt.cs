/*
 * Extension methods on Product: one checks a game product against the store product list, the
 * other formats it for logs.
 */
using LANRIVEX;
using LANRIVEX.Api;

public static class ProductExt
{
	/// <summary>
	/// ストア側の情報とゲーム側の情報が想定どおりかをチェックする
	/// </summary>
	public static bool IsValidInStore(this Product thisProduct, System.Collections.Generic.List<ProductInfo> storeProducts)
	{
		// The entry is matched by productId equal to ProductCode; List.Find yields the first
		// match, or null when none exists.
		ProductInfo storeProductInfo = storeProducts.Find(p => p.productId == thisProduct.ProductCode);
		if (storeProductInfo == null || !storeProductInfo.IsValid())
		{
			TriLogger.LogD("No store data. productCode:" + thisProduct.ProductCode);
			return false;
		}
		
		if (thisProduct.Price != storeProductInfo.GetPrice())
		{
			TriLogger.LogD("Different price. gameProduct:" + thisProduct.ToString() + " storeProduct:" + storeProductInfo.ToString());
			return false;
		}
		
		// Only total-limited products are rejected when sold out; other limit types pass this
		// check.
		if (thisProduct.LimitType == Constants.STORE_LIMIT_TYPE_TOTAL && thisProduct.IsSoldOut)
		{
			TriLogger.LogD("Soldout in infinitum :" + thisProduct.ProductCode);
			return false;
		}
		
		return true;
	}
	public static string ToDetailedString(this Product thisProduct)
	{
		return string.Format(
			"Product[CODE:{0} NAME:{1} PRICE:{2} STONE:{3}+{4}]",
			thisProduct.ProductCode,
			thisProduct.Name,
			thisProduct.Price,
			thisProduct.Charged,
			thisProduct.Free);
	}
}
