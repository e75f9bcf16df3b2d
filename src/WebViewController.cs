/*
 * Hosts a UniWebView on this object, fitted to the area of the UIWidget found at Start. Open adds
 * the view, subscribes its callbacks and starts loading, and OnLoadComplete shows the page only on
 * success. Web pages send messages to close the view or open an external browser. Close, or the
 * view's own close request, clears the field so a later Open can build a fresh view.
 */
using UnityEngine;

public class WebViewController : GameObjectListComponentBase
{
    public bool IsLoading { get; private set; }
    /// <summary>
    /// Use to localize widget
    /// </summary>
    private UIWidget webViewWidget;

    /// <summary>
    /// WebView
    /// </summary>
    private UniWebView webView;

    private void Start()
    {
        webViewWidget = gameObject.GetComponent<UIWidget>();
    }

    public void Open(string url)
    {
        if(webView != null) // 이미 생성되어 있음, 일단 리턴!
            return;

        gameObject.SetActive(true);

        if (webView == null)
        {
            // A new view is added on each Open that passes the check above; Close removes the same
            // five handlers.
            webView = gameObject.AddComponent<UniWebView>();
            webView.OnReceivedMessage += OnReceivedMessage;
            webView.OnLoadComplete += OnLoadComplete;
            webView.OnWebViewShouldClose += OnWebViewShouldClose;
            webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
            webView.InsetsForScreenOreitation += InsetsForScreenOreitation;
        }

        webView.url = url;
        // Stays true until OnLoadComplete runs, whether the load succeeds or fails.
        IsLoading = true;
        webView.Load();
    }

    public void Back()
    {
        if (webView != null)
            webView.GoBack();
    }

    public void Close()
    {
        if (webView != null)
        {
            gameObject.SetActive(false);
            webView.Hide();
            // Unity defers Destroy to the end of the frame, so the handlers can still be removed
            // from this reference below.
            Destroy(webView);

            webView.OnReceivedMessage -= OnReceivedMessage;
            webView.OnLoadComplete -= OnLoadComplete;
            webView.OnWebViewShouldClose -= OnWebViewShouldClose;
            webView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
            webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
            webView = null;
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (webView != null)
        {
            // Hides the native view while the app is paused and shows it again on resume.
            if (pauseStatus)
            {
                webView.Hide();
            }
            else
            {
                webView.Show();
            }
        }
    }

    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        IsLoading = false;
        if (success)
        {
            webView.Show();
        }
        else
        {
            TriLogger.Log("Something wrong in webview loading: " + errorMessage);
        }
    }

    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        TriLogger.Log("Received a message from native");
        TriLogger.Log(message.rawMessage);

        if (string.Equals(message.path, "close"))
        {
            Close();
        }

        if (string.Equals(message.path, "browseropen"))
        {
            // Only absolute http or https addresses reach the system browser; anything else is
            // logged and dropped.
            var url = message.args["url"];
            if (IsBrowserUrl(url))
            {
                Application.OpenURL(url);
            }
            else
            {
                TriLogger.Log("Ignored browseropen request for unsupported url: " + url);
            }
        }
    }

    private static bool IsBrowserUrl(string url)
    {
        System.Uri uri;
        // Null, empty, relative or unparsable strings return false before the scheme is compared.
        if (string.IsNullOrEmpty(url) || !System.Uri.TryCreate(url, System.UriKind.Absolute, out uri))
            return false;
        return uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps;
    }

    void OnEvalJavaScriptFinished(UniWebView webView, string result)
    {
        TriLogger.Log("evalJavaScriptFinished: " + result);
    }

    bool OnWebViewShouldClose(UniWebView webView)
    {
        // Clearing the field for the owned view lets a later Open create a new one; true allows
        // the close.
        if (webView == this.webView)
        {
            this.webView = null;
            return true;
        }
        return false;
    }

    UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        // Scales Unity screen pixels to UniWebViewHelper's screen width: with 1080 there and 2160
        // in Unity, the ratio is 0.5 and every corner coordinate is halved.
        var ratio = (float)UniWebViewHelper.screenWidth / Screen.width;
        var fourWalls = webViewWidget.worldCorners;
        var cam = GUICameraUtils.GUICamera;
        for (int z = 0; z < fourWalls.Length; z++)
        {
            fourWalls[z] = cam.WorldToScreenPoint(fourWalls[z]) * ratio;
        }
        // Corner 0 is bottom-left and corner 2 top-right, with screen y growing upward, so the top
        // inset is the height minus the top-right y: height 1000 and y 900 give 100.
        var insets = new UniWebViewEdgeInsets((int)(UniWebViewHelper.screenHeight - fourWalls[2].y), (int)fourWalls[0].x, (int)fourWalls[0].y, (int)(UniWebViewHelper.screenWidth - fourWalls[2].x));
        return insets;
    }
}
