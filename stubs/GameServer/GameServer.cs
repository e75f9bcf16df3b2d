// Stand-in for the game server (not rebuilt): a small HTTP server on 127.0.0.1 that answers the
// client's API calls (G.WebApiUrl + ApiBase.Url) with MessagePack maps in the envelope the client
// reads: error_code, message and the call's fields under "response". The client's server names
// reach it as an HTTP proxy (UseAsProxy sets http_proxy), so requests arrive with absolute URIs.
// Endpoint handlers are added in the partial files beside this one; an endpoint with no handler
// answers error_code 0 and an empty response map.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using MessagePack;
using MessagePack.Resolvers;

public partial class GameServer : IDisposable
{
	/// <summary>One received call: its endpoint (the path after /api/v1/), headers and MessagePack body.</summary>
	public class Request
	{
		public string Url;
		public string Host;
		public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public Dictionary<object, object> Body = new Dictionary<object, object>();

		public string Header(string name)
		{
			string value;
			return Headers.TryGetValue(name, out value) ? value : null;
		}

		public string String(string key)
		{
			object value;
			return Body.TryGetValue(key, out value) && value != null ? value.ToString() : null;
		}

		public long Long(string key)
		{
			object value;
			return Body.TryGetValue(key, out value) && value != null ? Convert.ToInt64(value) : 0;
		}
	}

	/// <summary>Thrown by a handler to answer a non-zero error_code.</summary>
	public class ApiError : Exception
	{
		public readonly int Code;
		public ApiError(int code, string message) : base(message) { Code = code; }
	}

	static readonly MessagePackSerializerOptions s_options = ContractlessStandardResolver.Options;

	readonly TcpListener m_listener;
	readonly Thread m_thread;
	readonly object m_lock = new object();
	readonly Dictionary<string, Func<Request, object>> m_handlers = new Dictionary<string, Func<Request, object>>();
	readonly Dictionary<string, Queue<ApiError>> m_failures = new Dictionary<string, Queue<ApiError>>();
	readonly Dictionary<string, int> m_answered = new Dictionary<string, int>();
	volatile bool m_stopped;

	public int Port { get; private set; }
	public string ProxyUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

	GameServer(int port)
	{
		m_listener = new TcpListener(IPAddress.Loopback, port);
		m_listener.Start();
		Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
		AddSignInHandlers();
		AddQuestHandlers();
		AddItemHandlers();
		AddSocialHandlers();
		AddChatHandlers();
		AddBattleHandlers();
		AddStoreHandlers();
		m_thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
		m_thread.Start();
	}

	/// <summary>Starts listening on 127.0.0.1; port 0 picks a free one.</summary>
	public static GameServer Start(int port = 0)
	{
		return new GameServer(port);
	}

	/// <summary>
	/// Points this process's HTTP client at the stand-in: http_proxy for clients made from now on,
	/// and HttpClient.DefaultProxy in case it was already read; and has it trust the stand-in's
	/// certificates for the https pages it answers (WebPortal.cs).
	/// </summary>
	public GameServer UseAsProxy()
	{
		Environment.SetEnvironmentVariable("http_proxy", ProxyUrl);
		HttpClient.DefaultProxy = new WebProxy(ProxyUrl);
		TrustAuthority();
		return this;
	}

	/// <summary>Test switch: the next call to the endpoint answers this error_code instead.</summary>
	public void FailNext(string url, int errorCode, string message)
	{
		lock (m_lock)
		{
			if (!m_failures.ContainsKey(url)) m_failures[url] = new Queue<ApiError>();
			m_failures[url].Enqueue(new ApiError(errorCode, message));
		}
	}

	/// <summary>How many calls to the endpoint have been answered, so a test can wait for one.</summary>
	public int Answered(string url)
	{
		lock (m_lock)
		{
			int count;
			return m_answered.TryGetValue(url, out count) ? count : 0;
		}
	}

	protected void Handle(string url, Func<Request, object> handler)
	{
		m_handlers[url] = handler;
	}

	public void Dispose()
	{
		m_stopped = true;
		m_listener.Stop();
		if (m_authorityFile != null) File.Delete(m_authorityFile);
	}

	void Serve()
	{
		while (!m_stopped)
		{
			TcpClient client;
			try { client = m_listener.AcceptTcpClient(); }
			catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => ServeClient(client));
		}
	}

	void ServeClient(TcpClient client)
	{
		using (client)
		using (var stream = client.GetStream())
		{
			try
			{
				Request request = ReadRequest(stream);
				if (request == null) return;
				if (request.Url == "CONNECT") { ServeTunnel(stream, request.Host); return; }
				if (string.Equals(request.Header("Upgrade"), "websocket", StringComparison.OrdinalIgnoreCase)) { ServeChat(stream, request); return; }
				bool file = request.Url.StartsWith("assetbundle/", StringComparison.Ordinal);
				byte[] body = file ? AssetBundleFile(request.Url) : MessagePackSerializer.Serialize<object>(Answer(request), s_options);
				Respond(stream, request, "200 OK", "application/" + (file ? "octet-stream" : "x-msgpack"), body);
			}
			catch (IOException) { }
			catch (UriFormatException) { }
			// A client that refuses or drops a tunnel's TLS (WebPortal.cs) ends here.
			catch (AuthenticationException) { }
		}
	}

	/// <summary>Counts the answer for Answered, then writes it (a client that has it finds it counted).</summary>
	void Respond(Stream stream, Request request, string status, string contentType, byte[] body)
	{
		lock (m_lock)
		{
			m_answered[request.Url] = Answered(request.Url) + 1;
		}
		var head = "HTTP/1.1 " + status + "\r\nContent-Type: " + contentType + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
		byte[] headBytes = Encoding.ASCII.GetBytes(head);
		stream.Write(headBytes, 0, headBytes.Length);
		stream.Write(body, 0, body.Length);
		stream.Flush();
	}

	Dictionary<string, object> Answer(Request request)
	{
		var answer = new Dictionary<string, object>();
		try
		{
			object response;
			Func<Request, object> handler;
			lock (m_lock)
			{
				Queue<ApiError> failures;
				if (m_failures.TryGetValue(request.Url, out failures) && failures.Count > 0) throw failures.Dequeue();
				response = m_handlers.TryGetValue(request.Url, out handler) ? handler(request) : new Dictionary<string, object>();
				AddMissionNotice(answer, request.Header("X-OSG-LOGIN-CODE"));
			}
			answer["error_code"] = 0;
			answer["message"] = string.Empty;
			answer["response"] = response;
		}
		catch (ApiError e)
		{
			answer["error_code"] = e.Code;
			answer["message"] = e.Message;
		}
		return answer;
	}

	/// <summary>The bundles every player downloads before the home (LoadTask's startup list).</summary>
	static readonly string[] s_startupBundles = { "shaders.unity3d", "motion_to_face.unity3d", "pc_base.unity3d", "level_icons.unity3d", "guide_images.unity3d", "item_icons.unity3d" };

	/// <summary>The feature guides (FeatureGuideTask.eGUIDEID) whose pages guide_images holds, three blank pages each.</summary>
	static readonly int[] s_guides = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 101, 102, 103, 104 };

	/// <summary>
	/// destination/info's asset-bundle host (assetbundle/{platform}/...): the startup list (a name a
	/// line), the manifest bundle (AssetBundle-{platform}, its AssetBundleManifest entry a line a
	/// bundle: name, hash) and the bundles, each a zip of its assets; there is no art, so none holds any
	/// but the feature guides' pages (GuideImages/guidepopNNN_i), which the guide counts.
	/// </summary>
	static byte[] AssetBundleFile(string path)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		if (name == "startup_bundles.txt") return Encoding.UTF8.GetBytes(string.Join("\n", s_startupBundles) + "\n");
		using (var data = new MemoryStream())
		{
			using (var zip = new ZipArchive(data, ZipArchiveMode.Create, true))
			{
				if (name.StartsWith("AssetBundle-", StringComparison.Ordinal))
				{
					using (var entry = new StreamWriter(zip.CreateEntry("AssetBundleManifest").Open()))
						foreach (string bundle in s_startupBundles) entry.WriteLine(bundle + " " + Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(bundle))).ToLowerInvariant());
				}
				else if (name == "guide_images.unity3d")
				{
					foreach (int guide in s_guides)
						for (int page = 1; page <= 3; page++) zip.CreateEntry(string.Format("assets/resources/GuideImages/guidepop{0:d3}_{1}.png", guide, page));
				}
			}
			return data.ToArray();
		}
	}

	static Request ReadRequest(Stream stream)
	{
		var head = new StringBuilder();
		int b;
		while ((b = stream.ReadByte()) >= 0)
		{
			head.Append((char)b);
			if (head.Length >= 4 && head[head.Length - 1] == '\n' && head.ToString(head.Length - 4, 4) == "\r\n\r\n") break;
		}
		string[] lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
		if (lines.Length == 0) return null;

		var request = new Request();
		for (int i = 1; i < lines.Length; i++)
		{
			int colon = lines[i].IndexOf(':');
			if (colon > 0) request.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
		}
		// "POST http://host/api/v1/login HTTP/1.1" through the proxy setting, "/api/v1/login" otherwise.
		string target = lines[0].Split(' ')[1];
		// The proxy setting opens the chat's WebSocket and the web views' https pages as a CONNECT
		// tunnel to host:port (Chat.cs).
		if (lines[0].StartsWith("CONNECT ")) { request.Url = "CONNECT"; request.Host = target; return request; }
		Uri uri = target.StartsWith("/") ? new Uri("http://" + request.Header("Host") + target) : new Uri(target);
		request.Host = uri.IsDefaultPort ? uri.Host : uri.Host + ":" + uri.Port;
		string path = uri.AbsolutePath;
		int api = path.IndexOf("/api/v1/", StringComparison.Ordinal);
		request.Url = api >= 0 ? path.Substring(api + "/api/v1/".Length) : path.Trim('/');

		int length;
		if (int.TryParse(request.Header("Content-Length"), out length) && length > 0)
		{
			var body = new byte[length];
			int read = 0;
			while (read < length)
			{
				int n = stream.Read(body, read, length - read);
				if (n <= 0) break;
				read += n;
			}
			var map = MessagePackSerializer.Deserialize<object>(body, s_options) as Dictionary<object, object>;
			if (map != null) request.Body = map;
		}
		return request;
	}
}
