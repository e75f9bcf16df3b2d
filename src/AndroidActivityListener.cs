/*
 * Receives lifecycle callbacks from the custom Unity player activity and forwards them to the Java
 * auth and purchase classes; resume and pause go to the auth class, while start, restart and stop
 * are ignored.
 */
using UnityEngine;

public class AndroidActivityListener : AndroidJavaProxy
{
    public AndroidActivityListener() : base("com.aiming.unity.CustomUnityPlayerActivityListener")
    {
    }

    public void onResume()
    {
        AndroidJavaUtil.LinkAuth().CallStatic("onResume", AndroidJavaUtil.CurrentActivity());
    }

    public void onPause()
    {
        AndroidJavaUtil.LinkAuth().CallStatic("onPause", AndroidJavaUtil.CurrentActivity());
    }

    public void onRestart()
    {
    }

    public void onStart()
    {
    }

    public void onStop()
    {
    }

    public void onActivityResult(int requestCode, int resultCode, AndroidJavaObject data)
    {
        // The purchase class sees each activity result first; the auth class gets it only when
        // purchase returns false.
        bool handled = AndroidJavaUtil.LinkPurchase().CallStatic<bool>("onActivityResult", AndroidJavaUtil.CurrentActivity(), requestCode, resultCode, data);
        if (!handled)
        {
            AndroidJavaUtil.LinkAuth().CallStatic("onActivityResult", AndroidJavaUtil.CurrentActivity(), requestCode, resultCode, data);
        }
    }
}
