/// <summary>
/// Fills one item icon from an item id. Setup caches the count label, icon texture and rarity
/// sprite by child name, and SetData needs all three. SetData splits the id into bytes with
/// NyIDParser to build the texture path and the rarity background. It takes the count from the
/// first stacked inventory entry with that id, or shows "0" if none exists.
/// </summary>
public class EvolveItemCountIconComponent : GameObjectListComponentBase
{
	private const string TexturePathFormat = "ItemIcons/{0:D2}/ic_{0:D2}_{1:D3}_{2:D3}";

	protected UILabel countLabel;
	protected UITexture itemIconTexture;
	protected UISprite itemRarityBG;

	private uint currentItemId;

	private const uint ExtremelySplit = 0xC84020;

	public static UnityEngine.GameObject ItemIconPrefab
	{
		get { return UnityEngine.Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_other") as UnityEngine.GameObject; }
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
		case "label0":
			this.countLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "icon0":
			this.itemIconTexture = obj.obj.GetComponent<UITexture>();
			break;
		case "icon1":
			this.itemRarityBG = obj.obj.GetComponent<UISprite>();
			break;
		}
	}

	public virtual void SetData(uint itemId)
	{
		this.currentItemId = itemId;

		var stackedItem = UniLinq.Enumerable.FirstOrDefault(G.StackedItemInventory.Inventory, stackItem => stackItem.MasterStackedItemId == itemId);

		byte[] iconString = NyIDParser.PcNpcBytesFromID(currentItemId);
		byte type1 = iconString[0];
		byte type2 = iconString[1];
		byte rareType = iconString[2];
		// Each byte is zero-padded to its width, so bytes 3, 12 and 2 give
		// "ItemIcons/03/ic_03_012_002".
		this.itemIconTexture.mainTexture = G.dataloadManager.LoadAsTexture(string.Format(TexturePathFormat, type1, type2, rareType));

		string rarityBgName = string.Empty;
		if (itemId == ExtremelySplit)
		{
			rarityBgName = SpriteNameFormat.ItemRarityIconName[Constants.ITEM_RARITY_L];
		}
		else
		{
			// The rarity index is ITEM_RARITY_HN plus the same third byte used in the path,
			// truncated to a byte, so rareType 2 picks the entry two past ITEM_RARITY_HN. Only the
			// ExtremelySplit id overrides this with ITEM_RARITY_L.
			rarityBgName = SpriteNameFormat.ItemRarityIconName[(byte) (Constants.ITEM_RARITY_HN + rareType)];
		}

		this.itemRarityBG.spriteName = rarityBgName;

		this.countLabel.text = stackedItem == null ? "0" : stackedItem.Count.ToString();
	}
}
