/// <summary>
/// Reports inventory limits: IsItemExtendable holds while Item is below the releasable plus initial
/// inventory size, Stack returns the cap of the first matching check (gold, stone, monolith, store
/// point, evolve item) or else the general cap, and Jewel returns a fixed maximum.
/// </summary>
public class ItemLimit
{
	public int Item
	{
		get;
		set;
	}

	public bool IsItemExtendable
	{
		get
		{
			return this.Item < Constants.ITEM_INVENTORY_RELEASABLE_SIZE + Constants.ITEM_INVENTORY_INITIAL_SIZE;
		}
	}

	public uint Stack(uint id)
	{
		if (EtcItemData.IsGoldType(id))
		{
			return Constants.STACKED_ITEM_MAXIMUM_GOLD;
		}
		if (EtcItemData.IsStoneType(id))
		{
			return Constants.STACKED_ITEM_MAXIMUM_FREE_STONE;
		}
		if (EtcItemData.IsMonolithType(id))
		{
			return Constants.STACKED_ITEM_MAXIMUM_MONOLITH;
		}
		if (EtcItemData.IsStotePointType(id))
		{
			return Constants.STACKED_ITEM_MAXIMUM_STORE_POINT;
		}
		if (EtcItemData.IsEvolveItem(id))
		{
			return Constants.STACKED_ITEM_MAXIMUM_EVOLUTION_MATERIAL;
		}
		return Constants.STACKED_ITEM_MAXIMUM_COUNT;
	}

	public int Jewel
	{
		get
		{
			return Constants.JEWEL_MAXIMUM;
		}
	}
}
