using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 所持ジェムの売却価格とサブ効果ランク
/// </summary>
public class JewelInventoryModel
{
	private List<uint> rarityPrices = new List<uint>();

	/// <summary>
	/// Sell prices by rarity come from the JSON file, each written as a string like the enhance
	/// price parameters.
	/// </summary>
	public JewelInventoryModel()
	{
		TextAsset textAsset = Resources.Load("Logic/gemSellPriceLogicParams") as TextAsset;
		Dictionary<string, object> dictionary = Json.Deserialize(textAsset.text) as Dictionary<string, object>;
		foreach (object current in (IList)dictionary["rarity_prices"])
		{
			this.rarityPrices.Add(uint.Parse((string)current));
		}
	}

	/// <summary>
	/// A rarity past the end of the list sells for 0.
	/// </summary>
	public uint GetRarityPrice(JewelInfo jewel)
	{
		int rarity = jewel.Master.rarity;
		return rarity < this.rarityPrices.Count ? this.rarityPrices[rarity] : 0u;
	}

	/// <summary>
	/// The sub effect grows one rank per tier, so tier 0 is rank 1.
	/// </summary>
	public int GetSubJewelEffectRank(JewelInfo jewel)
	{
		return jewel.GetJewelTier() + 1;
	}
}
