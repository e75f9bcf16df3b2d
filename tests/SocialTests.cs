// Jobs 13, 14 and 15 behind the expiry check: after the title's sign-in, the chat task, the friend
// and block-list models and the guild model run against the game-server stand-in and its chat
// WebSocket (job 18's gift inbox runs on its screen in LobbyScreenTests). Each test begins behind
// the screen, at the task message or model call the screen makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LANRIVEX.Api;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class SocialTests
{
	static readonly GameServer s_server = TestServer.Instance;

	[Fact]
	public void ChatJoinsAChannelAndReceives()
	{
		SignInWithCommonData();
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

	[Fact]
	public void FriendRequestAcceptedAndUserBlocked()
	{
		SignInWithCommonData();
		string me = G.UserInfo.FriendCode;
		string ann = s_server.AddPlayer("Ann");
		string bob = s_server.AddPlayer("Bob");
		s_server.RequestFriendship(ann, me);

		List<Friend> approval = null, friends = null, blocked = null;
		G.FriendModel.UpdateApprovalFriends(list => approval = list);
		Assert.True(Wait(() => approval != null));
		G.FriendModel.UpdateCurrentFriends(list => friends = list);
		Assert.True(Wait(() => friends != null));
		Assert.Empty(friends);
		Friend request = Assert.Single(approval);
		Assert.Equal("Ann", request.Name);

		bool accepted = false;
		G.FriendModel.SendFriendAccept(request, () => accepted = true);
		Assert.True(Wait(() => accepted));
		Assert.Empty(G.FriendModel.ApprovalFriends.Value);
		friends = null;
		G.FriendModel.UpdateCurrentFriends(list => friends = list);
		Assert.True(Wait(() => friends != null));
		Assert.Equal(ann, Assert.Single(friends).FriendCode);
		Assert.True(G.FriendModel.IsFriend(ann));

		bool done = false;
		G.BlockListModel.UserBlockUser(bob, () => done = true);
		Assert.True(Wait(() => done));
		G.BlockListModel.UpdateBlockingUsers(list => blocked = list);
		Assert.True(Wait(() => blocked != null));
		Assert.Equal("Bob", Assert.Single(blocked).Name);
	}

	[Fact]
	public void GuildSearchedCreatedAndLeft()
	{
		SignInWithCommonData();
		string carol = s_server.AddPlayer("Carol");
		s_server.CreateGuild(carol, "Knights of Carol");
		var screen = LANRIVEX.Tables.ApiErrorConfig.eSCREENID.GUILD_INFO;

		List<GuildSummary> found = null;
		G.GuildModel.SearchGuild("Knights", -1, -1, list => found = list, screen);
		Assert.True(Wait(() => found != null));
		Assert.Equal("Knights of Carol", Assert.Single(found).Name);

		Guild created = null;
		G.GuildModel.CreateGuild("Wanderers", guild => created = guild, error => { }, screen);
		Assert.True(Wait(() => created != null));
		Assert.Equal(G.UserInfo.FriendCode, created.OwnerFriendCode);
		// As the guild screen does once the guild is made.
		G.UserInfo.GuildID = created.Id;

		bool left = false;
		G.GuildModel.LeaveGuild(() => left = true, screen);
		Assert.True(Wait(() => left));
		Assert.Equal(0, G.UserInfo.GuildID);
		found = null;
		G.GuildModel.SearchGuild("Wanderers", -1, -1, list => found = list, screen);
		Assert.True(Wait(() => found != null));
		Assert.Empty(found);
	}

	[Fact]
	public void NotAGuildMemberAnswerClearsTheLocalGuild()
	{
		SignInWithCommonData();
		// The player still holds the id of a guild it was expelled from while away.
		G.UserInfo.GuildID = s_server.CreateGuild(s_server.AddPlayer("Dave"), "Expellers");
		bool answered = false;
		G.GuildModel.UpdateCurrentMemberNum(codes => answered = true, LANRIVEX.Tables.ApiErrorConfig.eSCREENID.GUILD_INFO);
		Assert.EndsWith("ギルドのメンバーではありません", CloseErrorDialog());
		Assert.True(Wait(() => G.UserInfo.GuildID == 0));
		Assert.False(answered);
	}
}
