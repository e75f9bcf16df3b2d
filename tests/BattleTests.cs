// Battle and arena behind the expiry check: the arena schedule the battle menu reads opens in the
// game-server stand-in's hours and closes when its list fails. (The normal battle from battle/start
// to its paid result runs on its screens in BattleScreenTests; Damage's own rules are in DamageTests.)
using System;
using LANRIVEX;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class BattleTests
{
	static readonly GameServer s_server = TestServer.Instance;

	[Fact]
	public void ArenaScheduleOpensInTheServersHoursAndClosesWhenTheListFails()
	{
		SignInToHome();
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
