// Party play on its screens, against the game-server stand-in's rooms: an owner creates a
// public room from the quest top (open range, the boss stages reached, the start check,
// battle/open_portal), sees its code and itself in the detail the matching state polls, and its start
// (a confirm while fewer than three) finishes the lesser waves and loads the boss stage (森のぬし), which
// deals the weapon's card with none carried over, and, played by hand a card a turn, fells the boss at
// its table's hp before the boss fells the owner's lane; the win's room button makes a room again,
// whose boss, outlasting the party, plays on auto down to the last character's single card and a
// loss; another
// player enters a room's code, is shown its stage (battle/room_list), joins (battle/join_room) and
// sees both members; a code no room holds stops at the not-found dialog; a full room found in the
// room search refuses a fourth player and the list comes back.
using System.Linq;
using LANRIVEX.Api;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static QuestScreenTests;

public class RoomScreenTests : System.IDisposable
{
	static readonly GameServer s_server = TestServer.Instance;

	public void Dispose()
	{
		Engine.Reset();
	}

	internal static void Send(ApiBase api)
	{
		bool done = false;
		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.ZAKO_BATTLE, data => done = true, (data, action) => done = true);
		WebRequestManager.WebRequest(api);
		Assert.True(TestGame.Wait(() => done));
	}

	/// <summary>A player signed in to the home who has won the first stage as the battle reports it, which opens the boss stage 1002.</summary>
	static void SignInPastTheFirstStage()
	{
		TestGame.SignInToHome();
		Send(new ApiBattleStart(new BattleStartRequest { MasterStageId = 1001 }));
		Send(new ApiBattleResult(new BattleResultRequest { Win = true, TurnCount = 3, LesserCount = 2 }));
	}

	/// <summary>
	/// The quest top: the player goes home again (the footer's gacha, then its lobby button), so the
	/// home's stages hold the win, and taps the lobby's quest button.
	/// </summary>
	static QuestPlayStyleSelectConponent OpenQuestTop()
	{
		GameObject.Find("Grp_footer").transform.Find("Btn_gacha").SendMessage("OnClick");
		Assert.True(TestGame.Wait(() => G.taskScheduler.IsTask(TaskType.GachaTask) && !G.taskScheduler.IsTask(TaskType.QuestTask)));
		Engine.RunFrames(10);
		GameObject.Find("Grp_footer").transform.Find("Btn_lobby").SendMessage("OnClick");
		// The win cleared mission 1 (はじまりの森をクリア), which the home shows first.
		MissionScreenTests.CloseMissionClear();
		LobbyScreenComponent lobby = Wait<LobbyScreenComponent>(l => l.IsOpened);
		Engine.RunFrames(10);
		Tap(lobby.transform.Find("Grp_quest/Btn_quest"));
		QuestPlayStyleSelectConponent top = Wait<QuestPlayStyleSelectConponent>(t => true);
		Engine.RunFrames(10);
		return top;
	}

	/// <summary>The quest top's room code button, the code typed and OK tapped.</summary>
	static QuestRoomCodeInputComponent EnterRoomCode(QuestPlayStyleSelectConponent top, string code)
	{
		Tap(top.transform.Find("Btn_roomCode"));
		QuestRoomCodeInputComponent input = Wait<QuestRoomCodeInputComponent>(i => true);
		Engine.RunFrames(10);
		Assert.Equal(G.stringsParamHolder.Param<string>(86553, 1), Text(input, "Lbl_text"));
		Assert.Equal("00000", input.transform.Find("Input_code").GetComponent<UIInput>().value);
		input.transform.Find("Input_code").GetComponent<UIInput>().value = code;
		Tap(input.transform.Find("Btn_ok"));
		return input;
	}

	/// <summary>The stage title on the search result's banner.</summary>
	static string StageShown(QuestRoomSearchResultComponent result)
	{
		return Text(result.GetComponentInChildren<QuestStageBannerComponent>(), "Lbl_title") ?? string.Empty;
	}

	/// <summary>The member slot's profile line on the stage detail.</summary>
	static PartyOneLineComponent Member(QuestStageDetailComponent detail, int slot)
	{
		return detail.transform.Find("Grp_teamDetail/Grp_member" + slot).gameObject.GetComponentInChildren<PartyOneLineComponent>(true);
	}

	[Fact]
	public void TheRoomCodeFindsTheOwnersRoomAndTheJoinedMemberSeesItsMembers()
	{
		// The owner opens an invite-only room for the boss stage, paying its stamina.
		SignInPastTheFirstStage();
		string owner = G.UserInfo.FriendCode;
		var portal = new ApiBattleOpenPortal(new BattleOpenPortalRequest { MasterStageId = 1002 });
		Send(portal);
		string code = portal.ApiResponse.Value.BattleStartInfo.RoomCode;
		Assert.Equal(5, code.Length);

		// Another player types the code's last three digits; the dialog pads them to five digits.
		SignInPastTheFirstStage();
		int joins = s_server.Answered("battle/join_room");
		QuestRoomCodeInputComponent input = EnterRoomCode(OpenQuestTop(), code.Substring(2));
		Assert.Equal(code, input.transform.Find("Input_code").GetComponent<UIInput>().value);
		QuestRoomSearchResultComponent result = Wait<QuestRoomSearchResultComponent>(r => StageShown(r).Length > 0);
		Assert.Equal("森の奥", StageShown(result));

		// Joining opens the member's stage detail: the room code, the member's buttons, and the
		// two members as the matching state lists them, the owner first and marked.
		Tap(result.transform.Find("Btn_ok"));
		// The matching state fills the slots the opened detail cleared.
		QuestStageDetailComponent detail = Wait<QuestStageDetailComponent>(d => !Member(d, 2).gameObject.activeSelf && Member(d, 1).gameObject.activeSelf);
		Assert.Equal(joins + 1, s_server.Answered("battle/join_room"));
		Assert.Equal(code, Text(detail, "Grp_roomCode/Lbl_roomCode"));
		Assert.Equal("森の奥", Text(detail, "Grp_stageBanner/Lbl_title"));
		Assert.True(detail.transform.Find("Grp_teamPlayButtons").gameObject.activeSelf);
		Assert.False(detail.transform.Find("Grp_freePlayButtons").gameObject.activeSelf);
		Assert.True(Member(detail, 0).transform.Find("Spr_owner").gameObject.activeSelf);
		Assert.False(Member(detail, 1).transform.Find("Spr_owner").gameObject.activeSelf);
		Assert.NotEqual(owner, G.UserInfo.FriendCode);
	}

	static System.Collections.Generic.List<Transform> Banners(Component panel)
	{
		return panel.transform.Find("Scroll_banners/Grid_banners").Cast<Transform>().Where(b => b.gameObject.activeSelf).ToList();
	}

	/// <summary>
	/// The room creation from its button (the quest top's, or the room button after a room's raid),
	/// public, lists the boss stages reached; 森のぬし's room opens and starts, and its boss stage plays
	/// its first card by hand.
	/// </summary>
	static BossTask OpenAndStartARoom(Transform createRoom, ExceptionLog errors)
	{
		Tap(createRoom);
		Tap(Wait<QuestMultiOpenRangeComponent>(r => true).transform.Find("Btn_public"));
		QuestAreaSelectComponent areas = Wait<QuestAreaSelectComponent>(a => Banners(a).Count > 0);
		Engine.RunFrames(10);
		Tap(Banners(areas)[0]);
		QuestStageSelectComponent stages = Wait<QuestStageSelectComponent>(s => Banners(s).Count > 0);
		Engine.RunFrames(10);
		Assert.Equal(new[] { "森のぬし", "森の奥" }, Banners(stages).Select(b => Text(b, "Lbl_title")).ToArray());

		// The start check passes and battle/open_portal opens the room for 森のぬし: the owner's
		// detail shows its code, the start button, and the owner alone.
		int portals = s_server.Answered("battle/open_portal");
		Tap(Banners(stages)[0]);
		QuestStageDetailComponent detail = Wait<QuestStageDetailComponent>(d => !Member(d, 1).gameObject.activeSelf && Member(d, 0).gameObject.activeSelf);
		Assert.Equal(portals + 1, s_server.Answered("battle/open_portal"));
		string code = Text(detail, "Grp_roomCode/Lbl_roomCode");
		Assert.Equal(5, code.Length);
		Assert.True(Member(detail, 0).transform.Find("Spr_owner").gameObject.activeSelf);
		Assert.True(detail.transform.Find("Grp_teamPlayButtons/Btn_start").gameObject.activeSelf);
		Assert.False(detail.transform.Find("Grp_teamPlayButtons/Btn_standby").gameObject.activeSelf);
		// Published, the room is listed for its stage.
		var list = new ApiBattleRoomList(new BattleRoomListRequest { MasterStageIdNullable = 1003 });
		Send(list);
		Assert.Contains(code, list.ApiResponse.Value.Rooms.Select(r => r.Code));

		// Fewer than three: the start asks first; OK posts the start, which finishes the lesser
		// waves on the server and loads the boss stage.
		Tap(detail.transform.Find("Grp_teamPlayButtons/Btn_start"));
		GameObject dialog = null;
		Assert.True(TestGame.Wait(() => (dialog = GameObject.Find("Grp_modal")) != null && dialog.activeSelf));
		Assert.EndsWith(G.stringsParamHolder.Param<string>((uint)StringsID.QUEST_148, 1), dialog.transform.Find("Lbl_text").GetComponent<UILabel>().text);
		int finishes = s_server.Answered("battle/finish_zako");
		Tap(dialog.transform.Find("Grp_buttons2/Btn_1"));
		Assert.True(TestGame.Wait(() => G.g_stageTask is BossTask));
		Assert.Equal(finishes + 1, s_server.Answered("battle/finish_zako"));
		Assert.Equal(1003, G.g_stageTask.m_args.m_battleStartInfo.MasterStageId);

		// The boss stage loads its tables and joins its room with no card carried from the
		// lesser waves: each character's weapon card is dealt and the first is played.
		var boss = (BossTask)G.g_stageTask;
		System.Func<bool> commandInput = () => boss.m_stageState == eSTAGESTATE.PLAYING && boss.m_CurrentTurnInfo.m_NowPhase == ePHASE.COMMAND_INPUT;
		Assert.True(TestGame.Wait(() => errors.Count > 0 || commandInput(), 60), boss.m_stageState + " " + boss.m_CurrentTurnInfo.m_NowPhase);
		Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Take(3)));
		LANRIVEX.Controller.PlayerController mine = boss.GetMyPlayerController();
		byte caster = mine.characters.Keys.First();
		Assert.NotEqual(0, (int)mine.getSkill(caster, Damage.eSKILL_POSITION.LEFT).m_skillid);
		Object.FindObjectsOfType<SkillButtonComponent>().First(b => b.LocalNpcID == caster && b.Position == Damage.eSKILL_POSITION.LEFT).transform.Find("button0").SendMessage("OnClick");
		Object.FindObjectOfType<PnlCommandInputComponent>().transform.Find("list1/button0").SendMessage("OnClick");
		Assert.Equal(eSKILLBUTTONSTATE.DECIDED, boss.m_CurrentTurnInfo.m_SkillButtonState);
		return boss;
	}

	[Fact]
	public void TheOwnerOpensARoomFromTheStageListAndItsStartPostsTheBossStage()
	{
		// A player who has cleared 1002 before and reached 1003 (森のぬし) opens a room from the quest top.
		s_server.StartClearedStages.Add(1002);
		s_server.StartStages.Add(1003);
		try
		{
			SignInPastTheFirstStage();
			using (var errors = new ExceptionLog())
			{
				BossTask boss = OpenAndStartARoom(OpenQuestTop().transform.Find("Btn_createRoom"), errors);

				// Each turn by hand as well: the lanes' cards fell the boss at its table's hp while the
				// owner's lane stands, and the battle's end brings the win's result screen with its clear.
				Assert.True(TestGame.Wait(() => errors.Count > 0 || RaidTurnTests.PlayByHand(boss) || boss.m_IsPushGameEndReceive, 180), boss.m_stageState + " " + boss.m_CurrentTurnInfo.m_NowPhase + " turn " + boss.m_CurrentTurnInfo.m_CurrentTurn);
				Assert.True(TestGame.Wait(() => errors.Count > 0 || Object.FindObjectOfType<BattleResultStageClearComponent>() != null, 60), boss.m_stageState.ToString());
				Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Take(3)));
				Assert.Equal(eSTAGERESULT.WIN, boss.m_stageResult);
				Assert.Equal(0u, boss.m_units[100].Param.Hp);
				Assert.True(boss.GetMyPlayerController().characters.Values.Any(c => c.Param.Hp > 0));
				Assert.True(Object.FindObjectOfType<BattleResultStageClearComponent>().CurrentGameObjectList.FindByName("node0").activeSelf);

				// Past the reward, the lobby shows the stage's transition with the room buttons; making a
				// room again opens its creation. This room's boss (100,000 hp) outlasts the party: the auto
				// button, open on the stage cleared by that win, decides from the next turn on, the boss's hits
				// fell the characters one by one, auto plays on with the last one's single card, until it
				// falls too and the raid ends as a loss (no stone to revive).
				ArenaUnreadTests.TapRewardOk();
				BattleResultTransitionComponent transition = null;
				Assert.True(TestGame.Wait(() => errors.Count > 0 || ((transition = Object.FindObjectOfType<BattleResultTransitionComponent>()) != null && transition.transform.Find("Grp_portalMatching").gameObject.activeSelf), 60), string.Join("\n----\n", errors.Take(3)));
				s_server.RaidBossStartHp = 100000;
				boss = OpenAndStartARoom(transition.transform.Find("Grp_portalMatching/Btn_makeRoom"), errors);
				LANRIVEX.Controller.PlayerController mine = boss.GetMyPlayerController();
				BattleScreenTests.PushAuto();
				int fewest = mine.characters.Count;
				System.Func<bool> decided = () =>
				{
					if (boss.m_stageState == eSTAGESTATE.PLAYING && boss.m_CurrentTurnInfo.m_NowPhase == ePHASE.COMMAND_INPUT && boss.m_CurrentTurnInfo.m_SkillButtonState == eSKILLBUTTONSTATE.DECIDED) fewest = System.Math.Min(fewest, mine.characters.Values.Count(c => c.Param.Hp > 0));
					return false;
				};
				Assert.True(TestGame.Wait(() => errors.Count > 0 || decided() || boss.m_IsPushGameEndReceive, 180), boss.m_stageState + " " + boss.m_CurrentTurnInfo.m_NowPhase + " turn " + boss.m_CurrentTurnInfo.m_CurrentTurn);
				Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Take(3)));
				Assert.Equal(1, fewest);
				Assert.True(TestGame.Wait(() => errors.Count > 0 || boss.m_stageState == eSTAGESTATE.WAITING_FOR_RELEASE, 60), boss.m_stageState.ToString());
				Assert.Equal(eSTAGERESULT.LOSE, boss.m_stageResult);
			}
		}
		finally
		{
			s_server.StartClearedStages.Remove(1002);
			s_server.StartStages.Remove(1003);
			s_server.RaidBossStartHp = null;
		}
	}

	[Fact]
	public void AFullRoomInTheRoomSearchRefusesTheFourthPlayerAndTheListComesBack()
	{
		// A published room that two more players have joined by its id and code.
		SignInPastTheFirstStage();
		var portal = new ApiBattleOpenPortal(new BattleOpenPortalRequest { MasterStageId = 1002, Published = true });
		Send(portal);
		var join = new BattleJoinRoomRequest { RoomId = portal.ApiResponse.Value.BattleStartInfo.RoomId, RoomCodeNullable = portal.ApiResponse.Value.BattleStartInfo.RoomCode };
		for (int i = 0; i < 2; i++)
		{
			TestGame.SignInToHome("Member" + i);
			Send(new ApiBattleJoinRoom(join));
		}

		// A fourth finds it among all rooms: its stage, three of three.
		SignInPastTheFirstStage();
		Tap(OpenQuestTop().transform.Find("Btn_findRoom"));
		Tap(Wait<QuestRoomSearchMenuComponent>(m => true).transform.Find("Btn_allRooms"));
		QuestRoomSelectComponent list = Wait<QuestRoomSelectComponent>(l => Banners(l).Any(b => Text(b, "Lbl_memberCount") == "3/3"));
		Engine.RunFrames(10);
		Transform full = Banners(list).First(b => Text(b, "Lbl_memberCount") == "3/3");
		Assert.Equal("森の奥", Text(full, "Lbl_title"));

		// The join is refused (room_is_full): the join controller goes back to a new room list,
		// and no stage detail opens.
		int joins = s_server.Answered("battle/join_room");
		Tap(full);
		Assert.EndsWith("ルームが満員です", TestGame.CloseErrorDialog());
		Wait<QuestRoomSelectComponent>(l => l != list && Banners(l).Any(b => Text(b, "Lbl_memberCount") == "3/3"));
		Assert.Equal(joins + 1, s_server.Answered("battle/join_room"));
		Assert.Null(Object.FindObjectOfType<QuestStageDetailComponent>());
	}

	[Fact]
	public void ACodeNoRoomHoldsStopsAtTheNotFoundDialog()
	{
		SignInPastTheFirstStage();
		int lists = s_server.Answered("battle/room_list");
		EnterRoomCode(OpenQuestTop(), "99999");

		GameObject dialog = null;
		Assert.True(TestGame.Wait(() => (dialog = GameObject.Find("Grp_modal")) != null && dialog.activeSelf));
		Assert.EndsWith(G.stringsParamHolder.Param<string>(86549, 1), dialog.transform.Find("Lbl_text").GetComponent<UILabel>().text);
		Assert.Equal(lists + 1, s_server.Answered("battle/room_list"));
		Assert.Equal(string.Empty, StageShown(Object.FindObjectOfType<QuestRoomSearchResultComponent>()));
		Assert.Null(Object.FindObjectOfType<QuestStageDetailComponent>());
	}

	[Fact]
	public void AfterTheRoomListFailsADifficultyTabStillSwitches()
	{
		using (var errors = new ExceptionLog())
		{
			SignInPastTheFirstStage();
			QuestPlayStyleSelectConponent top = OpenQuestTop();
			int lists = s_server.Answered("battle/room_list");
			s_server.FailNext("battle/room_list", 220, "invalid parameters");
			Tap(top.transform.Find("Btn_findRoom"));
			Tap(Wait<QuestRoomSearchMenuComponent>(m => true).transform.Find("Btn_allRooms"));
			QuestRoomSelectComponent list = Wait<QuestRoomSelectComponent>(l => true);
			Assert.True(TestGame.Wait(() => s_server.Answered("battle/room_list") == lists + 1));
			TestGame.CloseErrorDialog();
			Tap(list.transform.Find("Btn_normal"));
			Engine.RunFrames(10);
			Assert.True(errors.Count == 0, string.Join("\n", errors));
		}
	}
}
