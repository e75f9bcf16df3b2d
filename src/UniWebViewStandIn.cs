// Stand-in for the UniWebView plugin's web view component (outside code). It lies in src/, not in
// stubs/, because its callbacks carry the plugin's UniWebViewMessage and UniWebViewEdgeInsets types,
// which ship with the game in UniWebView.cs. No page is drawn: Load fetches the url over HTTP
// (System.Net.Http, which honours the http_proxy setting) and reports the result through
// OnLoadComplete on the frame loop, as the native view does.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
	public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
	public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

	static readonly HttpClient s_client = new HttpClient();

	public string url;

	readonly List<string> m_history = new List<string>();
	Task<string> m_loading;

	public void Load()
	{
		m_history.Add(url);
		string target = url;
		m_loading = Task.Run(async () =>
		{
			using (var response = await s_client.GetAsync(target))
			{
				return response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
			}
		});
	}

	public void GoBack()
	{
		if (m_history.Count < 2)
		{
			return;
		}
		m_history.RemoveAt(m_history.Count - 1);
		url = m_history[m_history.Count - 1];
		m_history.RemoveAt(m_history.Count - 1);
		Load();
	}

	public void Show() { }

	public void Hide() { }

	void Update()
	{
		if (m_loading == null || !m_loading.IsCompleted)
		{
			return;
		}
		string error = m_loading.IsFaulted ? m_loading.Exception.GetBaseException().Message : m_loading.Result;
		m_loading = null;
		if (OnLoadComplete != null)
		{
			OnLoadComplete(this, error == null, error);
		}
	}
}

public static class UniWebViewHelper
{
	public static int screenWidth { get { return Screen.width; } }
	public static int screenHeight { get { return Screen.height; } }
}
