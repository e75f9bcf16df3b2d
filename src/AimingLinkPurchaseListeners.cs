/*
 * Proxies that implement the Java purchase listener interfaces so the Android purchase library can
 * report results back into C#. Each one holds the delegate passed to the wrapper method that
 * created it, turns the Java arguments or integer error codes into LinkErrorHandle.ResultCode
 * values, and invokes the delegate only when it is not null. The setting, age, age-registration
 * and purchase failure paths publish the mapped code through LinkErrorHandle.PublishError before
 * calling back, so the error is reported even with no delegate. The purchase proxy consumes the
 * bought item itself before reporting success. The restore and fetch proxies copy Java lists into
 * C# arrays and lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

#region Purchase_CheckSettingListener
/// <summary>
/// Bridges the Java CheckSettingListener interface; AndroidJavaProxy dispatches Java calls to C#
/// methods by name, so the callback method names here must match the interface exactly.
/// </summary>
internal class CheckSettingListener : AndroidJavaProxy
{
    public CheckSettingListener(LinkPurchase.OnSettingAvailableResult delCheckSetting) : base("com.aiming.link.purchase.CheckSettingListener")
    {
        _onCheckSettingResult = delCheckSetting;
    }

    #region callback from Android

    /// <summary>
    /// Succeeded check setting.
    /// </summary>
    public void onCheckSettingSuccess()
    {
        // A null delegate is allowed; the success result is then dropped without any other effect.
        if (_onCheckSettingResult != null)
        {
            _onCheckSettingResult(LinkErrorHandle.ResultCode.AVAILABLE);
        }
    }
    /// <summary>
    /// Failed check setting.
    /// </summary>
    /// <param name="errCode"></param>
    public void onCheckSettingFailed(int errCode)
    {
        LinkErrorHandle.ResultCode resultCode;

        // Only errCode 2 becomes NOT_AVAILABLE; every other value, including 0 or negatives,
        // collapses to BILLING_ERROR, e.g. errCode 5 gives BILLING_ERROR.
        if (errCode == 2)
        {
            resultCode = LinkErrorHandle.ResultCode.NOT_AVAILABLE;
        }
        else
        {
            resultCode = LinkErrorHandle.ResultCode.BILLING_ERROR;
        }

        // Published before the delegate runs, so the error is reported even when the caller passed
        // no delegate.
        LinkErrorHandle.PublishError(resultCode);

        if (_onCheckSettingResult != null)
        {
            _onCheckSettingResult(resultCode);
        }
    }

    #endregion

    private LinkPurchase.OnSettingAvailableResult _onCheckSettingResult;
}
#endregion

#region Purchase_CeckAgeListener
/// <summary>
/// Bridges the Java CheckAgeListener interface; success is reported as AVAILABLE and failures are
/// mapped from the numeric errCode.
/// </summary>
internal class CheckAgeListener : AndroidJavaProxy
{
    public CheckAgeListener(LinkPurchase.OnAgeAvailableResult delCheckAge) : base("com.aiming.link.purchase.CheckAgeListener")
    {
        _onCheckAgeResult = delCheckAge;
    }

    #region callback from Android

    /// <summary>
    /// Succeeded check age.
    /// </summary>
    public void onCheckAgeSuccess()
    {
        if (_onCheckAgeResult != null)
        {
            _onCheckAgeResult(LinkErrorHandle.ResultCode.AVAILABLE);
        }
    }

    /// <summary>
    /// Failed check age.
    /// </summary>
    /// <param name="errCode"></param>
    public void onCheckAgeFailed(string detail, int errCode, string errMessage)
    {
        LinkErrorHandle.ResultCode result;
        // Maps the library's errCode onto a ResultCode; codes without a case fall to
        // BILLING_ERROR, e.g. errCode 29 gives REGISTER_TOO_YOUNG_AGE while errCode 3 gives
        // BILLING_ERROR.
        switch (errCode) {
            case 2:
                result = LinkErrorHandle.ResultCode.NOT_AVAILABLE;
                break;
            case 10:
                result = LinkErrorHandle.ResultCode.SIGNATURE_MISMATCH_ERROR;
                break;
            case 22:
                result = LinkErrorHandle.ResultCode.INTERNAL_SERVER_ERROR;
                break;
            case 23:
                result = LinkErrorHandle.ResultCode.ILLEGAL_STATE_ERROR;
                break;
            case 24:
                result = LinkErrorHandle.ResultCode.STORE_ERROR;
                break;
            case 25:
                result = LinkErrorHandle.ResultCode.BLACKLIST_ERROR;
                break;
            case 29:
                result = LinkErrorHandle.ResultCode.REGISTER_TOO_YOUNG_AGE;
                break;
            case 70:
                result = LinkErrorHandle.ResultCode.SIGSTRING_MISMATCH_ERROR;
                break;
            case 80:
                result = LinkErrorHandle.ResultCode.ADMIN_MODE_ERROR;
                break;
            case 81:
                result = LinkErrorHandle.ResultCode.INCENTIVE_SENDING_ERROR;
                break;
            case 82:
                result = LinkErrorHandle.ResultCode.SYSTEM_MAINTENANCE_ERROR;
                break;
            case 999:
                result = LinkErrorHandle.ResultCode.REQUEST_FAILED;
                break;
            case 9999:
                // For 9999 two errors are published: PARSE_FAILED with the raw detail here, then
                // REQUEST_FAILED after the switch.
                LinkErrorHandle.PublishError(LinkErrorHandle.ResultCode.PARSE_FAILED, detail);
                result = LinkErrorHandle.ResultCode.REQUEST_FAILED;
                break;
            default:
                result = LinkErrorHandle.ResultCode.BILLING_ERROR;
                break;
        }

        // Every branch of the switch reaches this publish, before the delegate is invoked.
        LinkErrorHandle.PublishError(result);

        if (_onCheckAgeResult != null)
        {
            _onCheckAgeResult(result);
        }
    }
    #endregion

    private LinkPurchase.OnAgeAvailableResult _onCheckAgeResult;
}
#endregion

#region Purchase_RegisterAgeListener
/// <summary>
/// Bridges the Java InputAgeListener interface; success is reported as REGISTERED rather than
/// AVAILABLE or SUCCEEDED.
/// </summary>
internal class RegisterAgeListener : AndroidJavaProxy
{
    public RegisterAgeListener(LinkPurchase.OnInputAgeResult delAge) : base("com.aiming.link.purchase.InputAgeListener")
    {
        _onAgeResult = delAge;
    }

    #region callback from Android

    /// <summary>
    /// Succeeded register age.
    /// </summary>
    public void onRegisterAgeSuccess()
    {
        if (_onAgeResult != null)
        {
            _onAgeResult(LinkErrorHandle.ResultCode.REGISTERED);
        }
    }

    /// <summary>
    /// Failed register age.
    /// </summary>
    /// <param name="detail"></param>
    /// <param name="errCode"></param>
    /// <param name="errMessage"></param>
    public void onRegisterAgeFailed(string detail, int errCode, string errMessage)
    {
        LinkErrorHandle.ResultCode result;

        // Same mapping as the age check except that code 4 maps to NOT_REGISTERED, and codes 2 and
        // 29 have no case here, so they fall through to BILLING_ERROR.
        switch (errCode)
        {
            case 4:
                result = LinkErrorHandle.ResultCode.NOT_REGISTERED;
                break;
            case 10:
                result = LinkErrorHandle.ResultCode.SIGNATURE_MISMATCH_ERROR;
                break;
            case 22:
                result = LinkErrorHandle.ResultCode.INTERNAL_SERVER_ERROR;
                break;
            case 23:
                result = LinkErrorHandle.ResultCode.ILLEGAL_STATE_ERROR;
                break;
            case 24:
                result = LinkErrorHandle.ResultCode.STORE_ERROR;
                break;
            case 25:
                result = LinkErrorHandle.ResultCode.BLACKLIST_ERROR;
                break;
            case 70:
                result = LinkErrorHandle.ResultCode.SIGSTRING_MISMATCH_ERROR;
                break;
            case 80:
                result = LinkErrorHandle.ResultCode.ADMIN_MODE_ERROR;
                break;
            case 81:
                result = LinkErrorHandle.ResultCode.INCENTIVE_SENDING_ERROR;
                break;
            case 82:
                result = LinkErrorHandle.ResultCode.SYSTEM_MAINTENANCE_ERROR;
                break;
            case 999:
                result = LinkErrorHandle.ResultCode.REQUEST_FAILED;
                break;
            case 9999:
                // As in the age check, 9999 publishes PARSE_FAILED with the detail and then
                // REQUEST_FAILED below.
                LinkErrorHandle.PublishError(LinkErrorHandle.ResultCode.PARSE_FAILED, detail);
                result = LinkErrorHandle.ResultCode.REQUEST_FAILED;
                break;
            default:
                result = LinkErrorHandle.ResultCode.BILLING_ERROR;
                break;
        }

        LinkErrorHandle.PublishError(result);

        if (_onAgeResult != null)
        {
            _onAgeResult(result);
        }
    }
    #endregion

    private LinkPurchase.OnInputAgeResult _onAgeResult;
}
#endregion

#region Purchase_PurchaseListener
/// <summary>
/// Bridges the Java PurchaseListener interface; a successful purchase is consumed here before the
/// game's delegate hears about it.
/// </summary>
internal class PurchaseListener : AndroidJavaProxy
{
    public PurchaseListener(LinkPurchase.OnBuyResult delBuy) : base("com.aiming.link.purchase.PurchaseListener")
    {
        _onBuyProductResult = delBuy;
    }

    #region callback from Android

    /// <summary>
    /// Succeeded purchase.
    ///  * Consume item in callback.
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="gameInfo"></param>
    public void onPurchaseSuccess(string productId, string gameInfo, string itemType, string productJson, string gameJson, string signature, string signatureAlgorism, string exData)
    {
        // Consumption runs synchronously inside the success callback, using the product id, item
        // type and product JSON from Java.
        String consumeResult = LinkPurchase.Consume(productId, itemType, productJson);

        // Only the exact string "OK" counts as consumed; any other return, including null, is
        // treated as a consume failure.
        if (consumeResult != "OK")
        {
            LinkErrorHandle.ResultCode resultCode = LinkErrorHandle.ResultCode.CONSUME_ERROR;
            LinkErrorHandle.PublishError(resultCode);

            if (_onBuyProductResult != null)
            {
                // On a consume failure the productId and gameInfo are still passed on, unlike
                // onPurchaseFailed, which passes nulls.
                _onBuyProductResult(productId, gameInfo, resultCode);
            }

            // Returns early so SUCCEEDED is never reported for a purchase whose consume did not
            // return "OK".
            return;
        }

        if (_onBuyProductResult != null)
        {
            _onBuyProductResult(productId, gameInfo, LinkErrorHandle.ResultCode.SUCCEEDED);
        }
    }

    /// <summary>
    /// Failed purchase.
    /// </summary>
    /// <param name="details"></param>
    /// <param name="errCode"></param>
    /// <param name="errMessage"></param>
    public void onPurchaseFailed(string details, int errCode, string errMessage)
    {
        LinkErrorHandle.ResultCode result;

        // errCode 1 becomes CANCELED and, unlike the other branches, is not published as an error.
        if (errCode == 1)
        {
            result = LinkErrorHandle.ResultCode.CANCELED;
        }
        else if (errCode == 9999 || errCode == 10999)
        {
            // Codes 9999 and 10999 publish PARSE_FAILED with the raw details but report
            // PURCHASE_FAILED to the caller.
            LinkErrorHandle.PublishError(LinkErrorHandle.ResultCode.PARSE_FAILED, details);
            result = LinkErrorHandle.ResultCode.PURCHASE_FAILED;
        }
        else
        {
            LinkErrorHandle.ResultCode resultCode;
            // For any other code the details text is parsed case-insensitively as a ResultCode
            // name, e.g. "store_error" yields STORE_ERROR; text naming no member falls back to
            // SERVER_ERROR.
            if (Enum.TryParse(details, true, out resultCode) == false)
            {
                resultCode = LinkErrorHandle.ResultCode.SERVER_ERROR;
            }

            LinkErrorHandle.PublishError(resultCode, details);
            result = resultCode;
        }

        if (_onBuyProductResult != null)
        {
            // Failure results carry null productId and gameInfo, so delegates must check them
            // before use.
            _onBuyProductResult(null, null, result);
        }
    }
    #endregion

    private LinkPurchase.OnBuyResult _onBuyProductResult;
}
#endregion

#region Purchase_RestoreListener
/// <summary>
/// Bridges the Java RestoreListener interface; it converts the succeeded and failed Java lists into
/// string arrays before calling the delegate once with RESTORE_FINISHED.
/// </summary>
internal class RestoreListener : AndroidJavaProxy
{
    public RestoreListener(LinkPurchase.OnRestoreFinished delRestore) : base("com.aiming.link.purchase.RestoreListener")
    {
        _onRestoreFinishEvent = delRestore;
    }

    #region callback from Android

    /// <summary>
    /// Restore finish.
    /// </summary>
    /// <param name="succeeded"></param>
    /// <param name="failed"></param>
    public void onRestoreFinished(AndroidJavaObject succeeded, AndroidJavaObject failed)
    {
        // The two Java lists are processed in the fixed order succeeded, then failed.
        AndroidJavaObject[] arrayObj = new AndroidJavaObject[] { succeeded, failed };
        Dictionary<AndroidJavaObject, IEnumerable<string>> dict = new Dictionary<AndroidJavaObject, IEnumerable<string>>();

        for (int i = 0; i < arrayObj.Length; ++i)
        {
            // Each Java List is copied element by element through JNI calls to size and get; an
            // empty list yields a zero-length array.
            int size = arrayObj[i].Call<int>("size");
            string[] items = new string[size];

            for (int j = 0; j < size; ++j)
            {
                items[j] = arrayObj[i].Call<string>("get", j);
            }

            dict.Add(arrayObj[i], items);
        }

        foreach (KeyValuePair<AndroidJavaObject, IEnumerable<string>> entry in dict)
        {
            // The name of the C# method to call is taken from the Java list object's toString
            // text; a null name skips that list.
            string methodName = AndroidJavaUtil.JavaEnum2String(entry.Key);

            if (methodName == null)
            {
                continue;
            }

            String[] array = entry.Value.ToArray<String>();

            try
            {
                // The method is looked up by reflection on this proxy's type and given the string
                // array; any exception from lookup or invocation is swallowed, and the matching
                // field then keeps its previous value.
                GetType().GetMethod(methodName).Invoke(this, new System.Object[] { array });
            }
            catch (Exception)
            {
            }
        }

        if (_onRestoreFinishEvent != null)
        {
            // The arrays handed over are whatever the reflected setters stored and may be null if
            // none ran; the detail string is always empty.
            _onRestoreFinishEvent(LinkErrorHandle.ResultCode.RESTORE_FINISHED, string.Empty, _restoreSucceededPurchases, _restoreFailedPurchases);
        }
    }
    #endregion

    /// <summary>
    /// Target of the reflective call in onRestoreFinished, so its name must equal the text that
    /// call looks up.
    /// </summary>
    private void restoreSucceededPurchases(string[] array)
    {
        this._restoreSucceededPurchases = array;
    }

    private void restoreFailedPurchases(string[] array)
    {
        this._restoreFailedPurchases = array;
    }

    private LinkPurchase.OnRestoreFinished _onRestoreFinishEvent;
    /// <summary>
    /// Filled only through the reflective setters; both start as null.
    /// </summary>
    private string[] _restoreSucceededPurchases;
    private string[] _restoreFailedPurchases;
}
#endregion

#region Purchase_ForceConsumeListener
/// <summary>
/// Bridges the Java ForceConsumeListener interface and reports each product's outcome as the plain
/// strings "SUCCEEDED" or "FAILED", not as a ResultCode.
/// </summary>
internal class ForceConsumeListener : AndroidJavaProxy
{
    public ForceConsumeListener(LinkPurchase.OnConsumeResult delConsume) : base("com.aiming.link.purchase.ForceConsumeListener")
    {
        _onConsumeResult = delConsume;
    }

    #region callback from Android

    /// <summary>
    /// Succeeded force consume.
    /// </summary>
    /// <param name="productId"></param>
    public void onForceConsumeSuccess(string productId)
    {
        if (_onConsumeResult != null)
        {
            _onConsumeResult(productId, "SUCCEEDED");
        }
    }

    /// <summary>
    /// Failed force consume.
    /// </summary>
    /// <param name="productId"></param>
    public void onForceConsumeFailed(string productId)
    {
        if (_onConsumeResult != null)
        {
            _onConsumeResult(productId, "FAILED");
        }
    }
    #endregion

    private LinkPurchase.OnConsumeResult _onConsumeResult;
}
#endregion

#region Purchase_FetchListener
/// <summary>
/// Bridges the Java FetchListener interface and turns the Java product list into ProductInfo
/// objects.
/// </summary>
internal class FetchListener : AndroidJavaProxy
{
    public FetchListener(LinkPurchase.OnFetchResult delFetch) : base("com.aiming.link.purchase.FetchListener")
    {
        _onFetchResult = delFetch;
    }

    #region callback from Android

    /// <summary>
    /// Succeeded fetch.
    /// </summary>
    /// <param name="products"></param>
    public void onFetchSuccess(AndroidJavaObject products)
    {
        // Each Java product is read through its getter methods; an empty Java list still reports
        // FETCH_FINISHED with an empty list.
        int size = products.Call<int>("size");
        List<ProductInfo> listProductInfo = new List<ProductInfo>();

        for (int i = 0; i < size; ++i)
        {
            AndroidJavaObject product = products.Call<AndroidJavaObject>("get", i);

            ProductInfo info = new ProductInfo();
            info.productId = product.Call<string>("getProductId");
            info.price = product.Call<string>("getPrice");
            info.title = product.Call<string>("getTitle");
            info.description = product.Call<string>("getDescription");
            info.currency = product.Call<string>("getCurrency");

            listProductInfo.Add(info);
        }

        if (_onFetchResult != null)
        {
            _onFetchResult(LinkErrorHandle.ResultCode.FETCH_FINISHED, listProductInfo);
        }
    }

    /// <summary>
    /// Failed fetch.
    /// </summary>
    /// <param name="errCode"></param>
    public void onFetchFailed(int errCode)
    {
        if (_onFetchResult != null)
        {
            // The error code is not passed on, and failure is reported with a null product list,
            // so delegates that iterate it must check for null first.
            _onFetchResult(LinkErrorHandle.ResultCode.FAILED, null);
        }
    }
    #endregion

    private LinkPurchase.OnFetchResult _onFetchResult;
}
#endregion
