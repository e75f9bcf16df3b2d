// Jobs 12 and 20 at the SDK layer the store and the account link rest on: LinkAuth and
// LinkPurchase take the Android wrappers, whose listeners turn the Java answers of the device
// stand-in (not signed in, billing unavailable) into the result codes the screens read.
using System.Collections.Generic;
using Xunit;

public class LinkSdkTests
{
	[Fact]
	public void AccountIsNotSignedInAndAPurchaseEndsUnpaid()
	{
		LinkErrorHandle.ResultCode? auth = null;
		LinkAuth.RequestLinkAuthToken((code, details) => auth = code);
		Assert.Equal(LinkErrorHandle.ResultCode.ERROR_NOT_FOUND, auth);
		Assert.Null(LinkAuth.GetLinkAuthToken());

		// The buy answers on the listener handed over at initialize, and only once.
		LinkPurchase.PurchaseInitialize("stones");
		var bought = new List<LinkErrorHandle.ResultCode>();
		LinkPurchase.BuyProduct("stone_10", "{}", (productId, gameInfo, code) => bought.Add(code));
		Assert.Equal(new[] { LinkErrorHandle.ResultCode.ERROR_GOOGLE_PURCHASE_FAILURE }, bought);

		LinkSystem.Initialize();
		var fetch = new PurchaseFetchWait();
		fetch.Request(new[] { "stone_10" });
		Assert.Equal(LinkErrorHandle.ResultCode.ERROR_FETCH_ITEM_FAILED, fetch.m_resultCode);
		Assert.False(fetch.IsSuccess() && fetch.m_products.Count > 0);
	}
}
