/*
 * Compares two items by a chosen order, descending by default. Stat orders read values looked up
 * by item Id in the inventory's battle-status map, and the other orders compare item fields
 * directly.
 */
using LANRIVEX.Tables;

public static class ItemInfoCompareTo
{
	public enum eOrder : byte
	{
		HP = 1,
		Attack = 2,
		Defense = 3,
		Accuracy = 4,
		Evasion = 5,
		Technique = 6,
		Critical = 7,

		Level = 8,
		Id = 9,
		Rarity = 10,
		CreateAt = 11
	}
	
	public static int CompareTo(this ItemInfo current, ItemInfo b, eOrder status, bool isDescending = true)
	{
		ItemInfo a = current;

		// Every case compares b against a, so swapping them makes the sort ascending.
		if (!isDescending)
		{
			var c = a; a = b; b = c;
		}

		// Both lookups run even for the orders that do not use them.
		var ait = G.ItemInventory.BattleStatusMap.Find(a.Id);
		var bit = G.ItemInventory.BattleStatusMap.Find(b.Id);

		int result = 0;

		// For example, when descending with a.hp 10 and b.hp 20, the result is 20.CompareTo(10) =
		// 1, so a sorts after b. Any order value without a case returns 0, treating the items as
		// equal.
		switch (status)
		{
			case eOrder.HP: result = bit.hp.CompareTo(ait.hp); break;
			case eOrder.Attack: result = bit.atk.CompareTo(ait.atk); break;
			case eOrder.Defense: result = bit.def.CompareTo(ait.def); break;
			case eOrder.Accuracy: result = bit.accuracy.CompareTo(ait.accuracy); break;
			case eOrder.Evasion: result = bit.evasion.CompareTo(ait.evasion); break;
			case eOrder.Technique: result = bit.technique.CompareTo(ait.technique); break;
			case eOrder.Critical: result = bit.critical.CompareTo(ait.critical); break;
			case eOrder.Level: result = b.Level.CompareTo(a.Level); break;
			case eOrder.Rarity: result = b.EvolveRarity().CompareTo(a.EvolveRarity()); break;
			case eOrder.Id: result = b.Id.CompareTo(a.Id); break;
			case eOrder.CreateAt: result = b.CreatedAt.CompareTo(a.CreatedAt); break;
		}
		return result;
	}
}
