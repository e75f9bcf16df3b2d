/*
 * Connects purchase operations to a native iOS plugin built into the app binary. Each public
 * method stores the caller's delegate in a static field, then calls a native function and passes
 * it a static callback. When the native side finishes, that callback turns the raw bool, string or
 * JSON result into a LinkErrorHandle.ResultCode (and product data) and calls the stored delegate.
 * Each operation has a single static slot, so starting it again before the result arrives replaces
 * the delegate, and the earlier call's result goes to the newer delegate. ForceConsume never
 * reaches native code.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;
using MiniJSON;
using AOT;

/// <summary>
/// for iOS, LinkPurchaseWrapperクラス
/// </summary>
public class IosLinkPurchaseWrapper : LinkPurchaseWrapperBase
{
    /// <summary>
    /// 設定の購入許可が完了時のdelegate
    /// </summary>
	static LinkPurchase.OnSettingAvailableResult m_onSettingAvailableResult;
    /// <summary>
    /// 年齢確認が完了時のdelegate
    /// </summary>
	static LinkPurchase.OnAgeAvailableResult m_onAgeAvailableResult;
    /// <summary>
    /// 年齢入力が完了時のdelegate
    /// </summary>
	static LinkPurchase.OnInputAgeResult m_onInputAgeResult;
    /// <summary>
    /// 生年月取得が完了時のdelegate
    /// </summary>
	static LinkPurchase.OnBirthDateResult m_onBirthDateResult;

    /// <summary>
    /// Fetch完了時のdelegate
    /// </summary>
    static LinkPurchase.OnFetchResult m_onFetchResult;

    /// <summary>
    /// 購入完了時のdelegate
    /// </summary>
	static LinkPurchase.OnBuyResult m_onBuyResult;

    /// <summary>
    /// restore完了時のdelegate
    /// </summary>
	static LinkPurchase.OnRestoreFinished m_onRestoreFinished;

    /// <summary>
    /// (internal)ネイティブ処理: 初期化
    /// </summary>
	[DllImport ("__Internal")]
	private static extern void purchaseInitialize (string productDisplayName);

    /// <summary>
    /// (internal)ネイティブ処理: 設定の購入許可を確認
    /// </summary>
	[DllImport ("__Internal")]
	private static extern void purchaseCheckAvailableBySetting ( OnNativeFinishedCheckAvailableBySetting onNativeFinishedCheckAvailableBySetting);

    /// <summary>
    /// (internal)ネイティブ処理: 年齢の購入許可を確認
    /// </summary>
	[DllImport ("__Internal")]
	private static extern void purchaseCheckAvailableByAge ( OnNativeFinishedCheckAvailableByAge onNativeFinishedCheckAvailableByAge);

    /// <summary>
    /// (internal)ネイティブ処理: 年齢入力
    /// </summary>
	[DllImport ("__Internal")]
	private static extern void purchaseInputAge ( OnNativeFinishedInputAge onNativeFinishedInputAge);

    /// <summary>
    /// (internal)ネイティブ処理: 生年月を取得
    /// </summary>
	[DllImport ("__Internal")]
	private static extern void purchaseRequestBirthDate ( OnNativeFinishedRequestBirthDate onNativeFinishedRequestBirthDate);

    /// <summary>
    /// (internal)ネイティブ処理: 要求している商品の価格などの情報を取得
    /// </summary>
    /// <param name="productIdsJson">productIdのリストをjsonにしたもの</param>
    /// <param name="onNativeFinishedFetch">Fetch完了時にネイティブ側から呼ぶdelegate</param>
	[DllImport ("__Internal")]
    private static extern void purchaseFetch(string productIdsJson, OnNativeFinishedFetch onNativeFinishedFetch);

    /// <summary>
    /// (internal)ネイティブ処理: 商品を購入
    /// </summary>
    /// <param name="gameInfo">購入情報に付与する文字列</param>
	[DllImport ("__Internal")]
    private static extern void purchaseBuy(string productId, string gameInfo, OnNativeFinishedBuy onNativeFinishedBuy);

    /// <summary>
    /// (internal)ネイティブ処理: リクエストパラメータで渡した商品のリストア処理を実行
    /// </summary>
	[DllImport ("__Internal")]
	private static extern void purchaseRestore ( OnNativeFinishedRestorePurchase onNativeFinishedRestore);

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public IosLinkPurchaseWrapper()
    {
    }

    /// <summary>
    /// iOS版の初期化処理をネイティブ側に投げる
    /// </summary>
    /// <param name="productDisplayName">アイテムの表示用代替名</param>
    public void Initialize (string productDisplayName)
    {
        // Only the name is forwarded; no delegate is stored, so initialization reports no
        // completion back to managed code.
        purchaseInitialize(productDisplayName);
    }

    /// <summary>
    /// 設定の購入許可を確認
    /// </summary>
    /// <param name="onResult">結果コールバック用delegate</param>
    public void CheckSettingAvailable ( LinkPurchase.OnSettingAvailableResult onResult)
    {
		// The field must be set before the native call, because the native side may call back at
		// once and the callback reads this field.
		m_onSettingAvailableResult = onResult;

		// The static method group is marshalled as a function pointer; MonoPInvokeCallback on the
		// target lets native code call it under AOT.
		purchaseCheckAvailableBySetting (onNativeCheckAvailableBySettingResult);
    }

    /// <summary>
    /// 年齢の購入許可を確認
    /// </summary>
    /// <param name="onResult">結果コールバック用delegate</param>
    public void CheckAgeAvailable ( LinkPurchase.OnAgeAvailableResult onResult)
    {
		m_onAgeAvailableResult = onResult;

		purchaseCheckAvailableByAge (onNativeCheckAvailableByAgeResult);
    }

    /// <summary>
    /// 年齢入力
    /// </summary>
    /// <param name="onResult">結果コールバック用delegate</param>
    public void InputAge ( LinkPurchase.OnInputAgeResult onResult)
    {
		// Like the other checks, a second InputAge before the first result arrives overwrites this
		// slot.
		m_onInputAgeResult = onResult;

		purchaseInputAge (onNativeFinishedInputAge);
    }

    /// <summary>
    /// 生年月を取得
    /// </summary>
    /// <param name="onResult">結果コールバック用delegate</param>
    public void RequestBirthDate ( LinkPurchase.OnBirthDateResult onResult)
    {
		// The year and month arrive later through onNativeRequestBirthDateResult together with the
		// mapped result code.
		m_onBirthDateResult = onResult;

		purchaseRequestBirthDate (onNativeRequestBirthDateResult);
    }

    /// <summary>
    /// StringのリストをjsonにしてNativePluginにFetchを行うよう通知
    /// </summary>
    /// <param name="productIds">Fetch対象のproductIDリスト</param>
    /// <param name="onFetchResult">Fetch完了時のdelegate</param>
    public void FetchProducts(IEnumerable<string> productIds, LinkPurchase.OnFetchResult onFetchResult)
    {
        // MiniJSON writes the list as a JSON array, e.g. ["a","b"]; ToList enumerates productIds
        // once, and a null argument throws here before the delegate slot is touched.
        string productIdsJson = Json.Serialize(productIds.ToList());

        m_onFetchResult = onFetchResult;
        // The native side answers with a JSON array of product objects, which
        // onNativeFinishedFetch parses.
        purchaseFetch(productIdsJson, onNativeFinishedFetch);
    }

    /// <summary>
    /// 購入処理を実行
    /// </summary>
    /// <param name="productId">アイテムのID</param>
    /// <param name="gameInfo">購入時に付与する文字列</param>
    /// <param name="onBuyResult">購入完了時のdelegate</param>
	public void BuyProduct (string productId, string gameInfo, LinkPurchase.OnBuyResult onBuyResult)
	{
		m_onBuyResult = onBuyResult;

		purchaseBuy (productId, gameInfo, onNativeFinishedBuy);
	}

    /// <summary>
    /// restore処理を開始する
    /// </summary>
    /// <param name="onRestoreFinished">restore完了時のdelegate</param>
    public void RestoreProducts(LinkPurchase.OnRestoreFinished onRestoreFinished)
    {
        m_onRestoreFinished = onRestoreFinished;

        purchaseRestore(onNativeFinishedRestore);
    }

    /// <summary>
    /// 強制Consume(iOSでは未実装のため、非同期でダミーの結果を返す)
    /// </summary>
    /// <param name="onConsumeResult">Consume完了時のdelegate</param>
    public void ForceConsume(LinkPurchase.OnConsumeResult onConsumeResult)
    {
        // A background thread sleeps 200 ms so the result always arrives after ForceConsume
        // returns, then hands the call to LinkSystemObject.PostAction instead of invoking the
        // delegate from the worker thread.
        new System.Threading.Thread(() => {
            // 非同期で動いているかの確認用sleep
            System.Threading.Thread.Sleep(200);

            LinkSystemObject.Instance ().PostAction (()=>{
                // These fixed strings are reported whatever the purchase state.
                onConsumeResult("dummy-product-code", "NOT IMPLEMENTED");
            });
        }).Start();
    }

	//
	// Check Game Setting
	//

    /// <summary>
    /// 設定の購入許可が完了した際にネイティブ側から呼ばれる静的メソッド
    /// </summary>
    [MonoPInvokeCallback(typeof(OnNativeFinishedCheckAvailableBySetting))]
	private static void onNativeCheckAvailableBySettingResult(bool isPurchasable, string error)
	{
		// A true flag yields AVAILABLE and ignores error; otherwise error is mapped, e.g.
		// "UNAVAILABLE_RESTRICTED_PROFILE" becomes UNAVAILABLE_CLIENT_SETTING, and a null or
		// unmatched string becomes ERROR_UNKNOWN.
		if (isPurchasable)
			m_onSettingAvailableResult (LinkErrorHandle.ResultCode.AVAILABLE);
		else
			m_onSettingAvailableResult (LinkErrorHandle.getResultCode(error));
	}

    /// <summary>
    /// 年齢の購入許可が完了した際にネイティブ側から呼ばれる静的メソッド
    /// </summary>
    [MonoPInvokeCallback(typeof(OnNativeFinishedCheckAvailableByAge))]
	private static void onNativeCheckAvailableByAgeResult(bool isPurchasable, string error)
	{
		// Same mapping as the setting check, e.g. "UNAVAILABLE_CHILD_WITHOUT_PARENT" passes
		// through as UNAVAILABLE_CHILD_WITHOUT_PARENT.
		if (isPurchasable)
			m_onAgeAvailableResult (LinkErrorHandle.ResultCode.AVAILABLE);
		else
			m_onAgeAvailableResult (LinkErrorHandle.getResultCode (error));
	}

    /// <summary>
    /// 年齢登録が完了したらネイティブ側から呼ばれる静的メソッド
    /// </summary>
    [MonoPInvokeCallback(typeof(OnNativeFinishedInputAge))]
	private static void onNativeFinishedInputAge(bool isFinished, string error)
	{
		// Success here is reported as REGISTERED, not SUCCESS.
		if (isFinished)
			m_onInputAgeResult (LinkErrorHandle.ResultCode.REGISTERED);
		else
			m_onInputAgeResult (LinkErrorHandle.getResultCode(error));
	}

    /// <summary>
    /// 生年月の取得が完了したらネイティブ側から呼ばれる静的メソッド
    /// </summary>
    [MonoPInvokeCallback(typeof(OnNativeFinishedRequestBirthDate))]
	private static void onNativeRequestBirthDateResult(int year, int month, string error)
	{
		// There is no branch: year and month are forwarded as received, and the result code
		// depends only on error, so success is reported only when error is "NOERROR" or "SUCCESS".
		m_onBirthDateResult (LinkErrorHandle.getResultCode(error), year, month);
	}

    // 情報取得完了時にネイティブ側から呼ばれる静的メソッド
    [MonoPInvokeCallback(typeof(OnNativeFinishedFetch))]
    private static void onNativeFinishedFetch(string productsJson, string error)
    {
        // Any error other than the empty string ends the fetch with the mapped code and a new
        // empty list, so the delegate never gets a null list.
        if (error != string.Empty)
        {
            m_onFetchResult(LinkErrorHandle.getResultCode(error), new List<ProductInfo>());
            return;
        }

        // Listとしてdeserializeできなければエラーとして扱う
        var productSchemaList = Json.Deserialize(productsJson) as List<object>;
        // JSON that is malformed or not an array lands here; error is empty at this point, which
        // matches no case in getResultCode and so becomes ERROR_UNKNOWN.
        if (productSchemaList == null)
        {
            m_onFetchResult(LinkErrorHandle.getResultCode(error), new List<ProductInfo>());
            return;
        }

        var products = new List<ProductInfo>();
        // Each element is cast to a dictionary, and each key lookup below throws if an element is
        // not an object or lacks a key; such exceptions escape the native callback and the
        // delegate is not called.
        foreach (Dictionary<string, object> item in productSchemaList)
        {
            var product = new ProductInfo();
            // MiniJSON parses whole numbers as boxed long, so the value must be unboxed as long
            // before narrowing to int; e.g. 120 becomes "120", while a value with a fraction
            // arrives as double and fails the cast.
            product.price = string.Empty + (int)(long)item["price"];
            product.title = (string)item["localizedTitle"];
            product.productId = (string)item["productIdentifier"];
            product.description = (string)item["localizedDescription"];

            products.Add(product);
        }

        // An empty array still yields SUCCESS with an empty list.
        m_onFetchResult(LinkErrorHandle.ResultCode.SUCCESS, products);
    }

    /// <summary>
    /// 購入完了時にネイティブ側から呼ばれる静的メソッド
    /// </summary>
    [MonoPInvokeCallback(typeof(OnNativeFinishedBuy))]
	private static void onNativeFinishedBuy(string productId, string gameInfo, bool isAlreadyDelivered, string error)
	{
		// Success needs both a non-null gameInfo and a null error; for example, a null error with
		// a null gameInfo maps null to ERROR_UNKNOWN.
		if (gameInfo != null && error == null)
			m_onBuyResult (productId, gameInfo, LinkErrorHandle.ResultCode.SUCCESS);
		else
			m_onBuyResult (productId, gameInfo, LinkErrorHandle.getResultCode(error));
	}

    /// <summary>
    /// restore完了時にネイティブ側から呼ばれる静的メソッド
    /// </summary>
    [MonoPInvokeCallback(typeof(OnNativeFinishedRestorePurchase))]
    private static void onNativeFinishedRestore(string[] restoreSucceededProductIds, string[] restoreFailedProductIds, string error)
    {
        // A null error yields RESTORE_FINISHED with null detail; otherwise the raw error string is
        // passed as detail beside its mapped code, and both id arrays are forwarded unchanged in
        // both cases.
        if (error == null)
            m_onRestoreFinished(LinkErrorHandle.ResultCode.RESTORE_FINISHED, null, restoreSucceededProductIds, restoreFailedProductIds);
        else 
        {
            LinkErrorHandle.ResultCode resultCode = LinkErrorHandle.getResultCode(error);
            m_onRestoreFinished(resultCode, error, restoreSucceededProductIds, restoreFailedProductIds);
        }
    }

    /// <summary>
    /// 購入時にネイティブ側から呼ばれるdelegate
    /// </summary>
    /// <param name="productId">購入したアイテムのID</param>
    /// <param name="isAlreadyDelivered">重複配信情報</param>
    /// <param name="error">エラー文字列</param>
	private delegate void OnNativeFinishedBuy (string productId, string gameInfo, bool isAlreadyDelivered, string error);

    /// <summary>
    /// 設定の購入許可が完了時にネイティブ側から呼ばれるdelegate
    /// </summary>
    /// <param name="isPurchasable">設定の適合状況</param>
    /// <param name="error">エラー文字列</param>
	private delegate void OnNativeFinishedCheckAvailableBySetting (bool isPurchasable, string error);

    /// <summary>
    /// 年齢の購入許可が完了時にネイティブ側から呼ばれるdelegate
    /// </summary>
    /// <param name="isPurchasable">年齢の適合状況</param>
    /// <param name="error">エラー文字列</param>
	private delegate void OnNativeFinishedCheckAvailableByAge (bool isPurchasable, string error);

    /// <summary>
    /// 情報取得時にネイティブ側から呼ばれるdelegate
    /// </summary>
    /// <param name="productsJson">productSchemaのリストをjsonにしたテキスト</param>
    /// <param name="error">エラー文字列</param>
    private delegate void OnNativeFinishedFetch(string productsJson, string error);

    /// <summary>
    /// 年齢登録時にネイティブ側から呼ばれるdelegate
    /// </summary>
    /// <param name="isFinished">年齢登録の完了</param>
    /// <param name="error">エラー文字列</param>
	private delegate void OnNativeFinishedInputAge (bool isFinished, string error);

    /// <summary>
    /// 年齢取得時にネイティブ側から呼ばれるdelegate
    /// </summary>
    /// <param name="year">4桁の年(取得失敗時は0)</param>
    /// <param name="month">2桁の月(取得失敗時は0)</param>
    /// <param name="error">エラー文字列</param>
	private delegate void OnNativeFinishedRequestBirthDate (int year, int month, string error);

    /// <summary>
    /// restore完了時にネイティブ側から呼ばれるdelegate
    /// </summary>
    /// <param name="restoreSucceededProductIds">restoreできた商品</param>
    /// <param name="restoreFailedProductIds">restoreできなかった商品</param>
    /// <param name="error">エラー文字列</param>
    private delegate void OnNativeFinishedRestorePurchase(string[] restoreSucceededProductIds, string[] restoreFailedProductIds, string error);
}
