using System.Runtime.InteropServices;
using AOT;

/// <summary>
/// Link auth wrapper.
/// </summary>
public class IosLinkAuthWrapper : LinkAuthWrapperBase {
    /// <summary>
    /// Static because native callbacks are static methods; only the most recent request's callback
    /// is kept.
    /// </summary>
    private static LinkAuth.OnGotLinkAuthToken m_onGotLinkAuthToken;
    private static LinkAuth.OnRestoreEndEvent m_onRestoreEndEvent;

    /// <summary>
    /// Gets the link auth token.
    /// </summary>
    /// <returns>The link auth token.</returns>
    [DllImport("__Internal", EntryPoint = "getLinkAuthToken")]
    private static extern string getLinkAuthToken();

    /// <summary>
    /// Sets the link auth token.
    /// </summary>
    /// <param name="linkAuthToken">Link auth token.</param>
    [DllImport("__Internal", EntryPoint = "setLinkAuthToken")]
    private static extern void setLinkAuthToken(string linkAuthToken);

    /// <summary>
    /// Request LINK account token.
    /// </summary>
    /// <param name="onNativeGotLinkAuthToken">Callback.</param>
    [DllImport("__Internal", EntryPoint = "requestLinkAuthToken")]
    private static extern void requestLinkAuthToken(OnNativeGotLinkAuthToken onNativeGotLinkAuthToken);

    /// <summary>
    /// Connects LINK account with provider.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "connectSNS")]
    private static extern void connectSNS(OnNativeFinishedConnectSNS onFinishedConnect);

    /// <summary>
    /// Restores LINK account.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "restoreSNS")]
    private static extern void restoreSNS(OnNativeFinishedRestoreSNS onFinishedRestore);

    /// <summary>
    /// Gets the link auth token from local cache.
    /// </summary>
    /// <returns>The link auth token.</returns>
    public string GetLinkAuthToken() {
        return getLinkAuthToken();
    }

    /// <summary>
    /// Clears the link auth token.
    /// </summary>
    public void ClearLinkAuthToken() {
        // Clearing stores an empty string rather than a null.
        setLinkAuthToken(string.Empty);
    }

    /// <summary>
    /// Request LINK auth token.
    /// If caches exitst, reflesh with server validation.
    /// </summary>
    /// <param name="onGotLinkAuthToken">On got link auth token.</param>
    public void RequestLinkAuthToken(LinkAuth.OnGotLinkAuthToken onGotLinkAuthToken) {
        m_onGotLinkAuthToken = onGotLinkAuthToken;
        // Passes a static method, since AOT native callbacks cannot be instance delegates.
        requestLinkAuthToken(onNativeGotLinkAuthToken);
    }

    /// <summary>
    /// Connects LINK auth token with each provider.
    /// </summary>
    public void ConnectLinkAuthTokenWithProvider() {
        // The result of connecting is only logged; no callback reaches the caller.
        connectSNS(onNativeFinishedConnectSNS);
    }

    /// <summary>
    /// Restores registerd LINK account..
    /// </summary>
    /// <param name="onRestoreEndEvent">Restore end event.</param>
    public void RestoreLinkAuthToken(LinkAuth.OnRestoreEndEvent onRestoreEndEvent) {
        m_onRestoreEndEvent = onRestoreEndEvent;
        restoreSNS(onNativeFinishedRestoreSNS);
    }

    /// <summary>
    /// Requests to delete LINK auth token.
    /// </summary>
    public void DeleteLinkAccount() {
    }

    /// <summary>
    /// Needed under AOT so that native code can call this static method.
    /// </summary>
    [MonoPInvokeCallback(typeof(OnNativeGotLinkAuthToken))]
    private static void onNativeGotLinkAuthToken(string linkAuthToken, string errorCode) {
        LinkErrorHandle.ResultCode code;
        // A null error code means success; any other value is mapped to a result code.
        if (errorCode == null) {
            code = LinkErrorHandle.ResultCode.SUCCESS;
        } else {
            code = LinkErrorHandle.getResultCode(errorCode);
        }

        // Throws if RequestLinkAuthToken was given a null callback.
        m_onGotLinkAuthToken(code, linkAuthToken);
    }
    
    [MonoPInvokeCallback(typeof(OnNativeFinishedConnectSNS))]
    private static void onNativeFinishedConnectSNS(string error)
    {
        if (error != null) {
            LinkSystem.Log("Error = " + error);
        }
    }

    [MonoPInvokeCallback(typeof(OnNativeFinishedRestoreSNS))]
    private static void onNativeFinishedRestoreSNS(string linkAuthToken, string error)
    {
        // Success needs both a token and no error; otherwise the caller gets ERROR_UNKNOWN and a
        // null token.
        if (linkAuthToken != null && error == null) {
            m_onRestoreEndEvent(LinkErrorHandle.ResultCode.SUCCESS, linkAuthToken);
        } else {
            m_onRestoreEndEvent(LinkErrorHandle.ResultCode.ERROR_UNKNOWN, null);
        }
    }
    
    /// <summary>
    /// On get result link auth token callback.
    /// </summary>
    private delegate void OnNativeGotLinkAuthToken(string linkAuthToken, string error);

    /// <summary>
    /// On finished connect sns.
    /// </summary>
    private delegate void OnNativeFinishedConnectSNS(string error);
    /// <summary>
    /// The signature must match the native restoreSNS callback: token first, then error.
    /// </summary>
    private delegate void OnNativeFinishedRestoreSNS(string linkAuthToken, string error);



}
