// Job 17 behind the expiry check: after the title's sign-in, the arena schedule from the list, and
// the arena results the game-server stand-in records as the history and records the arena menu
// tallies for the active schedule.
using System.Collections.Generic;
using System.Reflection;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using Xunit;
using static TestGame;

public class ArenaTests
{
	static readonly GameServer s_server = TestServer.Instance;

	[Fact]
	public void ArenaHistoryTalliedForTheActiveSchedule()
	{
		SignIn();
		var schedule = new ArenaScheduleController();
		bool listed = false;
		schedule.UpdateArenaList(() => listed = true);
		Assert.True(Wait(() => listed));
		Assert.True(schedule.ActiveArenaInfo.IsPlayable);
		int? order = schedule.ActiveArenaInfo.ActiveOrderNumber;
		Assert.NotNull(order);

		// A failed history call still lets the menu go on, with no record.
		var select = new ArenaSelectController();
		FieldInfo historyField = typeof(ArenaSelectController).GetField("arenaHistory", BindingFlags.NonPublic | BindingFlags.Instance);
		s_server.FailNext("arena/history", 268, "arena not started");
		bool done = false;
		select.UpdateArenaHistory(() => done = true);
		Assert.True(Wait(() => done));
		Assert.Null(new ArenaRecord(order, (List<ArenaHistory>)historyField.GetValue(select)).ActiveHistory);

		s_server.AddArenaResult(C.loginCode, true);
		s_server.AddArenaResult(C.loginCode, false);
		s_server.AddArenaResult(C.loginCode, true);
		done = false;
		select.UpdateArenaHistory(() => done = true);
		Assert.True(Wait(() => done));
		var record = new ArenaRecord(order, (List<ArenaHistory>)historyField.GetValue(select));
		Assert.Equal(2, record.ActiveHistory.Win);
		Assert.Equal(3, record.ActiveHistory.TotalBattleCount);
		Assert.Equal(1520, record.ActiveHistory.Rate);
		// The active schedule is left out of the best record and the rank counts.
		Assert.Null(record.HiestHistory);
		Assert.Empty(record.RankingHonorCount);
	}
}
