/*
 * Adds jewel helpers: lookup by Id, bonus power from a type's base and evolve power, tier from the
 * tier table, and remove, level-up and sell rules, some of them read from global holders.
 */
using LANRIVEX;
using System.Collections.Generic;
using System.Linq;

public static class JewelInfoExtensions
{
	public static JewelInfo GetItemInfoById(this List<JewelInfo> list, ulong id)
	{
		// A null list yields a new blank JewelInfo; a list without the id yields null.
		if (list == null)
		{
			TriLogger.LogError("this list is null!");
			return new JewelInfo();
		}
		return list.FirstOrDefault((JewelInfo item) => item.Id == id);
	}

	public static ushort GetJewelBonusPower(this JewelInfo info, JewelTypeInfo.eOptionType optionType)
	{
		JewelTypeListHolder jewelInfoList = G.jewelInfoList;
		bool isMain = optionType != JewelTypeInfo.eOptionType.Sub;
		JewelTypeInfo jewelTypeInfo = jewelInfoList.GetJewelTypeInfo(info, isMain);
		return info.GetJewelBonusPower(jewelTypeInfo);
	}

	public static ushort GetJewelBonusPower(this JewelInfo info, JewelTypeInfo jewelTypeInfo)
	{
		if (jewelTypeInfo == null)
		{
			return 0;
		}
		// Option type 0 uses Rank, and any other option type uses the inventory model's sub-effect
		// rank. Example: rank 5, EvolvePower 25 and BasePower 100 give (4 × 25 / 10) + 100 = 110.
		ushort rank = (jewelTypeInfo.OptionType != 0) ? ((ushort)info.GetSubEffectRank()) : ((ushort)info.Rank);
		ushort evolveSteps = (ushort)(rank - 1);
		ushort evolveBonus = (ushort)(evolveSteps * jewelTypeInfo.EvolvePower / 10);
		return (ushort)(evolveBonus + jewelTypeInfo.BasePower);
	}

	public static byte GetJewelTier(this JewelInfo jewel)
	{
		if (jewel == null)
		{
			return 0;
		}
		byte tier = 0;
		JewelInfo.JewelTierList.ToList<KeyValuePair<JewelInfo.JewelTierType, byte>>().ForEach(delegate(KeyValuePair<JewelInfo.JewelTierType, byte> item)
		{
			// Each threshold below Level overwrites tier, so the last qualifying entry wins: level
			// 7 passes 0, 3 and 6 and returns 2.
			if (item.Value < jewel.Level)
			{
				tier = (byte)item.Key;
			}
		});
		return tier;
	}

	public static bool CanRemove(this JewelInfo jewel)
	{
		return !jewel.Master.IsRandomJewel && jewel.IsEquip;
	}

	public static bool CanLevelUp(this JewelInfo jewel)
	{
		return !jewel.Master.IsRandomJewel && jewel.Level < 15;
	}

	public static uint SellPrice(this JewelInfo jewel)
	{
		return G.JewelInventory.Util.InventoryModel.GetRarityPrice(jewel);
	}

	public static int GetSubEffectRank(this JewelInfo jewel)
	{
		return G.JewelInventory.Util.InventoryModel.GetSubJewelEffectRank(jewel);
	}
}
