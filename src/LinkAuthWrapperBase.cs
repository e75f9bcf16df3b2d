/*
 * Declares a link-auth token contract: read, request, clear, connect to a provider, restore and
 * delete the account, with callbacks for request and restore.
 */
#pragma warning disable 0219

public interface LinkAuthWrapperBase {
    string GetLinkAuthToken();
    void RequestLinkAuthToken(LinkAuth.OnGotLinkAuthToken onGotLinkAuthToken);
    void ClearLinkAuthToken();
    void ConnectLinkAuthTokenWithProvider();
    void RestoreLinkAuthToken(LinkAuth.OnRestoreEndEvent onRestoreEndEvent);
    void DeleteLinkAccount();
}
