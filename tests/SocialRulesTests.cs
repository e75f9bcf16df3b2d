// Rules the social jobs rest on: friend-list order, the friendship model's request lists, guild
// membership and master checks, the lobby balloon's expiry, the chat socket's send limit, the block
// list and the gift inbox's fetch and new-gift alert.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LANRIVEX.Api;
using LANRIVEX.Model;
using LANRIVEX.Task;
using LANRIVEX.Utils;
using UniRx;
using UnityEngine;
using Xunit;
using static TestGame;
using Message = LANRIVEX.Api.Message;

public class SocialRulesTests
{
	/// <summary>
	/// One server instance is shared by every test, so each test adds its own players under fresh
	/// names rather than relying on an empty server.
	/// </summary>
	static readonly GameServer s_server = TestServer.Instance;

	// ---- friends -----------------------------------------------------------------------------------

	static Friend F(string code, int level, int? rank)
	{
		return new Friend { FriendCode = code, Level = level, ArenaRankNullable = rank };
	}

	[Fact]
	public void FriendOrderPutsUnrankedPlayersLastEitherWayAndDescendingPutsTheLargerFirst()
	{
		Friend third = F("3", 10, 3), first = F("1", 20, 1), unranked = F("u", 99, null);
		var list = new List<Friend> { unranked, third, first };

		// Ascending by rank gives ranks 1, 3, then unranked; descending reverses only the ranked
		// two (3, 1) and still ends with the unranked player; descending by level orders 99, 20,
		// 10.
		list.Sort((a, b) => FriendCompareTo.CompareTo(a, b, FriendCompareTo.eFriendCompareType.ArenaRank, false));
		Assert.Equal(new[] { first, third, unranked }, list);
		list.Sort((a, b) => FriendCompareTo.CompareTo(a, b, FriendCompareTo.eFriendCompareType.ArenaRank, true));
		Assert.Equal(new[] { third, first, unranked }, list);
		list.Sort((a, b) => FriendCompareTo.CompareTo(a, b, FriendCompareTo.eFriendCompareType.Level, true));
		Assert.Equal(new[] { unranked, first, third }, list);
	}

	[Fact]
	public void ARequestToAStrangerWaitsAsApplyingAndCancelAndRejectDropOnlyTheListedCodes()
	{
		var model = new FriendshipModel(true);
		var applying = new List<int>();
		// The subscription records the list size at each emission; the leading 0 is the empty list
		// at subscribe time.
		model.ApplyingFriends.Subscribe(list => applying.Add(list.Count));

		model.SendFriendRequest(F("21", 1, null), null);
		model.SendFriendRequest(F("22", 1, null), null);
		Assert.True(model.IsApplying("21"));
		Assert.False(model.IsFriend("21"));

		bool cancelled = false;
		// "nobody" is not being applied to, so the cancel drops only "21"; the callback still
		// runs, and the list emits once more (2 to 1).
		model.CancelFriendRequest(new List<string> { "21", "nobody" }, () => cancelled = true);
		Assert.True(cancelled);
		Assert.False(model.IsApplying("21"));
		Assert.True(model.IsApplying("22"));
		Assert.Equal(new[] { 0, 1, 2, 1 }, applying);

		model.UpdateApprovalFriends(null);
		model.RejectFriendRequest("31", null);
		// The list the update filled, minus the rejected "31", leaves "32", "33" and "34" in that
		// order.
		Assert.Equal(new[] { "32", "33", "34" }, model.ApprovalFriends.Value.Select(friend => friend.FriendCode));
	}

	[Fact]
	public void AcceptingARequestIsRefusedOnceTheFriendListIsFull()
	{
		SignInToHome();
		string ann = s_server.AddPlayer("Ann");
		s_server.RequestFriendship(ann, G.UserInfo.FriendCode);
		List<Friend> approval = null;
		G.FriendModel.UpdateApprovalFriends(list => approval = list);
		Assert.True(Wait(() => approval != null));
		Friend request = Assert.Single(approval);
		List<Friend> friends = G.FriendModel.CurrentFriends.Value;
		try
		{
			var screen = new FriendListController();
			// Placeholder friends up to Constants.FRIENDSHIP_MAXIMUM make the list full, so the
			// approve button must refuse before any accept request reaches the server.
			G.FriendModel.CurrentFriends.Value = Enumerable.Range(0, Constants.FRIENDSHIP_MAXIMUM).Select(i => F("f" + i, 1, null)).ToList();
			int accepted = s_server.Answered("friendship/accept");
			screen.OnApprovalBannerButton(OperationFriendBannerListUIComponent.ButtonType.ApprovalButton, request);
			Engine.RunFrames(5);
			Assert.Equal(accepted, s_server.Answered("friendship/accept"));
			Assert.False(G.FriendModel.IsFriend(ann));

			// Freeing one slot lets the same banner button accept the same request.
			G.FriendModel.CurrentFriends.Value.RemoveAt(0);
			screen.OnApprovalBannerButton(OperationFriendBannerListUIComponent.ButtonType.ApprovalButton, request);
			Assert.True(Wait(() => G.FriendModel.IsFriend(ann)));
		}
		finally
		{
			// G.FriendModel is global, so the real friend list is restored for later tests.
			G.FriendModel.CurrentFriends.Value = friends;
		}
	}

	[Fact]
	public void BlockingTwiceListsTwiceUntoldAndUnblockDropsBothAndTells()
	{
		SignInToHome();
		string bob = s_server.AddPlayer("Bob");
		List<Friend> fetched = null;
		G.BlockListModel.UpdateBlockingUsers(list => fetched = list);
		Assert.True(Wait(() => fetched != null));

		var told = new List<int>();
		// Skip(1) drops the value emitted on subscribe, so each entry of told is a later change,
		// counted as the number of Bob's rows.
		using (G.BlockListModel.BlockingUsers.Skip(1).Subscribe(list => told.Add(list.Count(user => user.FriendCode == bob))))
		{
			int done = 0;
			G.BlockListModel.UserBlockUser(bob, () => done++);
			Assert.True(Wait(() => done == 1));
			G.BlockListModel.UserBlockUser(bob, () => done++);
			Assert.True(Wait(() => done == 2));
			// Blocking twice emits nothing, yet the list below holds Bob twice.
			Assert.Empty(told);
			Assert.Equal(2, G.BlockListModel.BlockingUsers.Value.Count(user => user.FriendCode == bob));

			G.BlockListModel.UserUnBlockUser(bob, () => done++);
			Assert.True(Wait(() => done == 3));
			// One unblock removes both of Bob's rows and emits once, with a count of 0.
			Assert.Equal(new[] { 0 }, told);
		}
	}

	// ---- guild -------------------------------------------------------------------------------------

	[Fact]
	public void GuildMembershipMasterAlertAndTheLeftGuildReset()
	{
		// The test overwrites the global user's code and guild id; the finally block puts them
		// back.
		string code = G.UserInfo.FriendCode;
		int guild = G.UserInfo.GuildID;
		try
		{
			var model = new GuildModel();
			G.UserInfo.FriendCode = "me";
			G.UserInfo.GuildID = 0;
			// A guild id of 0 means no guild, so it does not count as membership even when the ids
			// are equal.
			Assert.False(model.IsMember(0));
			G.UserInfo.GuildID = 7;
			Assert.True(model.IsMember(7));
			Assert.False(model.IsMember(8));

			// The join-request alert shows to the master alone, and only while requests wait.
			model.RequestedUsers.Add(F("x", 1, null));
			// A waiting request alone raises no alert; it needs the owner code to match the "me"
			// set above.
			Assert.False(model.IsAlertIcon());
			model.Guild.OwnerFriendCode = "me";
			Assert.True(model.IsAlertIcon());

			model.SearchGuilds = new List<GuildSummary> { new GuildSummary { Id = 3, OwnerFriendCode = "carol" } };
			// The owner check needs both the guild id and its owner code to match an entry in
			// SearchGuilds.
			Assert.True(model.IsSearchGuildMaster(3, "carol"));
			Assert.False(model.IsSearchGuildMaster(3, "me"));
			Assert.False(model.IsSearchGuildMaster(4, "carol"));

			bool reset = false;
			model.SetResetFunction(() => reset = true);
			// Leaving runs the reset callback, sets the user's guild id to 0 and empties the
			// request and search lists.
			model.NotGuildMember();
			Assert.True(reset);
			Assert.Equal(0, G.UserInfo.GuildID);
			Assert.False(model.IsGuildMaster);
			Assert.Empty(model.RequestedUsers);
			Assert.Empty(model.SearchGuilds);
		}
		finally
		{
			G.UserInfo.FriendCode = code;
			G.UserInfo.GuildID = guild;
		}
	}

	[Fact]
	public void AGuildSearchByNameDropsTheFiltersAndMinusOneMeansAny()
	{
		SignInToHome();
		// A new guild takes no one and joins freely (recruitment 0, initiation 0).
		int ravens = s_server.CreateGuild(s_server.AddPlayer("Rae"), "Ravens of Rae");
		var screen = LANRIVEX.Tables.ApiErrorConfig.eSCREENID.GUILD_INFO;
		// Runs one search through the global guild model, waits for its callback and returns the
		// found guild ids.
		Func<string, int, int, List<int>> search = (name, recruitment, initiation) =>
		{
			List<GuildSummary> found = null;
			G.GuildModel.SearchGuild(name, recruitment, initiation, list => found = list, screen);
			Assert.True(Wait(() => found != null));
			return found.Select(guild => guild.Id).ToList();
		};
		// The name matches, so the guild is found even though its 0, 0 settings differ from the 1,
		// 1 filters.
		Assert.Contains(ravens, search("Ravens of", 1, 1));
		// With no name, the filters apply: an initiation of 1 excludes this guild, whose
		// initiation is 0, while -1 accepts any value.
		Assert.DoesNotContain(ravens, search(string.Empty, 0, 1));
		Assert.Contains(ravens, search(string.Empty, 0, -1));
	}

	// ---- chat --------------------------------------------------------------------------------------

	[Fact]
	public void ALobbyBalloonIsEmptyWithoutASenderOrAfterThirtySeconds()
	{
		// G.gameDateTime is created only when no earlier test has set one, so an existing clock is
		// kept.
		if (G.gameDateTime == null)
		{
			G.gameDateTime = new TaskScheduler.GameDateTime();
		}
		uint now = DateTime.Now.DateTimeToUnixTime();
		Assert.False(new LobbyVisibleChatMessageData(eCHAT_MESSAGE_TYPE.CHANNEL, "a", "Ann", 1, 1, "hi", now - 5).IsEmpty());
		Assert.True(new LobbyVisibleChatMessageData(eCHAT_MESSAGE_TYPE.CHANNEL, "a", "Ann", 1, 1, "hi", now - 31).IsEmpty());
		Assert.True(new LobbyVisibleChatMessageData(eCHAT_MESSAGE_TYPE.CHANNEL, string.Empty, "Ann", 1, 1, "hi", now).IsEmpty());
	}

	[Fact]
	public void OnlyALeadingBracketedWordBecomesTheMessagesIcon()
	{
		// The leading "[smile]" becomes the "ico_chat_" sprite and is cut from the text, while the
		// later "[wave]" stays as text.
		var data = new ChatMessageData(eCHAT_MESSAGE_TYPE.CHANNEL, "a", "Ann", 1, 1, "[smile]hi [wave]", 0);
		Assert.Equal("ico_chat_smile", data.IconSpriteName);
		Assert.Equal("hi [wave]", data.Message);
		// Set reuses the same object; with no leading bracket the icon goes back to empty and the
		// text is kept whole.
		data.Set(eCHAT_MESSAGE_TYPE.CHANNEL, "a", "Ann", 1, 1, "hi [smile]", 0);
		Assert.Equal(string.Empty, data.IconSpriteName);
		Assert.Equal("hi [smile]", data.Message);
	}

	[Fact]
	public void TheChatSocketSendsOnlyWhileOpenAndAtMostOncePerSecond()
	{
		s_server.UseAsProxy();
		Engine.Reset();
		const string packet = "{\"id\":2,\"friend_code\":\"\"}";
		bool? sentAtOpen = null;
		var client = new WebSocketClient(socket => sentAtOpen = socket.Send(packet), (socket, text) => { });
		// Before Connect no socket is open, so Send refuses.
		Assert.False(client.Send(packet));

		client.Connect(s_server.ProxyUrl.Replace("http://", "ws://"), 5);
		// ChannelId takes the Connect argument at once, before the socket has opened.
		Assert.Equal(5u, client.ChannelId);
		// The join at the open is the socket's first send; the second counts from it.
		Assert.True(Wait(() => sentAtOpen != null));
		Assert.True(sentAtOpen.Value);
		Assert.False(client.Send(packet));
		// Sleeping 1.1 s moves past the one-second window that began with the join sent at the
		// open.
		Thread.Sleep(1100);
		Assert.True(client.Send(packet));
		Assert.False(client.Send(packet));

		client.Disconnect();
		// Disconnect sets the channel back to 0.
		Assert.Equal(0u, client.ChannelId);
	}

	// ---- gift inbox --------------------------------------------------------------------------------

	[Fact]
	public void TheInboxFetchesOnceAtATimeAndAlertsOnlyForGiftsNewerThanTheLastOpen()
	{
		// Counted before sign-in, so the wait below can tell the sign-in's own fetches apart from
		// this controller's.
		int home = s_server.Answered("inventory/messages");
		SignInToHome();
		const string key = "ServiceMessageDate";
		// The stored last-open time is kept so that the finally block can restore it or remove the
		// key.
		string saved = TerminalStorageParamator.Load(key, (string)null);
		try
		{
			// With no last-open time stored, the new gift counts as new and should raise the
			// alert.
			TerminalStorageParamator.DeleteKey(key);
			s_server.SendGift(G.UserInfo.FriendCode, (int)Message.MessageItemType.StackedItem, 1, 1, "Hi", TimeSpan.FromDays(7));
			var control = new ServiceMessageController();
			control.MakeUI();
			var alerts = new List<bool>();
			control.OnMessageReceiveComplete = (has, alert) => alerts.Add(alert);

			// The sign-in's own fetches (the header's and the home's at its open) are answered before this controller asks.
			Assert.True(Wait(() => s_server.Answered("inventory/messages") >= home + 2));
			int asked = s_server.Answered("inventory/messages");
			// Two calls in a row make only one server request and one callback; the second is not
			// sent while the first is still waiting.
			control.UpdateInventoryMessages();
			control.UpdateInventoryMessages();
			Assert.True(Wait(() => alerts.Count == 1));
			Engine.RunFrames(5);
			Assert.Equal(asked + 1, s_server.Answered("inventory/messages"));
			Assert.True(alerts[0]);

			// As the panel's open records it: a later open time leaves no gift new.
			TerminalStorageParamator.Save(key, (DateTime.Now.DateTimeToUnixTime() + 60).ToString());
			control.UpdateInventoryMessages();
			Assert.True(Wait(() => alerts.Count == 2));
			Assert.False(alerts[1]);
		}
		finally
		{
			// The key is deleted if it was absent before the test and rewritten otherwise, leaving
			// the device storage as it was found.
			if (saved == null)
			{
				TerminalStorageParamator.DeleteKey(key);
			}
			else
			{
				TerminalStorageParamator.Save(key, saved);
			}
		}
	}
}
