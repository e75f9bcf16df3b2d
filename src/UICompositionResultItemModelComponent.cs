/*
 * Shows a result item on the pedestal meant for its sub-category, with a particle effect for its
 * rarity. Setup maps rarity constants to particle nodes, some nodes serving two rarities, and
 * turns six nodes into pedestals, each with the sub-category ids it accepts. SetData activates the
 * pedestals that match the item and has them build its model, deactivates the rest, then shows
 * only the particle node for the item's display rarity.
 */
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

public class UICompositionResultItemModelComponent : GameObjectListComponentBase
{
	private Dictionary<byte, GameObject> rarityParticles = new Dictionary<byte, GameObject>();

	private List<UICompositionResultPedestal> itemPedestals = new List<UICompositionResultPedestal>();

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "node0":
			this.rarityParticles.Add(Constants.ITEM_RARITY_N, obj.obj);
			this.rarityParticles.Add(Constants.ITEM_RARITY_HN, obj.obj);
			break;
		case "node1":
			this.rarityParticles.Add(Constants.ITEM_RARITY_R, obj.obj);
			break;
		case "node2":
			this.rarityParticles.Add(Constants.ITEM_RARITY_SR, obj.obj);
			break;
		case "node3":
			this.rarityParticles.Add(Constants.ITEM_RARITY_L, obj.obj);
			this.rarityParticles.Add(Constants.ITEM_RARITY_LL, obj.obj);
			break;
		case "node4":
			// The six id lists do not overlap and together cover 0 to 24, so one pedestal at most
			// matches; for example sub-category 7 matches only node5, and 25 matches none.
			this.AddPedestal(obj.obj, new List<byte>
			{
				0,
				2,
				11
			}, true);
			break;
		case "node5":
			this.AddPedestal(obj.obj, new List<byte>
			{
				1,
				3,
				4,
				5,
				7,
				8,
				9,
				10
			}, true);
			break;
		case "node6":
			this.AddPedestal(obj.obj, new List<byte>
			{
				13,
				15,
				17
			}, false);
			break;
		case "node7":
			this.AddPedestal(obj.obj, new List<byte>
			{
				12,
				14,
				16
			}, false);
			break;
		case "node8":
			this.AddPedestal(obj.obj, new List<byte>
			{
				18,
				19,
				20,
				21,
				22,
				23,
				24
			}, false);
			break;
		case "node9":
			this.AddPedestal(obj.obj, new List<byte>
			{
				6
			}, false);
			break;
		}
	}

	private void AddPedestal(GameObject parent, List<byte> target, bool isDualHand)
	{
		UICompositionResultPedestal uICompositionResultPedestal = parent.AddComponent<UICompositionResultPedestal>();
		uICompositionResultPedestal.Initialize(target, true);
		// Pedestals are kept in setup order, which is the order SetData visits them.
		this.itemPedestals.Add(uICompositionResultPedestal);
	}

	public void SetData(ItemInfo info)
	{
		this.itemPedestals.ForEach(delegate(UICompositionResultPedestal pedestal)
		{
			bool flag = pedestal.IsMatch(info.Master);
			pedestal.gameObject.SetActive(flag);
			if (flag)
			{
				pedestal.SetItemModel(info);
			}
		});
		// Nodes shared by two rarities appear twice in Values; switching everything off first
		// means a shared node stays on for either of its rarities.
		foreach (GameObject current in this.rarityParticles.Values)
		{
			current.SetActive(false);
		}
		// A display rarity without a node leaves every particle off.
		if (this.rarityParticles.ContainsKey(info.Master.DisplayRarity))
		{
			this.rarityParticles[info.Master.DisplayRarity].SetActive(true);
		}
	}
}
