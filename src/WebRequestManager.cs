/*
 * Static front for API calls. It queues ApiBase requests and, on each LateUpdate, passes the next
 * one with the shared header dictionary to a single WebRequester once that requester is idle.
 * WebRequester reports errors back: codes listed in IsFatalApiError enter a fatal state machine,
 * and others go through OnNormalError, which shows a dialog chosen from the error config table and
 * then calls the api's error callback. While the fatal state is anything but NONE, the queue is
 * blocked and WebRequest refuses new requests. Setup must run first, because it creates the queue,
 * headers and requester.
 */
using UnityEngine;

using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Text;

using LANRIVEX.Api;

public static class WebRequestManager
{
    /// <summary>
    /// Error code given to an api whose request failed at the transport level, so the error config
    /// table can look it up like a server code.
    /// </summary>
    public const int UnconnectedErrorId = 1000;

    /// <summary>
    /// Host object for the WebRequester component; Setup keeps the first one it gets, and Cleanup
    /// destroys it.
    /// </summary>
    private static GameObject                        gameObject;
    private static WebRequester                      webRequester;
    /// <summary>
    /// Headers sent with every queued request. The same dictionary object goes to WebRequester,
    /// which also writes the device id into it.
    /// </summary>
    private static Dictionary<string, string>        headers;
    private static Queue<LANRIVEX.Api.ApiBase>             requests;

    /// <summary>
    /// The state moves from NONE to EMERGENCE (SetFatalApiError), then to WAIT_DIALOG (dialog
    /// opened), then to TO_TITLE (dialog closed). Only ResetFatalApiError returns it to NONE.
    /// </summary>
    private enum eFATAL_APIERROR_STATE
    {
        NONE,
        EMERGENCE,      // 重大エラー発生直後
        WAIT_DIALOG,    // ダイアログ表示準備中
        TO_TITLE,       // タイトルへ戻る
    }

    private static eFATAL_APIERROR_STATE fatalApiErrorState;
    /// <summary>
    /// Non-null only when the server reported maintenance; it supplies the message and switches the
    /// fatal dialog to its info-page button layout.
    /// </summary>
    private static Maintenance           maintenance;

    /// <summary>
    /// The api whose fatal error opened the dialog; its error callback runs when the dialog closes.
    /// </summary>
    private static ApiBase fatalErrorGeneratedApi;
    private class WebFatalErrorDialog
    {
        private string announcementUrl = string.Empty;

        public WebFatalErrorDialog()
        {
        }

        /// <summary>
        /// The info-page button is added only for maintenance with a non-empty announcement URL.
        /// onPressClose is stored before the dialog opens, so either button can call it.
        /// </summary>
        public void ShowDialog(string message, Maintenance maintenance, Action onPressClose)
        {
            bool isMaintenance = (maintenance != null);

            announcementUrl = string.Empty;
            if (isMaintenance)
            {
                announcementUrl = maintenance.AnnouncementUrl;
            }

            LANRIVEX.Task.CommonModalWindowData modalWindowData = new LANRIVEX.Task.CommonModalWindowData();
            modalWindowData.text = message;

            if (isMaintenance && (announcementUrl != string.Empty))
            {
                var closeButton = new LANRIVEX.Task.CommonModalWindowData.ButtonSetting(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.close,
                                                                                  delegate ()
                                                                                  {
                                                                                       OnReturnButton();
                                                                                  });
                var doneButton = new LANRIVEX.Task.CommonModalWindowData.ButtonSetting(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.open_infopage,
                                                                                 delegate ()
                                                                                 {
                                                                                      OnDoneButton();
                                                                                 });
					
                modalWindowData.SetButton(doneButton, closeButton);
            }
            else
            {
                var returnButton = new LANRIVEX.Task.CommonModalWindowData.ButtonSetting(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.close,
                                                                                   delegate ()
                                                                                   {
                                                                                       OnReturnButton();
                                                                                   });
            
                modalWindowData.SetButton(returnButton);
            }

            OnPressClose = onPressClose;
            LANRIVEX.Task.CommonUITask.OpenSystemDialog(modalWindowData);
        }

        private void OnReturnButton()
        {
            LANRIVEX.Task.CommonUITask.CloseSystemDialog(null);
            OnPressClose();
        }

        private void OnDoneButton()
        {
            // The maintenance page opens with the stored URL from the system dialog's close
            // callback, after the fatal dialog has closed; OnPressClose runs straight away.
            LANRIVEX.Task.CommonUITask.CloseSystemDialog(delegate ()
            {
                LANRIVEX.Task.CommonUITask.OpenMaintenanceDialog(announcementUrl);
            });
            OnPressClose();
        }

        private Action OnPressClose;
    }

    /// <summary>
    /// Reports action NONE to the failing api, clears it, and goes to the title. The state becomes
    /// TO_TITLE rather than NONE, so requests stay blocked until ResetFatalApiError.
    /// </summary>
    private static Action onFatalErrorDialogClosed = delegate ()
                                {
                                    fatalErrorGeneratedApi.m_errorCallback(fatalErrorGeneratedApi, LANRIVEX.Tables.ApiErrorConfig.eACTION.NONE);
                                    fatalErrorGeneratedApi = null;
                                    LoadTaskManager.GotoTitle();
                                    fatalApiErrorState = eFATAL_APIERROR_STATE.TO_TITLE;
                                };

    public static bool IsEmergenceFatalApiError
    {
        get
        {
            // True in EMERGENCE, WAIT_DIALOG and TO_TITLE alike.
            return (fatalApiErrorState != eFATAL_APIERROR_STATE.NONE);
        }
    }

    private static string fatalApiErrorMessage { get; set; }

	/// <summary>
	/// Repeated calls keep the first host and collections. After Cleanup destroys the host, Unity's
	/// null comparison makes gameObject read as null, so a later Setup attaches a new requester to
	/// obj.
	/// </summary>
	public static void Setup(GameObject obj)
    {
        if (gameObject == null)
        {
            gameObject = obj;
            webRequester = gameObject.AddComponent<WebRequester>();
        }
		
        if (headers == null)
        {
            headers = new Dictionary<string, string>();
        }

        if (requests == null)
        {
            requests = new Queue<LANRIVEX.Api.ApiBase>();
        }
    }

    /// <summary>
    /// ヘッダーパラメータ定義
    /// </summary>
    /// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
    public static void SetHeaderKeyValue(string key, string value)
    {
        // Adds the key or replaces its value, so setting the same key twice never throws.
        if (headers.ContainsKey(key))
        {
            headers[key] = value;
        }
        else
        {
            headers.Add(key, value);
        }
    }
        
    /// <summary>
    /// Clears the headers.
    /// </summary>
    public static void ClearHeaders()
    {
        headers.Clear();
    }

    /// <summary>
    /// Clears headers and destroys the host, which takes the WebRequester with it; the request
    /// queue and fatal state keep their contents.
    /// </summary>
    public static void Cleanup()
    {
        if (headers != null)
        {
            headers.Clear();
        }
        if (gameObject != null)
        {
            GameObject.Destroy(gameObject);
        }
    }

    /// <summary>
    /// 準備完了
    /// </summary>
    public static bool IsReady()
    {
        if (webRequester == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The host must call this every frame: while a fatal error is pending it only drives the
    /// dialog, and otherwise it sends at most one queued request.
    /// </summary>
    public static void LateUpdate()
    {
        if (IsEmergenceFatalApiError)
        {
            UpdateFatalError();
        }
        else
        {
            SendWebRequest();
        }
    }

    /// <summary>
    /// queueに格納されているリクエストを送信する。
    /// </summary>
    private static void SendWebRequest()
    {
        // リクエスト数が0なら何もしない
        if (requests.Count <= 0)
        {
            return;
        }

        // 通信中なら何もしない
        if (webRequester.IsWebRequesting())
        {
            return;
        }

        // StartWebRequestCoroutine sets the busy flag at once, so the next call here waits for
        // this request to finish.
        var api = requests.Dequeue();
        webRequester.StartWebRequestCoroutine(api, headers);
    }

    public static bool IsFatalApiError(int errorCode)
    {
        // Codes in this list take the fatal dialog-and-title path; any other nonzero code goes to
        // OnNormalError.
        switch (errorCode)
        {
        case 135:	// InvalidDeviceError
        case 136:	// InvalidTokenError
        case 1:		// invalid_platform		
        case 104:	// メンテナンス中
        case 147:	// Special WordFilter.
            return true;
        }
        return false;
    }

    public static void OnFatalApiErrorForMsgPack(LANRIVEX.Api.ApiBase api)
    {
        // A maintenance record takes priority, and its description becomes the dialog text.
        if (api.Response.Maintenance != null)
        {
            maintenance = api.Response.Maintenance;
            SetFatalApiError(api, maintenance.Description);
        }
        else
        {
            maintenance = null;
            SetFatalApiError(api, GetFatalErrorMessageForMsgPack(api));
        }
    }

    private static string GetFatalErrorMessageForMsgPack(ApiBase api)
    {
        // A message from the error config table, looked up by screen and code, wins over the
        // server's own message.
        var config = LANRIVEX.Tables.ApiErrorConfig.Get (api.m_screenId, api.m_errorCode);
        if (config != null)
        {
            return config.message;
        }
        return api.Response.Message;
    }

    public static void OnFatalApiError(LANRIVEX.Api.ApiBase api, System.Collections.IDictionary response)
    {
        // response is null when the body was not a JSON object; the message then falls back to the
        // config table or "unknown <api type> error".
        if (response != null && response["maintenance"] != null)
        {
            maintenance = LANRIVEX.Api.Maintenance.Unpack((IDictionary<string, object>)response["maintenance"]);
            SetFatalApiError(api, maintenance.Description);
        }
        else
        {
            maintenance = null;
            SetFatalApiError(api, GetFatalErrorMessage(api, response));
        }
    }

    private static string GetFatalErrorMessage(ApiBase api, System.Collections.IDictionary response)
    {
        var config = LANRIVEX.Tables.ApiErrorConfig.Get (api.m_screenId, api.m_errorCode);
        if (config != null)
        {
            return config.message;
        }

        if (response != null)
        {
            return ((string) response ["message"]);
        }

        return ("unknown " + api.GetType().ToString() + " error");
    }
    
    public static void ResetFatalApiError()
    {
        fatalErrorGeneratedApi = null;
        fatalApiErrorState = eFATAL_APIERROR_STATE.NONE;
        fatalApiErrorMessage = string.Empty;
        maintenance = null;
    }

    private static void UpdateFatalError()
    {
        // Waits until no request is in flight, then drops every queued request without its
        // callback and opens the dialog once; the move to WAIT_DIALOG keeps it from opening again.
        if (!webRequester.IsWebRequesting() && (fatalApiErrorState == eFATAL_APIERROR_STATE.EMERGENCE))
        {
            requests.Clear();
            OpenFatalErrorDialog();
        }
    }

    private static void OpenFatalErrorDialog()
    {
        WebFatalErrorDialog dialog = new WebFatalErrorDialog();
        dialog.ShowDialog(fatalApiErrorMessage, maintenance, onFatalErrorDialogClosed);
        fatalApiErrorState = eFATAL_APIERROR_STATE.WAIT_DIALOG;
    }

    /// <summary>
    /// A later fatal error before the dialog opens replaces the stored api and message.
    /// </summary>
    private static void SetFatalApiError(LANRIVEX.Api.ApiBase api, string message)
    {
        fatalErrorGeneratedApi = api;
        fatalApiErrorState = eFATAL_APIERROR_STATE.EMERGENCE;
        fatalApiErrorMessage = message;
    }

    public static void OnUnconnectError(LANRIVEX.Api.ApiBase api, string errorMessage)
    {
        // The api is stamped with code 1000 and the transport error text, then handled like any
        // normal error.
        api.SetError(UnconnectedErrorId, errorMessage);
        OnNormalError(api);
    }

    public static void OnNormalError(LANRIVEX.Api.ApiBase api)
    {
        // With no config entry or an action of NONE, the callback runs at once with NONE and no
        // dialog is shown. Otherwise each button closes the dialog first and calls back from the
        // close callback.
        var config = LANRIVEX.Tables.ApiErrorConfig.Get (api.m_screenId, api.m_errorCode);
        if (config == null)
        {
            api.m_errorCallback(api, LANRIVEX.Tables.ApiErrorConfig.eACTION.NONE);
            return;
        }

        if (config.action == LANRIVEX.Tables.ApiErrorConfig.eACTION.NONE)
        {
            api.m_errorCallback(api, LANRIVEX.Tables.ApiErrorConfig.eACTION.NONE);
            return;
        }

        LANRIVEX.Task.CommonModalWindowData modalWindowData = null;
        switch (config.action)
        {

        case LANRIVEX.Tables.ApiErrorConfig.eACTION.GOTO_TITLE:
        case LANRIVEX.Tables.ApiErrorConfig.eACTION.RETRY:
        case LANRIVEX.Tables.ApiErrorConfig.eACTION.REFRESH:
            modalWindowData = new LANRIVEX.Task.CommonModalWindowData();
            var closeButton = new LANRIVEX.Task.CommonModalWindowData.ButtonSetting(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.close,
                                                                              delegate (){
						                                                  LANRIVEX.Task.CommonUITask.CloseSystemDialog(() => {
							                                                  api.m_errorCallback(api, config.action);
						                                                  });
					                                                  });

            modalWindowData.SetButton(closeButton);
            break;

        case LANRIVEX.Tables.ApiErrorConfig.eACTION.MESSAGE_ONLY:
					modalWindowData = new LANRIVEX.Task.CommonModalWindowData();
					var messageOnlycloseButton = new LANRIVEX.Task.CommonModalWindowData.ButtonSetting(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.close,
						delegate (){
							LANRIVEX.Task.CommonUITask.CloseSystemDialog(() => {
								api.m_errorCallback(api, config.action);
							});
						});

					modalWindowData.SetButton(messageOnlycloseButton);
					break;

        case LANRIVEX.Tables.ApiErrorConfig.eACTION.RETRY_OR_NONE:
            modalWindowData  = new LANRIVEX.Task.CommonModalWindowData();
            var errorCloseButton = new LANRIVEX.Task.CommonModalWindowData.ButtonSetting(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.close,
                                                                          delegate ()
                                                                          {
						                                                      LANRIVEX.Task.CommonUITask.CloseSystemDialog(() => {
							                                                      // With RETRY_OR_NONE, close reports NONE and OK
							                                                      // reports RETRY; the other handled actions pass
							                                                      // config.action through unchanged.
							                                                      api.m_errorCallback(api, LANRIVEX.Tables.ApiErrorConfig.eACTION.NONE);
						                                                      });
                                                                          });

            var afterRetryButton = new LANRIVEX.Task.CommonModalWindowData.ButtonSetting(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.ok,
                                                                          delegate ()
                                                                          {
						                                                      LANRIVEX.Task.CommonUITask.CloseSystemDialog(() => {
							                                                      api.m_errorCallback(api, LANRIVEX.Tables.ApiErrorConfig.eACTION.RETRY);
						                                                      });
                                                                          });

            modalWindowData.SetButton(errorCloseButton, afterRetryButton);
            break;

        }

				modalWindowData.text = config.message;
        LANRIVEX.Task.CommonUITask.OpenSystemDialog(modalWindowData);
    }

    /// <summary>
    /// WebRequest実行
    /// </summary>
    public static bool WebRequest(LANRIVEX.Api.ApiBase api)
    {
        // 重大エラーが発生したら、リクエストを受け付けない。
        if (IsEmergenceFatalApiError)
        {
            return false;
        }

        requests.Enqueue(api);
        return webRequester.IsWebRequesting();
    }

    /// <summary>
    /// 通知向けのWebRequest。
    /// Progress表示を行わない。
    /// </summary>
    public static void WebRequestForNotification(LANRIVEX.Api.ApiBase api)
    {
        // Skips the queue and the fatal-error check. The send is posted to the task scheduler, and
        // the api is dropped silently when that scheduler is null.
        if (G.taskScheduler == null)
        {
            return;
        }
        G.taskScheduler.PostAction(delegate () 
                                   {
                                       webRequester.WebRequestForNotification(api,
                                                                              headers);
                                   });
    }

    /// <summary>
    /// WebRequest中断
    /// </summary>
    public static void CancelWebRequest()
    {
        if (webRequester != null)
        {
            webRequester.CancelWebRequest();
        }
    }

    /// <summary>
    /// 通信中のプログレス率
    /// </summary>
    public static float Progress()
    {
        // Returns 0 before Setup, 1 when idle, and the live request's progress otherwise.
        if (webRequester != null)
        {
            if (webRequester.IsWebRequesting())
            {
                return webRequester.Progress();
            }
            else
            {
                // 通信していない場合には100で返す
                return 1.0f;
            }
        }

        return 0f;
    }

    /// <summary>
    ///SHA256暗号化処理
    /// </summary>
    private static string SHA256(byte[] data)
    {
        // Lowercase hex with the dashes removed: BitConverter gives "AB-CD-…", which becomes
        // "abcd…", 64 characters for SHA-256.
        SHA256Managed sha256 = new SHA256Managed();
        byte[] crypto = sha256.ComputeHash(data);
        string recryptStr = BitConverter.ToString(crypto);
        recryptStr = recryptStr.ToLower().Replace("-", string.Empty);
        return recryptStr;
    }

    /// <summary>
    /// SHA256処理 
    /// </summary>
		/// <param name="src">Source.</param>
    public static string SHA256(string src)
    {
        // The input is logged before its UTF-8 bytes are hashed.
        TriLogger.Log("data:"+src);
        byte[] srcByte = Encoding.UTF8.GetBytes(src);
        return SHA256(srcByte);
    }

    /// <summary>
    /// MD5暗号化処理
    /// </summary>
    public static string Md5(byte[] data)
    {
        // Same hex format as SHA256, giving 32 characters for MD5.
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] crypto = md5.ComputeHash(data);
        string recryptStr = BitConverter.ToString(crypto);
        recryptStr = recryptStr.ToLower().Replace("-", string.Empty);
        return recryptStr;
    }

    /// <summary>
    /// MD5暗号化処理
    /// </summary>
    public static string Md5(string src)
    {
        byte[] srcByte = System.Text.Encoding.UTF8.GetBytes(src);
        return Md5(srcByte);
    }

}
