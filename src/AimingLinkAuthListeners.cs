using System;
using UnityEngine;

//
//  Aiming Link Auth note  share token
//

#region Auth_TokenListener
internal class TokenListener : AndroidJavaProxy
{
    /// <summary>
    /// The string passed to the base constructor must match the Java listener interface name.
    /// </summary>
    public TokenListener(LinkAuth.OnGotLinkAuthToken onGotLinkAuthToken) : base("com.aiming.link.auth.LinkAuthTokenListener")
    {
        _onGotLinkAuthToken = onGotLinkAuthToken;
    }

    #region callback from Android

    /// <summary>
    /// Success token availability acquisition.
    /// </summary>
    /// <param name="linkAuthToken">LinkAuthToken</param>
    public void onSucceeded(String linkAuthToken)
    {
        // The token is saved before the callback, so GetLinkAuthToken already sees it inside the
        // callback.
        LinkAuthToken token = new LinkAuthToken(LinkErrorHandle.ResultCode.SUCCEEDED, linkAuthToken);
        LinkAuth.SaveToken(token);

        if (_onGotLinkAuthToken != null)
        {
            _onGotLinkAuthToken(LinkErrorHandle.ResultCode.SUCCEEDED, linkAuthToken);
        }
    }

    /// <summary>
    /// Failed token acquisition.
    /// </summary>
    /// <param name="details">ErrorCode.errorId</param>
    /// <param name="errno">LAT server return code</param>
    /// <param name="messages">error details</param>
    public void onFailed(String details, int errno, String messages)
    {
        if (_onGotLinkAuthToken != null)
        {
            // Only details reaches the callback; errno and messages are dropped.
            _onGotLinkAuthToken(LinkErrorHandle.ResultCode.FAILED, details);
        }
    }
    #endregion

    private LinkAuth.OnGotLinkAuthToken _onGotLinkAuthToken;
}
#endregion

#region Auth_RestoreUiListener
internal class RestoreUiListener : AndroidJavaProxy
{
    public RestoreUiListener(LinkAuth.OnRestoreEndEvent onRestoreEndEvent) : base("com.aiming.link.auth.RestoreUiListener")
    {
        _onRestoreEndEvent = onRestoreEndEvent;
    }

    #region callback from Android

    /// <summary>
    /// Succeeded restore.
    /// </summary>
    /// <param name="accountName"></param>
    /// <param name="linkAuthToken"></param>
    public void onSucceeded(string accountName, string linkAuthToken)
    {
        // A successful restore replaces the stored token in the same way a token request does.
        LinkAuthToken token = new LinkAuthToken(LinkErrorHandle.ResultCode.SUCCEEDED, linkAuthToken);
        LinkAuth.SaveToken(token);

        if (_onRestoreEndEvent != null)
        {
            _onRestoreEndEvent(LinkErrorHandle.ResultCode.SUCCEEDED, linkAuthToken);
        }
    }

    /// <summary>
    /// Cancel restore by user.
    /// </summary>
    public void onCanceled()
    {
    }

    /// <summary>
    /// Failed restore.
    /// </summary>
    /// <param name="details"></param>
    /// <param name="errno"></param>
    /// <param name="messages"></param>
    public void onFailed(string details, int errno, string messages)
    {
        if (_onRestoreEndEvent != null)
        {
            _onRestoreEndEvent(LinkErrorHandle.ResultCode.FAILED, details);
        }
    }
    #endregion

    private LinkAuth.OnRestoreEndEvent _onRestoreEndEvent;
}
#endregion

#region Auth_ConnectUiListener
/// <summary>
/// All callbacks are empty, so the result of connecting is not reported to C#.
/// </summary>
internal class ConnectUiListener : AndroidJavaProxy
{
    public ConnectUiListener() : base("com.aiming.link.auth.ConnectUiListener")
    {
    }

    #region callback from Android

    /// <summary>
    /// Succeeded connect.
    /// </summary>
    public void onSucceeded()
    {
    }

    /// <summary>
    /// Cancel RA connecting by user.
    /// </summary>
    public void onCanceled()
    {
    }

    /// <summary>
    /// Failed RA connecting.
    /// </summary>
    /// <param name="details"></param>
    /// <param name="errno"></param>
    /// <param name="messages"></param>
    public void onFailed(string details, int errno, string messages)
    {
    }
    #endregion
}
#endregion

#region Auth_DeleteAccountListener
/// <summary>
/// Delete results are ignored, so the stored token is left as it is.
/// </summary>
internal class DeleteAccountListener : AndroidJavaProxy
{
    public DeleteAccountListener() : base("com.aiming.link.auth.DeleteAccountListener")
    {
    }

    #region callback from Android
    /// <summary>
    /// Succeeded delete account.
    /// </summary>
    public void onSucceeded()
    {
    }

    /// <summary>
    /// Failed delete account.
    /// </summary>
    /// <param name="details"></param>
    /// <param name="errno"></param>
    /// <param name="messages"></param>
    public void onFailed(string details, int errno, string messages)
    {
    }
    #endregion
}
#endregion
