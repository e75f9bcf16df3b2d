// The items' evolve and multiple-sell screens, from the home: the footer's character button, then the
// menu's evolve and sell buttons open ItemEvolveTask's base-item list and ItemMultipleSellTask's item
// list; taps on the list's own icons pick the items (a second tap drops one),
// the screens' evolve and sell buttons send item/evolve and item/sell, and what the code refuses
// (evolving an item below its level cap, selling an equipped item) sends nothing.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class ItemEvolveSellScreenTests : CharacterMenuScreenTests
{
	const uint LongSword = 4096, ShortSword = 8192, BroadSword = 12288, KnightSword = 16384, KnightArmour = 6819840;

	[Fact]
	public void AnItemAtItsLevelCapIsEvolvedOnTheScreenAndOneBelowItCannotBe()
	{
		OpenFromCharacterMenu("Grp_menu/Btn_evolve");
		Check(Wait(() => Icon<EvolveBaseSelectItemIconComponent>(KnightSword) != null));
		Transform detail = Object.FindObjectOfType<EvolveMixDetailComponent>().transform;

		// The refusal: a level-1 sword shows its level below the cap and its evolve button sends nothing.
		int evolved = TestServer.Instance.Answered("item/evolve");
		Tap(Icon<EvolveBaseSelectItemIconComponent>(LongSword));
		Check(Wait(() => Label(detail, "Grp_level/Lbl_level") == "1"));
		Assert.Equal("30", Label(detail, "Grp_level/Lbl_levelMax"));
		detail.Find("Btn_evolve").gameObject.SendMessage("OnClick");
		Engine.RunFrames(30);
		Assert.Equal(evolved, TestServer.Instance.Answered("item/evolve"));

		// The knight's sword at level 30: its price, then the evolve button's call and the new cap shown.
		Tap(Icon<EvolveBaseSelectItemIconComponent>(KnightSword));
		Check(Wait(() => Label(detail, "Grp_level/Lbl_level") == "30"));
		Assert.Equal("5,000", Label(detail, "Btn_evolve/Lbl_price"));
		detail.Find("Btn_evolve").gameObject.SendMessage("OnClick");
		Check(Wait(() => TestServer.Instance.Answered("item/evolve") == evolved + 1 && Label(detail, "Grp_level/Lbl_levelMax") == "50"));
		Assert.Equal(1, (int)G.ItemInventory.Inventory.First(item => item.MasterItemId == KnightSword).Evolution);
		Assert.Equal((uint)TestServer.Instance.StartGold - 5000, G.UserInfo.gold);

		// The list's material button opens the evolve materials held: four rows of three, the last
		// row's only the middle one; the player holds none of them.
		Object.FindObjectOfType<EvolveBaseSelectItemListPanelComponent>().transform.Find("Btn_evolveMaterial").gameObject.SendMessage("OnClick");
		EvolveItemInventoryComponent materials = null;
		Check(Wait(() => G.taskScheduler.GetTask(TaskType.EvolveItemInventory) != null && (materials = Object.FindObjectOfType<EvolveItemInventoryComponent>()) != null));
		EvolveItemCountIconComponent[] shown = materials.GetComponentsInChildren<EvolveItemCountIconComponent>();
		Assert.Equal(10, shown.Length);
		Assert.All(shown, icon => Assert.Equal("0", Label(icon.transform, "Lbl_count")));
		Check(m_exceptions.Count == 0);
	}

	[Fact]
	public void TwoItemsTappedOnTheListAreSoldAndAnEquippedOneCannotBeChosen()
	{
		OpenFromCharacterMenu("Grp_menu/Btn_sell");
		ItemMultipleSellTask task = null;
		Check(Wait(() => (task = G.taskScheduler.GetTask(TaskType.ItemSell) as ItemMultipleSellTask) != null
			&& Icon<SellSelectItemIconComponent>(ShortSword) != null));
		Transform list = Object.FindObjectOfType<SelectSellItemIconListComponent>().transform;

		// The refusal: the armour the knight wears is shown but its icon takes no tap.
		SellSelectItemIconComponent armour = Icon<SellSelectItemIconComponent>(KnightArmour, item => item.IsEquiped());
		Assert.False(armour.IsEnabled);
		foreach (uint master in new[] { ShortSword, BroadSword, LongSword })
		{
			Tap(Icon<SellSelectItemIconComponent>(master));
			Check(Wait(() => task.Properties.SelectedItems.Any(item => item.MasterItemId == master)));
		}
		// A second tap takes the long sword out of the selection.
		Tap(Icon<SellSelectItemIconComponent>(LongSword));
		Check(Wait(() => !task.Properties.SelectedItems.Any(item => item.MasterItemId == LongSword)));
		// The price shown is the items' master cost; the gold paid is what the server answers.
		int price = task.Properties.SelectedItems.Sum(item => (int)item.Master.cost);
		Assert.Equal(price.ToString(), Label(list, "Btn_sell/Lbl_price"));

		// The sell button asks first; its OK sends item/sell and the list loses the two swords.
		int sold = TestServer.Instance.Answered("item/sell");
		list.Find("Btn_sell").gameObject.SendMessage("OnClick");
		Check(Wait(() => GameObject.Find("Grp_modal") != null && GameObject.Find("Grp_modal").activeInHierarchy));
		GameObject.Find("Grp_modal").transform.Find("Grp_buttons2/Btn_1").gameObject.SendMessage("OnClick");
		Check(Wait(() => TestServer.Instance.Answered("item/sell") == sold + 1 && Icon<SellSelectItemIconComponent>(ShortSword) == null));
		Assert.Null(Icon<SellSelectItemIconComponent>(BroadSword));
		Assert.NotNull(Icon<SellSelectItemIconComponent>(LongSword));
		Assert.Equal((uint)(TestServer.Instance.StartGold + price), G.UserInfo.gold);
		Assert.Equal("0", Label(list, "Btn_sell/Lbl_price"));
		Check(m_exceptions.Count == 0);
	}

	/// <summary>The shown icon of an item of that master id (and, if given, that kind), or null.</summary>
	static T Icon<T>(uint master, System.Func<ItemInfo, bool> which = null) where T : ItemIconComponent
	{
		return Object.FindObjectsOfType<T>().FirstOrDefault(icon => icon.gameObject.activeInHierarchy && icon.currentItemInfo != null
			&& icon.currentItemInfo.MasterItemId == master && (which == null || which(icon.currentItemInfo)));
	}
}
