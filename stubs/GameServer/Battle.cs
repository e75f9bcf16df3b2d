// Stand-in for the game server's battle and arena endpoints: starting a stage (a room holding the
// player's three characters, paid for with stamina), finishing its lesser waves, the result with
// its reward (gold and exp that raise the level), the unread result that login's response_cache
// carries until it is read, the arena list built from the clock, and the arena history tallied from
// the arena results recorded here; the arena queues (a free match, or a portal owner's room others
// join by its code) that lock in three against three, NPCs filling the places; the last arena
// result, with its rate and arena points (stacked item pvp; arenarank's figures for the player's
// rank), waits in login's response_cache until the next login has shown it; party rooms
// (battle/open_portal) a stage's owner opens, listed when published, found by their code and joined
// up to three, their members (with their total power) and the boss start polled by the matching
// state. State lives in memory per login code, like Quests.cs.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class GameServer
{
	class Room
	{
		public int Id;
		public int MasterStageId;
		public bool Finished;
		/// <summary>A portal (party room): its code, owner, whether the room list shows it, and its members' friend codes.</summary>
		public string Code;
		public string Owner;
		public bool Published;
		public int ExpiresAt;
		public bool Boss;
		public List<string> Members = new List<string>();
		public HashSet<string> Ready = new HashSet<string>();
	}

	/// <summary>A party room holds the three players the stage detail shows.</summary>
	const int RoomMemberMax = 3;

	/// <summary>One arena result: the schedule it belongs to and whether it was won.</summary>
	public class ArenaRecord
	{
		public int OrderNumber;
		public bool Win;
	}

	class BattleState
	{
		public Room Room;
		public Dictionary<string, object> UnreadStageResult;
		public List<ArenaRecord> ArenaRecords = new List<ArenaRecord>();
		public Dictionary<string, object> UnreadArenaResult;
	}

	/// <summary>The weapon region as the client writes and reads it (its eEQUIPMENT_REGION.WEAPON).</summary>
	const int RegionWeapon = 0;
	/// <summary>An arena schedule runs a week; its open hours are ArenaOpenHours (UTC) each day.</summary>
	const int ArenaWeek = 7 * 24 * 3600;

	/// <summary>The arena's open hours each day, UTC: from and to, in hours.</summary>
	public int[][] ArenaOpenHours = { new[] { 12, 13 }, new[] { 19, 23 } };

	readonly Dictionary<string, BattleState> m_battles = new Dictionary<string, BattleState>();
	int m_nextRoomId = 1;

	/// <summary>The boss stage of the arena the list offers (ArenaData's id).</summary>
	public int ArenaBossStageId = 1;

	void AddBattleHandlers()
	{
		Handle("battle/start", BattleStart);
		Handle("battle/info", BattleInfo);
		Handle("battle/start_training", BattleStartTraining);
		Handle("battle/finish_zako", BattleFinishZako);
		Handle("battle/give_up_zako", BattleGiveUpZako);
		Handle("battle/result", BattleResult);
		Handle("battle/read_stage_result", BattleReadStageResult);
		Handle("battle/open_portal", BattleOpenPortal);
		Handle("battle/room_list", BattleRoomList);
		Handle("battle/join_room", BattleJoinRoom);
		Handle("battle/matching_state", BattleMatchingState);
		Handle("battle/ready", BattleReady);
		Handle("battle/dismiss", BattleDismiss);
		Handle("battle/match", request => new Dictionary<string, object> { { "room_id", CurrentRoom(PlayerBattle(request)).Id }, { "room_changed", false } });
		Handle("arena/list", ArenaList);
		Handle("arena/history", ArenaHistory);
		Handle("arena/queue", ArenaQueueEnter);
		Handle("arena/match", request => { ArenaMatchStages.Add(((Dictionary<object, object>)request.Body["match_stage"])["type"].ToString()); return QueueInfo(ArenaMatch(request)); });
		Handle("arena/matching_state", request => QueueInfo(ArenaMatch(request)));
		Handle("arena/find_queue", request => QueueInfo(ArenaQueueByCode(request)));
		Handle("arena/join_queue", ArenaJoinQueue);
		Handle("arena/ready", ArenaReady);
		Handle("arena/change_queue_state", ArenaChangeQueueState);
		Handle("arena/dequeue", ArenaDequeue);
		Handle("arena/dismiss", ArenaDequeue);
		Handle("arena/force_retire", ArenaDequeue);
	}

	BattleState PlayerBattle(Request request)
	{
		string loginCode = request.Header("X-OSG-LOGIN-CODE") ?? string.Empty;
		BattleState state;
		if (!m_battles.TryGetValue(loginCode, out state))
		{
			state = new BattleState();
			m_battles[loginCode] = state;
		}
		return state;
	}

	/// <summary>
	/// Records an arena result for the player (the arena battle itself is not served here): the
	/// schedule's rate moves, the arena points of the player's rank are paid (arenarank's point_entry,
	/// and point_win for a win), and the result waits unread for the next login.
	/// </summary>
	public void AddArenaResult(string loginCode, bool win)
	{
		lock (m_lock)
		{
			BattleState state;
			if (!m_battles.TryGetValue(loginCode, out state))
			{
				state = new BattleState();
				m_battles[loginCode] = state;
			}
			int before = PlayerArenaRate(loginCode);
			state.ArenaRecords.Add(new ArenaRecord { OrderNumber = ArenaOrderNumber(DateTimeOffset.UtcNow), Win = win });
			int after = PlayerArenaRate(loginCode);

			Progress p = PlayerProgress(loginCode);
			int pvp = int.Parse(Constant("stacked_item.master_id.store_point.pvp"));
			int entryPoint = TableInt(ArenaRankRow(before), "point_entry"), winPoint = TableInt(ArenaRankRow(before), "point_win");
			int held;
			p.StackedItems.TryGetValue(pvp, out held);
			p.StackedItems[pvp] = held + entryPoint + (win ? winPoint : 0);
			var result = new Dictionary<string, object>
			{
				{ "arena_rate_before", before },
				{ "arena_rate_after", after },
				{ "arena_rank_before", ArenaRank(before) },
				{ "arena_rank_after", ArenaRank(after) },
				{ "entry_point", new Dictionary<string, object> { { "master_stacked_item_id", pvp }, { "count", entryPoint } } },
			};
			if (win)
			{
				result["win_point"] = new Dictionary<string, object> { { "master_stacked_item_id", pvp }, { "count", winPoint } };
			}
			state.UnreadArenaResult = new Dictionary<string, object>
			{
				{ "arena_result", result },
				{ "win", win },
				{ "mission_rewards", new List<object>() },
				{ "mission_progresses", new List<object>() },
			};
		}
	}

	/// <summary>
	/// A schedule's rate: the reset rate of a player with no rank yet (arenarank's rate_reset), each
	/// battle moving it up by rate_win or down by rate_lose of the rank the player held then.
	/// </summary>
	static int ArenaRate(IEnumerable<ArenaRecord> records)
	{
		int rate = TableInt(ArenaRankRow(0), "rate_reset");
		foreach (ArenaRecord r in records) rate += r.Win ? TableInt(ArenaRankRow(rate), "rate_win") : -TableInt(ArenaRankRow(rate), "rate_lose");
		return rate;
	}

	/// <summary>The player's rate in this week's schedule.</summary>
	int PlayerArenaRate(string loginCode)
	{
		BattleState state;
		int order = ArenaOrderNumber(DateTimeOffset.UtcNow);
		return ArenaRate(loginCode != null && m_battles.TryGetValue(loginCode, out state) ? state.ArenaRecords.Where(r => r.OrderNumber == order) : new ArenaRecord[0]);
	}

	/// <summary>The rank a rate holds (arenarank.csv, 1 the highest): the highest rank whose rate_min it reaches.</summary>
	static Dictionary<string, string> ArenaRankRow(int rate)
	{
		return TableRows("Tables/arenarank").Where(r => rate >= TableInt(r, "rate_min")).OrderByDescending(r => TableInt(r, "rate_min")).First();
	}

	static int ArenaRank(int rate)
	{
		return TableInt(ArenaRankRow(rate), "id");
	}

	object BattleStart(Request request)
	{
		Progress p = PlayerProgress(request);
		BattleState state = PlayerBattle(request);
		int stageId = (int)request.Long("master_stage_id");
		// The first battle, the tutorial's stage 1, is open to every player.
		if (!p.Stages.ContainsKey(stageId) && stageId != 1)
		{
			throw new ApiError(ErrorCode("stage_not_active"), "stage not active");
		}
		// The stage costs its stamina (stagedata), as the client's start check counts it.
		int stamina = TableInt(TableRow("System/stagedata", stageId), "stamina");
		if (p.Stamina < stamina)
		{
			throw new ApiError(ErrorCode("lack_of_stamina"), "lack of stamina");
		}
		p.Stamina -= stamina;
		state.Room = new Room { Id = m_nextRoomId++, MasterStageId = stageId };

		// The player's three characters as they are equipped (Items.cs); one that wears no weapon
		// takes the first free weapon of its class (master ids 4096 * class code), as a new
		// account's characters do.
		Belongings b = PlayerBelongings(request);
		var characters = new List<object>();
		foreach (OwnedCharacter c in b.Characters)
		{
			if (!c.Equipment.Any(w => w.Region == RegionWeapon))
			{
				OwnedItem weapon = b.Items.FirstOrDefault(i => i.MasterItemId == 4096 * c.ClassCode && !b.Characters.Any(o => o.Equipment.Any(w => w.ItemId == i.Id)));
				if (weapon != null) c.Equipment.Add(new Worn { Region = RegionWeapon, Slot = 1, ItemId = weapon.Id });
			}
			characters.Add(new Dictionary<string, object>
			{
				{ "local_npc_id", c.ClassCode },
				{ "class_code", c.ClassCode },
				{ "hair_code", 1 },
				{ "face_code", 1 },
				{ "attribute_info", CharacterAttributes(p.Level, c.ClassCode) },
				{ "equipment", EquipmentList(c.Equipment) },
				{ "equipped_items", b.Items.Where(i => c.Equipment.Any(w => w.ItemId == i.Id)).Select(i => (object)ItemMap(i)).ToList() },
			});
		}
		var userBattleInfo = new Dictionary<string, object>
		{
			{ "name", Me(request).Name },
			{ "level", p.Level },
			{ "login_code", request.Header("X-OSG-LOGIN-CODE") ?? string.Empty },
			{ "total_power", characters.Count * 100 * p.Level },
			{ "character_battle_infos", characters },
			{ "stamina", p.Stamina },
		};
		var info = new Dictionary<string, object>
		{
			{ "room_id", state.Room.Id },
			{ "room_code", state.Room.Id.ToString("D6") },
			{ "room_expires_at", (int)DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds() },
			{ "master_stage_id", stageId },
			{ "boss", false },
			{ "user_battle_info", userBattleInfo },
		};
		return new Dictionary<string, object> { { "battle_start_info", info } };
	}

	/// <summary>
	/// The tutorial's training (a boss stage open to the player, no stamina taken: the answer carries
	/// none for the client to show): a room for it, served by the battle server as battle/info tells.
	/// </summary>
	object BattleStartTraining(Request request)
	{
		int stageId = (int)request.Long("master_stage_id");
		if (!PlayerProgress(request).Stages.ContainsKey(stageId))
		{
			throw new ApiError(ErrorCode("stage_not_active"), "stage not active");
		}
		PlayerBelongings(request);
		PlayerBattle(request).Room = new Room { Id = m_nextRoomId++, MasterStageId = stageId, Boss = true };
		return BattleInfo(request);
	}

	/// <summary>
	/// A party room: the stage started as battle/start starts it (stamina paid), with a five-digit
	/// code the room code dialog takes, the owner its first member; published rooms are listed.
	/// </summary>
	object BattleOpenPortal(Request request)
	{
		var start = (Dictionary<string, object>)BattleStart(request);
		Room room = PlayerBattle(request).Room;
		room.Code = room.Id.ToString("D5");
		room.Owner = Me(request).FriendCode;
		room.Published = request.Body.ContainsKey("published") && Convert.ToBoolean(request.Body["published"]);
		room.ExpiresAt = Now() + 3600;
		room.Members.Add(room.Owner);
		var info = (Dictionary<string, object>)start["battle_start_info"];
		info["room_code"] = room.Code;
		info["room_expires_at"] = room.ExpiresAt;
		return start;
	}

	/// <summary>The party rooms still waiting for their battle.</summary>
	IEnumerable<Room> OpenRooms()
	{
		return m_battles.Values.Select(b => b.Room).Where(r => r != null && r.Code != null && !r.Boss && r.Members.Count > 0).Distinct();
	}

	/// <summary>Rooms by code (any room), else the published ones, of the stage when one is asked.</summary>
	object BattleRoomList(Request request)
	{
		string code = request.String("room_code");
		int stageId = (int)request.Long("master_stage_id");
		var rooms = OpenRooms().Where(r => code != null ? r.Code == code : r.Published).Where(r => stageId == 0 || r.MasterStageId == stageId);
		return new Dictionary<string, object> { { "rooms", rooms.Select(r => (object)RoomMap(r)).ToList() } };
	}

	Dictionary<string, object> RoomMap(Room room)
	{
		return new Dictionary<string, object>
		{
			{ "id", room.Id },
			{ "code", room.Code },
			{ "members", RoomMembers(room) },
			{ "owner_friend_code", room.Owner },
			{ "master_stage_id", room.MasterStageId },
			{ "expires_at", room.ExpiresAt },
		};
	}

	List<object> RoomMembers(Room room)
	{
		return room.Members.Select(code => PlayerOf(code)).Select(p => (object)new Dictionary<string, object>
		{
			{ "friend_code", p.FriendCode },
			{ "name", p.Name },
			{ "ready", room.Ready.Contains(p.FriendCode) },
			{ "total_power", TotalPower(m_users.Values.First(u => u.FriendCode == p.FriendCode).LoginCode) },
			{ "level", PlayerProgress(m_users.Values.First(u => u.FriendCode == p.FriendCode).LoginCode).Level },
			{ "leader", new Dictionary<string, object> { { "job_code", p.JobCode }, { "hair_code", p.HairCode }, { "face_code", p.FaceCode } } },
		}).ToList();
	}

	/// <summary>
	/// A player's total power as the client counts its own (UserInfo.CalculateTotalBattlePower): each
	/// character's class stats at the player's level (playerbasedata) and its worn items' (itemdata),
	/// the seven battle stats summed; a player without an account has none.
	/// </summary>
	int TotalPower(string loginCode)
	{
		if (loginCode == null) return 0;
		int level = PlayerProgress(loginCode).Level;
		Belongings b = PlayerBelongings(loginCode);
		Func<Dictionary<string, string>, string, int> power = (row, hp) => new[] { hp, "atk", "def", "accuracy", "evasion", "critical", "technique" }.Sum(column => TableInt(row, column));
		return b.Characters.Sum(c => power(TableRows("Tables/playerbasedata").FirstOrDefault(r => TableInt(r, "id") == c.ClassCode && TableInt(r, "level") == level), "max_hp")
			+ c.Equipment.Sum(w => power(TableRow("Tables/itemdata", b.Items.First(i => i.Id == w.ItemId).MasterItemId), "hp")));
	}

	/// <summary>Joins the room of the id; a code sent must be the room's; a full room refuses.</summary>
	object BattleJoinRoom(Request request)
	{
		int id = (int)request.Long("room_id");
		string code = request.String("room_code");
		Room room = OpenRooms().FirstOrDefault(r => r.Id == id && (code == null || r.Code == code));
		if (room == null)
		{
			throw new ApiError(ErrorCode("room_not_found"), "room not found");
		}
		string me = Me(request).FriendCode;
		if (!room.Members.Contains(me))
		{
			if (room.Members.Count >= RoomMemberMax)
			{
				throw new ApiError(ErrorCode("room_is_full"), "room is full");
			}
			MeetInRoom(room.Members, me);
			room.Members.Add(me);
		}
		PlayerBattle(request).Room = room;
		return new Dictionary<string, object>();
	}

	/// <summary>The room as its members poll it; a party room left or dismissed is not found.</summary>
	object BattleMatchingState(Request request)
	{
		Room room = CurrentRoom(PlayerBattle(request));
		if (room.Code != null && !room.Members.Contains(Me(request).FriendCode))
		{
			throw new ApiError(ErrorCode("room_not_found"), "room not found");
		}
		return new Dictionary<string, object>
		{
			{ "room_id", room.Id },
			{ "room_code", room.Code },
			{ "master_stage_id", room.MasterStageId },
			{ "boss", room.Boss },
			{ "room_members", room.Code == null ? new List<object>() : RoomMembers(room) },
		};
	}

	object BattleReady(Request request)
	{
		Room room = CurrentRoom(PlayerBattle(request));
		string me = Me(request).FriendCode;
		if (request.Body.ContainsKey("ready") && Convert.ToBoolean(request.Body["ready"]))
		{
			room.Ready.Add(me);
		}
		else
		{
			room.Ready.Remove(me);
		}
		return new Dictionary<string, object>();
	}

	/// <summary>The owner's dismissal empties the room, which the list then no longer shows.</summary>
	object BattleDismiss(Request request)
	{
		BattleState state = PlayerBattle(request);
		CurrentRoom(state).Members.Clear();
		state.Room = null;
		return new Dictionary<string, object>();
	}

	/// <summary>Knight, healer and hunter stats growing with the level: the knight has the most hp and def, the hunter the most atk.</summary>
	static Dictionary<string, object> CharacterAttributes(int level, int job)
	{
		int hp = (job == 1 ? 1200 : job == 2 ? 900 : 800) + level * 50;
		int atk = (job == 3 ? 150 : job == 1 ? 120 : 80) + level * 5;
		int def = (job == 1 ? 120 : job == 2 ? 80 : 70) + level * 4;
		var attributes = new Dictionary<string, object>
		{
			{ "max_hp", hp }, { "atk", atk }, { "def", def },
			{ "accuracy", 90 }, { "evasion", 10 }, { "critical", 10 }, { "critical_damage_probability", 150 },
			{ "technique", job == 2 ? 200 : 100 },
		};
		foreach (string key in new[] { "fire", "water", "tree", "light", "dark", "bleed", "poison", "sleep", "stun", "vaporize", "status_down", "element_down", "block_heal" })
		{
			attributes[key] = 0;
		}
		return attributes;
	}

	Room CurrentRoom(BattleState state)
	{
		if (state.Room == null)
		{
			throw new ApiError(ErrorCode("room_not_found"), "room not found");
		}
		return state.Room;
	}

	object BattleFinishZako(Request request)
	{
		Room room = CurrentRoom(PlayerBattle(request));
		room.Boss = true;
		return new Dictionary<string, object> { { "room_id", room.Id }, { "master_stage_id", room.MasterStageId }, { "boss", false } };
	}

	object BattleGiveUpZako(Request request)
	{
		BattleState state = PlayerBattle(request);
		CurrentRoom(state).Members.Remove(Me(request).FriendCode);
		state.Room = null;
		return new Dictionary<string, object>();
	}

	/// <summary>
	/// A win pays the stage's exp and gold (stagedata: each lesser wave's and the boss's), its clear
	/// drops (drop_stageclear*, clearitemdrop) and its region drops (drop_id*, regionitemdrop: up to
	/// drop_max*, each at drop_ratio* percent), raises the level by userbasedata's next level exp and
	/// opens the next stage; the first clear of a stage is flagged. The result stays unread (login's
	/// response_cache) until battle/read_stage_result.
	/// </summary>
	object BattleResult(Request request)
	{
		Room room = CurrentRoom(PlayerBattle(request));
		if (room.Finished)
		{
			throw new ApiError(ErrorCode("room_already_finished"), "room already finished");
		}
		room.Finished = true;
		return StageResult(request.Header("X-OSG-LOGIN-CODE") ?? string.Empty, room, request.Body.ContainsKey("win") && Convert.ToBoolean(request.Body["win"]));
	}

	/// <summary>The player's result of the room's stage, paid and kept unread; the answer battle/result gives (and the raid's end carries).</summary>
	Dictionary<string, object> StageResult(string loginCode, Room room, bool win)
	{
		Progress p = PlayerProgress(loginCode);
		BattleState state = m_battles[loginCode];
		var before = new Dictionary<string, object> { { "level", p.Level }, { "exp", p.Exp } };
		int gold = 0, exp = 0;
		bool first = false;
		var items = new List<object>();
		var stackedItems = new List<object>();
		if (win)
		{
			Dictionary<string, string> stage = TableRow("System/stagedata", room.MasterStageId);
			int waves = TableInt(stage, "lesser_battle_num");
			gold = TableInt(stage, "gold_lesser") * waves + TableInt(stage, "gold_boss");
			exp = TableInt(stage, "experience_point_lesser") * waves + TableInt(stage, "experience_point_boss");
			p.Gold += gold;
			p.Exp += exp;
			while (TableRow("Tables/userbasedata", p.Level + 1) != null && p.Exp >= TableInt(TableRow("Tables/userbasedata", p.Level), "user_next_level_exp"))
			{
				p.Exp -= TableInt(TableRow("Tables/userbasedata", p.Level), "user_next_level_exp");
				p.Level += 1;
			}
			var drops = new List<int>();
			foreach (string column in new[] { "drop_stageclear1", "drop_stageclear2", "drop_stageclear3" })
			{
				drops.AddRange(TableRows("Tables/clearitemdrop").Where(r => TableInt(stage, column) != 0 && r["drop_id"] == stage[column]).Select(r => int.Parse(r["item_id"])));
			}
			foreach (string n in new[] { "1", "2" })
			{
				for (int i = 0; i < TableInt(stage, "drop_max" + n); i++)
				{
					if (m_random.Next(100) >= TableInt(stage, "drop_ratio" + n)) continue;
					drops.AddRange(TableRows("Tables/regionitemdrop").Where(r => TableInt(stage, "drop_id" + n) != 0 && r["drop_id"] == stage["drop_id" + n]).Select(r => int.Parse(r["item_id"])));
				}
			}
			Belongings b = PlayerBelongings(loginCode);
			foreach (var drop in drops.GroupBy(id => id))
			{
				if (TableRow("Tables/etcitemdata", drop.Key) != null)
				{
					int held;
					p.StackedItems.TryGetValue(drop.Key, out held);
					p.StackedItems[drop.Key] = held + drop.Count();
					stackedItems.Add(StackedItem(drop.Key, drop.Count()));
					continue;
				}
				foreach (int id in drop)
				{
					var item = new OwnedItem { Id = b.NextId++, MasterItemId = id };
					b.Items.Add(item);
					items.Add(ItemMap(item));
				}
			}
			// A party member may win a stage of another's list.
			int status;
			p.Stages.TryGetValue(room.MasterStageId, out status);
			first = status != StageCleared;
			p.Stages[room.MasterStageId] = StageCleared;
			if (!p.Stages.ContainsKey(room.MasterStageId + 1))
			{
				p.Stages[room.MasterStageId + 1] = 0;
			}
		}
		AdvanceStageMissions(p, room.MasterStageId, win);
		var reward = new Dictionary<string, object>
		{
			{ "before", before },
			{ "after", new Dictionary<string, object> { { "level", p.Level }, { "exp", p.Exp } } },
			{ "gold", gold },
			{ "exp", exp },
			{ "stamina", p.Stamina },
			{ "first", first },
			{ "items", items },
			{ "stacked_items", stackedItems },
			{ "monolith", new List<object>() },
			{ "gem", new List<object>() },
		};
		state.UnreadStageResult = new Dictionary<string, object>
		{
			{ "reward", reward },
			{ "master_stage_id", room.MasterStageId },
			{ "win", win },
			{ "mission_rewards", new List<object>() },
			{ "mission_progresses", new List<object>() },
		};
		return new Dictionary<string, object>
		{
			{ "reward", reward },
			{ "mission_rewards", new List<object>() },
			{ "mission_progresses", new List<object>() },
		};
	}

	object BattleReadStageResult(Request request)
	{
		BattleState state = PlayerBattle(request);
		state.UnreadStageResult = null;
		state.Room = null;
		return new Dictionary<string, object>();
	}

	/// <summary>
	/// login's response_cache: the stage result not yet read, if any; else the arena result not yet
	/// shown, which this login shows (the client has no call that reads it).
	/// </summary>
	Dictionary<string, object> ResponseCache(string loginCode)
	{
		var cache = new Dictionary<string, object>();
		BattleState state;
		if (loginCode != null && m_battles.TryGetValue(loginCode, out state))
		{
			if (state.UnreadStageResult != null)
			{
				cache["unread_stage_result"] = state.UnreadStageResult;
			}
			else if (state.UnreadArenaResult != null)
			{
				cache["unread_arena_result"] = state.UnreadArenaResult;
				state.UnreadArenaResult = null;
			}
		}
		return cache;
	}

	/// <summary>Schedules are numbered by the week since the Unix epoch.</summary>
	static int ArenaOrderNumber(DateTimeOffset time)
	{
		return (int)(time.ToUnixTimeSeconds() / ArenaWeek);
	}

	/// <summary>The arena of this week, playable, with its open hours of today and tomorrow.</summary>
	object ArenaList(Request request)
	{
		DateTimeOffset now = DateTimeOffset.UtcNow;
		int order = ArenaOrderNumber(now);
		int start = order * ArenaWeek;
		var weekly = new List<object>();
		for (int week = order - 1; week <= order; week++)
		{
			weekly.Add(new Dictionary<string, object> { { "start_at", week * ArenaWeek }, { "end_at", (week + 1) * ArenaWeek }, { "order_number", week } });
		}
		long today = now.ToUnixTimeSeconds() / 86400 * 86400;
		var zones = new List<object>();
		for (long day = today; day <= today + 86400; day += 86400)
		{
			foreach (int[] hours in ArenaOpenHours)
			{
				zones.Add(new List<object> { (int)(day + hours[0] * 3600), (int)(day + hours[1] * 3600) });
			}
		}
		var arena = new Dictionary<string, object>
		{
			{ "start_at", start },
			{ "end_at", start + ArenaWeek },
			{ "boss_stage_id", ArenaBossStageId },
			{ "playable", true },
			{ "appeal_message", string.Empty },
			{ "detail_url", "http://" + request.Host + "/arena/detail" },
			{ "weekly_schedules", weekly },
			{ "time_zones", zones },
		};
		return new Dictionary<string, object> { { "arenas", new List<object> { arena } } };
	}

	/// <summary>
	/// One entry per schedule the player fought in: wins, battles, the win rate and the schedule's
	/// rate (ArenaRate); the rank follows the rate.
	/// </summary>
	object ArenaHistory(Request request)
	{
		BattleState state = PlayerBattle(request);
		var histories = new List<object>();
		foreach (var schedule in state.ArenaRecords.GroupBy(r => r.OrderNumber).OrderBy(g => g.Key))
		{
			int win = schedule.Count(r => r.Win);
			int total = schedule.Count();
			int rate = ArenaRate(schedule);
			histories.Add(new Dictionary<string, object>
			{
				{ "order_number", schedule.Key },
				{ "is_assisted", true },
				{ "rank", ArenaRank(rate) },
				{ "ranking", 0 },
				{ "rate", rate },
				{ "winning_rate", (float)win * 100 / total },
				{ "win", win },
				{ "total_battle_count", total },
			});
		}
		return new Dictionary<string, object> { { "arena_histories", histories } };
	}

	/// <summary>One arena queue; Members are the friend codes of its players, team 1.</summary>
	class ArenaQueue
	{
		public int GroupId;
		public int MasterArenaId;
		public string Code;
		public string Owner;
		public bool Joinable;
		public bool LockedIn;
		public int AutoLockInAt;
		public List<string> Members = new List<string>();
		public HashSet<string> Ready = new HashSet<string>();
	}

	/// <summary>The queue each player (friend code) is in.</summary>
	readonly Dictionary<string, ArenaQueue> m_arenaQueues = new Dictionary<string, ArenaQueue>();
	int m_nextArenaGroupId = 1;

	/// <summary>Seconds a closed queue waits for players before it locks in with NPCs.</summary>
	public int ArenaLockInSeconds = 30;

	/// <summary>Test switch: a closed queue past its time stays unlocked, as when no one is found yet.</summary>
	public bool ArenaHoldLockIn;

	/// <summary>The match stages the arena/match calls asked, in order (the enum's names as the client sends them).</summary>
	public readonly List<string> ArenaMatchStages = new List<string>();

	const int ArenaTeamSize = 3;

	/// <summary>
	/// A free match waits ungrouped (group 0) until its first match call; a portal owner (type
	/// "portal", the enum's name as the client sends it) opens a room with a code, joinable until
	/// the owner closes it. A player already queued is an error.
	/// </summary>
	object ArenaQueueEnter(Request request)
	{
		Player me = Me(request);
		if (m_arenaQueues.ContainsKey(me.FriendCode))
		{
			throw new ApiError(ErrorCode("recoverable_arena_existing"), "already in an arena queue");
		}
		var queue = new ArenaQueue { MasterArenaId = (int)request.Long("master_arena_id"), Owner = me.FriendCode };
		if (request.String("type") == "portal")
		{
			queue.GroupId = m_nextArenaGroupId++;
			queue.Code = queue.GroupId.ToString("D5");
			queue.Joinable = true;
		}
		else
		{
			queue.AutoLockInAt = Now() + ArenaLockInSeconds;
		}
		queue.Members.Add(me.FriendCode);
		m_arenaQueues[me.FriendCode] = queue;
		return QueueInfo(queue);
	}

	ArenaQueue MyArenaQueue(Request request)
	{
		ArenaQueue queue;
		if (!m_arenaQueues.TryGetValue(Me(request).FriendCode, out queue))
		{
			throw new ApiError(ErrorCode("arena_queue_broken"), "not in an arena queue");
		}
		return queue;
	}

	/// <summary>A free match takes its group on the first call; a closed queue past its time locks in.</summary>
	ArenaQueue ArenaMatch(Request request)
	{
		ArenaQueue queue = MyArenaQueue(request);
		if (queue.GroupId == 0)
		{
			queue.GroupId = m_nextArenaGroupId++;
		}
		if (!ArenaHoldLockIn && !queue.Joinable && !queue.LockedIn && Now() >= queue.AutoLockInAt)
		{
			queue.LockedIn = true;
		}
		return queue;
	}

	ArenaQueue ArenaQueueByCode(Request request)
	{
		string code = request.String("queue_code");
		ArenaQueue queue = m_arenaQueues.Values.FirstOrDefault(q => q.Code != null && q.Code == code);
		if (queue == null)
		{
			throw new ApiError(ErrorCode("arena_queue_broken"), "no queue with this code");
		}
		return queue;
	}

	object ArenaJoinQueue(Request request)
	{
		Player me = Me(request);
		ArenaQueue queue = ArenaQueueByCode(request);
		if (!queue.Joinable || queue.Members.Count >= ArenaTeamSize)
		{
			throw new ApiError(ErrorCode("queue_is_full"), "queue is full");
		}
		if (m_arenaQueues.ContainsKey(me.FriendCode))
		{
			throw new ApiError(ErrorCode("recoverable_arena_existing"), "already in an arena queue");
		}
		queue.Members.Add(me.FriendCode);
		m_arenaQueues[me.FriendCode] = queue;
		return QueueInfo(queue);
	}

	object ArenaReady(Request request)
	{
		ArenaQueue queue = MyArenaQueue(request);
		string me = Me(request).FriendCode;
		if (request.Body.ContainsKey("ready") && Convert.ToBoolean(request.Body["ready"]))
		{
			queue.Ready.Add(me);
		}
		else
		{
			queue.Ready.Remove(me);
		}
		return QueueInfo(queue);
	}

	/// <summary>Only the owner opens or closes the room; closing it starts the wait for lock-in.</summary>
	object ArenaChangeQueueState(Request request)
	{
		ArenaQueue queue = MyArenaQueue(request);
		if (queue.Owner != Me(request).FriendCode)
		{
			throw new ApiError(ErrorCode("invalid_parameters"), "not the owner");
		}
		queue.Joinable = request.Body.ContainsKey("joinable") && Convert.ToBoolean(request.Body["joinable"]);
		if (!queue.Joinable)
		{
			queue.AutoLockInAt = Now() + ArenaLockInSeconds;
		}
		return QueueInfo(queue);
	}

	/// <summary>Leaving: a member leaves alone, the owner's leaving dissolves the room.</summary>
	object ArenaDequeue(Request request)
	{
		string me = Me(request).FriendCode;
		ArenaQueue queue;
		if (m_arenaQueues.TryGetValue(me, out queue))
		{
			foreach (string member in queue.Owner == me ? queue.Members.ToList() : new List<string> { me })
			{
				queue.Members.Remove(member);
				m_arenaQueues.Remove(member);
			}
		}
		return new Dictionary<string, object>();
	}

	/// <summary>
	/// The queue as the client reads it; once locked in, NPCs fill both teams to three and the
	/// battle server's address is given.
	/// </summary>
	Dictionary<string, object> QueueInfo(ArenaQueue queue)
	{
		var members = queue.Members.Select(code => ArenaMember(PlayerOf(code), queue.Ready.Contains(code), 1)).ToList();
		var others = new List<object>();
		if (queue.LockedIn)
		{
			for (int i = members.Count; i < ArenaTeamSize; i++)
			{
				members.Add(ArenaNpc(queue.GroupId * 10 + i, 1));
			}
			for (int i = 0; i < ArenaTeamSize; i++)
			{
				others.Add(ArenaNpc(queue.GroupId * 10 + ArenaTeamSize + i, 2));
			}
		}
		var info = new Dictionary<string, object>
		{
			{ "group_id", queue.GroupId == 0 ? null : (object)queue.GroupId },
			{ "master_arena_id", queue.MasterArenaId },
			{ "code", queue.Code },
			{ "joinable", queue.Joinable },
			{ "locked_in", queue.LockedIn },
			{ "members", members },
			{ "others", others },
			{ "auto_lock_in_at", queue.AutoLockInAt },
			{ "owner_friend_code", queue.Owner },
		};
		if (queue.LockedIn)
		{
			info["ip_address"] = "127.0.0.1";
			info["port"] = BattlePort;
		}
		return new Dictionary<string, object> { { "queue_info", info } };
	}

	object ArenaMember(Player player, bool ready, int team)
	{
		string loginCode = m_users.Values.Where(u => u.FriendCode == player.FriendCode).Select(u => u.LoginCode).FirstOrDefault();
		int rate = PlayerArenaRate(loginCode);
		return new Dictionary<string, object>
		{
			{ "friend_code", player.FriendCode },
			{ "guild_id", player.GuildId },
			{ "name", player.Name },
			{ "ready", ready },
			{ "total_power", TotalPower(loginCode) },
			{ "level", PlayerProgress(loginCode).Level },
			{ "arena_rate", rate },
			{ "arena_rank", ArenaRank(rate) },
			{ "leader", new Dictionary<string, object> { { "job_code", player.JobCode }, { "hair_code", player.HairCode }, { "face_code", player.FaceCode } } },
			{ "team", team },
		};
	}

	static object ArenaNpc(int id, int team)
	{
		return new Dictionary<string, object>
		{
			{ "friend_code", "npc" + id },
			{ "guild_id", 0 },
			{ "name", "CPU" },
			{ "ready", true },
			{ "total_power", 300 },
			{ "level", 1 },
			{ "arena_rate", ArenaRate(new ArenaRecord[0]) },
			{ "arena_rank", ArenaRank(ArenaRate(new ArenaRecord[0])) },
			{ "leader", new Dictionary<string, object> { { "job_code", id % 3 + 1 }, { "hair_code", 1 }, { "face_code", 1 } } },
			{ "team", team },
		};
	}
}
