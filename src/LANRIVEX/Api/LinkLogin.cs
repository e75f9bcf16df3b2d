/*
 * Logs the player in with a link auth token: it requests the token from LinkAuth and, outside the
 * editor, registers it with the server through ApiUserRegisterLink, reporting true or false to the
 * stored callback. The callback sits in one static field shared by all calls, so a second Login
 * before the first finishes replaces it and both outcomes reach the latest caller.
 */
using System;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Tables;
public class LinkLogin
{
	static Action<bool> m_loginResult;

	public static void Login(ApiErrorConfig.eSCREENID screenId, Action<bool> loginResult)
	{
		m_loginResult = loginResult;

		// lat取得
		LinkAuth.RequestLinkAuthToken(delegate(LinkErrorHandle.ResultCode resultCode, string linkAuthTokenOrErrorDetails)
		                              {
			if (LinkErrorHandle.ResultCode.SUCCESS == resultCode) {
				// In the editor success is reported without the server registration step.
				if (G.IsEditor()) {
					m_loginResult(true);
					return;
				}

				// RA
				UserRegisterLinkRequest req = new UserRegisterLinkRequest();
				// On success the second delegate argument is the token itself, not error details.
				req.LinkAuthToken = linkAuthTokenOrErrorDetails;
				ApiBase api = new ApiUserRegisterLink(req);//user/register_linkのapi
				// onApiUserRegisterLinkError is passed as the error handler for this call.
				api.Initialize(screenId, onApiUserRegisterLinkComplete, onApiUserRegisterLinkError);
				WebRequestManager.WebRequest(api);
			}
			else {
				TriLogger.LogE("link login error: " + resultCode + ", " + linkAuthTokenOrErrorDetails);
				// Any non-SUCCESS code reports false, and the server is never contacted.
				m_loginResult(false);
			}
		});
	}

	static void onApiUserRegisterLinkComplete(ApiBase data)
	{
		TriLogger.LogD("link login ok");
		m_loginResult(true);
	}

	static void onApiUserRegisterLinkError(ApiBase data, ApiErrorConfig.eACTION reaction)
	{
		TriLogger.LogE("link login error: LinkAuthToken save failed");
		m_loginResult(false);
	}
}
