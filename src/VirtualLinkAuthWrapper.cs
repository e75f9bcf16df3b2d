internal class VirtualLinkAuthWrapper : LinkAuthWrapperBase {
    /// <summary>
    /// Initializes a new instance of the <see cref="VirtualLinkAuthWrapper"/> class.
    /// </summary>
    public VirtualLinkAuthWrapper() {
    }

    /// <summary>
    /// Returns LINK auth token if has cached.
    /// </summary>
    /// <returns>The link auth token.</returns>
    public string GetLinkAuthToken() {
        // A fixed token, so code that depends on the token can run in the editor.
        return "DUMMY_LAT";
    }

    /// <summary>
    /// LINK 認証トークンを要求する.
    /// </summary>
    /// <param name="onGotLinkAuthToken">LINK 認証トークンが取得できた際のコールバック.</param>
    public void RequestLinkAuthToken(LinkAuth.OnGotLinkAuthToken onGotLinkAuthToken) {
        if (onGotLinkAuthToken != null) {
            onGotLinkAuthToken(LinkErrorHandle.ResultCode.SUCCESS, "DUMMY_LAT");
        }
    }

    /// <summary>
    /// LINK認証トークンを削除する.
    /// </summary>
    public void ClearLinkAuthToken() {
        LinkSystem.Log("Not implemented.");
    }

    /// <summary>
    /// LINK Otpを新規作成するか、紐付ける.
    /// 遷移によって処理が停止する.
    /// </summary>
    public void ConnectLinkAuthTokenWithProvider() {
        LinkSystem.Log("Not implemented.");
    }

    /// <summary>
    /// 以前にOptIdの新規作成か、紐付けが成功した時点のOptIdを取得する.
    /// 遷移によって処理が停止する.
    /// </summary>
    /// <param name="onRestoreEndEvent">LINK OTP Id取得が完了した時に呼ばれる関数.</param>
    public void RestoreLinkAuthToken(LinkAuth.OnRestoreEndEvent onRestoreEndEvent) {
        if (onRestoreEndEvent != null) {
            LinkSystem.Log("NOSUPPORT");
            // Restore always fails here, with an empty token.
            onRestoreEndEvent(LinkErrorHandle.ResultCode.ERROR_UNKNOWN, string.Empty);
        }
    }

    /// <summary>
    /// LINK OTPの削除申請を行う.
    /// </summary>
    public void DeleteLinkAccount() {
        LinkSystem.Log("Not implemented.");
    }
}
