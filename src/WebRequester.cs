/*
 * Runs API requests as coroutines on a MonoBehaviour and tracks one main request at a time.
 * generateWWW builds the body from msgpack bytes or form fields, copies the headers and adds
 * msgpack content headers. When the request finishes, the response is decoded and the api's error
 * is set; it then goes to WebRequestManager's fatal, normal or transport error handling, or to the
 * api's completion method. isWebRequesting is the busy flag the manager polls, and
 * currentRequest's identity lets cancellation discard a late result. Notification requests run
 * untracked and only log their response.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using LANRIVEX.Api;

/// <summary>
/// 通信クラス
/// </summary>
public class WebRequester : MonoBehaviour 
{

		/// <summary>
		/// Set when a request starts, and cleared when WebRequestCall finishes handling it or when
		/// CancelWebRequest runs.
		/// </summary>
		private bool isWebRequesting;
		private bool isDone;
		private WWW currentRequest;

		// get handset device model name and udid
		public static string GetDeviceId(){
				// The form is "<device model>: <unique identifier>".
				var deviceId = string.Empty;
				deviceId += SystemInfo.deviceModel;
				deviceId += ": " + SystemInfo.deviceUniqueIdentifier;

				return deviceId;
		}

		private WWW generateWWW(ApiBase api, Dictionary<string, string> headers ){

				string url = api.getUrl(); 
				Dictionary<string, string> post = api.m_forms;
				WWWForm assembleForm = new WWWForm();

				byte[] postBytes = null;

				//リクエスト設定
				Dictionary<string, string> request = new Dictionary<string, string>();
				HttpLog.Log("=================================================");
				HttpLog.Log("URL:" + url);

				// Http Request Info
				HttpLog.Log("---- postdata ----");
				// A msgpack api sends its serialized bytes. Otherwise form fields are sent only
				// when there are any, and postBytes stays null when there are none.
				if (api.IsMsgPack){
						postBytes = api.Serialize();
				}else if (post.Count > 0) {
						foreach (KeyValuePair<string, string> keyValues in post){
								assembleForm.AddField(keyValues.Key, keyValues.Value);
								HttpLog.Log(keyValues.Key + " => " + keyValues.Value);
						}
						postBytes = assembleForm.data;
				}

				// Http Header Info
				HttpLog.Log("---- RequestHeader ----");
				// Both of the manager's send paths pass its own header dictionary, so the device
				// id written here shows up in the copy made just below.
				WebRequestManager.SetHeaderKeyValue("X-OSG-DEVICE-ID", GetDeviceId());
				if (headers != null)
				{
						foreach (KeyValuePair<string, string> header in headers)
						{
								request.Add(header.Key, header.Value);
						}
				}

				if( api.IsMsgPack){
						request.Add("Accept", "application/x-msgpack");
						request.Add("Content-Type", "application/x-msgpack");
				}

				foreach (KeyValuePair<string, string> reqInfo in request){
						HttpLog.Log(reqInfo.Key + " => " + reqInfo.Value);
				}

				return new WWW(url, postBytes, request);
		}

		private IEnumerator WebRequestCallForNotification(ApiBase api, Dictionary<string, string> headers )
		{
				WWW request = generateWWW( api, headers);
				yield return WWWUtil.YieldObject(request);
				TriLogger.LogD("Notification done. response:" + request.text);
		}

		private IEnumerator WebRequestCall(ApiBase api, Dictionary<string, string> headers )
		{
				string rurl = api.getUrl();
				isWebRequesting = true;
				isDone = false;

				WWW request = generateWWW( api, headers);
				currentRequest = request;

				yield return WWWUtil.YieldObject(request);

				// After a cancel, currentRequest is null or another request, so the coroutine
				// exits without callbacks and without clearing the flags.
				if (currentRequest != request) {
						yield break;
				}
				isDone = currentRequest.isDone;
				if (string.IsNullOrEmpty(currentRequest.error))
				{
						// response log
						HttpLog.Log("---- Response ----");  
						HttpLog.Log(currentRequest.text);
						HttpLog.SaveResponse(rurl, currentRequest.text);
						HttpLog.Log(string.Empty);

						if (api.IsMsgPack){
								api.Deserialize(currentRequest.bytes);
								// The msgpack response's own error code and message are copied
								// onto the api, so the same nonzero check drives the fatal or
								// normal routing.
								api.SetError(api.Response.ErrorCode, api.Response.Message);
								G.UserInfo.AddMissionClearedIds(api.Response.Notifications);

								if (api.m_errorCode != 0){
										if (WebRequestManager.IsFatalApiError(api.m_errorCode)){
												WebRequestManager.OnFatalApiErrorForMsgPack(api);
										}else{
												WebRequestManager.OnNormalError(api);
										}
										TriLogger.LogError("api error : " + api.GetType().Name+":"+api.Response.Message);
								}else{
										api.OnCompleteForMsgPack();
								}
						}else{
								handlingJsonApiResponse( api, currentRequest.text );
						}
				}
				else
				{
						// A transport error is turned into code 1000 and handled as a normal
						// error.
						WebRequestManager.OnUnconnectError(api, currentRequest.error);
						TriLogger.LogError(currentRequest.error+"("+api.GetType().Name+")");
				}
				// Cleared only after every callback has run, so the manager treats the requester
				// as busy until then.
				currentRequest = null;
				isWebRequesting = false;
		}

		/// <summary>
		/// A body that does not parse to a dictionary goes to the fatal path with a null response.
		/// "message" and "error_code" are read as required; the code is unboxed as Int64 and then
		/// narrowed to int.
		/// </summary>
		private void handlingJsonApiResponse( ApiBase api, string responseText ){

				// json パースエラー時は通信エラーと同等の対応とする
				var M = (IDictionary)MiniJSON.Json.Deserialize (responseText);
				if (M == null) {
						TriLogger.LogE(   "Protocol error: " +
												 "Client class \"" + api.GetType ().Name + "\" expects json response, " +
												 "but actual server response was not json." );
						WebRequestManager.OnFatalApiError (api, M);
						return;
				}

				ReadResultNotificationForJsonApiResponse (M);

				var errorMessage = (string)M ["message"];
				var errorCode    = (int)((Int64)M ["error_code"]);

				api.SetError (errorCode, errorMessage);
				if (api.m_errorCode != 0) {
						if (WebRequestManager.IsFatalApiError (api.m_errorCode)) {
								WebRequestManager.OnFatalApiError (api, M);

						} else {
								WebRequestManager.OnNormalError (api);
						}

						TriLogger.LogError ( "api error : " + api.GetType ().Name + ":" + errorMessage);
						return;
				}

				// レスポンス処理を行う
				api.onComplete (M);
		}

		private void ReadResultNotificationForJsonApiResponse(IDictionary response){
				// "notifications" is optional; when it is present, its
				// "cleared_master_mission_ids" list is required.
				var notification = (IDictionary)response ["notifications"];
				if (notification != null) {
						AddMissionClearedIds (notification);
				}
		}

		private void AddMissionClearedIds (IDictionary notification){
				// Does nothing while G.UserInfo is null; each id is unboxed as Int64 and narrowed
				// to ushort.
				if( G.UserInfo == null ){
						return;
				}
				var clearedIds  = (IList)notification ["cleared_master_mission_ids"];
				foreach (var idObject in clearedIds) {
						var clearedId = (ushort) ((Int64) idObject);
						G.UserInfo.CleardMissionIds.Add (clearedId);
				}		
		}
		
	/// <summary>
	/// WebRequestCallをコルーチンでスタートさせる。 
	/// </summary>
	public void StartWebRequestCoroutine(ApiBase api, Dictionary<string, string> headers)
    {
		// These flags are set synchronously, so IsWebRequesting is already true when this method
		// returns.
		isWebRequesting = true;
		isDone = false;
		StartCoroutine(WebRequestCall(api, headers));
	}

    /// <summary>
    /// WebRequestCallをコルーチンでスタートさせる。 
    /// </summary>
    public void WebRequestForNotification(ApiBase api, Dictionary<string, string> headers) {
        StartCoroutine(WebRequestCallForNotification(api, headers));
    }

    /// <summary>
    /// 通信処理停止
    /// </summary>
    public void CancelWebRequest() {
        // Disposing and nulling currentRequest makes the pending coroutine exit at its identity
        // check; isDone is left unchanged.
        if (currentRequest != null) {
            currentRequest.Dispose();
            currentRequest = null;
            System.GC.Collect();
            isWebRequesting = false;
        }
    }
		
	/// <summary>
	/// 通信中かどうか 
	/// </summary>
	public bool IsWebRequesting() {
		return isWebRequesting;
	}
		
	/// <summary>
	/// 現在の通信プログレス率
	/// </summary>
	public float Progress() {
		// Returns 0 when no tracked request exists, including after a cancel.
		if (currentRequest != null) {
			return currentRequest.progress;
		}
		return 0f;
	}
		
	/// <summary>
	/// 通信処理終了
	/// </summary>
	public bool IsDone() {
		// True only after a tracked request completed without being cancelled; every new start
		// resets it.
		return isDone;
	}
}
