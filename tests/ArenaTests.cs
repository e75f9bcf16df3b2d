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

	/// <summary>
	/// A signed-in player past the tutorial goes to the quest lobby as the footer's quest button
	/// takes it there, with what the start readies first: the area info the login task asks (leader,
	/// unlocked features) and the characters' models. Returns when the lobby's open tween has ended.
	/// </summary>
	internal static void OpenLobby()
	{
		bool done = false;
		new RequestAreaInfo(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, () => done = true, null);
		Assert.True(Wait(() => done));
		done = false;
		G.dataloadManager.StartCoroutine(Then(G.GetAssetBundleManager().RequestMyCharacterAssetBundles(), () => done = true));
		Assert.True(Wait(() => done && G.cachedObjectManager.MyCharacters.TrueForAll(m => m.State == LANRIVEX.Units.eUNITSTATE.WAITING)));
		foreach (G.eTUTORIALFLAG flag in new[] { G.eTUTORIALFLAG.BATTLE, G.eTUTORIALFLAG.QUEST_TO_CHARACTER, G.eTUTORIALFLAG.AUTO_EQUIP, G.eTUTORIALFLAG.QUEST_TO_TRAINING })
		{
			G.TutorialFlagControl.SetVisited(flag);
		}
		G.taskScheduler.AddTask(new LoadTask(), 50);
		G.taskScheduler.AddTask(new HeaderFooterTask(), 50);
		HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(G.taskScheduler.GetTask(TaskType.TitleTask)));
		Engine.RunFrames(2);
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToQuest, null);
		LobbyScreenComponent lobby = null;
		FieldInfo state = typeof(QuestTask).GetField("m_State", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.True(Wait(() => (lobby = Object.FindObjectOfType<LobbyScreenComponent>()) != null && lobby.IsOpened
			&& state.GetValue(G.taskScheduler.GetTask(TaskType.QuestTask)).ToString() == "START"));
	}

	[Fact]
	public void TheArenaTopOpensAndItsRecordShowsTheActiveHistory()
	{
		// A player with the arena unlocked (feature 23) in the quest lobby.
		SignInWithCommonData();
		s_server.UnlockedFeatures.Add(23);
		try
		{
			OpenLobby();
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
			s_server.UnlockedFeatures.Remove(23);
		}
	}
}
