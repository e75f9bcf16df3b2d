/// <summary>
/// Sell price is the master table cost of the item.
/// </summary>
public class ItemUtil
{
	public int GetItemSellPrice(ItemInfo info)
	{
		return info.Master.cost;
	}
}
