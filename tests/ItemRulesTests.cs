// The rules the item, jewel and equipment jobs rest on, through the program's own classes: evolve
// stages and price, enhance experience and the level it gives, level growth and the sub-equip
// ratio, material recommendation, skill level-up weight and the sort order, jewel power and
// bonuses, set status and slots. Master data comes from the shipped files and the server constants
// (rarities), both as one sign-in to the home loads them.
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using RegionSlot = LANRIVEX.Utils.Equipment.RegionSlot;
using eEQUIPMENT_REGION = LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION;

public class ItemRulesTests
{
	// Master item ids of the shipped itemdata: R swords, N swords, an N enhancement material.
	const uint LongSword = 4096, KnightSword = 16384, ShortSword = 8192, BroadSword = 12288, TrainingStone = 12058624;

	static bool s_signedIn;

	/// <summary>
	/// One sign-in to the home, as a returning player, gives the server constants (rarities) and the
	/// shared master data the program loads; each test starts with no character wearing anything.
	/// </summary>
	internal static void LoadData()
	{
		if (!s_signedIn)
		{
			TestGame.SignInToHome("Rules");
			Assert.NotEqual(0, Constants.ITEM_RARITY_R);
			s_signedIn = true;
		}
		G.charactersEquipmentInfo = new List<CharacterInfoForEquipment>();
	}

	static ItemInfo Item(uint master, byte level = 1, byte evolution = 0, ulong id = 1)
	{
		return new ItemInfo(master) { Id = id, Level = level, Evolution = evolution };
	}

	[Fact]
	public void EvolveStagesCapTheLevelAndPriceRisesWithEachEvolution()
	{
		LoadData();
		// An R item has two stages, capped at 30 then 50; it evolves only at the cap of a stage
		// that has a later one.
		ItemInfo first = Item(LongSword, 30, 0);
		Assert.Equal(30, first.GetMaxLevelCurrentEvolve());
		Assert.Equal(50, first.GetMaxLevelNextEvolve());
		Assert.Equal(50, first.GetMaxLevelFinalEvolve());
		Assert.Equal(2, first.GetMaxEvolveCount());
		Assert.False(first.IsEvolveLimit());
		Assert.Equal(5000u, first.CalcEvolvePrice());

		ItemInfo last = Item(LongSword, 50, 1);
		Assert.True(last.IsLevelMax());
		Assert.True(last.IsEvolveLimit());
		Assert.False(last.CanEvolve());
		Assert.Equal(50, last.GetMaxLevelNextEvolve());
		Assert.Equal(10000u, last.CalcEvolvePrice());

		// An N item never evolves; a material stops at level 1.
		Assert.True(Item(ShortSword).IsEvolveNoneItem());
		Assert.False(Item(LongSword).IsEvolveNoneItem());
		Assert.Equal(1, Item(TrainingStone).GetMaxLevelCurrentEvolve());
	}

	[Fact]
	public void EnhanceExperienceGrowsWithTheMaterialsLevelAndItsKind()
	{
		LoadData();
		ItemInfo baseItem = Item(LongSword);
		// An N sword gives ratio 100, raised 8% a level and by half for the same kind:
		// (100 + 100 * 0.08 * 5) * 1.5 = 210.
		Assert.Equal(210u, baseItem.GetExperience(Item(ShortSword, 5)));
		// An enhancement material takes its ratio from the material table (1000); this one is
		// made for swords (its model byte): 1000 * 1.08 * 1.5 = 1620.
		Assert.Equal(1620u, baseItem.GetExperience(Item(TrainingStone)));
		Assert.Equal(1080u, Item(6819840).GetExperience(Item(TrainingStone)));
	}

	[Fact]
	public void EnhanceLevelsUpWhenTheExperienceReachesTheNextAndStopsAtTheStageCap()
	{
		LoadData();
		// R levels take 100, 200, 300, ... experience.
		ItemInfo item = Item(LongSword);
		Assert.Equal(1, item.CalcLevelAddExp(99));
		Assert.Equal(2, item.CalcLevelAddExp(100));
		Assert.Equal(3, item.CalcLevelAddExp(300));
		item.Exp = 50;
		Assert.Equal(2, item.CalcLevelAddExp(50));
		// Beyond the first stage's cap the rest is dropped.
		Assert.Equal(30, item.CalcLevelAddExp(1000000));
		Assert.Equal(50, Item(LongSword, 30, 1).CalcLevelAddExp(1000000));
	}

	[Fact]
	public void LevelGrowsTheStatusAndASubEquipTakesItsRatio()
	{
		LoadData();
		// Level 2 of growth table 1 adds 10%: hp 100 -> 110, attack 50 -> 55.
		ItemBattleStatus level2 = Item(LongSword, 2).CurrentLevelStatus();
		Assert.Equal(110u, level2.hp);
		Assert.Equal(55u, level2.atk);
		// A level with no growth row keeps the master's stats.
		Assert.Equal(50u, Item(LongSword, 4).CurrentLevelStatus().atk);
		// Sub-equipped, an R item counts 400 thousandths: 55 * 0.4 = 22.
		Assert.Equal(22u, Item(LongSword, 2).CurrentLevelStatus(true).atk);
	}

	[Fact]
	public void MaterialsAreRecommendedOnlyWhenPlainAndRankedByKindAndRarity()
	{
		LoadData();
		ItemInfo baseItem = Item(LongSword, 1, 0, 1);
		ItemInfo shortSword = Item(ShortSword, 1, 0, 2);
		Assert.True(baseItem.IsRecommendedMaterial(shortSword));
		Assert.False(baseItem.IsRecommendedMaterial(baseItem));
		Assert.False(baseItem.IsRecommendedMaterial(Item(ShortSword, 2, 0, 3)));
		ItemInfo jewelled = Item(ShortSword, 1, 0, 4);
		jewelled.JewelIds[0] = 7;
		Assert.False(baseItem.IsRecommendedMaterial(jewelled));
		// A material another character wears is kept out.
		var knight = new CharacterInfoForEquipment();
		knight.Equipment.Equip(new LANRIVEX.Utils.Equipment.RegionSlot(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.WEAPON, 1), shortSword.Id);
		G.charactersEquipmentInfo = new List<CharacterInfoForEquipment> { knight };
		Assert.False(baseItem.IsRecommendedMaterial(shortSword));

		// An N sword of the same kind ranks 5; an R one has no rank.
		Assert.Equal(5, baseItem.GetRecommendedMaterialPriority(Item(ShortSword)));
		Assert.Equal(99, baseItem.GetRecommendedMaterialPriority(Item(KnightSword)));
	}

	[Fact]
	public void ItemsSortDescendingByDefaultAndAscendingWhenAsked()
	{
		LoadData();
		ItemInfo high = Item(LongSword, 5, 0, 1), low = Item(ShortSword, 2, 0, 2);
		Assert.True(high.CompareTo(low, ItemInfoCompareTo.eOrder.Level) < 0);
		Assert.True(high.CompareTo(low, ItemInfoCompareTo.eOrder.Level, false) > 0);
		Assert.True(high.CompareTo(low, ItemInfoCompareTo.eOrder.Rarity) < 0);
		// The stat orders read the inventory's status map.
		G.ItemInventory.BattleStatusMap.UpdateList(new List<ItemInfo> { high, low });
		Assert.True(low.CompareTo(high, ItemInfoCompareTo.eOrder.Attack) > 0);
	}

	[Fact]
	public void JewelBonusesAddFlatOrPercentOfTheStatus()
	{
		LoadData();
		JewelUtil util = G.JewelInventory.Util;
		var status = new ItemBattleStatus { hp = 200, atk = 55 };
		// Type 4 is attack by percent: 55 * 10% rounds down to 5.
		Assert.Equal(5u, util.CalcEffectBonusStatusDiff(status, 4, 10).atk);
		Assert.Equal(20u, util.CalcEffectBonusStatusDiff(status, 2, 10).hp);
		// Type 1 is hp as is; type 0 is no effect.
		Assert.Equal(7u, util.CalcEffectBonusStatusDiff(status, 1, 7).hp);
		Assert.Equal(0u, util.CalcEffectBonusStatusDiff(status, 0, 7).hp);
		Assert.Equal(JewelUtil.BonusValueType.Per, util.MatchJewelValueType(4));
		Assert.Equal(JewelUtil.ComboBonusCategory.Attack, util.MatchComboBonusCategory(3));
	}

	[Fact]
	public void AutoSelectTakesAtMostEightPlainMaterialsBestRankFirstAndJewelsOrACappedBaseWarn()
	{
		LoadData();
		ItemInfo baseItem = Item(LongSword, 1, 0, 1);
		G.ItemInventory.Inventory = new List<ItemInfo> { baseItem };
		var materials = new List<ItemInfo>();
		for (int i = 0; i < 9; i++)
		{
			ItemInfo sword = Item(ShortSword, 1, 0, (ulong)(10 + i));
			sword.CreatedAt = i;
			materials.Add(sword);
		}
		// A sword-kind enhancement material ranks first; a levelled sword is not offered.
		ItemInfo stone = Item(TrainingStone, 1, 0, 30);
		stone.CreatedAt = 100;
		materials.Add(stone);
		materials.Add(Item(ShortSword, 2, 0, 31));
		var model = new ItemEnhanceTaskModel();
		Assert.Equal(new ulong[] { 30, 10, 11, 12, 13, 14, 15, 16 }, model.ChoiceRecommendedMaterials(1, materials));

		// A jewelled or levelled material, or a base already at its cap, is warned of.
		ItemInfo jewelled = Item(ShortSword, 1, 0, 34);
		jewelled.JewelIds[0] = 7;
		Assert.True(model.ContainsImportantToMaterial(baseItem, new[] { jewelled }));
		Assert.True(model.ContainsImportantToMaterial(baseItem, new[] { Item(KnightSword, 30, 0, 37) }));
		Assert.True(model.ContainsImportantToMaterial(Item(LongSword, 30, 0, 35), new[] { Item(ShortSword, 1, 0, 36) }));
	}

	[Fact]
	public void SkillLevelUpWeightDoublesForTheSameSwordAndIsCappedAtTenThousand()
	{
		LoadData();
		ItemInfo baseItem = Item(LongSword);
		// An R material at skill level 1 weighs 3000, doubled for the same sword; another sword
		// of the rarity table that is neither the same nor a skill material adds nothing.
		Assert.Equal(6000, baseItem.GetEnhancedSkillLevelUpProbabilityWeight(new List<ItemInfo> { Item(LongSword, 1, 0, 2) }));
		Assert.Equal(0, baseItem.GetEnhancedSkillLevelUpProbabilityWeight(new List<ItemInfo> { Item(ShortSword, 1, 0, 2), null }));
		Assert.Equal(10000, baseItem.GetEnhancedSkillLevelUpProbabilityWeight(new List<ItemInfo> { Item(LongSword, 1, 0, 2), Item(LongSword, 1, 0, 3) }));
		// Only evolutions with a pattern need items.
		EvolveItemData required = Item(LongSword).GetRequiredEvolveItem()[0];
		Assert.Equal(16220192u, required.ItemId);
		Assert.Equal(2, required.Count);
		Assert.Null(Item(ShortSword).GetRequiredEvolveItem());
	}

	[Fact]
	public void JewelPowerGrowsWithRankAndTierAndAMaxedJewelCostsNothing()
	{
		LoadData();
		// Tiers begin above levels 0, 3, 6, 9 and 12.
		Assert.Equal(0, new JewelInfo(1, 1, 3, 0).GetJewelTier());
		Assert.Equal(1, new JewelInfo(1, 1, 4, 0).GetJewelTier());
		Assert.Equal(4, new JewelInfo(1, 1, 13, 0).GetJewelTier());
		// A ruby's attack: 10, plus 20 tenths a rank past the first.
		Assert.Equal(18, new JewelInfo(1, 1, 5, 0).GetJewelBonusPower(JewelTypeInfo.eOptionType.Main));
		// Its hp sub option grows by tier: level 7 is tier 2, rank 3: 5 + 2 * 5 / 10 = 6.
		Assert.Equal(6, new JewelInfo(1, 1, 7, 1).GetJewelBonusPower(JewelTypeInfo.eOptionType.Sub));
		Assert.False(new JewelInfo(1, 1, 15, 0).CanLevelUp());
		Assert.Equal(0u, G.JewelInventory.Util.EnhanceModel.CalcJewelEnhancePrice(new JewelInfo(1, 1, 15, 0)));
	}

	[Fact]
	public void ItemStatusAddsEachJewelAndTheSetEffectOnTheSameBase()
	{
		LoadData();
		// Two rubies (series 1) make the set: attack +5% at tier 1.
		G.JewelInventory.Inventory = new List<JewelInfo> { new JewelInfo(11, 1, 1, 1), new JewelInfo(12, 1, 1, 0) };
		ItemInfo sword = Item(LongSword, 1, 0, 21);
		sword.JewelIds[0] = 11;
		sword.JewelIds[1] = 12;
		Assert.Equal(20u, sword.CurrentLevelJewelEffect().atk);
		Assert.Equal(5u, sword.CurrentLevelJewelEffect().hp);
		Assert.Equal(2u, sword.CurrentLevelJewelSetEffect().atk);
		ItemBattleStatus total = sword.CurrentLevelStatusWithJewelEffect();
		Assert.Equal(72u, total.atk);
		Assert.Equal(105u, total.hp);

		// In a set, only the main items' jewels make the difference; a sub item counts in both.
		var equipment = new LANRIVEX.Utils.Equipment(new List<LANRIVEX.Api.Equipment>
		{
			new LANRIVEX.Api.Equipment { Region = 0, Slot = 1, ItemId = 21 },
			new LANRIVEX.Api.Equipment { Region = 4, Slot = 1, ItemId = 22 },
		}, new List<ItemInfo> { sword, Item(KnightSword, 1, 0, 22) });
		Assert.Equal(22u, equipment.GetDiffStatus().atk);
		Assert.Equal(50u + 60u, equipment.GetDefaultStatus().atk);
	}

	[Fact]
	public void EquipmentSlotsFollowTheFlatLayoutAndOnlyEquippedItemsSwap()
	{
		LoadData();
		var equipment = new LANRIVEX.Utils.Equipment();
		equipment.EquipAll(new List<uint> { 1, 2, 3, 4, 5, 6, 7 });
		// Three weapons, head, body, accessory, then the first of twenty assist slots.
		Assert.Equal(3ul, equipment.Get(new RegionSlot(eEQUIPMENT_REGION.WEAPON, 3)));
		Assert.Equal(6ul, equipment.Get(new RegionSlot(eEQUIPMENT_REGION.ACCESSORY, 1)));
		Assert.Equal(7ul, equipment.Get(new RegionSlot(eEQUIPMENT_REGION.ASSIST, 1)));
		Assert.Equal(26, equipment.ItemIds.Count);
		Assert.Equal(new ulong[] { 1, 2, 3, 4, 5, 6 }, equipment.ViewedItemIds);
		Assert.Equal(new ulong[] { 7 }, equipment.SubItemIds);
		Assert.DoesNotContain(7ul, equipment.MainItemIds);

		equipment.Swap(1, 7);
		Assert.Equal(7ul, equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1));
		Assert.Equal(1ul, equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.SUB1));
		// An item not worn swaps nothing.
		equipment.Swap(2, 99);
		Assert.Equal(2ul, equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.WEAPON2));
		Assert.False(equipment.IsEquipedItem(99));

		// A copy's slots are its own: equipping on it leaves the original as it was.
		var copy = new LANRIVEX.Utils.Equipment();
		copy.Copy(equipment);
		copy.Equip(CharacterInfoForEquipment.eEQUIPMENT.WEAPON2, 99);
		Assert.Equal(2ul, equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.WEAPON2));
	}

	[Fact]
	public void InventoryFiltersByClassAndTellsMainFromSubEquipAndSockets()
	{
		LoadData();
		const uint Staff = 2101248, Bow = 4198400;
		var items = new List<ItemInfo> { Item(LongSword, 1, 0, 1), Item(Staff, 1, 0, 2), Item(Bow, 1, 0, 3) };
		Assert.Equal(new[] { LongSword }, items.GetFilteredItemInfoListByClassCode(eCLASS.KNIGHT).Select(item => item.MasterItemId));
		Assert.Equal(new[] { Staff }, items.GetFilteredItemInfoListByClassCode(eCLASS.HEALER).Select(item => item.MasterItemId));
		Assert.Same(items, items.GetFilteredItemInfoListByClassCode(eCLASS.ALL));

		// Weapon slots are main equipment, assist slots sub; an unsaved item (id 0) is never worn.
		var knight = new CharacterInfoForEquipment();
		knight.Equipment.Equip(new RegionSlot(eEQUIPMENT_REGION.WEAPON, 1), 1);
		knight.Equipment.Equip(new RegionSlot(eEQUIPMENT_REGION.ASSIST, 1), 2);
		G.charactersEquipmentInfo = new List<CharacterInfoForEquipment> { knight };
		Assert.True(items[0].IsMainEquiped());
		Assert.False(items[0].IsSubEquiped());
		Assert.True(items[1].IsSubEquiped());
		Assert.False(items[1].IsMainEquiped());
		Assert.True(items[1].IsEquiped());
		Assert.False(items[2].IsEquiped());
		Assert.False(Item(LongSword, 1, 0, 0).IsEquiped());

		// Sockets are numbered from 1.
		G.JewelInventory.Inventory = new List<JewelInfo> { new JewelInfo(31, 2, 1, 0) };
		items[0].JewelIds[1] = 31;
		Assert.Equal(31ul, items[0].GetJewelInfoBySocket(2).Id);
		Assert.Null(items[0].GetJewelInfoBySocket(1));
		Assert.Null(items[0].GetJewelInfoBySocket(9));
	}

	[Fact]
	public void StackedItemsReadPositionallyAndAMissingMonolithCountsZero()
	{
		var stacked = StackedItemInfo.Unpack(new List<object> { 15736832L, 4L });
		Assert.Equal(15736832u, stacked.MasterStackedItemId);
		Assert.Equal(4u, stacked.Count);
		Assert.Equal(0u, new List<StackedItemInfo> { new StackedItemInfo(1, 9) }.GetMonolithTotalCount());
		Assert.Equal(4u, new List<StackedItemInfo> { new StackedItemInfo(1, 9), stacked }.GetMonolithTotalCount());
	}
}
