using UnityEngine;

/// <summary>
/// LINK OTP.
/// </summary>
internal class TokenListener : AndroidJavaProxy {
    /// <summary>
    /// Held for the listener's lifetime; a null callback makes both result paths do nothing.
    /// </summary>
    private LinkAuth.OnGotLinkAuthToken m_onGotLinkAuthToken;

    /// <summary>
    /// Initializes a new instance of the <see cref="TokenListener"/> class.
    /// </summary>
    public TokenListener(LinkAuth.OnGotLinkAuthToken onGotLinkAuthToken) :
    base("com.aiming.link.auth.AimingLinkAuth$LinkAuthTokenListener") {
        m_onGotLinkAuthToken = onGotLinkAuthToken;
    }

    /// <summary>
    /// Invoke a interface method.
    /// </summary>
    /// <param name="methodName">Method name.</param>
    /// <param name="javaArgs">Java arg.</param>
    public override AndroidJavaObject Invoke(string methodName, object[] javaArgs) {
        // OnSuccess()
        if (methodName == "onSuccess") {
            // The first Java argument is the token string on success.
            onSuccess((string)javaArgs[0]);
        }
        // OnFailure()
        else if (methodName == "onFailure") {
            // The error code arrives as a Java enum object and is turned into its name before
            // mapping to a result code.
            onFailure(javaArgs[0], (string)javaArgs[1]);
        }
        return null;
    }

    /// <summary>
    /// Successed to get LINK auth token.
    /// </summary>
    /// <param name="linkAuthToken">Link auth token.</param>
    private void onSuccess(string linkAuthToken) {
        if (m_onGotLinkAuthToken != null) {
            m_onGotLinkAuthToken(LinkErrorHandle.ResultCode.SUCCESS, linkAuthToken);
        }
    }

    /// <summary>
    /// Failed to get LINK auth token.
    /// </summary>
    private void onFailure(object errorCode, string details) {
        // The enum name is read even when no callback is set, so a bad argument still throws here.
        string code = AndroidJavaUtil.JavaEnum2String(errorCode);
        if (m_onGotLinkAuthToken != null) {
            // The Java details string is passed through in the token slot, so on failure the
            // second argument is not a token.
            LinkErrorHandle.ResultCode resultCode = LinkErrorHandle.getResultCode(code);
            m_onGotLinkAuthToken(resultCode, details);
        }
    }
}

/// <summary>
/// LINK OTP.
/// </summary>
internal class ConnectUiListener : AndroidJavaProxy {
    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectUiListener"/> class.
    /// </summary>
    public ConnectUiListener() :
    base("com.aiming.link.auth.AimingLinkAuth$ConnectUiListener") {
    }

    /// <summary>
    /// Invoke a interface method.
    /// </summary>
    /// <param name="methodName">Method name.</param>
    /// <param name="javaArgs">Java arg.</param>
    public override AndroidJavaObject Invoke(string methodName, object[] javaArgs) {
        // OnEndUi()
        if (methodName == "onEndUi") {
            // Only the end of the UI is reported; nothing is forwarded to the caller.
            onEndUi();
        }
        return null;
    }

    /// <summary>
    /// On finish provider connection.
    /// </summary>
    private void onEndUi() {
    }

}

/// <summary>
/// LINK OTP.
/// </summary>
internal class RestoreUiListener : AndroidJavaProxy {
    private LinkAuth.OnRestoreEndEvent m_onRestoreEndEvent;

    /// <summary>
    /// Initializes a new instance of the <see cref="RestoreUiListener"/> class.
    /// </summary>
    public RestoreUiListener(LinkAuth.OnRestoreEndEvent onRestoreEndEvent) :
    base("com.aiming.link.auth.AimingLinkAuth$RestoreUiListener") {
        m_onRestoreEndEvent = onRestoreEndEvent;
    }

    /// <summary>
    /// Invoke a interface method.
    /// </summary>
    /// <param name="methodName">Method name.</param>
    /// <param name="javaArgs">Java arg.</param>
    public override AndroidJavaObject Invoke(string methodName, object[] javaArgs) {
        // OnEndUi()
        if (methodName == "onEndUi") {
            // The restore result is a Java enum, converted to its name before it is mapped to a
            // result code.
            string s = AndroidJavaUtil.JavaEnum2String(javaArgs[0]);
            onEndUi(s, (string)javaArgs[1]);
        }
        return null;
    }

    private void onEndUi(string result, string linkAuthToken) {
        LinkErrorHandle.ResultCode code = LinkErrorHandle.getResultCode(result);
        // Unlike the other listeners this callback is not null-checked, so a null delegate throws
        // here.
        m_onRestoreEndEvent(code, linkAuthToken);
    }
}

/// <summary>
/// LINK OTP.
/// </summary>
internal class DeleteAccountListener : AndroidJavaProxy {
    /// <summary>
    /// Initializes a new instance of the <see cref="DeleteAccountListener"/> class.
    /// </summary>
    public DeleteAccountListener() :
    base("com.aiming.link.auth.AimingLinkAuth$DeleteAccountListener") {
    }

    /// <summary>
    /// Invoke a interface method.
    /// </summary>
    /// <param name="methodName">Method name.</param>
    /// <param name="javaArgs">Java arg.</param>
    public override AndroidJavaObject Invoke(string methodName, object[] javaArgs) {
        // Every call is logged by method name, including ones this class does not handle.
        LinkSystem.Log(methodName);

        // OnSuccess()
        if (methodName == "onSuccess") {
            onSuccess();
        }
        // OnFailure()
        else if (methodName == "onFailure") {
            // Failure details are only logged; the caller gets no result for deletion.
            onFailure(javaArgs[0], (string)javaArgs[1]);
        }
        return null;
    }

    /// <summary>
    /// Success to delete LINK acount.
    /// </summary>
    private void onSuccess() {
    }

    /// <summary>
    /// Failure to delete LINK acount.
    /// </summary>
    private void onFailure(object errorCode, string details) {
        LinkSystem.Log(details);
    }
}
