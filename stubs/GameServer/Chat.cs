// Stand-in for the chat server (not rebuilt): the chat/* endpoints hand out a channel on this
// server's own host, and a WebSocket there speaks the client's JSON packets. The client sends
// {"id":1 join, friend_code, channel_id, hash} and {"id":2 message, friend_code, type, receivers,
// msg:[text, name, hair, face]}; the server sends {"id":1, params:[text, name, hair, face,
// friend_code, type, time]} and {"id":2, params:[member friend codes]}. The socket arrives on the
// game server's port, directly or through the proxy setting as a CONNECT tunnel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

public partial class GameServer
{
	class ChatMember
	{
		public string FriendCode;
		public int Channel;
		public WebSocket Socket;
		// A test's listener (no socket): the texts it receives.
		public List<string> Heard;
	}

	// Packet ids, as the client's ChatTask.eCHATID and eRECVID number them.
	const int ChatJoinChannel = 1;
	const int ChatSendMessage = 2;
	const int ChatReceiveMessage = 1;
	const int ChatChannelMembers = 2;
	// Message types, as eCHAT_MESSAGE_TYPE numbers them.
	const int ChatTypeChannel = 1;
	const int ChatTypeGuild = 2;

	readonly object m_chatLock = new object();
	readonly List<ChatMember> m_chatMembers = new List<ChatMember>();

	void AddChatHandlers()
	{
		Handle("chat/channel", request => ChatChannel(request, Me(request).ChatChannel != 0 ? Me(request).ChatChannel : FreeChannel()));
		Handle("chat/join_channel", request => ChatChannel(request, (int)request.Long("channel_id")));
		Handle("chat/guild_channel", request => ChatChannel(request, MyGuild(request).Id));
	}

	/// <summary>Test switch: the player says something on a channel (a guild's channel: on the guild's), as if from its own socket.</summary>
	public void SendChat(string friendCode, int channel, string text)
	{
		Player player;
		lock (m_lock) player = PlayerOf(friendCode);
		int type = channel >= FirstGuildId ? ChatTypeGuild : ChatTypeChannel;
		var values = new object[] { text, player.Name, (long)player.HairCode, (long)player.FaceCode, friendCode, type, Now() };
		DeliverChat(new ChatMember { FriendCode = friendCode, Channel = channel }, type, new List<string>(), JsonSerializer.Serialize(new Dictionary<string, object> { { "id", ChatReceiveMessage }, { "params", values } }));
	}

	/// <summary>Test switch: the player joins the lobby channel as if from its own socket; the list gathers the texts it receives.</summary>
	public List<string> ListenToChat(string friendCode, int channel)
	{
		var member = new ChatMember { Heard = new List<string>() };
		JoinChat(member, friendCode, channel);
		return member.Heard;
	}

	/// <summary>Test switch: the lobby channel the player's socket has joined, 0 for none.</summary>
	public int ChatChannelOf(string friendCode)
	{
		lock (m_lock) return PlayerOf(friendCode).ChatChannel;
	}

	/// <summary>The first lobby channel with room for one more.</summary>
	int FreeChannel()
	{
		int idMax = int.Parse(Constant("chat_channel.id_max"));
		int userMax = int.Parse(Constant("chat_channel.user_max"));
		for (int channel = 1; channel <= idMax; channel++)
		{
			if (ChannelCount(channel) < userMax) return channel;
		}
		throw new ApiError(ErrorCode("channel_user_full"), "every channel is full");
	}

	int ChannelCount(int channel)
	{
		lock (m_chatLock) return m_chatMembers.Count(member => member.Channel == channel);
	}

	object ChatChannel(Request request, int channel)
	{
		bool isGuild = channel >= FirstGuildId;
		if (!isGuild && (channel < 1 || channel > int.Parse(Constant("chat_channel.id_max"))))
		{
			throw new ApiError(ErrorCode("invalid_parameters"), "no such channel");
		}
		if (!isGuild && ChannelCount(channel) >= int.Parse(Constant("chat_channel.user_max")))
		{
			throw new ApiError(ErrorCode("channel_user_full"), "channel is full");
		}
		var host = new Uri("ws://" + request.Host);
		return new Dictionary<string, object>
		{
			{ "chat_channel", new Dictionary<string, object> { { "host", host.Host }, { "port", host.Port }, { "channel_id", channel } } },
		};
	}

	/// <summary>
	/// Answers a CONNECT to host:port from the proxy setting and serves the request that follows in
	/// it: the chat's WebSocket, or through TLS (port 443) a web portal page (WebPortal.cs).
	/// </summary>
	void ServeTunnel(Stream stream, string host)
	{
		byte[] established = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
		stream.Write(established, 0, established.Length);
		bool page = host.EndsWith(":443", StringComparison.Ordinal);
		if (page) stream = OpenTls(stream, host);
		Request request;
		// A tunnel the client drops before its request is whole (the program's end) ends here.
		try { request = ReadRequest(stream); }
		catch (UriFormatException) { return; }
		if (request == null) return;
		if (page)
		{
			ServePage(stream, request);
		}
		else if (string.Equals(request.Header("Upgrade"), "websocket", StringComparison.OrdinalIgnoreCase))
		{
			ServeChat(stream, request);
		}
	}

	/// <summary>Completes the WebSocket handshake and reads the client's packets until it closes.</summary>
	void ServeChat(Stream stream, Request request)
	{
		string accept;
		using (var sha1 = SHA1.Create())
		{
			accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(request.Header("Sec-WebSocket-Key") + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
		}
		byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
		stream.Write(head, 0, head.Length);

		var member = new ChatMember { Socket = WebSocket.CreateFromStream(stream, true, null, TimeSpan.FromSeconds(30)) };
		try
		{
			var buffer = new byte[8192];
			var message = new MemoryStream();
			while (!m_stopped)
			{
				WebSocketReceiveResult result = member.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).GetAwaiter().GetResult();
				if (result.MessageType == WebSocketMessageType.Close)
				{
					member.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).GetAwaiter().GetResult();
					break;
				}
				message.Write(buffer, 0, result.Count);
				if (!result.EndOfMessage) continue;
				string text = Encoding.UTF8.GetString(message.ToArray());
				message.SetLength(0);
				if (!ChatPacket(member, text)) break;
			}
		}
		catch (WebSocketException) { }
		catch (IOException) { }
		catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException) { }
		finally
		{
			LeaveChat(member);
		}
	}

	/// <summary>Handles one packet; false closes the socket.</summary>
	bool ChatPacket(ChatMember member, string text)
	{
		JsonElement packet = JsonDocument.Parse(text).RootElement;
		string friendCode = packet.GetProperty("friend_code").GetString();
		switch (packet.GetProperty("id").GetInt32())
		{
			case ChatJoinChannel:
				if (!CanJoin(friendCode, packet.GetProperty("hash").GetString()))
				{
					member.Socket.CloseAsync(WebSocketCloseStatus.PolicyViolation, "authenticate failed", CancellationToken.None).GetAwaiter().GetResult();
					return false;
				}
				JoinChat(member, friendCode, packet.GetProperty("channel_id").GetInt32());
				return true;
			case ChatSendMessage:
				if (member.FriendCode != friendCode) return true;
				JsonElement msg = packet.GetProperty("msg");
				int type = packet.GetProperty("type").GetInt32();
				var receivers = packet.GetProperty("receivers").ValueKind == JsonValueKind.Array
					? packet.GetProperty("receivers").EnumerateArray().Select(code => code.GetString()).ToList()
					: new List<string>();
				var values = new object[]
				{
					msg[0].GetString(), msg[1].GetString(), msg[2].GetInt64(), msg[3].GetInt64(), friendCode, type, Now(),
				};
				DeliverChat(member, type, receivers, JsonSerializer.Serialize(new Dictionary<string, object> { { "id", ChatReceiveMessage }, { "params", values } }));
				return true;
		}
		return true;
	}

	/// <summary>The join hash is the one the client signs its API calls with: SHA-256 of password and hash key.</summary>
	bool CanJoin(string friendCode, string hash)
	{
		lock (m_lock)
		{
			User user = m_users.Values.FirstOrDefault(u => u.FriendCode == friendCode);
			if (user == null || user.Hashkey == null) return false;
			using (var sha256 = SHA256.Create())
			{
				byte[] digest = sha256.ComputeHash(Encoding.UTF8.GetBytes(user.Password + user.Hashkey));
				return string.Equals(hash, BitConverter.ToString(digest).Replace("-", string.Empty), StringComparison.OrdinalIgnoreCase);
			}
		}
	}

	void JoinChat(ChatMember member, string friendCode, int channel)
	{
		int left;
		lock (m_chatLock)
		{
			left = member.Channel;
			member.FriendCode = friendCode;
			member.Channel = channel;
			if (!m_chatMembers.Contains(member)) m_chatMembers.Add(member);
		}
		if (channel < FirstGuildId)
		{
			lock (m_lock) PlayerOf(friendCode).ChatChannel = channel;
		}
		if (left != 0 && left != channel) SendMembers(left);
		SendMembers(channel);
	}

	void LeaveChat(ChatMember member)
	{
		lock (m_chatLock)
		{
			if (!m_chatMembers.Remove(member)) return;
		}
		if (member.Channel < FirstGuildId)
		{
			lock (m_lock)
			{
				Player player;
				if (m_players.TryGetValue(member.FriendCode, out player) && player.ChatChannel == member.Channel) player.ChatChannel = 0;
			}
		}
		SendMembers(member.Channel);
	}

	void SendMembers(int channel)
	{
		List<ChatMember> members;
		lock (m_chatLock) members = m_chatMembers.Where(m => m.Channel == channel).ToList();
		string packet = JsonSerializer.Serialize(new Dictionary<string, object> { { "id", ChatChannelMembers }, { "params", members.Select(m => m.FriendCode).ToList() } });
		foreach (ChatMember m in members) SendChat(m, packet);
	}

	/// <summary>
	/// Channel and guild messages go to everyone on the sender's channel, others (battle, whisper)
	/// to the receivers named and back to the sender; nobody gets a message from a user they block.
	/// </summary>
	void DeliverChat(ChatMember sender, int type, List<string> receivers, string packet)
	{
		List<ChatMember> targets;
		lock (m_chatLock)
		{
			targets = type == ChatTypeChannel || type == ChatTypeGuild
				? m_chatMembers.Where(m => m.Channel == sender.Channel).ToList()
				: m_chatMembers.Where(m => m == sender || (m.Channel < FirstGuildId && receivers.Contains(m.FriendCode))).ToList();
		}
		lock (m_lock)
		{
			targets.RemoveAll(m => m_players.ContainsKey(m.FriendCode) && m_players[m.FriendCode].Blocking.Contains(sender.FriendCode));
		}
		foreach (ChatMember m in targets) SendChat(m, packet);
	}

	static void SendChat(ChatMember member, string packet)
	{
		byte[] data = Encoding.UTF8.GetBytes(packet);
		lock (member)
		{
			if (member.Heard != null)
			{
				JsonElement received = JsonDocument.Parse(packet).RootElement;
				if (received.GetProperty("id").GetInt32() == ChatReceiveMessage) member.Heard.Add(received.GetProperty("params")[0].GetString());
				return;
			}
			try
			{
				member.Socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
			}
			catch (WebSocketException) { }
			catch (IOException) { }
		}
	}
}
