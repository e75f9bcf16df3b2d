// Missions on their screens: the lobby's mission button makes QuestTask fill the mission list from
// mission/list and open it; the chosen tab's missions show as banners, a cleared mission's reward
// button asks mission/receive_reward, the reward panel shows what came, and closing it moves the
// mission out of the tab's unachieved list. Missions a battle cleared pop up one after another,
// the last leading to the list: a stage won from the quest screens clears them at the server, whose
// answer notifies them.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class MissionScreenTests : System.IDisposable
{
	// The item icons' textures are art the stand-ins don't ship (their loads log an error); an exception is a fault.
	readonly List<string> m_exceptions = new List<string>();

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Engine.Reset();
	}

	void OnLog(string text, string stack, LogType type)
	{
		if (type == LogType.Exception) m_exceptions.Add(text + stack);
	}

	/// <summary>The home the sign-in reaches: the lobby.</summary>
	Transform OpenLobby()
	{
		SignInToHome();
		Application.logMessageReceived += OnLog;
		return Object.FindObjectOfType<LobbyScreenComponent>().transform;
	}

	/// <summary>The lobby's mission button: QuestTask asks mission/list and opens the list.</summary>
	Transform OpenMissionList()
	{
		Tap(OpenLobby(), "Btn_mission");
		return WaitForMissionList();
	}

	Transform WaitForMissionList()
	{
		MissionTopComponent top = null;
		Assert.True(Wait(() => (top = Object.FindObjectOfType<MissionTopComponent>()) != null && top.IsOpend, 10), string.Join("\n", m_exceptions));
		return top.transform;
	}

	/// <summary>Back home after a win that cleared one normal mission, QuestTask's popup shows it; its close button ends it.</summary>
	internal static void CloseMissionClear()
	{
		MissionClearComponent clear = null;
		Assert.True(Wait(() => (clear = Object.FindObjectOfType<MissionClearComponent>()) != null && clear.transform.Find("Collision").gameObject.activeSelf, 30), "no mission clear popup");
		Tap(clear.transform, "Grp_dialog/Grp_last/Btn_close");
	}

	static void Tap(Transform panel, string path)
	{
		panel.Find(path).gameObject.SendMessage("OnClick");
	}

	static string[] ShownTitles(Transform top)
	{
		return top.Find("Scroll_banner/Grid_banner").Cast<Transform>().Where(b => b.gameObject.activeSelf).Select(b => b.Find("Lbl_title").GetComponent<UILabel>().text).ToArray();
	}

	static Transform Banner(Transform top, string title)
	{
		return top.Find("Scroll_banner/Grid_banner").Cast<Transform>().Single(b => b.gameObject.activeSelf && b.Find("Lbl_title").GetComponent<UILabel>().text == title);
	}

	/// <summary>Taps the banner's reward button and waits for the reward panel.</summary>
	Transform ReceiveReward(Transform banner)
	{
		Tap(banner, "Btn_rewardGet");
		Transform reward = Object.FindObjectOfType<MissionRewardComponent>().transform;
		Assert.True(Wait(() => reward.Find("Collision").gameObject.activeSelf), string.Join("\n", m_exceptions));
		return reward;
	}

	[Fact]
	public void TheListShowsATabsMissionsAndAClearedOnesRewardIsReceived()
	{
		Transform top = OpenMissionList();
		// The normal tab first: mission 1 is in progress, so no reward button; the daily tab's badge calls.
		Assert.Equal(new[] { "はじまりの森をクリア" }, ShownTitles(top));
		Assert.False(Banner(top, "はじまりの森をクリア").Find("Btn_rewardGet").gameObject.activeSelf);
		Assert.True(top.Find("Grp_tab/Btn_daily/Badge").gameObject.activeSelf);
		Assert.Equal("おすすめのクエストなのだ", top.Find("Grp_normalMessage/Lbl_message").GetComponent<UILabel>().text);

		Tap(top, "Grp_tab/Btn_daily");
		Assert.Equal(new[] { "クエストに挑戦" }, ShownTitles(top));
		Assert.False(top.Find("Grp_normalMessage").gameObject.activeSelf);
		Assert.Equal("0時を越えるとクエストリストが更新されます", top.Find("Grp_dailyMessage/Lbl_message").GetComponent<UILabel>().text);
		Transform banner = Banner(top, "クエストに挑戦");
		Assert.Equal("50", banner.Find("Grp_reward/Lbl_count").GetComponent<UILabel>().text);

		uint before = G.StackedItemInventory.GetCount(1);
		Transform reward = ReceiveReward(banner);
		Assert.Equal(before + 50, G.StackedItemInventory.GetCount(1));
		Assert.Equal("クエストに挑戦", reward.Find("Lbl_title").GetComponent<UILabel>().text);

		Tap(reward, "Btn_close");
		Assert.False(reward.Find("Collision").gameObject.activeSelf);
		Assert.Empty(ShownTitles(top));
		Assert.False(top.Find("Grp_tab/Btn_daily/Badge").gameObject.activeSelf);
		// The filter button turns the list to the received missions.
		Tap(top, "Btn_filter");
		Assert.Equal(new[] { "クエストに挑戦" }, ShownTitles(top));
		Assert.True(Banner(top, "クエストに挑戦").Find("Spr_completed").gameObject.activeSelf);
		Assert.True(m_exceptions.Count == 0, string.Join("\n----\n", m_exceptions));
	}

	[Fact]
	public void AnEventMissionStaysHiddenUntilItsPrerequisitesRewardIsReceived()
	{
		// Event mission 6 follows 5 in the table (condition_mission_id): 5 is cleared, 6 in progress.
		var added = new[]
		{
			new GameServer.ActiveMission { Id = 5, Type = 3, ConditionType = 3, Current = 1, RewardItemId = 1, RewardAmount = 30 },
			new GameServer.ActiveMission { Id = 6, Type = 3, ConditionType = 3, RewardItemId = 1, RewardAmount = 30 },
		};
		TestServer.Instance.StartMissions.AddRange(added);
		try
		{
			Transform top = OpenMissionList();
			Tap(top, "Grp_tab/Btn_event");
			Assert.Equal(new[] { "イベントに参加" }, ShownTitles(top));

			// The reward panel names the missions the received one opens.
			Transform reward = ReceiveReward(Banner(top, "イベントに参加"));
			Assert.Equal("イベントを続ける", reward.Find("Lbl_openMission").GetComponent<UILabel>().text);
			Tap(reward, "Btn_close");
			Assert.Equal(new[] { "イベントを続ける" }, ShownTitles(top));
		}
		finally
		{
			foreach (GameServer.ActiveMission m in added) TestServer.Instance.StartMissions.Remove(m);
		}
		Assert.True(m_exceptions.Count == 0, string.Join("\n----\n", m_exceptions));
	}

	[Fact]
	public void MissionsAStageWinClearsShowOneAfterAnotherAndLeadToTheList()
	{
		// Beside normal mission 1 (a win of はじまりの森), daily 7 and event 5 each want a quest's play
		// (the mission table's clear_type 2): the win clears all three at the server.
		var added = new[]
		{
			new GameServer.ActiveMission { Id = 7, Type = 2, RewardItemId = 1, RewardAmount = 10 },
			new GameServer.ActiveMission { Id = 5, Type = 3, RewardItemId = 1, RewardAmount = 30 },
		};
		TestServer.Instance.StartMissions.AddRange(added);
		try
		{
			OpenLobby();
			StageTaskBase stage = BattleScreenTests.StartStage("はじまりの森");
			Assert.True(Wait(() => m_exceptions.Count > 0 || BattleScreenTests.Phase(stage) == "PlayerCommandInput", 30), string.Join("\n", m_exceptions));
			BattleScreenTests.PushAuto();
			Assert.True(Wait(() => m_exceptions.Count > 0 || stage.m_stageState == eSTAGESTATE.WAITING_FOR_RELEASE, 120), string.Join("\n", m_exceptions));
			ArenaUnreadTests.TapRewardOk();
		}
		finally
		{
			foreach (GameServer.ActiveMission m in added) TestServer.Instance.StartMissions.Remove(m);
		}
		// Back in the lobby the first win's story, skipped once its first line shows, then QuestTask
		// shows what battle/result's notifications named.
		MissionClearComponent clear = null;
		System.Func<bool> opened = () => (clear = Object.FindObjectOfType<MissionClearComponent>()) != null && clear.transform.Find("Collision").gameObject.activeSelf;
		System.Func<ScenarioMessageComponent> story = () => Object.FindObjectOfType<ScenarioMessageComponent>();
		Assert.True(Wait(() => opened() || (story() != null && QuestScreenTests.Text(story(), "Lbl_message").Length > 0), 60), string.Join("\n", m_exceptions));
		if (!opened()) Tap(Object.FindObjectOfType<ScenarioComponent>().transform, "Grp_message/Btn_skip");
		Assert.True(Wait(opened, 60), string.Join("\n", m_exceptions));
		Transform panel = clear.transform;
		UILabel title = panel.Find("Grp_dialog/Lbl_title").GetComponent<UILabel>();

		// Daily mission 7 has no popup; the rest come in id order, a tap on the screen moving on.
		Assert.Equal("はじまりの森をクリア", title.text);
		Assert.False(panel.Find("Grp_dialog/Grp_last").gameObject.activeSelf);
		Tap(panel, "Collision");
		Assert.True(Wait(() => title.text == "イベントに参加", 5));
		Assert.True(panel.Find("Grp_dialog/Grp_last").gameObject.activeSelf);
		Assert.False(panel.Find("Grp_tapToSkip").gameObject.activeSelf);

		// The last one's mission button opens the list, where the cleared mission's reward waits.
		Tap(panel, "Grp_dialog/Grp_last/Btn_missionList");
		Assert.False(panel.Find("Collision").gameObject.activeSelf);
		Transform top = WaitForMissionList();
		Assert.Equal(new[] { "はじまりの森をクリア" }, ShownTitles(top));
		Assert.True(Banner(top, "はじまりの森をクリア").Find("Btn_rewardGet").gameObject.activeSelf);
		Assert.True(m_exceptions.Count == 0, string.Join("\n----\n", m_exceptions));
	}
}
