// Jobs 13, 14 and 15 from the home: the chat task against the chat WebSocket, and the company
// screens (the footer's fellow button): friends, the block list and guilds, against the game-server
// stand-in (job 18's gift inbox runs on its screen in LobbyScreenTests).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LANRIVEX.Api;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class SocialTests : IDisposable
{
	static readonly GameServer s_server = TestServer.Instance;
	readonly List<string> m_exceptions = new List<string>();
	readonly Application.LogCallback m_onLog;

	public SocialTests()
	{
		m_onLog = (text, stack, type) => { if (type == LogType.Exception) m_exceptions.Add(text + "\n" + stack); };
		Application.logMessageReceived += m_onLog;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= m_onLog;
	}

	[Fact]
	public void ChatJoinsAChannelAndReceives()
	{
		SignInToHome("Chatter");
		// The task is not added, so its view (the chat panels) is not built here - the home header
		// tests run it with its panels; its messages are handled as the scheduler hands them on. The
		// client's one-second send interval, which the join packet keeps too, counts from the task's
		// creation.
		var chat = new ChatTask();
		string me = G.UserInfo.FriendCode;
		IList<string> members = null;
		var received = new List<KeyValuePair<string, string>>();
		chat.channelMembersReceivedCallback += codes => members = codes;
		chat.chatMessageReceiveCallback += (code, name, hair, face, msg, type, time) => received.Add(new KeyValuePair<string, string>(code, msg));
		Thread.Sleep(1100);

		// As a battle or the lobby asks: the chat/channel answer opens the socket, and the join packet
		// (friend code, channel, password hash) makes the server list this player on the channel.
		// (The answer's handler then shows the channel number on the unbuilt view and stops there.)
		chat.HandleMessage(new LANRIVEX.Task.Message(TaskType.ChatTask, ChatTask.MessageID_ChatConnect, null));
		Assert.True(Wait(() => members != null && members.Contains(me)));
		int channel = s_server.ChatChannelOf(me);
		Assert.True(channel > 0);

		string ann = s_server.AddPlayer("Ann");
		s_server.SendChat(ann, channel, "hello");
		Assert.True(Wait(() => received.Contains(new KeyValuePair<string, string>(ann, "hello"))));

		// An empty line is dropped before the send (which would reach the unbuilt view); a banned
		// word is masked as the input's submit does.
		chat.HandleMessage(new LANRIVEX.Task.Message(TaskType.ChatTask, ChatTask.MessageID_SendMessageToCurrentTab, new ChatMessageArgument(string.Empty, G.UserInfo.username, 0, 0, eCHAT_MESSAGE_TYPE.CHANNEL)));
		Assert.Equal("you **********", G.chatDirtyWordManager.Convert("you idiot"));
	}

	// The feature ids of the fellowship screens (the footer's fellow button) and the other player's profile.
	static readonly int[] s_companyFeatures = { 17, 16 };

	/// <summary>The home, with the company screens unlocked on the server (what an earlier test left logs no more).</summary>
	string SignInToCompanyHome(string name)
	{
		s_server.StartFeatures.AddRange(s_companyFeatures);
		try
		{
			string me = SignInToHome(name);
			m_exceptions.Clear();
			return me;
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

	const string Guild = "Grp_guild/pre_Grp_company_guild(Clone)/";

	/// <summary>The joined top's guild banner opens the guild's info; its leave button asks, and OK leaves.</summary>
	static void LeaveOnTheInfoPanel(string group)
	{
		int panels = UnityEngine.Object.FindObjectsOfType<PnlGuildInfoComponent>().Length;
		Press(Company, Guild + "Grp_join/Grp_banner/Btn_info");
		// The info panel opens anew each time (an earlier one stays closed).
		Assert.True(Wait(() => UnityEngine.Object.FindObjectsOfType<PnlGuildInfoComponent>().Length > panels));
		Transform info = UnityEngine.Object.FindObjectsOfType<PnlGuildInfoComponent>().Last().transform;
		Assert.True(info.Find(group).gameObject.activeSelf);
		info.Find(group + "/Btn_withdraw").SendMessage("OnClick");
		Press("Grp_modal", "Grp_buttons2/Btn_1");
		Assert.True(Wait(() => G.UserInfo.GuildID == 0 && Shown(Company, Guild + "Grp_notJoin")));
	}

	[Fact]
	public void GuildCreatedJoinedAndLeftOnTheCompanyScreens()
	{
		int knights = s_server.CreateGuild(s_server.AddPlayer("Carol"), "Knights of Carol");
		string me = SignInToCompanyHome("Guildsman");
		OpenCompany();
		Press(Company, "Grp_tab/Btn_guild");

		// Not in a guild: the create button's panel makes one with the name typed in.
		Press(Company, Guild + "Grp_notJoin/Btn_create");
		const string make = "pre_Pnl_Guild_Make(Clone)";
		Assert.True(Wait(() => Shown(make, "Input_name")));
		GameObject.Find(make).transform.Find("Input_name").GetComponent<UIInput>().value = "Wanderers";
		Press(make, "Btn_create");
		Assert.True(Wait(() => Shown("Grp_modal", "Grp_buttons1/Btn_0")));
		Assert.EndsWith(LANRIVEX.Tables.String.ConvertString(394227u), GameObject.Find("Grp_modal").transform.Find("Lbl_text").GetComponent<UILabel>().text);
		Press("Grp_modal", "Grp_buttons1/Btn_0");
		Assert.True(Wait(() => Shown(Company, Guild + "Grp_join") && GameObject.Find(Company).transform.Find(Guild + "Grp_join/Grp_banner/Lbl_name").GetComponent<UILabel>().text == "Wanderers"));
		int wanderers = G.UserInfo.GuildID;
		Assert.NotEqual(0, wanderers);
		Assert.Equal(G.UserInfo.FriendCode, G.GuildModel.Guild.OwnerFriendCode);

		// Home and back: the home's area info keeps the player in the guild.
		Press("Pnl_HeaderFooter(Clone)", "Grp_header/Btn_back");
		Assert.True(Wait(() => !G.taskScheduler.IsTask(TaskType.CompanyTask) && UnityEngine.Object.FindObjectOfType<LobbyScreenComponent>() != null
			&& UnityEngine.Object.FindObjectOfType<LobbyScreenComponent>().IsOpened, 30));
		Assert.Equal(wanderers, G.UserInfo.GuildID);
		OpenCompany();
		Press(Company, "Grp_tab/Btn_guild");
		Assert.True(Wait(() => Shown(Company, Guild + "Grp_join") && GameObject.Find(Company).transform.Find(Guild + "Grp_join/Grp_banner/Lbl_name").GetComponent<UILabel>().text == "Wanderers"));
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
}
