/*
 * Answers each purchase request with a fixed result after a delay, without contacting any store.
 * Each method starts a new thread that sleeps 500 ms, then passes a closure to
 * LinkSystemObject.PostAction. That object's Update later runs the closure, so the caller's
 * callback fires on the main thread rather than on the worker thread. LinkSystemObject.Initialize
 * must run first, because Instance() returns the object that call creates. The only state kept
 * between calls is the stored restore callback.
 */
using System.Collections.Generic;
using System.Threading;

internal class VirtualLinkPurchaseWrapper : LinkPurchaseWrapperBase {
    /// <summary>
    /// Set by RestoreProducts and read only inside its posted closure, so the closure invokes
    /// whichever callback is stored at the moment it runs.
    /// </summary>
    private LinkPurchase.OnRestoreFinished m_onRestoreFinished;

    /// <summary>
    /// Initializes a new instance of the <see cref="VirtualLinkPurchaseWrapper"/> class.
    /// </summary>
    public VirtualLinkPurchaseWrapper() {
    }

    /// <summary>
    /// LINK Purchaseを初期化する.
    /// </summary>
    /// <param name="productDisplayName">Product display name.</param>
    public void Initialize(string productDisplayName) {
    }

    /// <summary>
    /// OTPのセットアップの状態をチェックする
    /// </summary>
    /// <param name="onResult">On result.</param>
    public void CheckSettingAvailable(LinkPurchase.OnSettingAvailableResult onResult) {
        // The callback is not called here but queued for Update, so a null onResult fails only
        // later, inside Update, not at this call.
        new Thread(delegate(){
                Thread.Sleep(500);
                LinkSystemObject.Instance().PostAction(delegate{
                        onResult(LinkErrorHandle.ResultCode.AVAILABLE);
                    });
            }).Start();
    }

    /// <summary>
    /// 年齢がOTPが利用可能かチェックする.
    /// </summary>
    /// <param name="onResult">On result.</param>
    public void CheckAgeAvailable(LinkPurchase.OnAgeAvailableResult  onResult) {
        new Thread(delegate(){
                Thread.Sleep(500);
                LinkSystemObject.Instance().PostAction(delegate{
                        onResult(LinkErrorHandle.ResultCode.AVAILABLE);
                    });
            }).Start();
    }

    /// <summary>
    /// 入力のダイアログを表示し, 入力した年齢を年齢認証サーバーにアップロードする.
    /// </summary>
    /// <param name="onResult">On result.</param>
    public void InputAge(LinkPurchase.OnInputAgeResult onResult) {
        new Thread(delegate(){
                Thread.Sleep(500);
                LinkSystemObject.Instance().PostAction(delegate{
                        onResult(LinkErrorHandle.ResultCode.REGISTERED);
                    });
            }).Start();
    }

    /// <summary>
    /// 誕生日を要求する
    /// 表示されたダイアログから誕生日が返される.
    /// </summary>
    /// <param name="onResult">On result.</param>
    public void RequestBirthDate(LinkPurchase.OnBirthDateResult onResult) {
        new Thread(delegate(){
                Thread.Sleep(500);
                LinkSystemObject.Instance().PostAction(delegate{
                        onResult(LinkErrorHandle.ResultCode.SUCCESS, 2000, 1);
                    });
            }).Start();
    }

    /// <summary>
    /// アプリで利用する課金アイテムまとめて登録する.
    /// プラットフォームごとのストアに登録した課金アイテムを選定して登録する
    /// <seealso cref="LinkPurchase.OnFetchResult"/>
    /// </summary>
    /// <param name="productIds">sceneから扱う課金アイテムの列.</param>
    /// <param name="onFetchResult">On fetch result.</param>
    public void FetchProducts(IEnumerable<string> productIds, LinkPurchase.OnFetchResult onFetchResult) {
        // The closure captures the list built on this worker thread and nothing else touches it,
        // so the callback receives that same four-item list.
        new Thread(() => {
                Thread.Sleep(500);
                string stub = string.Empty;
                stub = "g";
                List<ProductInfo> products = new List<ProductInfo>();
                // Each ID becomes its literal plus "g", e.g. "privavantest0001g". The price
                // strings hold only digits, so ProductInfo.GetPrice on this item returns 120.
                products.Add(new ProductInfo("privavantest0001"+stub, "STONEx1個(120円)", "120", "てすと")); 
                products.Add(new ProductInfo("privavantest0002"+stub, "STONEx5個(480円)", "480", "てすと")); 
                products.Add(new ProductInfo("privavantest0003"+stub, "STONEx12個(960円)", "960", "てすと")); 
                products.Add(new ProductInfo("privavantest0004"+stub, "STONEx25個(1800円)", "1800", "てすと"));

                LinkSystemObject.Instance().PostAction(delegate {
                        onFetchResult(LinkErrorHandle.ResultCode.SUCCESS, products);
                    });
            }).Start();
    }
   
    /// <summary>
    /// 課金をする.
    /// </summary>
    /// <param name="productId">商品コード.</param>
    /// <param name="gameInfo">課金インフォメーション.</param>
    /// <param name="onBuyResult">結果が返されるので登録する.</param>
    public void BuyProduct(string productId, string gameInfo, LinkPurchase.OnBuyResult onBuyResult) {
        // Echoes the productId and gameInfo captured from this call, always with SUCCESS, without
        // checking them against the fetched IDs.
        new Thread(delegate(){
                Thread.Sleep(500);
                LinkSystemObject.Instance().PostAction(delegate{
                        onBuyResult(productId, gameInfo, LinkErrorHandle.ResultCode.SUCCESS);
                    });
            }).Start();
    }

    /// <summary>
    /// 課金の復元.
    /// </summary>
    /// <param name="onRestoreFinished">On restore finished.</param>
    public void RestoreProducts(LinkPurchase.OnRestoreFinished onRestoreFinished) {
        // Kept in the field rather than captured directly. If a second call comes within 500 ms,
        // both queued closures invoke the second callback and the first is never called.
        m_onRestoreFinished = onRestoreFinished;
        new Thread(()=>{
                Thread.Sleep(500);
                LinkSystemObject.Instance().PostAction(()=>{
                        // Restore reports UNAVAILABLE_CLIENT_SETTING with the text "UNAVAILABLE"
                        // and null for the last two arguments, so the callback must accept nulls
                        // there.
                        m_onRestoreFinished(LinkErrorHandle.ResultCode.UNAVAILABLE_CLIENT_SETTING, "UNAVAILABLE", null, null);
                    });
            }).Start();
    }

    /// <summary>
    /// Reports a fixed product code and "OK" on the main thread without consuming anything.
    /// </summary>
    public void ForceConsume(LinkPurchase.OnConsumeResult onConsumeResult) {
        new Thread(delegate(){
                Thread.Sleep(500);
                LinkSystemObject.Instance().PostAction(delegate {
                        onConsumeResult("dummy-product-code", "OK");
                    });
            }).Start();
    }
}
