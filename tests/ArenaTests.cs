// Job 17 behind the expiry check: after the title's sign-in, the arena schedule from the list, and
// the arena results the game-server stand-in records as the history and records the arena menu
// tallies for the active schedule; the arena top opened as the lobby's footer opens it, and its
// record screen showing that history.
using System.Collections.Generic;
using System.Reflection;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using Xunit;
using UnityEngine;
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
		Assert.Equal(3, record.ActiveHistory.TotalBattleCount);
		// The active schedule is left out of the best record and the rank counts.
		Assert.Null(record.HiestHistory);
		Assert.Empty(record.RankingHonorCount);
	}

	[Fact]
	public void TheArenaTopOpensAndItsRecordShowsTheActiveHistory()
	{
		// What the lobby has in place before its footer opens the arena: the user's area info
		// (leader and arena rate), the characters' models, and the level icons the title reads.
		SignInWithCommonData();
		bool done = false;
		G.ItemInventory.UpdateInventory((items, type) => done = true);
		Assert.True(Wait(() => done));
		done = false;
		new ApiGetCharacterInfoForEquipmentList().Request(characters => done = true);
		Assert.True(Wait(() => done));
		done = false;
		new RequestAreaInfo(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, () => done = true, null);
		Assert.True(Wait(() => done && G.cachedObjectManager.MyCharacters.TrueForAll(m => m.State == LANRIVEX.Units.eUNITSTATE.WAITING)));
		done = false;
		G.dataloadManager.StartCoroutine(Then(G.GetAssetBundleManager().LoadAssetBundle("level_icons.unity3d"), () => done = true));
		Assert.True(Wait(() => done));
		s_server.AddArenaResult(C.loginCode, true);
		s_server.AddArenaResult(C.loginCode, false);

		var select = new ArenaSelectController();
		select.Initialize(GameMainObject.GetInstance().m_UIManager);
		done = false;
		select.ArenaListUpdateAndOpenArenaTop(() => done = true);
		Assert.True(Wait(() => done));
		var top = (ArenaTopComponent)typeof(ArenaSelectController).GetField("arenaTopComponent", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(select);
		Assert.Equal(G.UserInfo.username, top.transform.Find("Grp_playerDetail/Lbl_name").GetComponent<UILabel>().text);
		Assert.True(top.transform.Find("Grp_arenaTitle/Grp_open").gameObject.activeSelf);

		// The player's record button closes the top and opens the record screen.
		EventDelegate.Execute(top.transform.Find("Grp_playerDetail/Btn_record").GetComponent<UIButton>().onClick);
		FieldInfo recordField = typeof(ArenaSelectController).GetField("arenaRecord", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.True(Wait(() => recordField.GetValue(select) != null));
		Transform now = ((ArenaRecordComponent)recordField.GetValue(select)).transform.Find("Grp_now");
		Assert.Equal("1勝/2戦", now.Find("Lbl_winningCount").GetComponent<UILabel>().text);
		Assert.Equal("1,500", now.Find("Lbl_rate").GetComponent<UILabel>().text);
		Assert.Equal("-", ((ArenaRecordComponent)recordField.GetValue(select)).transform.Find("Grp_high/Lbl_rate").GetComponent<UILabel>().text);
	}
}
