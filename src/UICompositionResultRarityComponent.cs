/*
 * Shows the rarity of a composition result as a logo sprite and one star node per rarity. Setup
 * hides each star node as it registers it under a rarity constant, so nothing shows before
 * SetData. SetData sets the logo from the display rarity, hides the logo when the item's rarity is
 * N or HN, and activates only the star node whose key equals the display rarity; Disable hides the
 * logo and all stars.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;

public class UICompositionResultRarityComponent : GameObjectListComponentBase
{
	private Dictionary<byte, GameObject> rarityStars = new Dictionary<byte, GameObject>();

	private UISprite rarityNameSprite;

	private Dictionary<byte, byte> rarityIDList;

	protected override void Awake()
	{
		base.Awake();
		UICompositionResultRarityComponent uICompositionResultRarityComponent = this;
		Dictionary<byte, byte> dictionary = new Dictionary<byte, byte>();
		// N and HN share index 0 and LL has no entry.
		dictionary.Add(Constants.ITEM_RARITY_N, 0);
		dictionary.Add(Constants.ITEM_RARITY_HN, 0);
		dictionary.Add(Constants.ITEM_RARITY_R, 1);
		dictionary.Add(Constants.ITEM_RARITY_SR, 2);
		dictionary.Add(Constants.ITEM_RARITY_L, 3);
		uICompositionResultRarityComponent.rarityIDList = dictionary;
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "icon0":
			this.rarityNameSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "node0":
			obj.obj.SetActive(false);
			this.rarityStars.Add(Constants.ITEM_RARITY_N, obj.obj);
			break;
		case "node1":
			obj.obj.SetActive(false);
			this.rarityStars.Add(Constants.ITEM_RARITY_HN, obj.obj);
			break;
		case "node2":
			obj.obj.SetActive(false);
			this.rarityStars.Add(Constants.ITEM_RARITY_R, obj.obj);
			break;
		case "node3":
			obj.obj.SetActive(false);
			this.rarityStars.Add(Constants.ITEM_RARITY_SR, obj.obj);
			break;
		case "node4":
			obj.obj.SetActive(false);
			this.rarityStars.Add(Constants.ITEM_RARITY_L, obj.obj);
			break;
		case "node5":
			obj.obj.SetActive(false);
			this.rarityStars.Add(Constants.ITEM_RARITY_LL, obj.obj);
			break;
		}
	}

	public void Disable()
	{
		this.rarityNameSprite.gameObject.SetActive(false);
		// After Disable, a later SetData shows the logo and a star again as the item requires.
		using (Dictionary<byte, GameObject>.Enumerator enumerator = this.rarityStars.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<byte, GameObject> current = enumerator.Current;
				current.Value.SetActive(false);
			}
		}
	}

	public void SetData(ItemInfo item)
	{
		this.rarityNameSprite.spriteName = SpriteNameFormat.GetCompositionResultRarityLogoSpriteName(item.Master.DisplayRarity);
		// Logo visibility tests the raw rarity field, while the sprite name and the star use
		// DisplayRarity.
		if (item.Master.rarity == Constants.ITEM_RARITY_N || item.Master.rarity == Constants.ITEM_RARITY_HN)
		{
			this.rarityNameSprite.gameObject.SetActive(false);
		}
		else
		{
			this.rarityNameSprite.gameObject.SetActive(true);
		}
		using (Dictionary<byte, GameObject>.Enumerator enumerator = this.rarityStars.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<byte, GameObject> current = enumerator.Current;
				// At most one star is active; a display rarity with no node leaves all stars
				// hidden.
				current.Value.SetActive(current.Key == item.Master.DisplayRarity);
			}
		}
	}
}
