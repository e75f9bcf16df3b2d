/*
 * Android implementation of the purchase wrapper: each public method forwards to a static method
 * of the Java AimingLinkPurchase class with the current activity and hands the caller's delegate
 * to a new listener proxy that later reports the result. Five of the eight methods also send the
 * stored link auth token as a string; they stop and publish a debug error when
 * LinkAuth.GetLinkAuthToken returns null, so a token must be obtained first. Exceptions raised
 * while calling into Java are only logged, and the delegate is then never invoked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using System.Linq;

#region AimingLink Purchase
public class AndroidLinkPurchaseWrapper : LinkPurchaseWrapperBase
{
    /// <summary>
    /// Initialize IAB library
    /// </summary>
    public void PurchaseInitialize(String accessory)
    {
        LinkAuthToken latEntity = LinkAuth.GetLinkAuthToken();

        if (latEntity == null)
        {
            // INVALID_TOKEN is read by reflection as a static field of the enum; a missing member
            // would leave fieldInfo null and throw on the next line.
            System.Type type = typeof(LinkErrorHandle.ResultCode);
            FieldInfo fieldInfo = type.GetField("INVALID_TOKEN");
            LinkErrorHandle.ResultCode resultCode = (LinkErrorHandle.ResultCode)fieldInfo.GetValue(null);
            LinkErrorHandle.PublishDebugError(resultCode);
            return;
        }

        // The accessory text is sent as Base64 of its UTF-8 bytes, e.g. "abc" becomes "YWJj"; a
        // null accessory throws here, outside the try block.
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(accessory);
        string encodedStr = System.Convert.ToBase64String(bytes);

        try
        {
            AndroidJavaUtil.LinkPurchase().CallStatic("initialize", AndroidJavaUtil.CurrentActivity(), latEntity.AsString(), encodedStr);
        }
        catch (Exception e)
        {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Check setting is available
    /// </summary>
    /// <param name="delCheckSetting"></param>
    public void CheckSettingAvailable(LinkPurchase.OnSettingAvailableResult delCheckSetting)
    {
        try
        {
            // A listener is created per call, so each call's delegate is kept by its own proxy.
            AndroidJavaUtil.LinkPurchase().CallStatic("checkSettingAvailable", AndroidJavaUtil.CurrentActivity(), new CheckSettingListener(delCheckSetting));
        }
        catch (Exception e)
        {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Check age is available, in regular list
    /// </summary>
    /// <param name="delCheckAge"></param>
    public void CheckAgeAvailable(LinkPurchase.OnAgeAvailableResult delCheckAge)
    {

        try
        {
            AndroidJavaUtil.LinkPurchase().CallStatic("checkAgeAvailable", AndroidJavaUtil.CurrentActivity(), new CheckAgeListener(delCheckAge));
        }
        catch (Exception e)
        {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Register age on clearing.
    /// </summary>
    /// <param name="delAge"></param>
    public void InputAge(LinkPurchase.OnInputAgeResult delAge)
    {

        try
        {
            AndroidJavaUtil.LinkPurchase().CallStatic("inputAge", AndroidJavaUtil.CurrentActivity(), new RegisterAgeListener(delAge));
        }
        catch (Exception e)
        {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Request purchase item.
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="gameInfo"></param>
    /// <param name="delBuyEvent"></param>
    public void BuyProduct(String productId, String gameInfo, LinkPurchase.OnBuyResult delBuyEvent)
    {
        LinkAuthToken latEntity = LinkAuth.GetLinkAuthToken();

        if (latEntity == null)
        {
            // Unlike PurchaseInitialize, a missing token here is published as DEBUG_ERROR; the
            // delegate is not called.
            LinkErrorHandle.ResultCode resultCode = LinkErrorHandle.ResultCode.DEBUG_ERROR;
            LinkErrorHandle.PublishDebugError(resultCode);
            return;
        }

        try
        {
            // A null gameInfo is sent as an empty string; otherwise it is Base64 of its UTF-8
            // bytes, as for the accessory in PurchaseInitialize.
            String encGameInfo = "";
            if (gameInfo != null)
            {
                byte[] bytes2 = System.Text.Encoding.UTF8.GetBytes(gameInfo);
                encGameInfo = System.Convert.ToBase64String(bytes2);
            }

            AndroidJavaUtil.LinkPurchase().CallStatic("buyProduct", AndroidJavaUtil.CurrentActivity(), latEntity.AsString(), productId, encGameInfo, new PurchaseListener(delBuyEvent));

        }
        catch (Exception e)
        {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Request restoreing.
    /// </summary>
    /// <param name="delRestore"></param>
    public void RestoreProducts(LinkPurchase.OnRestoreFinished delRestore)
    {
        LinkAuthToken latEntity = LinkAuth.GetLinkAuthToken();

        if (latEntity == null)
        {
            LinkErrorHandle.ResultCode resultCode = LinkErrorHandle.ResultCode.DEBUG_ERROR;
            LinkErrorHandle.PublishDebugError(resultCode);
            return;
        }

        try
        {
            // Restore results come back through RestoreListener, which calls the delegate once
            // with both arrays.
            AndroidJavaUtil.LinkPurchase().CallStatic("restoreProducts", AndroidJavaUtil.CurrentActivity(), latEntity.AsString(), new RestoreListener(delRestore));
        }
        catch (Exception e)
        {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Force consume not consumed purchase.
    /// </summary>
    /// <param name="delConsume"></param>
    public void ForceConsume(LinkPurchase.OnConsumeResult delConsume)
    {
        LinkAuthToken latEntity = LinkAuth.GetLinkAuthToken();

        if (latEntity == null)
        {
            LinkErrorHandle.ResultCode resultCode = LinkErrorHandle.ResultCode.DEBUG_ERROR;
            LinkErrorHandle.PublishDebugError(resultCode);
            return;
        }

        try
        {
            AndroidJavaUtil.LinkPurchase().CallStatic("forceConsume", AndroidJavaUtil.CurrentActivity(), latEntity.AsString(), new ForceConsumeListener(delConsume));
        }
        catch (Exception e)
        {
            LinkSystem.Log("Exception:" + e.ToString());
        }
    }

    /// <summary>
    /// fetch product information.
    /// </summary>
    /// <param name="productIds"></param>
    /// <param name="delFetch"></param>
    public void FetchProducts(IEnumerable<String> productIds, LinkPurchase.OnFetchResult delFetch)
    {
        LinkAuthToken latEntity = LinkAuth.GetLinkAuthToken();

        if (latEntity == null)
        {
            LinkErrorHandle.ResultCode resultCode = LinkErrorHandle.ResultCode.DEBUG_ERROR;
            LinkErrorHandle.PublishDebugError(resultCode);
            return;
        }

        try
        {
            // The ids are copied into a string array to pass as a Java String[]; a null productIds
            // throws here and is only logged.
            String[] ids2 = productIds.ToArray<String>();
            AndroidJavaUtil.LinkPurchase().CallStatic("fetchProducts", AndroidJavaUtil.CurrentActivity(), latEntity.AsString(), ids2, new FetchListener(delFetch));
        }
        catch (Exception e)
        {
            LinkSystem.Log("Exception:" + e.ToString());
        }
    }
}
#endregion
