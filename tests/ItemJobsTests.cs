// Jobs 8, 9 and 10 behind the expiry check: after sign-in, the character, item and jewel tasks and
// models run against the game-server stand-in's starting kit (Items.cs) over HTTP, each with one
// mistake the program itself checks for (the enhance and jewel enhance screens run in
// ItemScreenTests). Where a task redraws its lists after an answer, that answer is the test's last call.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;
using RegionSlot = LANRIVEX.Utils.Equipment.RegionSlot;
using eEQUIPMENT_REGION = LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION;

public class ItemJobsTests
{
	static readonly GameServer s_server = TestServer.Instance;

	const uint LongSword = 4096, ShortSword = 8192, BroadSword = 12288, KnightSword = 16384;

	[Fact]
	public void CharacterWearsAnItemAndAJewelAndTheSetShowsTheirStatus()
	{
		SignInAndLoadInventories();
		bool listed = false;
		new ApiGetCharacterInfoForEquipmentList().Request(characters => listed = characters.Count == 3);
		Assert.True(RunUntil(() => listed, 600));

		ItemInfo sword = Owned(LongSword);
		// The mistake: a knight's sword is not offered to the healer.
		Assert.DoesNotContain(CharacterUtil.GetEquipItems(eEQUIPMENT_REGION.WEAPON, eCLASS.HEALER), item => item.Id == sword.Id);
		Assert.Contains(CharacterUtil.GetEquipItems(eEQUIPMENT_REGION.WEAPON, eCLASS.KNIGHT), item => item.Id == sword.Id);

		bool equipped = false;
		CharacterUtil.ApiChangeEquipment(eCLASS.KNIGHT, new RegionSlot(eEQUIPMENT_REGION.WEAPON, 1), sword.Id, () => equipped = true);
		Assert.True(RunUntil(() => equipped, 600));

		JewelInfo ruby = G.JewelInventory.Inventory.First(jewel => jewel.MasterJewelId == 1);
		bool jewelled = false;
		new JewelEnhanceTaskModel().AttachJewelEquipmentItemApi(sword.Id, ruby, () => jewelled = true);
		Assert.True(RunUntil(() => jewelled, 600));
		Assert.True(ruby.IsEquip);

		// The knight's set: the sword in weapon slot 1, its attack 50 raised by the ruby (type 3, power 10).
		CharacterInfoForEquipment knight = G.charactersEquipmentInfo.First(c => c.ClassCode == (byte)eCLASS.KNIGHT);
		Assert.Equal(sword.Id, knight.Equipment.Get(new RegionSlot(eEQUIPMENT_REGION.WEAPON, 1)));
		Assert.Equal(60u, knight.Equipment.GetTotalStatus().atk);
		Assert.Equal(10u, knight.Equipment.GetJewelEffectStatus().atk);

		// Leader change, as the character menu's leader button asks for it.
		new CharacterMenuTask(eCLASS.KNIGHT).HandleMessage(new Message(TaskType.CharacterMenuTask, CharacterMenuTask.MessageID_ChangeLeader, eCLASS.HEALER));
		Assert.True(RunUntil(() => G.UserInfo.leaderJobCode == eCLASS.HEALER, 600));
	}

	[Fact]
	public void ALevelledMaterialIsOneTheEnhanceTaskWarnsAbout()
	{
		// The evolve and enhance themselves run on their screens (ItemEvolveSellScreenTests, ItemScreenTests).
		SignInAndLoadInventories();
		Assert.True(new ItemEnhanceTaskModel().ContainsImportantToMaterial(Owned(LongSword), new[] { Owned(KnightSword) }));
	}

	[Fact]
	public void TwoItemsAreSoldAndASecondTapUnselects()
	{
		SignInAndLoadInventories();
		var task = new ItemMultipleSellTask();
		G.taskScheduler.AddTask(task, 10);
		Engine.RunFrames(30);

		// The mistake: tapping a chosen item again takes it out of the selection.
		foreach (uint master in new[] { ShortSword, BroadSword, BroadSword, LongSword })
		{
			G.taskScheduler.SendMessage(TaskType.ItemSell, ItemMultipleSellTask.MessageID_SelectSellItem, Owned(master));
		}
		Assert.Equal(new[] { ShortSword, LongSword }, task.Properties.SelectedItems.Select(item => item.MasterItemId).ToArray());

		int owned = G.ItemInventory.Inventory.Count;
		G.taskScheduler.SendMessage(TaskType.ItemSell, ItemMultipleSellTask.MessageID_SellSelectedItems, null);
		Assert.True(RunUntil(() => Owned(LongSword) == null, 600));
		Assert.Equal(owned - 2, G.ItemInventory.Inventory.Count);
		Assert.NotNull(Owned(BroadSword));
		// Each item sold pays its master's cost.
		Assert.Equal((uint)(s_server.StartGold + new LANRIVEX.Tables.Item(ShortSword).cost + new LANRIVEX.Tables.Item(LongSword).cost), G.UserInfo.gold);
	}

	[Fact]
	public void EnhanceTheServerRefusesChangesNothingAndLaterCallsStillGo()
	{
		SignInAndLoadInventories();
		ItemInfo baseItem = Owned(LongSword);
		uint gold = G.UserInfo.gold;
		s_server.FailNext("item/enhance", 205, "lack of gold");

		var task = new ItemEnhanceTask();
		task.baseItemId.Value = baseItem.Id;
		task.materialIds.Value = new List<ulong> { Owned(ShortSword).Id };
		task.HandleMessage(new Message(TaskType.ItemEnhance, ItemEnhanceTask.MessageID_ExecEnhance, null));

		// The refusal takes the error path: nothing is taken from the inventory or the gold, and
		// the requests after it are still sent.
		bool reloaded = false;
		G.ItemInventory.UpdateInventory((items, response) => reloaded = response == InventoryBase<ItemInfo>.eResponseType.Success);
		Assert.True(RunUntil(() => reloaded, 600));
		Assert.Equal(1, (int)Owned(LongSword).Level);
		Assert.NotNull(Owned(ShortSword));
		Assert.Equal(gold, G.UserInfo.gold);
	}

	[Fact]
	public void JewelIsEnhancedAndASecondTapWhileWaitingIsDropped()
	{
		SignInAndLoadInventories();
		JewelInfo diamond = G.JewelInventory.Inventory.First(jewel => jewel.MasterJewelId == 2);
		Assert.Equal(100u, G.JewelInventory.Util.EnhanceModel.CalcJewelEnhancePrice(diamond));

		var model = new JewelEnhanceTaskModel();
		int answers = 0;
		model.EnhanceJewelApi(diamond, (after, success) => answers++);
		// The mistake: a second tap before the answer sends nothing.
		model.EnhanceJewelApi(diamond, (after, success) => answers++);
		Assert.True(RunUntil(() => !model.IsWaitingForReponseOfJewelEnhanceApi, 600));
		Engine.RunFrames(5);

		Assert.Equal(1, answers);
		Assert.Equal(2, (int)G.JewelInventory.Inventory.GetItemInfoById(diamond.Id).Level);
		Assert.Equal((uint)s_server.StartGold - 100, G.UserInfo.gold);
	}

	static bool s_signedIn;

	/// <summary>
	/// Signs an account in through the title once (as SignInTests does) and loads the shared master
	/// data; each test then starts from a fresh starting kit and reads the item and jewel
	/// inventories from the server.
	/// </summary>
	static void SignInAndLoadInventories()
	{
		if (!s_signedIn)
		{
			SignInWithCommonData();
			s_signedIn = true;
		}
		else
		{
			// A fresh scene (and web requester); the account stays signed in.
			StartTitle();
		}
		s_server.RenewStartingKit(C.loginCode);

		bool items = false, jewels = false;
		G.ItemInventory.UpdateInventory((list, response) => items = response == InventoryBase<ItemInfo>.eResponseType.Success);
		G.JewelInventory.UpdateInventory((list, response) => jewels = response == InventoryBase<JewelInfo>.eResponseType.Success);
		Assert.True(RunUntil(() => items && jewels, 600));
	}

	static ItemInfo Owned(uint masterItemId)
	{
		return G.ItemInventory.Inventory.FirstOrDefault(item => item.MasterItemId == masterItemId);
	}
}
