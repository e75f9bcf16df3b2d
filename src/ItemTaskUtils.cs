/*
 * Computes item enhancement cost as the base item's current-level cost times the material count,
 * and enhancement experience as a config value chosen by the base item's rarity.
 */
using System.Collections.Generic;

public class ItemTaskUtils
{
	/// <summary>
	/// Rarities 1 to 14 each map to a config parameter key; any other rarity makes the indexer
	/// throw KeyNotFoundException.
	/// </summary>
	private static Dictionary<byte, uint> m_ItemEnhanceExperienceRarityKey = new Dictionary<byte, uint>
	{
		{
			1,
			61602u
		},
		{
			2,
			61603u
		},
		{
			3,
			61604u
		},
		{
			4,
			61605u
		},
		{
			5,
			61606u
		},
		{
			6,
			61607u
		},
		{
			7,
			61608u
		},
		{
			8,
			61609u
		},
		{
			9,
			61610u
		},
		{
			10,
			61611u
		},
		{
			11,
			61612u
		},
		{
			12,
			61613u
		},
		{
			13,
			61614u
		},
		{
			14,
			61615u
		}
	};

	public static uint CalcItemEnhancePrice(ItemInfo baseItem, uint materialItemNum)
	{
		uint cost = baseItem.GetCurrentLevelExpData().Cost;
		uint num = cost * materialItemNum;
		return (num <= 0u) ? 0u : num;
	}

	public static uint CalcEnhanceExperience(ItemInfo baseItem, byte materialCount)
	{
		LANRIVEX.Tables.Item item = new LANRIVEX.Tables.Item((uint)baseItem.MasterItemId);
		uint key = ItemTaskUtils.m_ItemEnhanceExperienceRarityKey[item.rarity];
		return G.configParamHolder.Param<uint>(key, 1);
	}
}
