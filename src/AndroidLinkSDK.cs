using System;
using UnityEngine;

//
//  Android連携用
//

#region Androidバージョンごとの差異の吸収

/// <summary>
/// Androidバージョンごとの差異紋様
/// </summary>
internal class AndroidJavaUtil
{
    /// <summary>
    /// Android Java Enum to String
    /// </summary>
    /// <returns>Java Enum.toString()</returns>
    /// <param name="javaObject"> Java Object of Enum</param>
    public static string JavaEnum2String(System.Object javaObject)
    {
        // Assumes the argument is an AndroidJavaObject; any other type makes jo null and the call
        // throws.
        AndroidJavaObject jo = javaObject as AndroidJavaObject;
        return jo.Call<string>("toString");
    }

    /// <summary>
    /// Currents the activity.
    /// </summary>
    /// <returns>The activity.</returns>
    public static AndroidJavaObject CurrentActivity()
    {
        // A new Java class handle is created on every call, and the activity is read from
        // UnityPlayer each time.
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        return activity;
    }

    /// <summary>
    /// Get AimingLink Android object
    /// </summary>
    /// <returns>AimingLink Android object</returns>
    public static AndroidJavaClass LinkPurchase()
    {
        return (new AndroidJavaClass("com.aiming.link.purchase.AimingLinkPurchase"));
    }

    /// <summary>
    /// Get AimingLink Android object
    /// </summary>
    /// <returns>AimingLink Android object</returns>
    public static AndroidJavaClass LinkAuth()
    {
        return (new AndroidJavaClass("com.aiming.link.auth.AimingLinkAuth"));
    }
}
#endregion

#region AimingLinkAuth

/// <summary>
/// Every native call is wrapped in try/catch. Exceptions are logged and not passed on, so callers
/// get no callback when a call throws.
/// </summary>
public class AndroidLinkAuthWrapper : LinkAuthWrapperBase
{
    /// <summary>
    /// Get LinkAuthToken from LAT server.
    /// </summary>
    /// <returns>LinkAuthToken</returns>
    public string GetLinkAuthToken()
    {
        string ret;

        try
        {
            // Returns null if the native call throws, so callers must handle null.
            ret = AndroidJavaUtil.LinkAuth().CallStatic<String>("getLinkAuthToken", AndroidJavaUtil.CurrentActivity());
        }
        catch (System.Exception e)
        {
            LinkSystem.Log("Exception: " + e.ToString());
            ret = null;
        }

        return ret;
    }

    /// <summary>
    /// Request LinkAuthToken from LAT server.
    /// If LAT is not exist, create and save.
    /// Still, empty LAT created to server.
    /// </summary>
    /// <param name="onGotLinkAuthToken">
    /// Called when request has been responsed.
    /// If token can not get, it will return ErrorDatails of LinkErrorHandle.ErrorID</param>
    public void RequestLinkAuthToken(LinkAuth.OnGotLinkAuthToken onGotLinkAuthToken)
    {
        try
        {
            // The result arrives later on TokenListener. If the call throws, the delegate is never
            // invoked.
            AndroidJavaUtil.LinkAuth().CallStatic("requestLinkAuthToken", AndroidJavaUtil.CurrentActivity(), new TokenListener(onGotLinkAuthToken));
        }
        catch (System.Exception e)
        {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Remove LinkAuthToken from LAT server.
    /// </summary>
    public void ClearLinkAuthToken()
    {
        try
        {
            // Clearing means setting the native token to the empty string.
            AndroidJavaUtil.LinkAuth().CallStatic("setLinkAuthToken", AndroidJavaUtil.CurrentActivity(), String.Empty);
        }
        catch (System.Exception e)
        {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Call SNS connect UI.
    /// </summary>
    public void ConnectLinkAuthTokenWithProvider()
    {
        try
        {
            AndroidJavaUtil.LinkAuth().CallStatic("connectLinkAuthToken", AndroidJavaUtil.CurrentActivity(), new ConnectUiListener());
        }
        catch (System.Exception e)
        {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Call Restore UI.
    /// </summary>
    /// <param name="onRestoreEndEvent"></param>
    public void RestoreLinkAuthToken(LinkAuth.OnRestoreEndEvent onRestoreEndEvent)
    {
        try
        {
            AndroidJavaUtil.LinkAuth().CallStatic("restoreLinkAuthToken", AndroidJavaUtil.CurrentActivity(), new RestoreUiListener(onRestoreEndEvent));
        }
        catch (System.Exception e)
        {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Call Delete Account.
    /// </summary>
    public void DeleteLinkAccount()
    {
        try
        {
            AndroidJavaUtil.LinkAuth().CallStatic("deleteAccount", AndroidJavaUtil.CurrentActivity(), new DeleteAccountListener());
        }
        catch (System.Exception e)
        {
            LinkSystem.Log("Exception: " + e.ToString());
        }
    }
}
#endregion
