// The game-server stand-in answers from the player's state and the client's tables, as the screens
// show them from the home a saved account signs in to: the header's name and the leader set in the
// character menu (area info), the stage start's stamina (stagedata), a mission's release reward, a room
// member's profile card (user/profile), a 10x draw's items (gacha.multiple_num).
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class PlayerStateTests : System.IDisposable
{
	static readonly GameServer s_server = TestServer.Instance;

	public void Dispose()
	{
		Engine.Reset();
	}

	static Transform Part(string group, string path)
	{
		return GameObject.Find(group).transform.Find(path);
	}

	[Fact]
	public void TheHeaderShowsThePlayersNameAndTheLeaderSetInTheCharacterMenuStaysAtTheNextAreaInfo()
	{
		SignInToHome("ヒロ");
		Assert.Equal("ヒロ", Part("Grp_header", "Grp_playerName/Lbl_name").GetComponent<UILabel>().text);
		Assert.Equal(eCLASS.KNIGHT, G.UserInfo.leaderJobCode);

		// The footer's character button, the next character (the healer) and its leader button.
		Part("Grp_footer", "Btn_character").SendMessage("OnClick");
		CharacterMenuTaskComponent menu = QuestScreenTests.Wait<CharacterMenuTaskComponent>(m => m.transform.Find("Grp_jobInfo/Btn_leader") != null);
		Engine.RunFrames(10);
		menu.transform.Find("Grp_characters/Btn_right").SendMessage("OnClick");
		Transform leader = menu.transform.Find("Grp_jobInfo/Btn_leader");
		Assert.True(Wait(() => leader.gameObject.activeSelf));
		int changed = s_server.Answered("character/change_leader");
		leader.SendMessage("OnClick");
		Assert.True(Wait(() => s_server.Answered("character/change_leader") == changed + 1 && G.UserInfo.leaderJobCode != eCLASS.KNIGHT));
		eCLASS chosen = G.UserInfo.leaderJobCode;

		// The next sign-in asks the area info again (LoginTask): the leader is the one chosen.
		int asked = s_server.Answered("area/info");
		SignInAgain(TaskType.QuestTask);
		Assert.True(Wait(() => s_server.Answered("area/info") > asked && Object.FindObjectOfType<LobbyScreenComponent>()?.IsOpened == true));
		Engine.RunFrames(10);
		Assert.Equal(chosen, G.UserInfo.leaderJobCode);
	}

	[Fact]
	public void AStageStartedFromItsDetailTakesTheStaminaItsTableAsks()
	{
		SignInToHome();
		ushort before = G.UserInfo.stamina;
		// The lobby's quest button, free play, the first area and its first stage (はじまりの森).
		LobbyScreenComponent lobby = Object.FindObjectOfType<LobbyScreenComponent>();
		QuestScreenTests.Tap(lobby.transform.Find("Grp_quest/Btn_quest"));
		QuestPlayStyleSelectConponent top = QuestScreenTests.Wait<QuestPlayStyleSelectConponent>(t => true);
		Engine.RunFrames(10);
		QuestScreenTests.Tap(top.transform.Find("Btn_freePlay"));
		QuestAreaSelectComponent areas = QuestScreenTests.Wait<QuestAreaSelectComponent>(a => a.transform.Find("Scroll_banners/Grid_banners").Cast<Transform>().Any(b => b.gameObject.activeSelf));
		Engine.RunFrames(10);
		QuestScreenTests.Tap(areas.transform.Find("Scroll_banners/Grid_banners").Cast<Transform>().First(b => b.gameObject.activeSelf));
		StageData stage = StageData.Get(1001);
		QuestStageSelectComponent stages = QuestScreenTests.Wait<QuestStageSelectComponent>(l => l.transform.Find("Scroll_banners/Grid_banners").Cast<Transform>().Any(b => b.gameObject.activeSelf && QuestScreenTests.Text(b, "Lbl_title") == stage.name));
		Engine.RunFrames(10);
		QuestScreenTests.Tap(stages.transform.Find("Scroll_banners/Grid_banners").Cast<Transform>().First(b => b.gameObject.activeSelf && QuestScreenTests.Text(b, "Lbl_title") == stage.name));
		QuestStageDetailComponent detail = QuestScreenTests.Wait<QuestStageDetailComponent>(d => QuestScreenTests.Text(d, "Grp_stageBanner/Lbl_title") == stage.name);
		Engine.RunFrames(10);

		// The start: the server takes the stage's stamina (stagedata), the client the value it answers.
		StageTaskBase previous = G.g_stageTask;
		int started = s_server.Answered("battle/start");
		QuestScreenTests.Tap(detail.transform.Find("Grp_freePlayButtons/Btn_start"));
		// The stage's first start plays its scenario (scenario_timing), skipped by its button.
		ScenarioComponent scenario = QuestScreenTests.Wait<ScenarioComponent>(c => Object.FindObjectOfType<ScenarioMessageComponent>()?.transform.Find("Lbl_message").GetComponent<UILabel>().text.Length > 0);
		scenario.transform.Find("Grp_message/Btn_skip").SendMessage("OnClick");
		Assert.True(Wait(() => s_server.Answered("battle/start") == started + 1 && G.g_stageTask != previous && G.g_stageTask != null));
		Assert.Equal(before - stage.stamina, (int)G.UserInfo.stamina);
		G.taskScheduler.ReleaseTask(G.g_stageTask);
		Engine.RunFrame();
	}

	[Fact]
	public void AMissionsReleaseRewardUnlocksItsFeatureAtTheNextAreaInfo()
	{
		// A cleared daily mission whose reward releases the arena (arena_release; mission.csv 7).
		var release = new GameServer.ActiveMission { Id = 7, Type = 2, ConditionType = 2, Current = 1, Target = 1, RewardType = 16 };
		s_server.StartMissions.Add(release);
		try
		{
			SignInToHome();
			Assert.True(Part("Grp_footer", "Btn_arena/Lock").gameObject.activeSelf);

			// The lobby's mission button, the daily tab, the mission's reward button, then the panel's close.
			Object.FindObjectOfType<LobbyScreenComponent>().transform.Find("Btn_mission").SendMessage("OnClick");
			MissionTopComponent top = QuestScreenTests.Wait<MissionTopComponent>(t => t.IsOpend);
			top.transform.Find("Grp_tab/Btn_daily").SendMessage("OnClick");
			Transform banner = top.transform.Find("Scroll_banner/Grid_banner").Cast<Transform>().Single(b => b.gameObject.activeSelf && b.Find("Lbl_title").GetComponent<UILabel>().text == "アリーナを開放");
			int received = s_server.Answered("mission/receive_reward");
			banner.Find("Btn_rewardGet").SendMessage("OnClick");
			Assert.True(Wait(() => s_server.Answered("mission/receive_reward") == received + 1));

			// The next sign-in's area info carries the feature: the footer's arena button is unlocked.
			SignInAgain(TaskType.QuestTask);
			Assert.True(Wait(() => Object.FindObjectOfType<LobbyScreenComponent>()?.IsOpened == true));
			Engine.RunFrames(10);
			Assert.False(Part("Grp_footer", "Btn_arena/Lock").gameObject.activeSelf);
			Assert.True(G.RestrictionFeature.IsUnlockArenaFeature);
		}
		finally
		{
			s_server.StartMissions.Remove(release);
		}
	}

	[Fact]
	public void ARoomMembersTapOnTheOwnersSlotShowsTheOwnersProfileCard()
	{
		// The owner, past the first stage, opens a room for the boss stage that opened.
		SignInToHome("オーナー");
		ArenaMatchTests.Send(new LANRIVEX.Api.ApiBattleStart(new LANRIVEX.Api.BattleStartRequest { MasterStageId = 1001 }));
		ArenaMatchTests.Send(new LANRIVEX.Api.ApiBattleResult(new LANRIVEX.Api.BattleResultRequest { Win = true, TurnCount = 3, LesserCount = 2 }));
		ArenaMatchTests.Send(new LANRIVEX.Api.ApiBattleReadStageResult());
		var portal = new LANRIVEX.Api.ApiBattleOpenPortal(new LANRIVEX.Api.BattleOpenPortalRequest { MasterStageId = 1002 });
		ArenaMatchTests.Send(portal);
		string code = portal.ApiResponse.Value.BattleStartInfo.RoomCode;
		ushort level = G.UserInfo.level;

		// Another player past the first stage (its next sign-in's home lists the boss stage): the
		// lobby's quest button, the room code, the room found and joined.
		SignInToHome();
		ArenaMatchTests.Send(new LANRIVEX.Api.ApiBattleStart(new LANRIVEX.Api.BattleStartRequest { MasterStageId = 1001 }));
		ArenaMatchTests.Send(new LANRIVEX.Api.ApiBattleResult(new LANRIVEX.Api.BattleResultRequest { Win = true, TurnCount = 3, LesserCount = 2 }));
		ArenaMatchTests.Send(new LANRIVEX.Api.ApiBattleReadStageResult());
		SignInAgain(TaskType.QuestTask);
		// The win cleared mission 1 (はじまりの森をクリア), which the home shows first.
		MissionScreenTests.CloseMissionClear();
		Assert.True(Wait(() => Object.FindObjectOfType<LobbyScreenComponent>()?.IsOpened == true));
		Engine.RunFrames(10);
		QuestScreenTests.Tap(Object.FindObjectOfType<LobbyScreenComponent>().transform.Find("Grp_quest/Btn_quest"));
		QuestPlayStyleSelectConponent top = QuestScreenTests.Wait<QuestPlayStyleSelectConponent>(t => true);
		Engine.RunFrames(10);
		QuestScreenTests.Tap(top.transform.Find("Btn_roomCode"));
		QuestRoomCodeInputComponent input = QuestScreenTests.Wait<QuestRoomCodeInputComponent>(i => true);
		Engine.RunFrames(10);
		input.transform.Find("Input_code").GetComponent<UIInput>().value = code;
		QuestScreenTests.Tap(input.transform.Find("Btn_ok"));
		QuestRoomSearchResultComponent found = QuestScreenTests.Wait<QuestRoomSearchResultComponent>(r => r.GetComponentInChildren<QuestStageBannerComponent>() != null && QuestScreenTests.Text(r.GetComponentInChildren<QuestStageBannerComponent>(), "Lbl_title").Length > 0);
		Engine.RunFrames(10);
		QuestScreenTests.Tap(found.transform.Find("Btn_ok"));
		QuestStageDetailComponent detail = QuestScreenTests.Wait<QuestStageDetailComponent>(d => d.transform.Find("Grp_teamDetail/Grp_member1").gameObject.GetComponentInChildren<PartyOneLineComponent>(true).gameObject.activeSelf);

		// Once the room's matching state has come (the members the slot taps read), the owner's slot:
		// the card shows the owner's name, level and power from user/profile.
		int polled = s_server.Answered("battle/matching_state");
		Assert.True(Wait(() => s_server.Answered("battle/matching_state") > polled));
		Engine.RunFrames(10);
		int asked = s_server.Answered("user/profile");
		detail.transform.Find("Grp_teamDetail/Grp_member0").gameObject.GetComponentInChildren<PartyOneLineComponent>(true).transform.Find("Col_trigger").SendMessage("OnClick");
		Assert.True(Wait(() => s_server.Answered("user/profile") == asked + 1));
		OtherCharacterProfileComponent card = QuestScreenTests.Wait<OtherCharacterProfileComponent>(c => c.transform.Find("Grp_user/Grp_name/Lbl_name").GetComponent<UILabel>().text == "オーナー");
		Assert.Equal(level.ToString(), card.transform.Find("Grp_user/Grp_name/Lbl_level").GetComponent<UILabel>().text);
		Assert.NotEqual("0", card.transform.Find("Grp_user/Lbl_power").GetComponent<UILabel>().text);
	}

	/// <summary>The active part at the path under the part found by its name, or null.</summary>
	static Transform Shown(string path)
	{
		string[] names = path.Split(new[] { '/' }, 2);
		GameObject go = GameObject.Find(names[0]);
		Transform t = go == null ? null : names.Length == 1 ? go.transform : go.transform.Find(names[1]);
		return t != null && t.gameObject.activeInHierarchy ? t : null;
	}

	[Fact]
	public void ATenTimesDrawGivesTheConstantsCountOfItemsForItsPrice()
	{
		// A 10x lineup (view type multiple10) beside the single draw, and the stones for it.
		var multiple = new GameServer.Gacha { Id = 2, GachaType = 1, ViewType = 2, Price = 45, Pool = { 4096, 16384 } };
		s_server.Gachas.Add(multiple);
		try
		{
			string me = SignInToHome();
			s_server.AddFreeStones(me, multiple.Price);
			SignInAgain(TaskType.QuestTask);
			Assert.True(Wait(() => Object.FindObjectOfType<LobbyScreenComponent>()?.IsOpened == true));
			Engine.RunFrames(10);

			Part("Grp_footer", "Btn_gacha").SendMessage("OnClick");
			Assert.True(Wait(() => Shown("Btn_multiple") != null));
			Engine.RunFrames(5);
			Assert.Equal("45", Shown("Btn_multiple/Lbl_price").GetComponent<UILabel>().text);
			var owned = G.ItemInventory.Inventory.Select(item => item.Id).ToList();
			Shown("Btn_multiple").SendMessage("OnClick");
			Engine.RunFrames(2);
			Shown("Grp_modal/Grp_buttons2/Btn_1").SendMessage("OnClick");
			Assert.True(Wait(() => s_server.FreeStones(me) == 0));
			// The result plays on taps up to the list of what was drawn: gacha.multiple_num items.
			Assert.True(Wait(() =>
			{
				if (Shown("Btn_screen") != null) Shown("Btn_screen").SendMessage("OnClick");
				return Shown("Grid_items") != null && Shown("Grid_items").Cast<Transform>().Count(icon => icon.gameObject.activeSelf) == Constants.GACHA_MULTIPLE_NUM;
			}, 30));
			Assert.Equal(Constants.GACHA_MULTIPLE_NUM, G.ItemInventory.Inventory.Count(item => !owned.Contains(item.Id)));
		}
		finally
		{
			s_server.Gachas.Remove(multiple);
		}
	}
}
