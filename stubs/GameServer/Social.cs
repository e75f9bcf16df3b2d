// Stand-in for the game server's social endpoints: friendships (list, requests both ways, accept,
// reject, cancel, purge, search), the block list, guilds (create, search, recommend, show, leave,
// members, owner change, purge, status, membership requests and invitations), avatars for the
// chat, the gift inbox (inventory/messages, message/receive) and the team history (the players met
// in party rooms, so in their raids: team_history/list). State lives in memory for the
// server's lifetime, one record per friend code; AddPlayer, RequestFriendship, CreateGuild and
// SendGift let a test act as the other players.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class GameServer
{
	class Player
	{
		public string FriendCode;
		public string Name = "Player";
		public int HairCode = 1;
		public int FaceCode = 1;
		public int JobCode = 1;
		public int GuildId;
		public int ChatChannel;
		public int LatestLoggedInAt;
		public readonly HashSet<string> Friends = new HashSet<string>();
		/// <summary>Friend requests sent, with the time each was sent.</summary>
		public readonly Dictionary<string, int> Requested = new Dictionary<string, int>();
		public readonly List<string> Blocking = new List<string>();
		public readonly HashSet<int> GuildRequests = new HashSet<int>();
		public readonly List<Gift> Inbox = new List<Gift>();
		/// <summary>The players met in party rooms (and so in their raids), the latest first.</summary>
		public readonly List<string> TeamHistory = new List<string>();
	}

	class GuildRecord
	{
		public int Id;
		public string Name;
		public string Introduction = string.Empty;
		public string Information = string.Empty;
		public int Recruitment;
		public int Initiation;
		public string OwnerFriendCode;
		public readonly List<string> Members = new List<string>();
		public readonly List<string> Invited = new List<string>();
	}

	/// <summary>A gift in a player's inbox (item_type as LANRIVEX.Api.Message.MessageItemType).</summary>
	class Gift
	{
		public ulong Id;
		public int ItemType;
		public int MasterId;
		public int Quantity;
		public string Title;
		public int ExpiresAt;
		public int CreatedAt;
	}

	/// <summary>Gift kinds by number, as the client reads them (enum names in snake case).</summary>
	static readonly string[] GiftTypes = { "free_cp", "gold", "item", "jewel", "stacked_item" };

	// Guild ids start above the lobby chat channel ids, since a guild's chat channel is its id.
	const int FirstGuildId = 1001;

	readonly Dictionary<string, Player> m_players = new Dictionary<string, Player>();
	readonly Dictionary<int, GuildRecord> m_guilds = new Dictionary<int, GuildRecord>();
	int m_lastGuildId = FirstGuildId - 1;
	ulong m_lastGiftId;

	void AddSocialHandlers()
	{
		Handle("friendship/list", request => new Dictionary<string, object> { { "friends", Friends(Me(request).Friends.Select(PlayerOf)) } });
		Handle("friendship/received_list", request => new Dictionary<string, object> { { "users", ReceivedRequests(Me(request)) } });
		Handle("friendship/requested_list", request => new Dictionary<string, object> { { "users", Me(request).Requested.Select(pair => FriendMap(PlayerOf(pair.Key), pair.Value)).ToList() } });
		Handle("friendship/request", request => { RequestFriendship(Me(request), PlayerOf(request.String("friend_code"))); return Empty(); });
		Handle("friendship/accept", AcceptFriendship);
		Handle("friendship/reject", request => { foreach (string code in Codes(request)) PlayerOf(code).Requested.Remove(Me(request).FriendCode); return Empty(); });
		Handle("friendship/cancel", request => { foreach (string code in Codes(request)) Me(request).Requested.Remove(code); return Empty(); });
		Handle("friendship/purge", PurgeFriendship);
		Handle("friendship/search", SearchPlayers);
		Handle("blocking/list", request => new Dictionary<string, object> { { "blocking_users", Friends(Me(request).Blocking.Select(PlayerOf)) } });
		Handle("blocking/block", Block);
		Handle("blocking/remove", request => { Me(request).Blocking.Remove(request.String("friend_code")); return Empty(); });
		Handle("user/avatars", Avatars);
		Handle("guild/create", request => new Dictionary<string, object> { { "guild", GuildMap(CreateGuild(Me(request), request.String("name"))) } });
		Handle("guild/search", SearchGuilds);
		Handle("guild/recommend", RecommendGuilds);
		Handle("guild/show", request => new Dictionary<string, object> { { "guild", GuildMap(GuildOf((int)request.Long("guild_id"))) } });
		Handle("guild/leave", LeaveGuild);
		Handle("guild/member_friend_codes", request => new Dictionary<string, object> { { "friend_codes", MyGuild(request).Members.Cast<object>().ToList() } });
		Handle("guild/invited_users", request => new Dictionary<string, object> { { "users", Friends(MyGuild(request).Invited.Select(PlayerOf)) } });
		Handle("guild/requested_users", request => new Dictionary<string, object> { { "users", Friends(m_players.Values.Where(p => p.GuildRequests.Contains(MyGuild(request).Id))) } });
		Handle("guild/change_owner", ChangeGuildOwner);
		Handle("guild/purge_guild_membership", PurgeGuildMembership);
		Handle("guild/update_status", UpdateGuildStatus);
		Handle("guild/search_by_friend_codes", AffiliationGuilds);
		Handle("guild_membership_request/apply", ApplyToGuild);
		Handle("guild_membership_request/cancel", request => { Me(request).GuildRequests.Remove((int)request.Long("guild_id")); return Empty(); });
		Handle("guild_membership_request/list", request => new Dictionary<string, object> { { "guild_summaries", Me(request).GuildRequests.Select(id => GuildSummary(m_guilds[id])).ToList() } });
		Handle("guild_membership_request/accept", AcceptGuildRequest);
		Handle("guild_membership_request/reject", request => { PlayerOf(request.String("friend_code")).GuildRequests.Remove(OwnGuild(request).Id); return Empty(); });
		Handle("guild_membership_invitation/invite", InviteToGuild);
		Handle("guild_membership_invitation/drop", request => { OwnGuild(request).Invited.Remove(request.String("friend_code")); return Empty(); });
		Handle("guild_membership_invitation/list", request => new Dictionary<string, object> { { "guild_summaries", m_guilds.Values.Where(g => g.Invited.Contains(Me(request).FriendCode)).Select(GuildSummary).ToList() } });
		Handle("guild_membership_invitation/accept", AcceptGuildInvitation);
		Handle("guild_membership_invitation/reject", request => { GuildOf((int)request.Long("guild_id")).Invited.Remove(Me(request).FriendCode); return Empty(); });
		Handle("inventory/messages", InventoryMessages);
		Handle("message/receive", ReceiveMessages);
		Handle("team_history/list", request => new Dictionary<string, object> { { "users", Friends(Me(request).TeamHistory.Select(PlayerOf)) } });
	}

	/// <summary>The free stones each player that AddPlayer signs up starts with; tests may set it before.</summary>
	public int StartFreeStones;

	/// <summary>Test switch: signs up another player and returns its friend code.</summary>
	public string AddPlayer(string name)
	{
		lock (m_lock)
		{
			var user = new User { LoginCode = NewCode(16), Password = NewCode(16), ConfirmationCode = NewCode(8), FriendCode = (100000000 + m_users.Count + 1).ToString(), FreeStone = StartFreeStones };
			m_users[user.LoginCode] = user;
			PlayerOf(user.FriendCode).Name = name;
			// Signing up signs the player in.
			PlayerOf(user.FriendCode).LatestLoggedInAt = Now();
			return user.FriendCode;
		}
	}

	/// <summary>Test switch: the sign-in codes a device keeps for the player (login code, password, confirmation code).</summary>
	public string[] AccountOf(string friendCode)
	{
		lock (m_lock)
		{
			foreach (User user in m_users.Values)
				if (user.FriendCode == friendCode) return new[] { user.LoginCode, user.Password, user.ConfirmationCode };
			return null;
		}
	}

	/// <summary>Test switch: the player with friend code "from" sends a friend request to "to".</summary>
	public void RequestFriendship(string from, string to)
	{
		lock (m_lock) RequestFriendship(PlayerOf(from), PlayerOf(to));
	}

	/// <summary>Test switch: the player creates a guild; returns its id.</summary>
	public int CreateGuild(string ownerFriendCode, string name)
	{
		lock (m_lock) return CreateGuild(PlayerOf(ownerFriendCode), name).Id;
	}

	/// <summary>Test switch: the player applies to the guild as guild_membership_request/apply does.</summary>
	public void ApplyToGuild(string friendCode, int guildId)
	{
		lock (m_lock) ApplyToGuild(PlayerOf(friendCode), GuildOf(guildId));
	}

	/// <summary>Test switch: the player accepts the guild's invitation as guild_membership_invitation/accept does.</summary>
	public void AcceptGuildInvitation(string friendCode, int guildId)
	{
		lock (m_lock) AcceptGuildInvitation(PlayerOf(friendCode), GuildOf(guildId));
	}

	/// <summary>Test switch: the guild's owner and its members' friend codes.</summary>
	public KeyValuePair<string, List<string>> GuildStateOf(int guildId)
	{
		lock (m_lock) return new KeyValuePair<string, List<string>>(GuildOf(guildId).OwnerFriendCode, GuildOf(guildId).Members.ToList());
	}

	/// <summary>Test switch: puts a gift in the player's inbox; returns its id.</summary>
	public ulong SendGift(string friendCode, int itemType, int masterId, int quantity, string title, TimeSpan expiresIn)
	{
		lock (m_lock)
		{
			int now = Now();
			var gift = new Gift { Id = ++m_lastGiftId, ItemType = itemType, MasterId = masterId, Quantity = quantity, Title = title, CreatedAt = now, ExpiresAt = now + (int)expiresIn.TotalSeconds };
			PlayerOf(friendCode).Inbox.Add(gift);
			return gift.Id;
		}
	}

	static int Now()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	static Dictionary<string, object> Empty()
	{
		return new Dictionary<string, object>();
	}

	Player Me(Request request)
	{
		Player me = PlayerOf(SignedInUser(request).FriendCode);
		me.LatestLoggedInAt = Now();
		return me;
	}

	/// <summary>A signed-up player's record, made on first use; unknown friend codes are an error.</summary>
	Player PlayerOf(string friendCode)
	{
		Player player;
		if (!m_players.TryGetValue(friendCode ?? string.Empty, out player))
		{
			if (!m_users.Values.Any(user => user.FriendCode == friendCode))
			{
				throw new ApiError(ErrorCode("user_not_found"), "user not found");
			}
			player = new Player { FriendCode = friendCode };
			m_players[friendCode] = player;
		}
		return player;
	}

	static List<string> Codes(Request request)
	{
		object value;
		var list = request.Body.TryGetValue("friend_codes", out value) ? value as IEnumerable<object> : null;
		return list == null ? new List<string>() : list.Select(code => code.ToString()).ToList();
	}

	/// <summary>A player as the client's Friend reads it.</summary>
	Dictionary<string, object> FriendMap(Player p, int? receivedAt)
	{
		string loginCode = m_users.Values.First(u => u.FriendCode == p.FriendCode).LoginCode;
		return new Dictionary<string, object>
		{
			{ "name", p.Name },
			{ "friend_code", p.FriendCode },
			{ "login_code", string.Empty },
			{ "total_power", TotalPower(loginCode) },
			{ "level", PlayerProgress(loginCode).Level },
			{ "arena_rank", null },
			{ "latest_logged_in_at", p.LatestLoggedInAt },
			{ "leader", new Dictionary<string, object> { { "job_code", p.JobCode }, { "hair_code", p.HairCode }, { "face_code", p.FaceCode } } },
			{ "guild_id", p.GuildId == 0 ? (object)null : p.GuildId },
			{ "chat_channel", p.ChatChannel == 0 ? (object)null : p.ChatChannel },
			{ "received_at", receivedAt },
		};
	}

	List<object> Friends(IEnumerable<Player> players)
	{
		return players.Select(p => (object)FriendMap(p, null)).ToList();
	}

	List<object> ReceivedRequests(Player me)
	{
		return m_players.Values.Where(p => p.Requested.ContainsKey(me.FriendCode)).Select(p => (object)FriendMap(p, p.Requested[me.FriendCode])).ToList();
	}

	/// <summary>
	/// A request to a player who has already asked makes the two friends; otherwise it waits for the
	/// other's answer.
	/// </summary>
	void RequestFriendship(Player me, Player other)
	{
		if (me == other || me.Friends.Contains(other.FriendCode))
		{
			throw new ApiError(ErrorCode("invalid_parameters"), "already friends");
		}
		if (other.Requested.ContainsKey(me.FriendCode))
		{
			MakeFriends(other, me);
			return;
		}
		if (me.Friends.Count + me.Requested.Count >= int.Parse(Constant("friendship.maximum")))
		{
			throw new ApiError(ErrorCode("follower_friendship_is_full"), "friendship is full");
		}
		me.Requested[other.FriendCode] = Now();
	}

	void MakeFriends(Player sender, Player receiver)
	{
		if (receiver.Friends.Count >= int.Parse(Constant("friendship.maximum")))
		{
			throw new ApiError(ErrorCode("followee_friendship_is_full"), "friendship is full");
		}
		sender.Requested.Remove(receiver.FriendCode);
		receiver.Requested.Remove(sender.FriendCode);
		sender.Friends.Add(receiver.FriendCode);
		receiver.Friends.Add(sender.FriendCode);
	}

	object AcceptFriendship(Request request)
	{
		Player me = Me(request);
		Player sender = PlayerOf(request.String("friend_code"));
		if (!sender.Requested.ContainsKey(me.FriendCode))
		{
			throw new ApiError(ErrorCode("not_found_friendship_error"), "no such request");
		}
		MakeFriends(sender, me);
		return Empty();
	}

	object PurgeFriendship(Request request)
	{
		Player me = Me(request);
		Player other = PlayerOf(request.String("friend_code"));
		if (!me.Friends.Remove(other.FriendCode))
		{
			throw new ApiError(ErrorCode("not_found_friendship_error"), "not a friend");
		}
		other.Friends.Remove(me.FriendCode);
		return Empty();
	}

	/// <summary>By friend code when one is given, else by a part of the name.</summary>
	object SearchPlayers(Request request)
	{
		Me(request);
		string code = request.String("friend_code");
		string name = request.String("name");
		IEnumerable<Player> found = !string.IsNullOrEmpty(code)
			? m_players.Values.Where(p => p.FriendCode == code)
			: m_players.Values.Where(p => !string.IsNullOrEmpty(name) && p.Name.Contains(name));
		return new Dictionary<string, object> { { "friends", Friends(found) } };
	}

	object Block(Request request)
	{
		Player me = Me(request);
		Player other = PlayerOf(request.String("friend_code"));
		if (me.Blocking.Count >= int.Parse(Constant("blocking.maximum")))
		{
			throw new ApiError(ErrorCode("blocking_is_full"), "blocking is full");
		}
		if (!me.Blocking.Contains(other.FriendCode))
		{
			me.Blocking.Add(other.FriendCode);
		}
		return Empty();
	}

	/// <summary>
	/// A player joining a party room meets its members, the raid's team: each goes first in the
	/// other's team history, which keeps team_history.maximum players.
	/// </summary>
	void MeetInRoom(IEnumerable<string> members, string joiner)
	{
		foreach (string member in members.Where(code => code != joiner))
		{
			Meet(PlayerOf(member), joiner);
			Meet(PlayerOf(joiner), member);
		}
	}

	void Meet(Player player, string other)
	{
		player.TeamHistory.Remove(other);
		player.TeamHistory.Insert(0, other);
		if (player.TeamHistory.Count > int.Parse(Constant("team_history.maximum")))
		{
			player.TeamHistory.RemoveAt(player.TeamHistory.Count - 1);
		}
	}

	object Avatars(Request request)
	{
		Me(request);
		var avatars = Codes(request).Where(code => m_players.ContainsKey(code)).Select(code => m_players[code]).Select(p => (object)new Dictionary<string, object>
		{
			{ "friend_code", p.FriendCode },
			{ "name", p.Name },
			{ "hair_code", p.HairCode },
			{ "face_code", p.FaceCode },
			{ "weapon_master_item_id", LeaderWorn(p, RegionWeapon) },
			{ "head_master_item_id", 0 },
			{ "body_master_item_id", LeaderWorn(p, RegionBody) },
		}).ToList();
		return new Dictionary<string, object> { { "avatars", avatars } };
	}

	/// <summary>The master item id of what the player's leader wears in the region (its weapon, its body), 0 for none.</summary>
	int LeaderWorn(Player p, int region)
	{
		Belongings b = PlayerBelongings(m_users.Values.First(u => u.FriendCode == p.FriendCode).LoginCode);
		OwnedCharacter leader = b.Characters.FirstOrDefault(c => c.ClassCode == p.JobCode);
		Worn worn = leader == null ? null : leader.Equipment.FirstOrDefault(e => e.Region == region);
		return worn == null ? 0 : b.Items.First(i => i.Id == worn.ItemId).MasterItemId;
	}

	GuildRecord GuildOf(int id)
	{
		GuildRecord guild;
		if (!m_guilds.TryGetValue(id, out guild))
		{
			throw new ApiError(ErrorCode("invalid_parameters"), "guild not found");
		}
		return guild;
	}

	GuildRecord MyGuild(Request request)
	{
		Player me = Me(request);
		if (me.GuildId == 0)
		{
			throw new ApiError(ErrorCode("not_guild_member"), "not a guild member");
		}
		return m_guilds[me.GuildId];
	}

	GuildRecord OwnGuild(Request request)
	{
		GuildRecord guild = MyGuild(request);
		if (guild.OwnerFriendCode != Me(request).FriendCode)
		{
			throw new ApiError(ErrorCode("not_guild_owner"), "not the guild owner");
		}
		return guild;
	}

	Dictionary<string, object> GuildSummary(GuildRecord g)
	{
		return new Dictionary<string, object>
		{
			{ "id", g.Id },
			{ "name", g.Name },
			{ "introduction", g.Introduction },
			{ "information", g.Information },
			{ "recruitment", g.Recruitment },
			{ "initiation", g.Initiation },
			{ "member_count", g.Members.Count },
			{ "owner_friend_code", g.OwnerFriendCode },
		};
	}

	Dictionary<string, object> GuildMap(GuildRecord g)
	{
		if (g == null)
		{
			return null;
		}
		return new Dictionary<string, object>
		{
			{ "id", g.Id },
			{ "name", g.Name },
			{ "introduction", g.Introduction },
			{ "information", g.Information },
			{ "recruitment", g.Recruitment },
			{ "initiation", g.Initiation },
			{ "members", Friends(g.Members.Select(PlayerOf)) },
			{ "owner_friend_code", g.OwnerFriendCode },
			{ "guild_bonus_rate", 0 },
		};
	}

	GuildRecord CreateGuild(Player owner, string name)
	{
		if (owner.GuildId != 0)
		{
			throw new ApiError(ErrorCode("already_guild_member"), "already a guild member");
		}
		if (string.IsNullOrEmpty(name))
		{
			throw new ApiError(ErrorCode("invalid_parameters"), "no guild name");
		}
		if (m_guilds.Values.Any(g => g.Name == name))
		{
			throw new ApiError(ErrorCode("duplicate_guild_name"), "duplicate guild name");
		}
		var guild = new GuildRecord { Id = ++m_lastGuildId, Name = name, OwnerFriendCode = owner.FriendCode };
		m_guilds[guild.Id] = guild;
		Join(owner, guild);
		return guild;
	}

	void Join(Player player, GuildRecord guild)
	{
		if (guild.Members.Count >= int.Parse(Constant("guild.member.maximum")))
		{
			throw new ApiError(ErrorCode("guild_member_is_full"), "guild is full");
		}
		guild.Members.Add(player.FriendCode);
		guild.Invited.Remove(player.FriendCode);
		player.GuildId = guild.Id;
		player.GuildRequests.Clear();
	}

	/// <summary>
	/// A name matches on any part of it, and then the filters are not sent; without a name the
	/// recruitment and initiation filters given must match.
	/// </summary>
	object SearchGuilds(Request request)
	{
		Me(request);
		string name = request.String("name");
		object recruitment, initiation;
		request.Body.TryGetValue("recruitment", out recruitment);
		request.Body.TryGetValue("initiation", out initiation);
		var found = m_guilds.Values.Where(g =>
			(string.IsNullOrEmpty(name) || g.Name.Contains(name))
			&& (recruitment == null || g.Recruitment == Convert.ToInt32(recruitment))
			&& (initiation == null || g.Initiation == Convert.ToInt32(initiation)));
		return new Dictionary<string, object> { { "guild_summaries", found.Select(GuildSummary).ToList() } };
	}

	/// <summary>Guilds that take members now: open to anyone or by approval, and not full.</summary>
	object RecommendGuilds(Request request)
	{
		Player me = Me(request);
		int maximum = int.Parse(Constant("guild.member.maximum"));
		var found = m_guilds.Values.Where(g => g.Id != me.GuildId && g.Initiation != 2 && g.Members.Count < maximum).Take(10);
		return new Dictionary<string, object> { { "guild_summaries", found.Select(GuildSummary).ToList() } };
	}

	/// <summary>An owner who leaves hands the guild to the next member; the last member closes it.</summary>
	object LeaveGuild(Request request)
	{
		GuildRecord guild = MyGuild(request);
		Player me = Me(request);
		guild.Members.Remove(me.FriendCode);
		me.GuildId = 0;
		if (guild.Members.Count == 0)
		{
			m_guilds.Remove(guild.Id);
		}
		else if (guild.OwnerFriendCode == me.FriendCode)
		{
			guild.OwnerFriendCode = guild.Members[0];
		}
		return Empty();
	}

	object ChangeGuildOwner(Request request)
	{
		GuildRecord guild = OwnGuild(request);
		string code = request.String("friend_code");
		if (!guild.Members.Contains(code))
		{
			throw new ApiError(ErrorCode("not_guild_member"), "not a guild member");
		}
		guild.OwnerFriendCode = code;
		return Empty();
	}

	object PurgeGuildMembership(Request request)
	{
		GuildRecord guild = OwnGuild(request);
		Player member = PlayerOf(request.String("friend_code"));
		if (member.FriendCode == guild.OwnerFriendCode || !guild.Members.Remove(member.FriendCode))
		{
			throw new ApiError(ErrorCode("not_guild_member"), "not a guild member");
		}
		member.GuildId = 0;
		return Empty();
	}

	object UpdateGuildStatus(Request request)
	{
		GuildRecord guild = OwnGuild(request);
		string name = request.String("name");
		if (!string.IsNullOrEmpty(name) && name != guild.Name)
		{
			if (m_guilds.Values.Any(g => g.Name == name))
			{
				throw new ApiError(ErrorCode("duplicate_guild_name"), "duplicate guild name");
			}
			guild.Name = name;
		}
		guild.Introduction = request.String("introduction") ?? guild.Introduction;
		guild.Information = request.String("information") ?? guild.Information;
		guild.Recruitment = (int)request.Long("recruitment");
		guild.Initiation = (int)request.Long("initiation");
		return Empty();
	}

	object AffiliationGuilds(Request request)
	{
		Me(request);
		var guilds = Codes(request).Select(code =>
		{
			Player p;
			GuildRecord g = m_players.TryGetValue(code, out p) && p.GuildId != 0 ? m_guilds[p.GuildId] : null;
			return (object)new Dictionary<string, object> { { "friend_code", code }, { "id", g == null ? (object)null : g.Id }, { "name", g == null ? null : g.Name } };
		}).ToList();
		return new Dictionary<string, object> { { "affiliation_guilds", guilds } };
	}

	/// <summary>A guild open to anyone takes the player at once; one by approval keeps the request.</summary>
	object ApplyToGuild(Request request)
	{
		return ApplyToGuild(Me(request), GuildOf((int)request.Long("guild_id")));
	}

	Dictionary<string, object> ApplyToGuild(Player me, GuildRecord guild)
	{
		if (me.GuildId != 0)
		{
			throw new ApiError(ErrorCode("already_guild_member"), "already a guild member");
		}
		if (guild.Initiation == 2)
		{
			throw new ApiError(ErrorCode("guild_initiation_is_disabled"), "guild takes no members");
		}
		if (guild.Initiation == 0)
		{
			Join(me, guild);
			return new Dictionary<string, object> { { "guild", GuildMap(guild) } };
		}
		if (me.GuildRequests.Count >= int.Parse(Constant("user.guild_membership_request.maximum")))
		{
			throw new ApiError(ErrorCode("user_membership_request_is_full"), "too many requests");
		}
		me.GuildRequests.Add(guild.Id);
		return new Dictionary<string, object> { { "guild", null } };
	}

	object AcceptGuildRequest(Request request)
	{
		GuildRecord guild = OwnGuild(request);
		Player applicant = PlayerOf(request.String("friend_code"));
		if (!applicant.GuildRequests.Contains(guild.Id))
		{
			throw new ApiError(ErrorCode("invalid_parameters"), "no such request");
		}
		if (applicant.GuildId != 0)
		{
			throw new ApiError(ErrorCode("already_guild_member"), "already a guild member");
		}
		Join(applicant, guild);
		return Empty();
	}

	object InviteToGuild(Request request)
	{
		GuildRecord guild = MyGuild(request);
		Player invited = PlayerOf(request.String("friend_code"));
		if (invited.GuildId != 0)
		{
			throw new ApiError(ErrorCode("already_guild_member"), "already a guild member");
		}
		if (guild.Invited.Count >= int.Parse(Constant("guild.membership.invitation.maximum")))
		{
			throw new ApiError(ErrorCode("guild_membership_invitation_is_full"), "too many invitations");
		}
		if (!guild.Invited.Contains(invited.FriendCode))
		{
			guild.Invited.Add(invited.FriendCode);
		}
		return Empty();
	}

	object AcceptGuildInvitation(Request request)
	{
		return AcceptGuildInvitation(Me(request), GuildOf((int)request.Long("guild_id")));
	}

	Dictionary<string, object> AcceptGuildInvitation(Player me, GuildRecord guild)
	{
		if (!guild.Invited.Contains(me.FriendCode))
		{
			throw new ApiError(ErrorCode("invalid_parameters"), "not invited");
		}
		if (me.GuildId != 0)
		{
			throw new ApiError(ErrorCode("already_guild_member"), "already a guild member");
		}
		Join(me, guild);
		return new Dictionary<string, object> { { "guild", GuildMap(guild) } };
	}

	object InventoryMessages(Request request)
	{
		var messages = Me(request).Inbox.Select(gift => (object)new Dictionary<string, object>
		{
			{ "id", gift.Id },
			{ "item_type", GiftTypes[gift.ItemType] },
			{ "master_id", gift.MasterId == 0 ? (object)null : gift.MasterId },
			{ "title", gift.Title },
			{ "quantity", gift.Quantity },
			{ "expires_at", gift.ExpiresAt },
			{ "created_at", gift.CreatedAt },
		}).ToList();
		return new Dictionary<string, object> { { "messages", messages } };
	}

	/// <summary>
	/// Each gift asked for leaves the inbox: an expired one with the error "expired", any other with
	/// what it grants, which is also added to the player's gold, stones, stacked items, items or jewels.
	/// </summary>
	object ReceiveMessages(Request request)
	{
		Player me = Me(request);
		object value;
		var ids = request.Body.TryGetValue("message_ids", out value) && value is IEnumerable<object> ? ((IEnumerable<object>)value).Select(Convert.ToUInt64).ToList() : new List<ulong>();
		var results = new List<object>();
		foreach (ulong id in ids)
		{
			Gift gift = me.Inbox.FirstOrDefault(g => g.Id == id);
			if (gift == null)
			{
				continue;
			}
			me.Inbox.Remove(gift);
			if (gift.ExpiresAt < Now())
			{
				results.Add(new Dictionary<string, object> { { "id", gift.Id }, { "abstract_item", null }, { "error", "expired" } });
				continue;
			}
			results.Add(new Dictionary<string, object> { { "id", gift.Id }, { "abstract_item", Grant(request, gift) }, { "error", null } });
		}
		return new Dictionary<string, object> { { "messages", results } };
	}

	Dictionary<string, object> Grant(Request request, Gift gift)
	{
		var items = new List<object>();
		var jewels = new List<object>();
		object stacked = null;
		Belongings belongings = PlayerBelongings(request);
		Progress progress = PlayerProgress(request);
		switch (gift.ItemType)
		{
			case 0:
				SignedInUser(request).FreeStone += gift.Quantity;
				stacked = StackedItem(int.Parse(Constant("stacked_item.master_id.free_stone")), gift.Quantity);
				break;
			case 1:
				progress.Gold += gift.Quantity;
				stacked = StackedItem(int.Parse(Constant("stacked_item.master_id.gold")), gift.Quantity);
				break;
			case 2:
				for (int i = 0; i < gift.Quantity; i++)
				{
					var item = new OwnedItem { Id = belongings.NextId++, MasterItemId = gift.MasterId, Level = 1 };
					belongings.Items.Add(item);
					items.Add(ItemMap(item));
				}
				break;
			case 3:
				for (int i = 0; i < gift.Quantity; i++)
				{
					var jewel = new OwnedJewel { Id = belongings.NextId++, MasterJewelId = gift.MasterId };
					belongings.Jewels.Add(jewel);
					jewels.Add(JewelMap(jewel));
				}
				break;
			default:
				int count;
				progress.StackedItems.TryGetValue(gift.MasterId, out count);
				progress.StackedItems[gift.MasterId] = count + gift.Quantity;
				stacked = StackedItem(gift.MasterId, gift.Quantity);
				break;
		}
		return new Dictionary<string, object> { { "items", items }, { "stacked_item", stacked }, { "jewels", jewels } };
	}

	static Dictionary<string, object> StackedItem(int masterId, int count)
	{
		return new Dictionary<string, object> { { "master_stacked_item_id", masterId }, { "count", count } };
	}
}
