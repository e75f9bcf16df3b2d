/*
 * A static facade for link-auth tokens: it creates one AndroidLinkAuthWrapper on first use and
 * forwards every call to it.
 */
using UnityEngine;

/// <summary>
/// LinkAuthの外部公開メソッド群
/// </summary>
public class LinkAuth {

	/// <summary>
	/// コールバック用デリゲート
	/// </summary>
	public delegate void OnGotLinkAuthToken(LinkErrorHandle.ResultCode resultCode, string linkAuthToken);
	/// <summary>
	/// コールバック用デリゲート
	/// </summary>
	public delegate void OnRestoreEndEvent(LinkErrorHandle.ResultCode resultCode, string linkAuthToken);

	private static LinkAuthWrapperBase m_impl;
	/// <summary>
	/// Androidプラグインインスタンスを取得する
	/// </summary>
	/// <returns>Androidプラグインの実装クラスを返却する</returns>
	private static LinkAuthWrapperBase impl()
	{
		// Created on the first call and kept for the rest of the process, so every platform goes
		// through the Android wrapper.
		if (m_impl == null) {
			m_impl = new AndroidLinkAuthWrapper ();
		}
		return m_impl;
	}


	public static string GetLinkAuthToken()
	{
		return impl().GetLinkAuthToken();
	}
	/// <summary>
	/// LinkAuthトークンを取得します。<br />
	/// WebAPIにGetしに行くのでCloudのLinkユーザが存在しない場合作成します。<br />
	/// ローカルにLinkAuthトークンが既に存在する場合、ローカルから返却します。<br />
	/// </summary>
	/// <param name="onGotLinkAuthToken">コールバックイベント</param>
	public static void RequestLinkAuthToken( OnGotLinkAuthToken onGotLinkAuthToken)
	{
		// The lambda adapts the caller's delegate to the wrapper's callback type and passes code
		// and token through unchanged; a null callback fails only when the result arrives.
		impl().RequestLinkAuthToken((LinkErrorHandle.ResultCode resultCode, string linkAuthToken) =>{
			onGotLinkAuthToken(resultCode, linkAuthToken);

		});
	}

	/// <summary>
	/// 端末からLinkAuthトークンを破棄する<br />
	/// <br />
	/// 単純にローカルストレージからトークンを破棄（削除）するだけです。<br />
	/// 先に同意を取得し、その後削除する等の処理の実装は各開発のプロジェクト側で実装する必要があります。<br />
	/// </summary>
	public static void ClearLinkAuthToken()
	{
		impl().ClearLinkAuthToken();
	}
	/// <summary>
	/// linkユーザとデータを削除する
	/// </summary>
	public static void DeleteLinkAccount()
	{
		impl().DeleteLinkAccount();
	}

	public static void ConnectLinkAuthTokenWithProvider()
	{
		impl ().ConnectLinkAuthTokenWithProvider ();
	}

	/// <summary>
	/// リストア処理。成功したらonRestoreEndEventコールバック発火。
	/// </summary>
	/// <param name="onRestoreEndEvent">コールバックイベント</param>
	public static void RestoreLinkAuthToken(OnRestoreEndEvent onRestoreEndEvent)
	{
		// Same adaptation as above; a null onRestoreEndEvent throws only when the restore result
		// is delivered.
		impl().RestoreLinkAuthToken((LinkErrorHandle.ResultCode reusltCode, string linkAuthToken) =>{
			onRestoreEndEvent(reusltCode, linkAuthToken);
		});
	}
}
