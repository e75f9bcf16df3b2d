// The store from the home: the lobby's store button opens the store, whose stone tab lists the game's
// products and whose purchase ends on the program's failure path (the billing stand-in never
// pays), and an exchange of the material tab (the draw runs on its screen in GachaScreenTests).
using System;
using System.Linq;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class StoreTests : IDisposable
{
	static readonly GameServer s_server = TestServer.Instance;
	readonly ExceptionLog m_exceptions = new ExceptionLog();

	public void Dispose()
	{
		m_exceptions.Dispose();
	}

	/// <summary>Presses the button at the path under the object of that name, when it is shown.</summary>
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

	static string Text(string root, string path)
	{
		return GameObject.Find(root).transform.Find(path).GetComponent<UILabel>().text;
	}

	// The server's exchange_store_category.accessory (the client reads its constants only once signed in).
	const int AccessoryCategory = 2;
	const string Lobby = "pre_Pnl_LobbyScreen(Clone)", Store = "pre_Pnl_Store_Top(Clone)";

	[Fact]
	public void TheStoneTabListsTheGamesProductsAndAPurchaseEndsUnpaid()
	{
		string me = SignInToHome("Buyer");
		// The store's stone tab lists the game's stone products that the platform store sells (pressed
		// while the home's own listing runs, the store opens on that listing); buying one ends unpaid.
		Press(Lobby, "Btn_store");
		Assert.True(Wait(() => Shown(Store, "Collision") && GameObject.Find(Store).transform.Find("Grp_storeTab/Btn_stone").GetComponent<UIButton>().isEnabled));
		Engine.RunFrames(5);
		Transform[] banners = GameObject.Find(Store).transform.Find("Scroll_store/Grp_stone/Grid_banners").Cast<Transform>().Where(b => b.gameObject.activeSelf).ToArray();
		Assert.Equal(s_server.Products.Select(p => p.Name).ToArray(), banners.Select(b => b.Find("Grp_single/Lbl_name").GetComponent<UILabel>().text).ToArray());
		banners[0].Find("Btn_banner").SendMessage("OnClick");
		const string check = "pre_Pnl_Store_Check(Clone)";
		Assert.True(Wait(() => Shown(check, "Collision")));
		int listed = s_server.Answered("product/list");
		Press(check, "Btn_buy");
		Assert.True(Wait(() => Shown("Grp_systemModal", "Grp_buttons1/Btn_0")));
		Assert.EndsWith(LANRIVEX.Tables.String.ConvertString(393822u), Text("Grp_systemModal", "Lbl_text"));
		Press("Grp_systemModal", "Grp_buttons1/Btn_0");
		// The store lists its products again after the failed purchase.
		Assert.True(Wait(() => s_server.Answered("product/list") > listed));
		Engine.RunFrames(10);
		Assert.Equal(0, s_server.FreeStones(me));
		Assert.Equal(0, G.UserInfo.stone.GetTotalStone());
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}

	[Fact]
	public void TheMaterialTabExchangesForStorePointsAndARefusalLeavesThePoints()
	{
		// The server's stacked_item.master_id.store_point.hero.
		const int points = 1;
		var lineup = new GameServer.Lineup { LineupId = 2, StoreCategory = AccessoryCategory, MasterItemId = 4096, CurrencyId = points, Cost = 10 };
		s_server.Lineups.Add(lineup);
		int[] start = { points, 10 };
		s_server.StartStackedItems.Add(start);
		try
		{
			int listed = s_server.Answered("product/list");
			SignInToHome("Trader");
			// Once the lobby's lineup is in, the store asks its own.
			Assert.True(Wait(() => s_server.Answered("product/list") > listed));
			Engine.RunFrames(5);
			Press(Lobby, "Btn_store");
			Assert.True(Wait(() => Shown(Store, "Collision") && GameObject.Find(Store).transform.Find("Grp_storeTab/Btn_material").GetComponent<UIButton>().isEnabled));
			Press(Store, "Grp_storeTab/Btn_material");
			Assert.True(Wait(() => Shown(Store, "Scroll_store/Grp_other/Grid_banners/pre_Grp_store_banner(Clone)")), "no lineup");
			Assert.Equal("10", Text(Store, "Grp_currency/Lbl_count"));

			// The server refuses the first exchange (lack of amount): the detail closes, the tab's lineup
			// is asked again, and nothing is taken.
			const string banner = "Scroll_store/Grp_other/Grid_banners/pre_Grp_store_banner(Clone)/Btn_banner", detail = "pre_Pnl_Store_Check(Clone)";
			Press(Store, banner);
			Assert.True(Wait(() => Shown(detail, "Collision")));
			s_server.FailNext("exchange_store/exchange", 272, "lack of amount");
			int asked = s_server.Answered("exchange_store/lineups");
			Press(detail, "Btn_buy");
			Assert.EndsWith("交換に必要なアイテムが足りません", CloseErrorDialog());
			Assert.True(Wait(() => !Shown(detail, "Collision") && s_server.Answered("exchange_store/lineups") > asked));
			Assert.Equal(10u, G.StackedItemInventory.GetCount((uint)points));

			// The exchange itself: the points are paid, the item is the player's, and the OK dialog names it.
			Press(Store, banner);
			Press(detail, "Btn_buy");
			Assert.True(Wait(() => Shown("Grp_modal", "Grp_buttons1/Btn_0")));
			Assert.EndsWith("ロングソード" + LANRIVEX.Tables.String.ConvertString(393830u), Text("Grp_modal", "Lbl_text"));
			Assert.Equal(0u, G.StackedItemInventory.GetCount((uint)points));
			Press("Grp_modal", "Grp_buttons1/Btn_0");
			Assert.True(Wait(() => Text(Store, "Grp_currency/Lbl_count") == "0"));
			Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
		}
		finally
		{
			s_server.Lineups.Remove(lineup);
			s_server.StartStackedItems.Remove(start);
		}
	}
}
