// Stand-in for the game server's home, quest and mission endpoints: area info (the player's status, guild
// and unlocked features), the active stages, and the mission list with viewing, completing and
// receiving rewards; a mission a stage's result or mission/complete fulfils is cleared, and the
// player's next answer notifies it once (GameServer.cs, BattleSocket.cs). Progress lives in memory
// for the server's lifetime, one record per login code.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class GameServer
{
	class Progress
	{
		public int Level = 1;
		public int Exp;
		public int Gold = 1000;
		public int Stamina;
		// The first stage and the tutorial's training stage (area 255), which the lobby's tutorial starts.
		public Dictionary<int, int> Stages = new Dictionary<int, int> { { 1001, 0 }, { 65284, 0 } };
		public List<ActiveMission> Missions = new List<ActiveMission>();
		/// <summary>Missions completed since the player's last answer, which the next answer's notifications carry once.</summary>
		public List<int> ClearedMissionIds = new List<int>();
		public Dictionary<int, int> StackedItems = new Dictionary<int, int>();
		/// <summary>The features released to the player (the client's RestrictionFeatureModel ids).</summary>
		public List<int> Features = new List<int>();
	}

	/// <summary>A mission the player holds and the reward it gives (a stacked item and its count).</summary>
	public class ActiveMission
	{
		public int Id;
		public int Type;
		public int ConditionType;
		public int Current;
		public int Target = 1;
		public bool Viewed;
		public bool RewardReceived;
		/// <summary>The reward's kind (master_mission.reward_type): 2 a stacked item, 3 a stage, the *_release kinds a feature.</summary>
		public int RewardType = 2;
		public int RewardItemId;
		public int RewardAmount;
		public bool Completed { get { return Current >= Target; } }
	}

	/// <summary>Feature ids a new player starts with (header menu, lobby menu, stage select); tests may change it before the first call.</summary>
	public readonly List<int> StartFeatures = new List<int> { 14, 20, 21 };

	/// <summary>Missions each new player starts with; tests may add their own before the first call.</summary>
	public readonly List<ActiveMission> StartMissions = new List<ActiveMission>
	{
		new ActiveMission { Id = 1, Type = 1, ConditionType = 1, Target = 1, RewardItemId = 1, RewardAmount = 100 },
		new ActiveMission { Id = 2, Type = 2, ConditionType = 2, Current = 1, Target = 1, RewardItemId = 1, RewardAmount = 50 },
		new ActiveMission { Id = 3, Type = 4, ConditionType = 1, Target = 1, RewardItemId = 1, RewardAmount = 10 },
	};

	/// <summary>The stamina each new player starts with (null: its level's maximum); tests may lower it before the player's first call.</summary>
	public int? StartStamina;

	/// <summary>Stages a new player finds open beyond the first (each is opened by a win of the one before); tests may add their own before the first call.</summary>
	public readonly List<int> StartStages = new List<int>();

	/// <summary>Stages a new player has cleared before (a cleared boss stage opens the raid's auto button); tests may add their own before the first call.</summary>
	public readonly List<int> StartClearedStages = new List<int>();

	/// <summary>A stage's user_status once won (the client's eSTAGE_USERSTATUS.CLEARED); an opened stage's is 0 (NEW).</summary>
	const int StageCleared = 2;

	readonly Dictionary<string, Progress> m_progress = new Dictionary<string, Progress>();

	void AddQuestHandlers()
	{
		Handle("area/info", AreaInfo);
		Handle("stage/list", StageList);
		Handle("mission/list", MissionList);
		Handle("mission/view", MissionView);
		Handle("mission/complete", MissionComplete);
		Handle("mission/receive_reward", MissionReceiveReward);
	}

	Progress PlayerProgress(Request request)
	{
		return PlayerProgress(request.Header("X-OSG-LOGIN-CODE") ?? string.Empty);
	}

	Progress PlayerProgress(string loginCode)
	{
		Progress progress;
		if (!m_progress.TryGetValue(loginCode, out progress))
		{
			// A new player starts with StartStamina, else its level's maximum (userbasedata).
			progress = new Progress { Features = new List<int>(StartFeatures) };
			progress.Stamina = StartStamina ?? TableInt(TableRow("Tables/userbasedata", progress.Level), "max_stamina");
			foreach (ActiveMission m in StartMissions)
			{
				progress.Missions.Add(new ActiveMission { Id = m.Id, Type = m.Type, ConditionType = m.ConditionType, Current = m.Current, Target = m.Target, RewardType = m.RewardType, RewardItemId = m.RewardItemId, RewardAmount = m.RewardAmount });
			}
			foreach (int stage in StartStages) progress.Stages[stage] = 0;
			foreach (int stage in StartClearedStages) progress.Stages[stage] = StageCleared;
			m_progress[loginCode] = progress;
		}
		return progress;
	}

	object AreaInfo(Request request)
	{
		Progress p = PlayerProgress(request);
		// The stones the account holds (none where the progress is a player's without an account).
		User user;
		m_users.TryGetValue(request.Header("X-OSG-LOGIN-CODE") ?? string.Empty, out user);
		Player player = user == null ? new Player() : PlayerOf(user.FriendCode);
		int arenaRate = PlayerArenaRate(user == null ? null : user.LoginCode);
		var userInfo = new Dictionary<string, object>
		{
			{ "name", player.Name },
			{ "friend_code", player.FriendCode ?? string.Empty },
			{ "level", p.Level },
			{ "exp", p.Exp },
			{ "gold", p.Gold },
			{ "stamina", new Dictionary<string, object> { { "value", p.Stamina }, { "updated_at", (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() } } },
			{ "leader_job_code", player.JobCode },
			{ "stones", StonesMap(user ?? new User()) },
			{ "item_limit_count", 100 },
			// The arena top shows the rate and rank of this week's schedule (Battle.cs).
			{ "arena_rate", arenaRate },
			{ "arena_rank", ArenaRank(arenaRate) },
			// The home's area info sets the client's guild from this (none when absent).
			{ "guild_id", player.GuildId == 0 ? null : (object)player.GuildId },
		};
		return new Dictionary<string, object>
		{
			{ "user_info", userInfo },
			{ "features", p.Features.Select(id => (object)new Dictionary<string, object> { { "id", id }, { "viewed", true } }).ToList() },
		};
	}

	object StageList(Request request)
	{
		Progress p = PlayerProgress(request);
		return new Dictionary<string, object>
		{
			{ "active_master_stages", p.Stages.Select(s => (object)new Dictionary<string, object> { { "id", s.Key }, { "user_status", s.Value } }).ToList() },
		};
	}

	/// <summary>The player's missions of the asked types (every type when none is asked).</summary>
	object MissionList(Request request)
	{
		Progress p = PlayerProgress(request);
		object value;
		var types = request.Body.TryGetValue("mission_types", out value) && value is object[] ? ((object[])value).Select(t => Convert.ToInt32(t)).ToList() : new List<int>();
		return new Dictionary<string, object>
		{
			{ "active_master_missions", p.Missions.Where(m => types.Count == 0 || types.Contains(m.Type)).Select(m => (object)MissionMap(m)).ToList() },
		};
	}

	static Dictionary<string, object> MissionMap(ActiveMission m)
	{
		return new Dictionary<string, object>
		{
			{ "id", m.Id },
			{ "progress", new Dictionary<string, object> { { "current", Math.Min(m.Current, m.Target) }, { "target", m.Target } } },
			{ "completed", m.Completed },
			{ "reward_received", m.RewardReceived },
			{ "viewed", m.Viewed },
		};
	}

	object MissionView(Request request)
	{
		Progress p = PlayerProgress(request);
		object value;
		if (request.Body.TryGetValue("mission_ids", out value) && value is object[])
		{
			foreach (object id in (object[])value)
			{
				foreach (ActiveMission m in p.Missions.Where(m => m.Id == Convert.ToInt32(id))) m.Viewed = true;
			}
		}
		return new Dictionary<string, object>();
	}

	/// <summary>Counts one step of every mission with the condition type.</summary>
	object MissionComplete(Request request)
	{
		Progress p = PlayerProgress(request);
		int conditionType = (int)request.Long("condition_type");
		foreach (ActiveMission m in p.Missions.Where(m => m.ConditionType == conditionType && !m.Completed)) Advance(p, m);
		return new Dictionary<string, object>();
	}

	/// <summary>The mission table's clear_type: a win of its clear_stage_id, or a play of any quest.</summary>
	const int ClearTypeStage = 1;
	const int ClearTypePlay = 2;

	/// <summary>Counts one step of the mission; one it completes is cleared for the next notice.</summary>
	static void Advance(Progress p, ActiveMission m)
	{
		m.Current++;
		if (m.Completed) p.ClearedMissionIds.Add(m.Id);
	}

	/// <summary>Counts a stage's result for the player's missions by their conditions in the mission table.</summary>
	static void AdvanceStageMissions(Progress p, int stageId, bool win)
	{
		foreach (ActiveMission m in p.Missions.Where(m => !m.Completed).ToList())
		{
			Dictionary<string, string> master = TableRow("Tables/mission", m.Id);
			int clearType = TableInt(master, "clear_type");
			if (clearType == ClearTypePlay || (clearType == ClearTypeStage && win && TableInt(master, "clear_stage_id") == stageId)) Advance(p, m);
		}
	}

	/// <summary>An answer to the player carries the missions cleared since the last one (notifications.cleared_master_mission_ids), once.</summary>
	void AddMissionNotice(Dictionary<string, object> answer, string loginCode)
	{
		Progress p;
		if (loginCode == null || !m_progress.TryGetValue(loginCode, out p) || p.ClearedMissionIds.Count == 0) return;
		answer["notifications"] = new Dictionary<string, object> { { "cleared_master_mission_ids", p.ClearedMissionIds.Select(id => (object)id).ToList() } };
		p.ClearedMissionIds.Clear();
	}

	/// <summary>
	/// Gives a completed mission's reward once: a stacked item, a stage, or a feature for a release
	/// reward (the *_release kinds and the client's feature ids run in step: character_release 4 is
	/// feature 11, menu_release 7 the header menu's 14, arena_release 16 the arena's 23).
	/// </summary>
	object MissionReceiveReward(Request request)
	{
		Progress p = PlayerProgress(request);
		int id = (int)request.Long("mission_id");
		ActiveMission mission = p.Missions.FirstOrDefault(m => m.Id == id);
		if (mission == null || !mission.Completed || mission.RewardReceived)
		{
			throw new ApiError(ErrorCode("mission_not_active"), "mission reward not receivable");
		}
		mission.RewardReceived = true;
		bool stacked = mission.RewardType == int.Parse(Constant("master_mission.reward_type.stacked_item"));
		if (stacked)
		{
			int count;
			p.StackedItems.TryGetValue(mission.RewardItemId, out count);
			p.StackedItems[mission.RewardItemId] = count + mission.RewardAmount;
		}
		else if (mission.RewardType == int.Parse(Constant("master_mission.reward_type.stage_release")))
		{
			if (!p.Stages.ContainsKey(mission.RewardItemId)) p.Stages[mission.RewardItemId] = 0;
		}
		else if (Constants().Any(c => c.Key.StartsWith("i:master_mission.reward_type.") && c.Key.EndsWith("_release") && c.Value == mission.RewardType.ToString()) && !p.Features.Contains(mission.RewardType + 7))
		{
			p.Features.Add(mission.RewardType + 7);
		}
		return new Dictionary<string, object>
		{
			{ "abstract_item", new Dictionary<string, object>
				{
					{ "items", new List<object>() },
					{ "jewels", new List<object>() },
					{ "stacked_item", stacked ? new Dictionary<string, object> { { "master_stacked_item_id", mission.RewardItemId }, { "count", mission.RewardAmount } } : null },
				}
			},
		};
	}
}
