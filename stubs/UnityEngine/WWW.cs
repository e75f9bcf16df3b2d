// Stand-in for the Unity engine (UnityEngine): WWW, WWWForm and Caching. WWW hands on to
// System.Net.Http and makes the real request (the http_proxy / https_proxy variables are honoured,
// as HttpClient does by default); a file:// URL reads the file. A coroutine yields on it until done.
// LoadFromCacheOrDownload keeps what it fetched under Application.temporaryCachePath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// One task per request starts in the constructor; results are shown only once it completes,
	/// and a cached download is written only for a status below 400.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;
		Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
		AssetBundle m_assetBundle;
		string m_cacheFile;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			m_task = Run(url, postData, headers ?? new Dictionary<string, string>());
		}
		WWW(string url, string cacheFile)
		{
			this.url = url;
			m_cacheFile = cacheFile;
			m_task = File.Exists(cacheFile) ? Task.Run(() => { m_bytes = File.ReadAllBytes(cacheFile); }) : Run(url, null, new Dictionary<string, string>());
		}

		async Task Run(string address, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var uri = new Uri(address);
				if (uri.IsFile)
				{
					if (!File.Exists(uri.LocalPath)) { m_error = "Couldn't open file " + uri.LocalPath; return; }
					m_bytes = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					if (!headers.Keys.Any(k => string.Equals(k, "Content-Type", StringComparison.OrdinalIgnoreCase)))
						request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				foreach (KeyValuePair<string, string> h in headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (HttpResponseMessage response = await s_client.SendAsync(request).ConfigureAwait(false))
				{
					m_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					var rh = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					rh["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var h in response.Headers.Concat(response.Content.Headers)) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					m_responseHeaders = rh;
					if ((int)response.StatusCode >= 400) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					else if (m_cacheFile != null) { Directory.CreateDirectory(Path.GetDirectoryName(m_cacheFile)); File.WriteAllBytes(m_cacheFile, m_bytes); }
				}
			}
			catch (Exception e)
			{
				Exception inner = e is AggregateException ? e.InnerException : e;
				m_error = inner.InnerException != null ? inner.InnerException.Message : inner.Message;
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return m_task.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		/// <summary>
		/// Only 0 or 1, where Unity reports the fraction received.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? m_error : null; } }
		public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		/// <summary>The bundle the fetched bytes hold (see AssetBundle); null while loading or after an error.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || m_error != null) return null;
				return m_assetBundle ?? (m_assetBundle = AssetBundle.FromBytes(m_bytes, Path.GetFileName(new Uri(url).AbsolutePath)));
			}
		}
		/// <summary>
		/// Does nothing; Unity aborts an unfinished request here.
		/// </summary>
		public void Dispose() { }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url, Caching.FileFor(url, hash.ToString())); }
		internal static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace("+", " ")); }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
		/// <summary>The fields url-encoded, as Unity sends a form without files.</summary>
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); } }
	}

	public struct Hash128
	{
		readonly string m_hex;
		internal Hash128(string hex) { m_hex = hex; }
		public override string ToString() { return m_hex ?? "00000000000000000000000000000000"; }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		/// <summary>
		/// Setting this is ignored, so caching stays on, unlike Unity.
		/// </summary>
		public static bool enabled { get { return true; } set { } }
		/// <summary>
		/// Stored but never enforced on the cache folder.
		/// </summary>
		public static long maximumAvailableDiskSpace { get; set; }
		static string Root { get { return Path.Combine(Application.temporaryCachePath, "bundles"); } }
		// One file for each URL (less its query) and version.
		internal static string FileFor(string url, string version)
		{
			string bare = url.Split('?')[0];
			string name = string.Concat(bare.Select(c => char.IsLetterOrDigit(c) || c == '.' || c == '_' ? c : '_'));
			return Path.Combine(Root, name + "@" + version);
		}
		public static bool IsVersionCached(string url, Hash128 hash) { return File.Exists(FileFor(url, hash.ToString())); }
	}
}
