// Chat, friends and guilds from the home: a whisper from the home's chat to a friend picked in its player
// select, and the company screens (the footer's fellow button): friends, the block list, the team
// history, guilds and the guild's chat channel, against the game-server and chat stand-ins (the
// gift inbox runs on its screen in LobbyScreenTests).
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class SocialTests : IDisposable
{
	static readonly GameServer s_server = TestServer.Instance;
	readonly ExceptionLog m_exceptions = new ExceptionLog();

	public void Dispose()
	{
		m_exceptions.Dispose();
	}

	const string Chat = "pre_Pnl_ChatNew(Clone)", Tabs = "Grp_lobby/Grp_tabs/pre_Grp_tabs(Clone)/";

	/// <summary>Says the line each second and a half until it is heard.</summary>
	static bool SayUntil(Action say, Func<bool> heard)
	{
		DateTime next = DateTime.MinValue;
		return Wait(() =>
		{
			if (DateTime.UtcNow > next) { say(); next = DateTime.UtcNow.AddSeconds(1.5); }
			return heard();
		});
	}

	[Fact]
	public void WhisperToAFriendPickedInTheHomesChat()
	{
		string ann = s_server.AddPlayer("Ann");
		string me = SignInToHome("Whisperer");
		s_server.RequestFriendship(me, ann);
		s_server.RequestFriendship(ann, me);
		// Ann is on a lobby channel of her own.
		List<string> heard = s_server.ListenToChat(ann, 43);

		// The home's chat: the whisper tab shows the player select button, whose picker lists the friends online.
		Press(Chat, Tabs + "Btn_whisper");
		Press(Chat, Tabs + "Btn_playerSelect");
		const string picker = "pre_Pnl_ChatPlayerSelect(Clone)";
		// (The lobby's players active on the channel come first; Ann is the friend.)
		WhisperChatTargetComponent row = null;
		Assert.True(Wait(() => (row = GameObject.Find(picker).GetComponentsInChildren<WhisperChatTargetComponent>()
			.FirstOrDefault(r => r.transform.Find("Lbl_name").GetComponent<UILabel>().text == "Ann" && r.transform.Find("Spr_friend").gameObject.activeSelf)) != null));
		row.transform.Find("Btn_select").SendMessage("OnClick");
		Assert.True(Wait(() => GameObject.Find(Chat).transform.Find(Tabs + "Btn_playerSelect/Lbl_name").GetComponent<UILabel>().text == "Ann"));

		// A typed line goes to her alone, a banned word masked as the input's submit does (once the
		// player stands in the lobby, where the line pops up over the player's head).
		Assert.True(Wait(() => UnityEngine.Object.FindObjectsOfType<LobbyNpcComponent>().Any(n => n.FriendCode == me && n.Model.UnitObject != null)));
		// (The chat socket sends once a second at most, dropping a line typed sooner, which the player types again.)
		UIInput input = GameObject.Find(Chat).transform.Find("Grp_lobby/Input_freeWord").GetComponent<UIInput>();
		Assert.True(SayUntil(() => { input.value = "you idiot"; input.Submit(); }, () => heard.Contains("you **********")), string.Join("\n", m_exceptions));
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}

	// The feature ids of the fellowship screens (the footer's fellow button) and the other player's profile.
	static readonly int[] s_companyFeatures = { 17, 16 };

	/// <summary>The home, with the company screens unlocked on the server.</summary>
	static string SignInToCompanyHome(string name)
	{
		s_server.StartFeatures.AddRange(s_companyFeatures);
		try
		{
			return SignInToHome(name);
		}
		finally
		{
			foreach (int id in s_companyFeatures) s_server.StartFeatures.Remove(id);
		}
	}

	/// <summary>The footer's fellow button opens the company screens on the friend list.</summary>
	static void OpenCompany()
	{
		Press("Pnl_HeaderFooter(Clone)", "Grp_footer/Btn_fellow");
		Assert.True(Wait(() => G.taskScheduler.IsTask(TaskType.CompanyTask) && Shown(Company, "Grp_friendList")));
	}

	const string Company = "pre_Pnl_CompanyTop(Clone)";

	static void Press(string root, string path)
	{
		Assert.True(Wait(() => Shown(root, path)), root + "/" + path + " is not shown");
		// A tap lands in a frame's Update, after the Start of what the frame before made.
		Engine.RunFrame();
		GameObject.Find(root).transform.Find(path).SendMessage("OnClick");
	}

	static bool Shown(string root, string path)
	{
		GameObject go = GameObject.Find(root);
		Transform t = go == null ? null : go.transform.Find(path);
		return t != null && t.gameObject.activeInHierarchy;
	}

	/// <summary>The names on the shown banners under the grid at the path.</summary>
	static List<string> Names(string root, string grid)
	{
		return GameObject.Find(root).transform.Find(grid).gameObject.GetComponentsInChildren<FriendBannerComponent>().Select(banner => banner.CurrentFriend.Name).ToList();
	}

	[Fact]
	public void FriendRequestAcceptedAndUserBlockedOnTheCompanyScreens()
	{
		string ann = s_server.AddPlayer("Ann");
		string me = SignInToCompanyHome("Friendly");
		s_server.RequestFriendship(ann, me);
		OpenCompany();
		const string friends = "Grp_friendList/pre_Grp_company_friendList(Clone)", requests = "pre_Pnl_Friend_Request(Clone)";

		// The request panel's approval tab lists Ann; its approve button accepts.
		Press(Company, friends + "/Btn_request");
		Assert.True(Wait(() => Names(requests, "Grp_approval/Scroll_users/Grid_users").Contains("Ann")));
		Press(requests, "Grp_approval/Scroll_users/Grid_users/pre_Grp_friend_banner(Clone)/Btn_1");
		Assert.True(Wait(() => Names(Company, friends + "/Scroll_friends/Grid_friends").SequenceEqual(new[] { "Ann" })));
		Assert.True(G.FriendModel.IsFriend(ann));
		Press(requests, "Btn_close");

		// Ann's banner opens her profile; its block button asks, and OK blocks her.
		Press(Company, friends + "/Scroll_friends/Grid_friends/pre_Grp_friend_banner(Clone)/Btn_banner");
		const string profile = "pre_Pnl_OtherProfileDialog(Clone)";
		Assert.True(Wait(() => GameObject.Find(profile).transform.Find("Grp_user/Grp_name/Lbl_name").GetComponent<UILabel>().text == "Ann"));
		Press(profile, "Grp_user/Grp_menu/Btn_block");
		Assert.True(Wait(() => Shown("Grp_modal", "Grp_buttons2/Btn_1")));
		Assert.EndsWith(G.stringsParamHolder.Param<string>(393936, 1), GameObject.Find("Grp_modal").transform.Find("Lbl_text").GetComponent<UILabel>().text);
		Press("Grp_modal", "Grp_buttons2/Btn_1");
		Assert.True(Wait(() => G.BlockListModel.BlockingUsers.Value.Any(user => user.FriendCode == ann)));
		Press(profile, "Btn_close");

		// The block tab lists her.
		Press(Company, "Grp_tab/Btn_block");
		Assert.True(Wait(() => Names(Company, "Grp_block/pre_Grp_company_block(Clone)/Scroll_users/Grid_users").SequenceEqual(new[] { "Ann" })));
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}

	[Fact]
	public void RequestTabsProfileCardAndGuildMembersOnTheCompanyScreens()
	{
		string ann = s_server.AddPlayer("Ann"), carol = s_server.AddPlayer("Carol"), bob = s_server.AddPlayer("Bob"), dave = s_server.AddPlayer("Dave");
		string me = SignInToCompanyHome("Sociable");
		s_server.RequestFriendship(ann, me);
		s_server.RequestFriendship(carol, me);
		int guild = CreateGuildOnTheScreens("Sociables");
		s_server.ApplyToGuild(dave, guild);
		const string friends = "Grp_friendList/pre_Grp_company_friendList(Clone)", requests = "pre_Pnl_Friend_Request(Clone)", search = "pre_Pnl_Friend_Search(Clone)";

		// Each tab visited twice: the guild's member grid lists Dave once he has joined.
		Press(Company, "Grp_tab/Btn_friend");
		int blockings = s_server.Answered("blocking/list");
		Press(Company, "Grp_tab/Btn_block");
		Press(Company, "Grp_tab/Btn_friend");
		Press(Company, "Grp_tab/Btn_block");
		Assert.True(Wait(() => s_server.Answered("blocking/list") >= blockings + 2), "blocking/list asked " + (s_server.Answered("blocking/list") - blockings));
		Press(Company, "Grp_tab/Btn_guild");
		Func<List<string>> members = () => GameObject.Find(Company).transform.Find(Guild + "Grp_join/Scroll_list/Grid_list").GetComponentsInChildren<GrpGuildFriendBannerComponent>().Select(b => b.CurrentFriend.Name).ToList();
		Assert.True(Wait(() => members().SequenceEqual(new[] { "Sociable", "Dave" })), string.Join(",", members()));
		Press(Company, "Grp_tab/Btn_friend");

		// Requests to Bob and Dave from the search panel's code tab (visited twice).
		Press(Company, friends + "/Btn_search");
		Press(search, "Grp_tab/Btn_code");
		Press(search, "Grp_tab/Btn_name");
		Press(search, "Grp_tab/Btn_code");
		foreach (string code in new[] { bob, dave })
		{
			GameObject.Find(search).transform.Find("Grp_code/Input_code").GetComponent<UIInput>().value = code;
			Press(search, "Grp_code/Btn_search");
			Assert.True(Wait(() => Names(search, "Grp_code/Scroll_users/Grid_users").Count == 1 && GameObject.Find(search).GetComponentInChildren<FriendBannerComponent>().CurrentFriend.FriendCode == code));
			GameObject.Find(search).GetComponentInChildren<FriendBannerComponent>().transform.Find("Btn_1").SendMessage("OnClick");
			Assert.True(Wait(() => G.FriendModel.ApplyingFriends.Value.Any(f => f.FriendCode == code)));
		}
		Press(search, "Btn_close");

		Press(Company, friends + "/Btn_request");
		for (int visit = 0; visit < 2; visit++)
		{
			Press(requests, "Grp_tab/Btn_approval");
			Engine.RunFrames(5);
			Assert.Equal(new[] { "Ann", "Carol" }, Names(requests, "Grp_approval/Scroll_users/Grid_users"));
			Press(requests, "Grp_tab/Btn_applying");
			Engine.RunFrames(5);
			Assert.Equal(new[] { "Bob", "Dave" }, Names(requests, "Grp_applying/Scroll_users/Grid_users"));
		}

		// Ann's banner opens her profile card, whose characters stand in its swipe view.
		Press(requests, "Grp_tab/Btn_approval");
		Press(requests, "Grp_approval/Scroll_users/Grid_users/pre_Grp_friend_banner(Clone)/Btn_banner");
		const string profile = "pre_Pnl_OtherProfileDialog(Clone)";
		Assert.True(Wait(() => GameObject.Find(profile).transform.Find("Grp_user/Grp_name/Lbl_name").GetComponent<UILabel>().text == "Ann"));
		ChangeSwipeCharacterView swipe = GameObject.Find(profile).transform.Find("Grp_user/Grp_swipe").GetComponent<ChangeSwipeCharacterView>();
		Assert.True(Wait(() => swipe.IsModelLinkEnd), string.Join("\n", m_exceptions));
		for (int i = 0; i < 3; i++) Assert.Equal(1, swipe.transform.Find("Pos_" + i).childCount);
		Press(profile, "Btn_close");
		Press(requests, "Btn_close");

		// The guild search finding nothing says so.
		Press(Company, "Grp_tab/Btn_guild");
		Press(Company, Guild + "Btn_search");
		const string guildSearch = "pre_Pnl_Guild_Search(Clone)";
		Assert.True(Wait(() => Shown(guildSearch, "Input_name")));
		GameObject.Find(guildSearch).transform.Find("Input_name").GetComponent<UIInput>().value = "No such guild";
		Press(guildSearch, "Btn_search");
		Assert.True(Wait(() => Shown("Grp_modal", "Grp_buttons1/Btn_0")));
		Assert.EndsWith(LANRIVEX.Tables.String.ConvertString(394257u), GameObject.Find("Grp_modal").transform.Find("Lbl_text").GetComponent<UILabel>().text);
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}

	[Fact]
	public void TheTeamHistoryTabListsAPlayerMetInARoom()
	{
		// Ann wins the first stage twice as the battle reports it, which raises her level and opens the
		// boss stage; she opens a party room for it; the player joins it by its id and code.
		SignInToHome("Ann");
		for (int win = 0; win < 2; win++)
		{
			RoomScreenTests.Send(new ApiBattleStart(new BattleStartRequest { MasterStageId = 1001 }));
			RoomScreenTests.Send(new ApiBattleResult(new BattleResultRequest { Win = true, TurnCount = 3, LesserCount = 2 }));
		}
		var portal = new ApiBattleOpenPortal(new BattleOpenPortalRequest { MasterStageId = 1002 });
		RoomScreenTests.Send(portal);
		int level = portal.ApiResponse.Value.BattleStartInfo.UserBattleInfo.Level;
		Assert.True(level > 1);
		SignInToCompanyHome("Teammate");
		RoomScreenTests.Send(new ApiBattleJoinRoom(new BattleJoinRoomRequest { RoomId = portal.ApiResponse.Value.BattleStartInfo.RoomId, RoomCodeNullable = portal.ApiResponse.Value.BattleStartInfo.RoomCode }));

		// The company screens' team history tab lists her.
		OpenCompany();
		Press(Company, "Grp_tab/Btn_teamHistory");
		Assert.True(Wait(() => Names(Company, "Grp_teamHistory/pre_Grp_company_teamHistory(Clone)/Scroll_users/Grid_users").SequenceEqual(new[] { "Ann" })), string.Join("\n", m_exceptions));
		// Her row shows her level and her total power.
		Art_GameObjectList row = GameObject.Find(Company).transform.Find("Grp_teamHistory/pre_Grp_company_teamHistory(Clone)/Scroll_users/Grid_users").GetComponentInChildren<FriendBannerComponent>().CurrentGameObjectList;
		Assert.Equal(level.ToString(), row.FindByName("text0").GetComponent<UILabel>().text);
		Assert.True(int.Parse(row.FindByName("text2").GetComponent<UILabel>().text) > 0);
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}

	[Fact]
	public void AFailedTeamHistoryRequestTakesTheLoadingIndicatorDown()
	{
		SignInToCompanyHome("Loner");
		OpenCompany();
		int asked = s_server.Answered("team_history/list");
		s_server.FailNext("team_history/list", 220, "invalid parameters");
		Press(Company, "Grp_tab/Btn_teamHistory");
		Assert.True(Wait(() => s_server.Answered("team_history/list") == asked + 1));
		CloseErrorDialog();
		Assert.True(Wait(() => GameObject.Find(Loading) == null), "the loading indicator stays");
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}

	const string Guild = "Grp_guild/pre_Grp_company_guild(Clone)/";

	/// <summary>The joined top's guild banner opens the guild's info panel.</summary>
	static Transform OpenGuildInfo()
	{
		int panels = UnityEngine.Object.FindObjectsOfType<PnlGuildInfoComponent>().Length;
		Press(Company, Guild + "Grp_join/Grp_banner/Btn_info");
		// The info panel opens anew each time (an earlier one stays closed).
		Assert.True(Wait(() => UnityEngine.Object.FindObjectsOfType<PnlGuildInfoComponent>().Length > panels));
		return UnityEngine.Object.FindObjectsOfType<PnlGuildInfoComponent>().Last().transform;
	}

	/// <summary>The guild's info panel: its leave button asks, and OK leaves.</summary>
	static void LeaveOnTheInfoPanel(string group)
	{
		Transform info = OpenGuildInfo();
		Assert.True(info.Find(group).gameObject.activeSelf);
		info.Find(group + "/Btn_withdraw").SendMessage("OnClick");
		Press("Grp_modal", "Grp_buttons2/Btn_1");
		Assert.True(Wait(() => G.UserInfo.GuildID == 0 && Shown(Company, Guild + "Grp_notJoin")));
	}

	/// <summary>
	/// On the company screens' guild tab, not in a guild: the create button's panel makes one with the
	/// name typed in (after a name taken, when one is given, which the panel refuses).
	/// </summary>
	static int CreateGuildOnTheScreens(string name, string taken = null)
	{
		OpenCompany();
		Press(Company, "Grp_tab/Btn_guild");
		Press(Company, Guild + "Grp_notJoin/Btn_create");
		const string make = "pre_Pnl_Guild_Make(Clone)";
		Assert.True(Wait(() => Shown(make, "Input_name")));
		if (taken != null)
		{
			// The panel's own dialog says so, alone: no error dialog before it.
			GameObject.Find(make).transform.Find("Input_name").GetComponent<UIInput>().value = taken;
			Press(make, "Btn_create");
			Assert.True(Wait(() => Shown("Grp_modal", "Grp_buttons1/Btn_0") || Shown("Grp_systemModal", "Grp_buttons1/Btn_0")));
			Assert.False(Shown("Grp_systemModal", "Grp_buttons1/Btn_0"), "an error dialog before the panel's own");
			Assert.EndsWith(LANRIVEX.Tables.String.ConvertString(394228u), GameObject.Find("Grp_modal").transform.Find("Lbl_text").GetComponent<UILabel>().text);
			Press("Grp_modal", "Grp_buttons1/Btn_0");
			Assert.True(Wait(() => !Shown("Grp_modal", "Grp_buttons1/Btn_0")));
		}
		GameObject.Find(make).transform.Find("Input_name").GetComponent<UIInput>().value = name;
		Press(make, "Btn_create");
		Assert.True(Wait(() => Shown("Grp_modal", "Grp_buttons1/Btn_0")));
		Assert.EndsWith(LANRIVEX.Tables.String.ConvertString(394227u), GameObject.Find("Grp_modal").transform.Find("Lbl_text").GetComponent<UILabel>().text);
		Press("Grp_modal", "Grp_buttons1/Btn_0");
		Assert.True(Wait(() => Shown(Company, Guild + "Grp_join") && GameObject.Find(Company).transform.Find(Guild + "Grp_join/Grp_banner/Lbl_name").GetComponent<UILabel>().text == name));
		Assert.NotEqual(0, G.UserInfo.GuildID);
		Assert.Equal(G.UserInfo.FriendCode, G.GuildModel.Guild.OwnerFriendCode);
		return G.UserInfo.GuildID;
	}

	/// <summary>The loading indicator shown while a guild screen waits for the server.</summary>
	const string Loading = "pre_Pnl_genericLoading(Clone)";

	/// <summary>The shown guild banner of the named player on the panel, or null.</summary>
	static GuildFriendBigBannerComponent Listed(string root, string name)
	{
		return GameObject.Find(root).GetComponentsInChildren<GuildFriendBigBannerComponent>().FirstOrDefault(b => b.GetComponentInChildren<FriendBannerComponent>().CurrentFriend.Name == name);
	}

	/// <summary>The shown guild banner of the named player on the panel, once listed and the loading indicator gone.</summary>
	static Transform Banner(string root, string name)
	{
		GuildFriendBigBannerComponent banner = null;
		Assert.True(Wait(() => GameObject.Find(root) != null && GameObject.Find(Loading) == null && (banner = Listed(root, name)) != null), name + " is not listed");
		return banner.transform;
	}

	[Fact]
	public void GuildCreatedLeftJoinedAndLeftOnTheCompanyScreens()
	{
		int knights = s_server.CreateGuild(s_server.AddPlayer("Carol"), "Knights of Carol");
		SignInToCompanyHome("Guildsman");
		CreateGuildOnTheScreens("Wanderers", "Knights of Carol");
		LeaveOnTheInfoPanel("Grp_master");

		// The recommended list offers Carol's guild, which takes anyone: its request button joins it.
		GrpGuildBigBannerComponent offer = null;
		Assert.True(Wait(() => (offer = GameObject.Find(Company).transform.Find(Guild + "Grp_notJoin/Scroll_list/Grid_list").gameObject
			.GetComponentsInChildren<GrpGuildBigBannerComponent>().FirstOrDefault(banner => banner.guildID == knights)) != null));
		offer.transform.Find("Grp_request/Btn_request").SendMessage("OnClick");
		Assert.True(Wait(() => G.UserInfo.GuildID == knights));
		Press("Grp_modal", "Grp_buttons1/Btn_0");
		Assert.True(Wait(() => GameObject.Find(Company).transform.Find(Guild + "Grp_join/Grp_banner/Lbl_name").GetComponent<UILabel>().text == "Knights of Carol"));
		LeaveOnTheInfoPanel("Grp_member");
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}

	[Fact]
	public void GuildRequestAcceptedOwnerHandedOnAndGuildChatOnTheScreens()
	{
		string dora = s_server.AddPlayer("Dora");
		string me = SignInToCompanyHome("Founder");
		int guild = CreateGuildOnTheScreens("Founders");

		// The owner's info panel: the initiation popup set to approval saves the guild's status.
		Transform info = OpenGuildInfo();
		int saved = s_server.Answered("guild/update_status");
		info.Find("Grp_master/Popup_initiation").GetComponent<UIPopupList>().value = PnlGuildInfoComponent.initiationLabels[1];
		Assert.True(Wait(() => s_server.Answered("guild/update_status") > saved), string.Join("\n", m_exceptions));
		info.Find("Btn_close").SendMessage("OnClick");
		s_server.ApplyToGuild(dora, guild);

		// The request button's panel lists Dora; the banner's right button accepts her, and the list,
		// asked again on the answer, no longer holds her (a panel closed before the answer leaves its refresh none).
		Press(Company, Guild + "Btn_request");
		const string requests = "pre_Pnl_Guild_Application(Clone)";
		Banner(requests, "Dora").Find("Grp_double/Btn_right").SendMessage("OnClick");
		Assert.True(Wait(() => Listed(requests, "Dora") == null && GameObject.Find(Loading) == null), string.Join("\n", m_exceptions));
		Assert.Contains(dora, s_server.GuildStateOf(guild).Value);
		Press(requests, "Btn_close");

		// The guild's info: the master change button lists the members; Dora's banner asks, and OK hands her the guild.
		// (once the top's banner counts her).
		Assert.True(Wait(() => GameObject.Find(Company).transform.Find(Guild + "Grp_join/Grp_banner/Lbl_member").GetComponent<UILabel>().text == "2"));
		OpenGuildInfo().Find("Grp_master/Btn_masterChange").SendMessage("OnClick");
		Banner("pre_Pnl_Guild_MasterChange(Clone)", "Dora").Find("Grp_single/Btn_center").SendMessage("OnClick");
		Press("Grp_modal", "Grp_buttons2/Btn_1");
		// On the answer the info panel opens again, now a member's; its close refreshes the top.
		PnlGuildInfoComponent memberInfo = null;
		Assert.True(Wait(() => (memberInfo = UnityEngine.Object.FindObjectsOfType<PnlGuildInfoComponent>()
			.FirstOrDefault(p => p.transform.Find("Grp_member").gameObject.activeSelf)) != null && GameObject.Find(Loading) == null), string.Join("\n", m_exceptions));
		Assert.Equal(dora, s_server.GuildStateOf(guild).Key);
		Assert.Contains(me, s_server.GuildStateOf(guild).Value);
		memberInfo.transform.Find("Btn_close").SendMessage("OnClick");
		Assert.True(Wait(() => GameObject.Find(Loading) == null));

		// Home: the area info keeps the player in the guild, whose chat channel the home joins; Dora's line shows on the chat's guild tab.
		Press("Pnl_HeaderFooter(Clone)", "Grp_header/Btn_back");
		Assert.True(Wait(() => !G.taskScheduler.IsTask(TaskType.CompanyTask) && UnityEngine.Object.FindObjectOfType<LobbyScreenComponent>() != null
			&& UnityEngine.Object.FindObjectOfType<LobbyScreenComponent>().IsOpened, 30));
		Assert.Equal(guild, G.UserInfo.GuildID);
		Press(Chat, Tabs + "Btn_guild");
		// (She speaks again until the home's guild socket has joined.)
		Assert.True(SayUntil(() => s_server.SendChat(dora, guild, "welcome home"), () => GameObject.Find(Chat).transform.Find("Grp_lobby")
			.GetComponentsInChildren<UILabel>().Any(l => l.name == "Lbl_message" && l.text == "welcome home")), string.Join("\n", m_exceptions));
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}
}
