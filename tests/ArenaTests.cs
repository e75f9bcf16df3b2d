// The arena: from the home a saved account signs in to, the arena schedule from the list, and
// the arena results the game-server stand-in records as the history and records the arena menu
// tallies for the active schedule; the arena top opened as the lobby's footer opens it, and its
// record screen showing that history.
using System.Collections.Generic;
using System.Reflection;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using Xunit;
using UnityEngine;
using static TestGame;

public class ArenaTests
{
	static readonly GameServer s_server = TestServer.Instance;

	[Fact]
	public void ArenaHistoryTalliedForTheActiveSchedule()
	{
		SignInToHome();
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
		Assert.Equal(3, record.ActiveHistory.TotalBattleCount);
		// The active schedule is left out of the best record and the rank counts.
		Assert.Null(record.HiestHistory);
		Assert.Empty(record.RankingHonorCount);
	}

	[Fact]
	public void TheArenaTopOpensAndItsRecordShowsTheActiveHistory()
	{
		// A player with the arena unlocked (feature 23) from the start, in the home.
		s_server.StartFeatures.Add(23);
		try
		{
			SignInToHome();
			s_server.AddArenaResult(C.loginCode, true);
			s_server.AddArenaResult(C.loginCode, false);

			// The footer's arena button opens the arena top over the lobby.
			Object.FindObjectOfType<FooterViewComponent>().transform.Find("Btn_arena").SendMessage("OnClick");
			ArenaTopComponent top = null;
			Assert.True(Wait(() => (top = Object.FindObjectOfType<ArenaTopComponent>()) != null && top.transform.Find("Grp_playerModel").childCount > 0));
			Assert.Equal(G.UserInfo.username, top.transform.Find("Grp_playerDetail/Lbl_name").GetComponent<UILabel>().text);
			Assert.True(top.transform.Find("Grp_arenaTitle/Grp_open").gameObject.activeSelf);

			// The player's record button closes the top and opens the record screen.
			top.transform.Find("Grp_playerDetail/Btn_record").SendMessage("OnClick");
			ArenaRecordComponent record = null;
			Assert.True(Wait(() => (record = Object.FindObjectOfType<ArenaRecordComponent>()) != null));
			Transform now = record.transform.Find("Grp_now");
			Assert.Equal("1勝/2戦", now.Find("Lbl_winningCount").GetComponent<UILabel>().text);
			Assert.Equal("1,500", now.Find("Lbl_rate").GetComponent<UILabel>().text);
			Assert.Equal("-", record.transform.Find("Grp_high/Lbl_rate").GetComponent<UILabel>().text);
		}
		finally
		{
			s_server.StartFeatures.Remove(23);
		}
	}
}
