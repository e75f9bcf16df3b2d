// The rules the gacha and store jobs rest on, through the program's own classes: a draw's
// session, cost and limit, a draw group's multi-draw count, price and locks, the store's item
// data, the store check of a product and the purchase info sent with it. Data and server
// constants as ItemRulesTests loads them.
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using Xunit;

public class StoreRulesTests
{
	/// <summary>
	/// Master ids used as items. LongSword serves as a plain, non-stacked item: a bonus item and a
	/// cost that cannot pay. Monolith serves as a stacked item that pays for draws.
	/// </summary>
	const uint LongSword = 4096, Monolith = 15736832;

	/// <summary>
	/// Runs the check with the store's limit types told apart (the stand-in server's constants
	/// give them all one value), then puts them back.
	/// </summary>
	static void WithLimitTypes(Action check)
	{
		// The three limit types are static properties of Constants, so they are read and written
		// through reflection with a null target.
		var names = new[] { "STORE_LIMIT_TYPE_UNLIMITED", "STORE_LIMIT_TYPE_TOTAL", "STORE_LIMIT_TYPE_DAILY" };
		var kept = names.Select(name => typeof(Constants).GetProperty(name).GetValue(null)).ToArray();
		try
		{
			// Gives UNLIMITED, TOTAL and DAILY the values 0, 1 and 2, so the checks can tell the
			// three apart.
			for (int i = 0; i < names.Length; i++) typeof(Constants).GetProperty(name: names[i]).SetValue(null, i);
			check();
		}
		finally
		{
			// Runs in finally so the kept values return even when an assertion in the check
			// throws; other tests read the same static Constants.
			for (int i = 0; i < names.Length; i++) typeof(Constants).GetProperty(names[i]).SetValue(null, kept[i]);
		}
	}

	/// <summary>
	/// Builds a single gacha of type 1 that costs cost units of the stacked item consumeId.
	/// LimitType is read at call time, so inside WithLimitTypes it is 0.
	/// </summary>
	static GachaData Draw(int viewType, uint consumeId, int cost)
	{
		return new GachaData(new GachaInfo
		{
			GachaType = 1, ViewType = viewType, LimitType = Constants.STORE_LIMIT_TYPE_UNLIMITED,
			ConsumeItem = new MasterAbstractItem { ItemType = LANRIVEX.Api.Message.MessageItemType.StackedItem, Id = (int)consumeId, Count = cost },
		});
	}

	[Fact]
	public void ADrawNeedsItsSessionItsCostAndALotLeft()
	{
		ItemRulesTests.LoadData();
		// With a balance of 5 and a cost of 5 the draw is allowed; a balance of 4 is one short, so
		// it is refused.
		G.UserInfo.stone = new global::UserInfo.StoneInfo(5, 0, 0);
		GachaData draw = Draw(Constants.GACHA_VIEW_TYPE_SINGLE, EtcItemData.Stone.IdForFree, 5);
		Assert.True(draw.CanDrawing);
		G.UserInfo.stone = new global::UserInfo.StoneInfo(4, 0, 0);
		Assert.False(draw.CanDrawing);

		// Start time inclusive, end time exclusive; no schedule is always open.
		int now = (int)DateTimeExtensions.DateTimeToUnixTime(DateTime.Now);
		// Times are in Unix seconds. The margins of 5, 50 and 100 keep each case stable if the
		// clock ticks between now and the check.
		draw.Master.StartAtNullable = now - 5;
		draw.Master.EndAtNullable = now + 100;
		Assert.True(draw.InSession);
		// An end time already past closes the session, and IsEnable follows InSession.
		draw.Master.EndAtNullable = now - 1;
		Assert.False(draw.InSession);
		Assert.False(draw.IsEnable);
		draw.Master.StartAtNullable = now + 50;
		draw.Master.EndAtNullable = now + 100;
		Assert.False(draw.InSession);

		// Only a stacked item pays.
		GachaData byItem = Draw(Constants.GACHA_VIEW_TYPE_SINGLE, LongSword, 1);
		// The item type is changed after the draw is built, so only the pay rule changes while the
		// id and count stay the same.
		byItem.Master.ConsumeItem.ItemType = LANRIVEX.Api.Message.MessageItemType.Item;
		Assert.Equal(0u, byItem.ConsumeItemAvailability);
		Assert.False(byItem.IsStoneGacha);

		WithLimitTypes(() =>
		{
			// Built inside the limit-type scope, so the draw starts as UNLIMITED (0) before it is
			// switched to TOTAL (1).
			GachaData limited = Draw(Constants.GACHA_VIEW_TYPE_SINGLE, EtcItemData.Stone.IdForFree, 1);
			limited.Master.LimitType = Constants.STORE_LIMIT_TYPE_TOTAL;
			// Under a total limit, no draws left disables the draw and one left enables it.
			limited.Master.RemainingCountNullable = 0;
			Assert.False(limited.IsEnable);
			limited.Master.RemainingCountNullable = 1;
			Assert.True(limited.IsEnable);
		});
	}

	[Fact]
	public void AMonolithMultiDrawTakesWhatIsAffordableBetweenTwoAndTen()
	{
		ItemRulesTests.LoadData();
		// The group gets no other inputs here; only the single and ten-draw entries added below
		// feed its counts.
		var group = new GachaTypeGroupData(null, null, null);
		group.AddData(Draw(Constants.GACHA_VIEW_TYPE_SINGLE, Monolith, 10));
		group.AddData(Draw(Constants.GACHA_VIEW_TYPE_MULTIPLE10, Monolith, 10));

		// 30 Monolith at 10 per draw gives 30 / 10 = 3 draws for a price of 3 × 10 = 30. The same
		// 30 covers three single draws.
		G.StackedItemInventory.Inventory = new List<StackedItemInfo> { new StackedItemInfo(Monolith, 30) };
		Assert.Equal(3u, group.MultipleDrawingCount);
		Assert.Equal(30u, group.MultipleDrawingPrice);
		Assert.False(group.IsLockMultipleButton);
		Assert.Equal(3u, group.SingleDrawingPossibilityCount);

		// Below two draws' worth the count stays at two and the button is locked.
		G.StackedItemInventory.Inventory = new List<StackedItemInfo> { new StackedItemInfo(Monolith, 15) };
		Assert.Equal(2u, group.MultipleDrawingCount);
		Assert.Equal(20u, group.MultipleDrawingPrice);
		Assert.True(group.IsLockMultipleButton);
		Assert.False(group.IsLockSingleButton);
		// 500 / 10 = 50 draws, capped at 10.
		G.StackedItemInventory.Inventory = new List<StackedItemInfo> { new StackedItemInfo(Monolith, 500) };
		Assert.Equal(10u, group.MultipleDrawingCount);
	}

	[Fact]
	public void AStoneMultiDrawHasAFixedPriceAndADrawableTicketTakesTheSingleSlot()
	{
		ItemRulesTests.LoadData();
		var group = new GachaTypeGroupData(null, null, null);
		// Three entries share one group: a single draw for 5 stones, a ten-draw for 50 stones and
		// a ticket draw for one knight ticket.
		group.AddData(Draw(Constants.GACHA_VIEW_TYPE_SINGLE, EtcItemData.Stone.IdForFree, 5));
		group.AddData(Draw(Constants.GACHA_VIEW_TYPE_MULTIPLE10, EtcItemData.Stone.IdForFree, 50));
		group.AddData(Draw(Constants.GACHA_VIEW_TYPE_TICKET, Constants.STACKED_ITEM_MASTER_ID_TICKET_KNIGHT, 1));
		G.UserInfo.stone = new global::UserInfo.StoneInfo(120, 0, 0);
		G.StackedItemInventory.Inventory = new List<StackedItemInfo>();
		// For stones the multi-draw count is the fixed GACHA_MULTIPLE_NUM rather than the balance,
		// and 120 stones cover 120 / 50 = 2 multi-draws. With no tickets held, the single slot is
		// priced in stones (5).
		Assert.Equal((uint)Constants.GACHA_MULTIPLE_NUM, group.MultipleDrawingCount);
		Assert.Equal(50u, group.MultipleDrawingPrice);
		Assert.Equal(2u, group.MultipleDrawingPossibilityCount);
		Assert.Equal(5u, group.SingleDrawingPrice);
		// Stone draws are not locked by the balance.
		G.UserInfo.stone = new global::UserInfo.StoneInfo(0, 0, 0);
		Assert.False(group.IsLockMultipleButton);
		Assert.False(group.IsLockSingleButton);
		Assert.False(group.IsActiveAlert);

		// Holding one ticket moves the single slot to the ticket draw, priced 1, and raises the
		// alert.
		G.StackedItemInventory.Inventory = new List<StackedItemInfo> { new StackedItemInfo(Constants.STACKED_ITEM_MASTER_ID_TICKET_KNIGHT, 1) };
		Assert.Equal(1u, group.SingleDrawingPrice);
		Assert.True(group.IsActiveAlert);
	}

	[Fact]
	public void StoreTabsMapToCategoriesAndPayInStonesOrPoints()
	{
		ItemRulesTests.LoadData();
		Assert.Equal(eSTORE_TYPE.BARGAIN, StoreUIUtil.ProductCategoryToStoreType(Constants.STORE_STORE_CATEGORY_WITH_BONUS));
		Assert.Equal(Constants.STORE_STORE_CATEGORY_NO_BONUS, StoreUIUtil.StoreTypeToProductCategory(eSTORE_TYPE.STONE));
		Assert.Equal(eSTORE_TYPE.ARENA, StoreUIUtil.ExchangeCategoryToStoreType(Constants.STORE_EXCHANGE_STORE_CATEGORY_ARENA));
		// An exchange category with no tab maps to NONE.
		Assert.Equal(eSTORE_TYPE.NONE, StoreUIUtil.ExchangeCategoryToStoreType(999));
		Assert.True(StoreUIUtil.IsConsumeRealMoney(eSTORE_TYPE.STONE));
		Assert.False(StoreUIUtil.IsConsumeRealMoney(eSTORE_TYPE.ARENA));

		// Stone tabs show all the player's stones; point tabs the points' stack.
		G.UserInfo.stone = new global::UserInfo.StoneInfo(5, 0, 0);
		G.StackedItemInventory.Inventory = new List<StackedItemInfo> { new StackedItemInfo(Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_HERO, 40) };
		Assert.Equal(5u, StoreUIUtil.GetConsumeItemCount(eSTORE_TYPE.STONE));
		Assert.Equal(40u, StoreUIUtil.GetConsumeItemCount(eSTORE_TYPE.ACCESSORY_AND_MATERIAL));

		// A tab's read time is kept under its own name; the one saved before is put back.
		List<int> kept = StoreUIUtil.LoadLastReadTimes();
		try
		{
			StoreUIUtil.SaveLastReadTime(1, kept[1] + 123);
			Assert.Equal(kept[1] + 123, StoreUIUtil.LoadLastReadTimes()[1]);
			Assert.Equal(kept[0], StoreUIUtil.LoadLastReadTimes()[0]);
		}
		finally
		{
			StoreUIUtil.SaveLastReadTime(1, kept[1]);
		}
	}

	/// <summary>
	/// A stone product: 10 charged and 2 free stones for 1200, a total limit with one left, updated
	/// at 100, a hot ribbon and one LongSword as bonus item.
	/// </summary>
	static Product Stones(int category)
	{
		return new Product
		{
			ProductCode = "stone_10", Name = "Stone x10", StoreCategory = category, Price = 1200, Charged = 10, Free = 2,
			LimitType = Constants.STORE_LIMIT_TYPE_TOTAL, RemainingCount = 1, UpdatedAt = 100, RibbonNullable = Constants.STORE_RIBBON_HOT_RIBBON,
			BonusItems = new List<MasterAbstractItem> { new MasterAbstractItem { ItemType = LANRIVEX.Api.Message.MessageItemType.Item, Id = (int)LongSword, Count = 1 } },
		};
	}

	[Fact]
	public void StoreItemDataPutsTheStonesFirstAndAlertsOnlyForNewerRibbons()
	{
		ItemRulesTests.LoadData();
		WithLimitTypes(() =>
		{
			// The with-bonus category makes a package. The stones come first (item 0) and the
			// bonus LongSword is item 1.
			var package = new StoreItemData(Stones(Constants.STORE_STORE_CATEGORY_WITH_BONUS));
			Assert.True(package.IsPackage);
			Assert.Equal(10u, package.SingleItem.BasicCount);
			Assert.Equal(2u, package.SingleItem.BonusCount);
			Assert.Equal(LongSword, package.PackageItems[1].Item.MasterItemId);
			Assert.False(package.IsSoldOut);
			// A last read time of 99 is before the update time of 100, so the product alerts. At
			// 100 it no longer does.
			Assert.True(package.IsAlertTarget(99));
			Assert.False(package.IsAlertTarget(100));

			// Not a package: only the stones, though the bonus still counts.
			Product plain = Stones(Constants.STORE_STORE_CATEGORY_WITH_BONUS + Constants.STORE_STORE_CATEGORY_LIMITED + 1);
			// Under a total limit, none left means sold out. Without a ribbon there is no alert
			// even when the product was never read (0).
			plain.RemainingCount = 0;
			plain.RibbonNullable = null;
			var single = new StoreItemData(plain);
			Assert.Single(single.PackageItems);
			Assert.Equal(1u, single.BonusCount);
			Assert.True(single.IsSoldOut);
			Assert.False(single.IsAlertTarget(0));
		});
	}

	[Fact]
	public void AProductIsValidOnlyWhenTheStoreListsItAtItsPriceAndItIsNotSoldOutForGood()
	{
		ItemRulesTests.LoadData();
		WithLimitTypes(() =>
		{
			Product product = Stones(1);
			// The store entry must match both the product code and the price string. A different
			// code or a different price fails.
			var store = new List<ProductInfo> { new ProductInfo("stone_10", "Stone x10", "¥1,200", "") };
			Assert.True(product.IsValidInStore(store));
			Assert.False(product.IsValidInStore(new List<ProductInfo> { new ProductInfo("stone_50", "", "¥1,200", "") }));
			Assert.False(product.IsValidInStore(new List<ProductInfo> { new ProductInfo("stone_10", "", "¥1,000", "") }));
			// Under a total limit, none left makes the product invalid. Under a daily limit the
			// same zero count stays valid, since the count renews.
			product.RemainingCount = 0;
			Assert.False(product.IsValidInStore(store));
			product.LimitType = Constants.STORE_LIMIT_TYPE_DAILY;
			Assert.True(product.IsValidInStore(store));
		});
	}

	[Fact]
	public void PurchaseInfoCarriesTheProductNameThroughJsonAndFallsBackWithoutIt()
	{
		ItemRulesTests.LoadData();
		var sent = new PurchaseGameInfo(new Product { ProductVersion = 3, Name = "Stone x10" });
		// The name survives the trip through ToJson. JSON without a name falls back to
		// string-table entry 393819.
		Assert.Equal("Stone x10", new PurchaseGameInfo(sent.ToJson()).GetProductName());
		Assert.Equal(LANRIVEX.Tables.String.ConvertString(393819u), new PurchaseGameInfo("{\"product_version\":3}").GetProductName());
	}
}
