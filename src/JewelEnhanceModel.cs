/*
 * Loads jewel enhancement price parameters from a JSON resource at construction. Prices an
 * enhancement by delegating to JewelEnhancementData, and returns zero for jewels that cannot level
 * up.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JewelEnhanceModel
{
	/// <summary>
	/// These defaults are overwritten in the constructor from the JSON.
	/// </summary>
	private float enhanceBasePrice = 15f;

	private float enhanceNazoValue = 1f;

	private float enhanceJewelRankRatio = 1.05f;

	private List<float> rarityCoefficients = new List<float>();

	public JewelEnhanceModel()
	{
		TextAsset textAsset = Resources.Load("Logic/gemEnhancePriceLogicParams") as TextAsset;
		Dictionary<string, object> dictionary = Json.Deserialize(textAsset.text) as Dictionary<string, object>;
		// Every value must be stored as a JSON string, because each is cast to string before
		// parsing. Invariant culture makes "1.05" parse the same under any device locale.
		this.enhanceBasePrice = float.Parse((string)dictionary["base_price"], System.Globalization.CultureInfo.InvariantCulture);
		this.enhanceJewelRankRatio = float.Parse((string)dictionary["jewel_ratio"], System.Globalization.CultureInfo.InvariantCulture);
		string s = (string)dictionary["magic_coefficient"];
		this.enhanceNazoValue = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
		IList list = (IList)dictionary["rarity_coefficients"];
		// Coefficients keep the order of the JSON array.
		this.rarityCoefficients.Clear();
		IEnumerator enumerator = list.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				this.rarityCoefficients.Add(float.Parse((string)current, System.Globalization.CultureInfo.InvariantCulture));
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	public uint CalcJewelEnhancePrice(JewelInfo jewel)
	{
		TriLogger.Log("---CalcJewelEnhancePrice: " + jewel.ToString());
		// CanLevelUp rejects random jewels and jewels at level 15 or above.
		if (!jewel.CanLevelUp())
		{
			return 0u;
		}
		JewelEnhancementData jewelEnhancementData = JewelEnhancementData.GetJewelEnhancementData(jewel);
		return jewelEnhancementData.EnhancementCost;
	}
}
