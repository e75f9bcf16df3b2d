using UnityEngine;
using UniLinq;
using System.Collections.Generic;

/// <summary>
/// Shows how many unequipped jewels there are against the Constants.JEWEL_MAXIMUM limit. It counts
/// again on the global jewel inventory's add, remove and replace events. Initialize sets both
/// labels and registers the handlers, which OnDestroy removes.
/// </summary>
public class JewelInventoryCountComponent : MonoBehaviour
{
	private UILabel currentJewelCount;
	private UILabel jewelLimit;

	public void Initialize(UILabel currentCount, UILabel limit)
	{
		currentJewelCount = currentCount;
		jewelLimit = limit;

		UpdateCount();
		jewelLimit.text = Constants.JEWEL_MAXIMUM.ToString();

		G.JewelInventory.OnAdd += AddJewels;
		G.JewelInventory.OnRemove += RemoveJewel;
		G.JewelInventory.OnReplace += ReplaceJewel;
	}

	private void AddJewels(List<JewelInfo> jewel)
	{
		UpdateCount();
	}

	private void RemoveJewel(JewelInfo jewel)
	{
		UpdateCount();
	}

	private void ReplaceJewel(JewelInfo jewel)
	{
		// Only a replace that leaves the jewel equipped starts a new count.
		if (jewel.IsEquip)
		{
			UpdateCount();
		}
	}

	void UpdateCount()
	{
		// Equipped jewels are left out of the count, so 10 jewels with 3 equipped shows 7.
		currentJewelCount.text = G.JewelInventory.Inventory.Where(jewel => !jewel.IsEquip).Count().ToString();
	}

	void OnDestroy()
	{
		G.JewelInventory.OnAdd -= AddJewels;
		G.JewelInventory.OnRemove -= RemoveJewel;
		G.JewelInventory.OnReplace -= ReplaceJewel;
	}
}
