// The gacha screens: the top opened from the home footer's gacha button lists the draws the
// game server answers, and a draw started from the screen's own button pays its stones and plays the
// result; without stones it offers the stone store.
using System.Linq;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

public class GachaScreenTests : System.IDisposable
{
	readonly ExceptionLog m_exceptions = new ExceptionLog();

	public void Dispose()
	{
		m_exceptions.Dispose();
		Engine.Reset();
	}

	/// <summary>The active part at the path under the part found by its name ("Grp_x/Btn_y").</summary>
	static Transform Part(string path)
	{
		string[] names = path.Split(new[] { '/' }, 2);
		GameObject go = GameObject.Find(names[0]);
		Transform t = go == null || names.Length == 1 ? (go == null ? null : go.transform) : go.transform.Find(names[1]);
		return t != null && t.gameObject.activeInHierarchy ? t : null;
	}

	static void Press(string name)
	{
		Part(name).SendMessage("OnClick");
	}

	/// <summary>
	/// The home as the sign-in opens it for a player the server gave stones; then the footer's gacha
	/// button, and frames until the top's banner shows.
	/// </summary>
	static string OpenGachaTop(int stones)
	{
		TestServer.Instance.StartFreeStones = stones;
		string me;
		try
		{
			me = TestGame.SignInToHome("Drawer");
		}
		finally
		{
			TestServer.Instance.StartFreeStones = 0;
		}
		Press("Grp_footer/Btn_gacha");
		Assert.True(TestGame.Wait(() => Part("Grp_banner") != null));
		Engine.RunFrames(5);
		return me;
	}

	[Fact]
	public void TheTopListsTheDrawsAndItsButtonDrawsALotForStones()
	{
		// The footer's gacha button opens the top over the draws gacha/list answers: one draw of 5 stones.
		string me = OpenGachaTop(10);
		Assert.Equal("10", Part("Grp_consumeItem/Lbl_count").GetComponent<UILabel>().text);
		Assert.Equal("5", Part("Btn_single/Lbl_price").GetComponent<UILabel>().text);
		Assert.Equal("2", Part("Btn_single/Grp_count/Lbl_count").GetComponent<UILabel>().text);
		Assert.True(Part("Btn_single").GetComponent<UIButton>().isEnabled);

		// The single draw asks first; its OK draws one lot for 5 stones, and the result plays.
		var owned = G.ItemInventory.Inventory.Select(item => item.Id).ToList();
		Press("Btn_single");
		Engine.RunFrames(2);
		Press("Grp_modal/Grp_buttons2/Btn_1");
		Assert.True(TestGame.Wait(() => G.UserInfo.stone.free_stone == 5));
		Assert.Equal(5, TestServer.Instance.FreeStones(me));
		// Each tap moves the result on: the start, the goddess, the item shown by name, then the list of what was drawn.
		string shown = null;
		Assert.True(TestGame.Wait(() =>
		{
			if (Part("Lbl_itemName") != null) shown = Part("Lbl_itemName").GetComponent<UILabel>().text;
			if (Part("Btn_screen") != null) Press("Btn_screen");
			return Part("Grid_items").Cast<Transform>().Count(icon => icon.gameObject.activeSelf) == 1;
		}));
		Assert.Equal(G.ItemInventory.Inventory.Single(item => !owned.Contains(item.Id)).Master.name_str_id, shown);

		// Closing the list reloads the draws and the top shows again with the stones left.
		Press("Btn_closeResult");
		Assert.True(TestGame.Wait(() => Part("Grp_consumeItem/Lbl_count").GetComponent<UILabel>().text == "5"));
		Assert.Equal("1", Part("Btn_single/Grp_count/Lbl_count").GetComponent<UILabel>().text);
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}

	[Fact]
	public void TheTopShowsTheItemsTheDrawFeatures()
	{
		GameServer.Gacha gacha = TestServer.Instance.Gachas.Single();
		gacha.Pickup.Add(16384);
		try
		{
			OpenGachaTop(0);
			var featured = new LANRIVEX.Tables.Item(16384);
			Assert.True(TestGame.Wait(() => Part("Grp_pickup/Lbl_name") != null && Part("Grp_pickup/Lbl_name").GetComponent<UILabel>().text == featured.name_str_id));
			Assert.Equal(featured.atk.ToString(), Part("Grp_pickup/Lbl_attack").GetComponent<UILabel>().text);

			// Without stones the draw's OK says so, and the dialog's shop button opens the stone store.
			Press("Btn_single");
			Engine.RunFrames(2);
			Press("Grp_modal/Grp_buttons2/Btn_1");
			string shortOfStones = G.stringsParamHolder.Param<string>(95559, 1);
			Assert.False(string.IsNullOrEmpty(shortOfStones));
			Assert.True(TestGame.Wait(() => Part("Grp_modal/Lbl_text") != null && Part("Grp_modal/Lbl_text").GetComponent<UILabel>().text.EndsWith(shortOfStones)));
			Press("Grp_modal/Grp_buttons2/Btn_1");
			Transform store = GameObject.Find("pre_Pnl_Store_Top_NoTab(Clone)").transform;
			Assert.True(TestGame.Wait(() => store.Find("Collision").gameObject.activeSelf));
			Assert.Equal("0", store.Find("Grp_currency/Lbl_count").GetComponent<UILabel>().text);
			Engine.RunFrames(30);
			Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
		}
		finally
		{
			gacha.Pickup.Clear();
		}
	}

	[Fact]
	public void OnceTheGachaIsReleasedTheTopsShopButtonOpensTheStoneStore()
	{
		// A player the gacha feature (12) was released to: the top shows the shop button without its lock.
		TestServer.Instance.StartFeatures.Add(12);
		try
		{
			OpenGachaTop(0);
		}
		finally
		{
			TestServer.Instance.StartFeatures.Remove(12);
		}
		Assert.Null(Part("Btn_shop/Lock"));
		Press("Btn_shop");
		Assert.True(TestGame.Wait(() => GameObject.Find("pre_Pnl_Store_Top_NoTab(Clone)") != null
			&& GameObject.Find("pre_Pnl_Store_Top_NoTab(Clone)").transform.Find("Collision").gameObject.activeSelf));
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}
}
