// Jobs 6 and 7 behind the expiry check: after the title's sign-in and the common master data, a
// normal stage starts through the game-server stand-in (battle/start), ZakoTask loads and runs its
// turns of command input, attack, enemy attack and turn end with Damage computing from the skill
// table, and the result comes back from battle/result (UnreadRewardTests opens it unread at the next
// login). Damage's own rules are checked through OfflineBattleController.
using System;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using UnityEngine;
using Xunit;
using static TestGame;

public class BattleTests
{
	static readonly GameServer s_server = TestServer.Instance;

	/// <summary>
	/// A new account signs in from the title, and the common master data is loaded: each battle
	/// starts from a new player's level and stages, whatever the tests before it won.
	/// </summary>
	internal static void SignIn()
	{
		s_server.UseAsProxy();
		SignInWithCommonData();
	}

	/// <summary>Sends an API object the way the tasks do and runs frames until it answers.</summary>
	static void Request(LANRIVEX.Api.ApiBase api)
	{
		bool done = false;
		api.Initialize(ApiErrorConfig.eSCREENID.ZAKO_BATTLE, data => done = true, (data, action) => done = true);
		WebRequestManager.WebRequest(api);
		Assert.True(Wait(() => done));
	}

	[Fact]
	public void NormalBattleStartsAndItsResultPays()
	{
		SignIn();
		// The title panel adds the load task; the end-of-service title has none, so the test does.
		if (!G.taskScheduler.IsTask(TaskType.LoadTask)) G.taskScheduler.AddTask(new LoadTask(), 50);
		TaskBase title = G.taskScheduler.GetTask(TaskType.TitleTask);

		// The stage select's start: battle/start builds the stage task from the server's answer.
		StageTaskBase before = G.g_stageTask;
		bool failed = false;
		new RequestFreeMatchingStageStart(ApiErrorConfig.eSCREENID.ZAKO_BATTLE, title, api => failed = true, StageData.Get(1001));
		Assert.True(Wait(() => failed || (G.g_stageTask is ZakoTask && G.g_stageTask != before)));
		Assert.False(failed);
		LANRIVEX.Api.BattleStartInfo startInfo = G.g_stageTask.m_args.m_battleStartInfo;
		// The stage's stamina is paid from a new account's full 20 (userbasedata), and the client takes the new value.
		Assert.True(startInfo.UserBattleInfo.Stamina < 20);
		Assert.Equal(startInfo.UserBattleInfo.Stamina, G.UserInfo.stamina);
		Assert.Equal(1001, startInfo.MasterStageId);
		Assert.Equal(3, startInfo.UserBattleInfo.CharacterBattleInfos.Count);
		// Each character comes as a battle record holding its weapon from the player's inventory.
		foreach (var character in startInfo.UserBattleInfo.CharacterBattleInfos)
		{
			var record = new CharacterRecord(character);
			Assert.NotEqual(0ul, record.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1));
		}

		// The battle's end as ZakoTask sends it: a win pays gold and exp.
		var result = new LANRIVEX.Api.ApiBattleResult(new LANRIVEX.Api.BattleResultRequest { Win = true, TurnCount = 3, LesserCount = 2, KnockedOutCount = 0 });
		Request(result);
		var data = new ResultData(1001, result.ApiResponse.Value, true);
		Assert.True(data.m_first);
		Assert.True(data.m_gold > 0 && data.m_exp > 0);
	}

	[Fact]
	public void ArenaScheduleOpensInTheServersHoursAndClosesWhenTheListFails()
	{
		SignIn();
		var schedule = new LANRIVEX.Controller.ArenaScheduleController();
		bool done = false;
		schedule.UpdateArenaList(() => done = true);
		Assert.True(Wait(() => done));

		// This week's arena is the active one; its nearest open hours decide the door.
		var active = schedule.ActiveArenaInfo;
		Assert.True(active.Exists && active.IsPlayable);
		Assert.False(schedule.NearestArenaInfo.Exists);
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Assert.Equal((int)(now / (7 * 24 * 3600)), active.ActiveOrderNumber);
		DateTime[] zone = active.NearestTimeZone;
		Assert.True(zone[0] < zone[1] && DateTime.Now < zone[1]);
		Assert.Equal(zone[0] <= DateTime.Now, active.IsOpenDoor);

		// A failed list call closes the arena menu rather than leaving it stale, and the caller
		// still goes on.
		s_server.FailNext("arena/list", 268, "arena not started");
		done = false;
		schedule.UpdateArenaList(() => done = true);
		Assert.True(Wait(() => done));
		Assert.False(schedule.ActiveArenaInfo.Exists);
		Assert.False(schedule.ActiveArenaInfo.IsOpenDoor);
		Assert.Null(schedule.ActiveArenaInfo.ActiveOrderNumber);
	}
}
