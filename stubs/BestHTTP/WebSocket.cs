// Stand-in for BestHTTP's WebSocket client (BestHTTP.WebSocket): the members the chat calls. The
// connection is System.Net.WebSockets.ClientWebSocket (it honours the http_proxy setting); its events
// are handed to the callbacks on the engine's frame loop, in a behaviour's Update, as BestHTTP does.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	public class HTTPResponse
	{
		public int StatusCode { get; internal set; }
		public string Message { get; internal set; }
	}

	/// <summary>The handshake request of a web socket.</summary>
	public class HTTPRequest
	{
		public Uri Uri { get; internal set; }
		public HTTPResponse Response { get; internal set; }
	}

	/// <summary>Runs the queued callbacks once a frame on the main thread.</summary>
	class HTTPUpdateDelegator : MonoBehaviour
	{
		static HTTPUpdateDelegator s_instance;
		static readonly ConcurrentQueue<Action> s_callbacks = new ConcurrentQueue<Action>();

		internal static void CheckInstance()
		{
			if (!s_instance)
			{
				var go = new GameObject("HTTP Update Delegator");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<HTTPUpdateDelegator>();
			}
		}

		internal static void Enqueue(Action callback) { s_callbacks.Enqueue(callback); }

		static readonly ConcurrentDictionary<WebSocket.WebSocket, bool> s_sockets = new ConcurrentDictionary<WebSocket.WebSocket, bool>();
		internal static void Opened(WebSocket.WebSocket socket) { s_sockets[socket] = true; }

		/// <summary>The engine's reset ends the program: its sockets drop, as a process's do when it ends.</summary>
		void OnDestroy()
		{
			foreach (WebSocket.WebSocket socket in s_sockets.Keys) socket.Abort();
			s_sockets.Clear();
			Action callback;
			while (s_callbacks.TryDequeue(out callback)) { }
		}

		void Update()
		{
			Action callback;
			while (s_callbacks.TryDequeue(out callback))
			{
				try
				{
					callback();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}

namespace BestHTTP.WebSocket
{
	public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
	public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
	public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
	public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);
	public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

	public class WebSocket
	{
		public OnWebSocketOpenDelegate OnOpen;
		public OnWebSocketMessageDelegate OnMessage;
		public OnWebSocketBinaryDelegate OnBinary;
		public OnWebSocketClosedDelegate OnClosed;
		public OnWebSocketErrorDelegate OnError;

		readonly ClientWebSocket m_socket = new ClientWebSocket();
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		Task m_sending = Task.CompletedTask;
		bool m_closedReported;

		public WebSocket(Uri uri)
		{
			InternalRequest = new HTTPRequest { Uri = uri };
			m_socket.Options.CollectHttpResponseDetails = true;
		}

		public HTTPRequest InternalRequest { get; private set; }

		public bool IsOpen { get { return m_socket.State == WebSocketState.Open; } }

		public void Open()
		{
			HTTPUpdateDelegator.CheckInstance();
			HTTPUpdateDelegator.Opened(this);
			Task.Run(Run);
		}

		async Task Run()
		{
			try
			{
				await m_socket.ConnectAsync(InternalRequest.Uri, m_cancel.Token);
			}
			catch (Exception e)
			{
				if (m_cancel.IsCancellationRequested)
				{
					Closed((ushort)WebSocketCloseStatus.NormalClosure, "Bye!");
					return;
				}
				if (m_socket.HttpStatusCode != 0)
				{
					// Message here is the status code's enum name, so 404 gives "NotFound". In
					// BestHTTP it holds the reason text the server sent with the status.
					InternalRequest.Response = new HTTPResponse { StatusCode = (int)m_socket.HttpStatusCode, Message = m_socket.HttpStatusCode.ToString() };
				}
				Error(e);
				return;
			}
			HTTPUpdateDelegator.Enqueue(() => { if (OnOpen != null) OnOpen(this); });

			var buffer = new byte[8192];
			var message = new MemoryStream();
			try
			{
				while (true)
				{
					var result = await m_socket.ReceiveAsync(new ArraySegment<byte>(buffer), m_cancel.Token);
					if (result.MessageType == WebSocketMessageType.Close)
					{
						if (m_socket.State == WebSocketState.CloseReceived)
						{
							await m_socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
						}
						Closed((ushort)(m_socket.CloseStatus ?? WebSocketCloseStatus.NormalClosure), m_socket.CloseStatusDescription);
						return;
					}
					message.Write(buffer, 0, result.Count);
					if (!result.EndOfMessage)
					{
						continue;
					}
					byte[] data = message.ToArray();
					message.SetLength(0);
					if (result.MessageType == WebSocketMessageType.Text)
					{
						string text = Encoding.UTF8.GetString(data);
						HTTPUpdateDelegator.Enqueue(() => { if (OnMessage != null) OnMessage(this, text); });
					}
					else
					{
						HTTPUpdateDelegator.Enqueue(() => { if (OnBinary != null) OnBinary(this, data); });
					}
				}
			}
			catch (Exception e)
			{
				if (m_cancel.IsCancellationRequested)
				{
					Closed((ushort)WebSocketCloseStatus.NormalClosure, "Bye!");
				}
				else
				{
					Error(e);
				}
			}
		}

		void Error(Exception e)
		{
			HTTPUpdateDelegator.Enqueue(() => { if (OnError != null) OnError(this, e); });
		}

		void Closed(ushort code, string reason)
		{
			HTTPUpdateDelegator.Enqueue(() =>
			{
				if (m_closedReported) return;
				m_closedReported = true;
				if (OnClosed != null) OnClosed(this, code, reason);
			});
		}

		public void Send(string message)
		{
			byte[] data = Encoding.UTF8.GetBytes(message);
			lock (m_socket)
			{
				m_sending = m_sending.ContinueWith(_ => m_socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, m_cancel.Token)).Unwrap();
			}
		}

		internal void Abort()
		{
			m_cancel.Cancel();
			m_socket.Abort();
		}

		/// <summary>Sends the close frame; OnClosed follows on the frame loop.</summary>
		public void Close()
		{
			if (m_socket.State != WebSocketState.Open)
			{
				m_cancel.Cancel();
				return;
			}
			m_sending.ContinueWith(async _ =>
			{
				try
				{
					await m_socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Bye!", CancellationToken.None);
				}
				catch (Exception)
				{
					m_cancel.Cancel();
				}
			});
		}
	}
}
