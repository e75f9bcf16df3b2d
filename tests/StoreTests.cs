// Jobs 12 and 20 behind the expiry check: after the title's sign-in, the store task and its buy and
// exchange routines and the option task's account link run against the game-server stand-in and
// the Android bridge stand-in, whose billing SDK never pays and whose account SDK is not signed in
// (the draw and the options run on their screens in GachaScreenTests and OptionScreenTests).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class StoreTests
{
	static readonly GameServer s_server = TestServer.Instance;

	static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	[Fact]
	public void StoreListsProductsAndAnUnpaidPurchaseGrantsNoStones()
	{
		SignInWithCommonData();
		string me = G.UserInfo.FriendCode;
		G.taskScheduler.AddTask(new StoreTask(), 50);
		Engine.RunFrames(2);

		// The lineup the lobby asks for: exchange lineups, then the products of product/list.
		bool updated = false;
		G.taskScheduler.SendMessage(TaskType.StoreTask, StoreTask.MessageID_UpdateStoreLineup, (Action)(() => updated = true));
		Assert.True(Wait(() => updated));
		Assert.True((bool)G.taskScheduler.SendMessage(TaskType.StoreTask, StoreTask.MessageID_ActiveStoreAlert, (int)eSTORE_TYPE.STONE));

		// A purchase: the billing SDK answers unavailable, so BuyRoutine stops and shows its error.
		G.UserInfo.stone = new global::UserInfo.StoneInfo(0, 0, 0);
		var product = new Product { ProductCode = "stone_10", ProductVersion = 1, Name = "Stone x10", StoreCategory = 1, Charged = 10, BonusItems = new List<MasterAbstractItem>() };
		var routine = new BuyRoutine(product, ok => { });
		routine.Run();
		// The routine stops at the first check and keeps its failure text, which it shows.
		Assert.True(Wait(() => Field<bool>(routine, "m_stopBuying")));
		Engine.RunFrames(5);
		Assert.Equal(LANRIVEX.Tables.String.ConvertString(393822u), Field<string>(routine, "m_buyErrorMessage"));
		Assert.Equal(0, s_server.FreeStones(me));
		Assert.Equal(0, G.UserInfo.stone.GetTotalStone());
	}

	[Fact]
	public void ExchangeTakesTheCurrencyAndSoldOutLineupIsRefused()
	{
		SignInWithCommonData();
		var lineup = new ExchangeStoreLineup { LineupId = 1, StoreCategory = 1 };
		bool? first = null, second = null;
		new BuyExchangeRoutine(lineup, ok => first = ok).Run();
		Assert.True(Wait(() => first.HasValue));
		Assert.True(first.Value);

		// The lineup allows one exchange: the second answers limit_exchange on the error path.
		new BuyExchangeRoutine(lineup, ok => second = ok).Run();
		Assert.EndsWith("交換できる上限に達しています", CloseErrorDialog());
		Assert.True(Wait(() => second.HasValue));
		Assert.False(second.Value);
	}

	[Fact]
	public void AccountLinkStopsAtTheNotSignedInAnswer()
	{
		SignInWithCommonData();
		G.taskScheduler.AddTask(new OptionTask(), 50);
		Engine.RunFrames(2);
		// The option menu's account link asks the token; not signed in, no link is registered.
		G.taskScheduler.SendMessage(TaskType.OptionTask, OptionTask.MessageID_OpenAccountRelation, null);
		Engine.RunFrames(5);
		Assert.Null(LinkAuth.GetLinkAuthToken());
		Assert.Null(s_server.LinkAuthTokenOf(G.UserInfo.FriendCode));

		// The title's link login asks the same token and reports failure.
		bool? linked = null;
		LinkLogin.Login(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.TITLE_LOGIN, ok => linked = ok);
		Assert.False(linked);
	}
}
