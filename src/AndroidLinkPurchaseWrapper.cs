/*
 * A second Android purchase wrapper built around one long-lived BuyListener, registered by
 * Initialize, which receives initialization, buy and restore results and routes them back to this
 * wrapper. The wrapper keeps the pending buy and restore delegates in fields, since BuyProduct and
 * RestoreProducts pass no listener of their own and their results can only arrive through that
 * BuyListener. The setting and age checks, age input, birth date, product fetch and force consume
 * each create a per-call proxy that converts the Java enum result into a ResultCode via
 * LinkErrorHandle.getResultCode. JavaList wraps a java.util.ArrayList so product ids can be passed
 * to Java.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LINK OTP.
/// </summary>
internal class AndroidLinkPurchaseWrapper : LinkPurchaseWrapperBase {
    /// <summary>
    /// Created once by Initialize; being non-null is what makes later Initialize calls return
    /// early.
    /// </summary>
    private  BuyListener m_buyListener;
    /// <summary>
    /// Pending buy delegate; a new BuyProduct call overwrites it and a delivered result clears it,
    /// so only one purchase can be pending.
    /// </summary>
    private  LinkPurchase.OnBuyResult  m_onBuyResult;
    /// <summary>
    /// Restore delegate; unlike the buy delegate it is kept after a result is delivered.
    /// </summary>
    private  LinkPurchase.OnRestoreFinished m_onRestoreFinished;

    /// <summary>
    /// Initializes a new instance of the <see cref="AndroidLinkPurchaseWrapper"/> class.
    /// </summary>
    public AndroidLinkPurchaseWrapper() {
    }

    /// <summary>
    /// LINK OTP.
    /// </summary>
    /// <param name="productDisplayName">Product display name.</param>
    public void Initialize(string productDisplayName) {
        try {
            // m_buyListener is set before the Java call, so if that call throws, later calls still
            // return early and initialization is not retried.
            if (m_buyListener != null) {
                return ;
            }
            m_buyListener = new BuyListener(this);
            AndroidJavaUtil.LinkPurchase().CallStatic("initialize", AndroidJavaUtil.CurrentActivity(), m_buyListener);
        } catch (Exception e) {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// OTPのセットアップの状態をチェックする
    /// </summary>
    /// <param name="onResult">On result.</param>
    public void CheckSettingAvailable(LinkPurchase.OnSettingAvailableResult onResult) {
        try {
            // The result arrives on AvailableSettingListener, which maps the Java enum name
            // through getResultCode.
            AndroidJavaUtil.LinkPurchase().CallStatic("checkAvailableBySetting", AndroidJavaUtil.CurrentActivity(), new AvailableSettingListener(onResult));
        } catch (Exception e) {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// 年齢がOTPが利用可能かチェックする.
    /// </summary>
    /// <param name="onResult">On result.</param>
    public void CheckAgeAvailable(LinkPurchase.OnAgeAvailableResult onResult) {
        try {
            AndroidJavaUtil.LinkPurchase().CallStatic("checkAvailableByAge", AndroidJavaUtil.CurrentActivity(), new AvailableAgeListener(onResult));
        } catch (Exception e) {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// 入力のダイアログを表示し, 入力した年齢を年齢認証サーバーにアップロードする.
    /// </summary>
    /// <param name="onResult">On result.</param>
    public void InputAge(LinkPurchase.OnInputAgeResult  onResult) {
        try {
            AndroidJavaUtil.LinkPurchase().CallStatic("inputAge", AndroidJavaUtil.CurrentActivity(), new InputAgeListener(onResult));
        } catch (Exception e) {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// 誕生日を要求する
    /// 表示されたダイアログから誕生日が返される.
    /// </summary>
    /// <param name="onResult">On result.</param>
    public void RequestBirthDate(LinkPurchase.OnBirthDateResult onResult) {
        // Unlike the other methods, this call has no try block, so a failure in the Java call
        // propagates to the caller.
        LinkSystem.Log("requestBirthDate");
        AndroidJavaUtil.LinkPurchase().CallStatic("requestBirthDate", AndroidJavaUtil.CurrentActivity(), new RequestBirthDateListener(onResult));
    }

    /// <summary>
    /// アプリで利用する課金アイテムまとめて登録する.
    /// プラットフォームごとのストアに登録した課金アイテムを選定して登録する
    /// <seealso cref="LinkPurchase.OnFetchResult"/>
    /// </summary>
    /// <param name="productIds">sceneから扱う課金アイテムの列.</param>
    /// <param name="onFetchResult">On fetch result.</param>
    public  void FetchProducts(IEnumerable<string> productIds, LinkPurchase.OnFetchResult onFetchResult)
    {
       try {
            // Ids are copied into a java.util.ArrayList whose underlying object is passed to Java;
            // an empty sequence sends an empty list.
            JavaList element = new JavaList();
            foreach (string pid in productIds) {
                element.Add(pid);
            }
            AndroidJavaUtil.LinkPurchase().CallStatic("fetchStoreProducts", AndroidJavaUtil.CurrentActivity(), element.Impl(), new FetchProductsListener(onFetchResult));
        } catch (Exception e) {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// 課金をする.
    /// </summary>
    /// <param name="productId">商品コード.</param>
    /// <param name="gameInfo">課金インフォメーション.</param>
    /// <param name="onBuyResult">結果が返されるので登録する.</param>
    public void BuyProduct(string productId, string gameInfo, LinkPurchase.OnBuyResult onBuyResult) {
        try {
            // Stored before the Java call and answered later by onBuySuccess or onBuyFailure; a
            // second BuyProduct before the first result replaces it, so the earlier caller is
            // never called back.
            m_onBuyResult = onBuyResult;
            // gameInfo is passed as given, without the Base64 step the other purchase wrapper
            // applies.
            AndroidJavaUtil.LinkPurchase().CallStatic("buyProduct", AndroidJavaUtil.CurrentActivity(), productId, gameInfo);
        } catch (Exception e) {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// 課金の復元.
    /// </summary>
    /// <param name="onRestoreFinished">On restore finished.</param>
    public void RestoreProducts(LinkPurchase.OnRestoreFinished onRestoreFinished) {
        // Stored outside the try block, so it is set even if posting to the UI thread fails.
        m_onRestoreFinished = onRestoreFinished;
        try {
            // The Java restore call is posted to the activity's UI thread through runOnUiThread
            // and runs later on that thread; results return through BuyListener.
            AndroidJavaUtil.CurrentActivity().Call("runOnUiThread", new AndroidJavaRunnable(
                delegate{ AndroidJavaUtil.LinkPurchase().CallStatic("restoreProducts", AndroidJavaUtil.CurrentActivity()); }));
        } catch (Exception e) {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    public void ForceConsume(LinkPurchase.OnConsumeResult onConsumeResult) {
        // A new LinkUtility Java object is built per call with a ConsumeListener for this
        // delegate; there is no try block, so JNI failures reach the caller.
        AndroidJavaObject linkUtility = new AndroidJavaObject("com.aiming.unity.LinkUtility",
            AndroidJavaUtil.CurrentActivity(), new ConsumeListener(onConsumeResult));
        linkUtility.Call("forceConsumePurchasedItem");
    }

    /// <summary>
    /// Called by BuyListener when Java reports that initialization finished; the outcome is only
    /// logged.
    /// </summary>
    public void onInitializeSuccess() {
        LinkSystem.Log("onInitializeSuccess");
    }

    public void onInitializeFailure(string msg) {
        LinkSystem.Log("Failure. msg:" + msg);
    }

    public void onBuySuccess(string productId, string gameInfo, bool isAlreadyDelivered) {
        // SUCCESS is delivered once and the delegate cleared, so a duplicate success callback only
        // logs "No buy listener.".
        if (m_onBuyResult != null) {
            m_onBuyResult(productId, gameInfo, LinkErrorHandle.ResultCode.SUCCESS);
            m_onBuyResult = null;
        } else {
            Debug.Log("No buy listener.");
        }
    }

    public void onBuyFailure(string result, string details)
    {
        if (m_onBuyResult != null) {
            // result is the Java enum's toString text, converted to a ResultCode by getResultCode.
            LinkErrorHandle.ResultCode code = LinkErrorHandle.getResultCode(result);
            // Failures pass empty strings, not null, for productId and gameInfo.
            m_onBuyResult(string.Empty, string.Empty, code);
            m_onBuyResult = null;
        } else {
            Debug.Log("No buy listener.");
        }
    }

    public void onRestoreFinished(string result, string errorDetails, string[] restoreSuccessedList, string[] restoreFailedList) {
        // The restore delegate is not cleared, so every later restore result also reaches it.
        if (m_onRestoreFinished != null) {
            LinkErrorHandle.ResultCode code = LinkErrorHandle.getResultCode(result);
            m_onRestoreFinished(code, errorDetails, restoreSuccessedList, restoreFailedList);
        }
    }
}

/// <summary>
/// Thin wrapper over a java.util.ArrayList created with the JavaList; each method is one JNI call
/// on it.
/// </summary>
internal class JavaList {
    private AndroidJavaObject m_impl = new AndroidJavaObject("java.util.ArrayList");

    public AndroidJavaObject Impl() {
        return m_impl;
    }

    public void Add(string element) {
        // The boolean that add returns is discarded.
        m_impl.Call<bool>("add", element);
    }

    public int Size() {
        return m_impl.Call<int>("size");
    }

    public String Get(int index) {
        return m_impl.Call<String>("get", index);
    }
}

/// <summary>
/// Overrides Invoke to dispatch on the Java method name and forwards each known call to the parent
/// wrapper; unknown names are ignored.
/// </summary>
internal class BuyListener : AndroidJavaProxy {
    private AndroidLinkPurchaseWrapper m_parent;

    public BuyListener(AndroidLinkPurchaseWrapper parent):
    base("com.aiming.link.purchase.AimingLinkPurchase$BuyListener") {
        m_parent = parent;
    }

    public override AndroidJavaObject Invoke(string methodName, object[] javaArgs) {
        if (methodName == "onInitializeSuccess") {
            m_parent.onInitializeSuccess();
        } else if (methodName == "onInitializeFailure") {
            m_parent.onInitializeFailure((string)javaArgs[0]);
        } else if (methodName == "onBuySuccess") {
            // The casts rely on Unity boxing Java strings and booleans as string and bool; another
            // argument type throws InvalidCastException.
            m_parent.onBuySuccess((string)javaArgs[0], (string)javaArgs[1], (bool)javaArgs[2]);
        } else if (methodName == "onBuyFailure") {
            // The first argument is a Java enum object, turned into its name text before the
            // parent maps it to a ResultCode.
            m_parent.onBuyFailure(AndroidJavaUtil.JavaEnum2String(javaArgs[0]), (string)javaArgs[1]);
        } else if (methodName == "onRestoreFinished") {
            // Arguments 2 and 3 are Java lists of purchase objects; only each entry's getSku value
            // is kept, e.g. a two-entry success list becomes a two-element string array.
            AndroidJavaObject restoreSuccessJavaObject = (AndroidJavaObject)javaArgs[2];
            List<string> restoreSuccessList = new List<string>();
            // size is called through JNI on every loop test rather than once.
            for (int i = 0; i < restoreSuccessJavaObject.Call<int>("size"); ++i) {
                AndroidJavaObject obj = restoreSuccessJavaObject.Call<AndroidJavaObject>("get", i);
                restoreSuccessList.Add(obj.Call<string>("getSku"));
            }
            AndroidJavaObject restoreFailedJavaObject = (AndroidJavaObject)javaArgs[3];
            List<string> restoreFailedList = new List<string>();
            for (int i = 0; i < restoreFailedJavaObject.Call<int>("size"); ++i) {
                AndroidJavaObject obj = restoreFailedJavaObject.Call<AndroidJavaObject>("get", i);
                restoreFailedList.Add(obj.Call<string>("getSku"));
            }
            m_parent.onRestoreFinished(AndroidJavaUtil.JavaEnum2String(javaArgs[0]), (string)javaArgs[1],
                                       restoreSuccessList.ToArray(), restoreFailedList.ToArray());
        }

        // Null is returned to Java for every callback, handled or not.
        return null;
    }
}

/// <summary>
/// OTPのセットアップの状態をチェックする結果受け取りリスナー.
/// </summary>
/// <seealso cref="com.aiming.link.purchase.AimingLinkPurchase.AvailableListenerSetting"/>
internal class AvailableSettingListener : AndroidJavaProxy {
    /// <summary>
    /// 結果返送用.
    /// </summary>
    private  LinkPurchase.OnSettingAvailableResult m_onResult;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="onResult">On result.</param>
    public AvailableSettingListener(LinkPurchase.OnSettingAvailableResult  onResult):
    base("com.aiming.link.purchase.AimingLinkPurchase$" + "AvailableListenerSetting") {
        m_onResult = onResult;
    }

    /// <summary>
    /// 呼び出しを実現.
    /// </summary>
    /// <param name="methodName">メソッド名.</param>
    /// <param name="javaArgs">Java arguments.</param>
    public override AndroidJavaObject Invoke(string methodName, object[] javaArgs)
    {
        // Only onResult is handled; any other Java call is ignored and gets null back.
        if (methodName == "onResult") {
            string result = AndroidJavaUtil.JavaEnum2String(javaArgs[0]);
            onResult(result);
        }
        return null;
    }

    /// <summary>
    /// 結果返信.
    /// </summary>
    /// <param name="result">Result.</param>
    private void onResult(string result)
    {
        if (m_onResult != null) {
            // getResultCode converts the enum's name text into a ResultCode; nothing is converted
            // when the delegate is null.
            LinkErrorHandle.ResultCode code = LinkErrorHandle.getResultCode(result);
            m_onResult(code);
        }
    }
}

/// <summary>
/// 年齢がOTPが利用可能かチェックする結果受け取りリスナー.
/// </summary>
/// <seealso cref="com.aiming.link.purchase.AimingLinkPurchase.AvailableListenerAge"/>
internal class AvailableAgeListener : AndroidJavaProxy {
    /// <summary>
    /// 結果返信用.
    /// </summary>
    private  LinkPurchase.OnAgeAvailableResult m_onResult;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="onResult">On result.</param>
    public AvailableAgeListener(LinkPurchase.OnAgeAvailableResult  onResult):
    base("com.aiming.link.purchase.AimingLinkPurchase$" + "AvailableListenerAge") {
        m_onResult = onResult;
    }

    /// <summary>
    /// 呼び出しを実現.
    /// </summary>
    /// <param name="methodName">メソッド名.</param>
    /// <param name="javaArgs">Java arguments.</param>
    public override AndroidJavaObject Invoke(string methodName, object[] javaArgs)
    {
        // OnResult()
        if (methodName == "onResult") {
            // Same dispatch as AvailableSettingListener: the first argument's enum name is mapped
            // through getResultCode.
            onResult(AndroidJavaUtil.JavaEnum2String(javaArgs[0]));
        }
        return null;
    }

    /// <summary>
    /// 結果返送.
    /// </summary>
    /// <param name="result">Result.</param>
    private void onResult(string result)
    {
        if (m_onResult != null) {
            m_onResult(LinkErrorHandle.getResultCode(result));
        }
    }
}

/// <summary>
/// 登録された誕生日を受け取れる, OTPのセットアップ状態チェック結果受け取りリスナー.
/// </summary>
/// <seealso cref="com.aiming.link.purchase.AimingLinkPurchase.AvailableListenerAge"/>
internal class InputAgeListener : AndroidJavaProxy {
    /// <summary>
    /// 結果返信用.
    /// </summary>
    private  LinkPurchase.OnInputAgeResult m_onResult;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="onResult">On result.</param>
    public InputAgeListener(LinkPurchase.OnInputAgeResult  onResult):
    base("com.aiming.link.purchase.AimingLinkPurchase$" + "AvailableListenerAge") {
        // Bound to the same Java interface as AvailableAgeListener, so it receives onResult in the
        // same form.
        m_onResult = onResult;
    }

    /// <summary>
    /// 呼び出しを実現.
    /// </summary>
    /// <param name="methodName">メソッド名.</param>
    /// <param name="javaArgs">Java arguments.</param>
    public override AndroidJavaObject Invoke(string methodName, object[] javaArgs)
    {
        // OnResult()
        if (methodName == "onResult") {
            onResult(AndroidJavaUtil.JavaEnum2String(javaArgs[0]));
        }
        return null;
    }

    /// <summary>
    /// 結果返送.
    /// </summary>
    /// <param name="result">Result.</param>
    private void onResult(string result)
    {
        if (m_onResult != null) {
            m_onResult(LinkErrorHandle.getResultCode(result));
        }
    }
}

/// <summary>
/// 誕生日要求.
/// </summary>
internal class RequestBirthDateListener : AndroidJavaProxy {
    /// <summary>
    /// 結果返信用.
    /// </summary>
    private  LinkPurchase.OnBirthDateResult m_onResult;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="onResult">On result.</param>
    public RequestBirthDateListener(LinkPurchase.OnBirthDateResult onResult):
    base("com.aiming.link.purchase.AimingLinkPurchase$" + "RequestBirthDateListener") {
        m_onResult = onResult;
    }

    /// <summary>
    /// 呼び出しを実現.
    /// </summary>
    /// <param name="methodName">メソッド名.</param>
    /// <param name="javaArgs">Java arguments.</param>
    public override AndroidJavaObject Invoke(string methodName, object[] javaArgs)
    {
        // OnSuccess()
        if (methodName == "onSuccess") {
            // onSuccess carries year and month as two ints cast from the boxed arguments; no day
            // is passed.
            onSuccess((int)javaArgs[0], (int)javaArgs[1]);
        }
        // OnFailure()
        else if (methodName == "onFailure") {
            onFailure(AndroidJavaUtil.JavaEnum2String(javaArgs[0]), (string)javaArgs[1]);
        }
        return null;
    }

    void onSuccess(int year, int month)
    {
        if (m_onResult != null) {
            m_onResult(LinkErrorHandle.ResultCode.SUCCESS, year, month);
        }
    }
    
    void onFailure(string errorCode, string errorDetails)
    {
        if (m_onResult != null) {
            // On failure year and month are both reported as 0, so callers must check the code
            // before using them; only the code reaches the delegate.
            m_onResult(LinkErrorHandle.getResultCode(errorCode), 0, 0);
        }
    }
}

/// <summary>
/// Handles the fetchStoreProducts result and builds ProductInfo objects from the Java product list.
/// </summary>
internal class FetchProductsListener : AndroidJavaProxy {
    private  LinkPurchase.OnFetchResult m_onFetchResult;

    public FetchProductsListener(LinkPurchase.OnFetchResult onFetchResult):
    base("com.aiming.link.purchase.AimingLinkPurchase$FetchProductsListener") {
        m_onFetchResult = onFetchResult;
    }

    public override AndroidJavaObject Invoke(string methodName, object[] javaArgs)
    {
        // Every callback name is logged before dispatch.
        LinkSystem.Log(methodName);
        if (methodName == "onSuccess") {
            AndroidJavaObject productList = (AndroidJavaObject)javaArgs[0];
            List<ProductInfo> results = new List<ProductInfo>();
            // size is read once in the loop initializer; an empty Java list yields an empty
            // results list.
            for ( int i = 0, size = productList.Call<int>("size"); i < size; ++i ) {
                AndroidJavaObject product = productList.Call<AndroidJavaObject>("get", i);
                ProductInfo info = new ProductInfo();
                // Values are read as Java fields with Get, so the Java product must expose fields
                // with exactly these names.
                info.productId = product.Get<String>("productId");
                info.price = product.Get<String>("price");
                info.title = product.Get<String>("title");
                info.description = product.Get<String>("description");
                results.Add(info);
            }
            onSuccess(results);
        }
        if (methodName == "onFailure") {
            onFailure((string)javaArgs[0]);
        }

        return null;
    }

    void onSuccess(List<ProductInfo> products)
    {
        if (m_onFetchResult != null) {
            m_onFetchResult(LinkErrorHandle.ResultCode.SUCCESS, products);
        }
    }

    void onFailure(string errorDetails)
    {
        if (m_onFetchResult != null) {
            // Failure yields an empty list rather than null, so iterating the result without a
            // null check does not throw.
            m_onFetchResult(LinkErrorHandle.ResultCode.ERROR_FETCH_ITEM_FAILED, new List<ProductInfo>());
        }
    }
}

/// <summary>
/// Consume callback listener.
/// </summary>
internal class ConsumeListener: AndroidJavaProxy {
    /// <summary>
    /// The on consume result callback.
    /// </summary>
    private  LinkPurchase.OnConsumeResult m_onConsumeResult;

    /// <summary>
    /// LINK purchase listner.
    /// </summary>
    /// <param name="onConsumeResult">On consum result callback.</param>
    public ConsumeListener(LinkPurchase.OnConsumeResult onConsumeResult):
    base("com.aiming.unity.LinkUtility$ConsumeListener") {
        m_onConsumeResult = onConsumeResult;
    }

    /// <summary>
    /// Invoke.
    /// </summary>
    /// <returns>Java object.</returns>
    /// <param name="methodName">Method name.</param>
    /// <param name="javaArgs">Java arg.</param>
    public override AndroidJavaObject Invoke(string methodName, object[] javaArgs)
    {
        if (methodName == "onConsumeResult") {
            // Both arguments are cast to string; the result text from Java is passed on unchanged.
            onConsumeResult((string)javaArgs[0], (string)javaArgs[1]);
        }
        return null;
    }

    /// <summary>
    /// On consume result.
    /// </summary>
    /// <param name="productId">Product id.</param>
    /// <param name="result">OK or FAIL.</param>
    private void onConsumeResult(string productId, string result)
    {
        // The delegate is invoked with no null check, so the constructor must be given a non-null
        // one.
        m_onConsumeResult(productId, result);
    }
}
