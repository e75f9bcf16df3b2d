/*
 * Caches each item's battle status by item id, taken from its current level with jewel effects
 * applied. UpdateList rebuilds the whole cache, Set adds or overwrites one entry, and Find returns
 * the cached status.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX;

public class ItemBattleStatusMap
{
	Dictionary<UInt64, ItemBattleStatus> itemBattleStatusMap = new Dictionary<UInt64, ItemBattleStatus>();

	/// <summary>
	/// リストを更新
	/// </summary>
	public void UpdateList(List<ItemInfo> itemList)
	{
		// Clearing first drops ids that are not in the new list.
		itemBattleStatusMap.Clear();
		foreach (var item in itemList)
			Set(item);
	}

	/// <summary>
	/// ステータスを更新
	/// </summary>
	public void Set(ItemInfo item)
	{
		// Null items are skipped, so a list holding nulls still updates its other entries.
		if (item == null)
			return;

		if (itemBattleStatusMap.ContainsKey(item.Id))
			itemBattleStatusMap[item.Id] = item.CurrentLevelStatusWithJewelEffect();
		else
			itemBattleStatusMap.Add(item.Id, item.CurrentLevelStatusWithJewelEffect());
	}

	/// <summary>
	/// ステータスを検索する
	/// </summary>
	public ItemBattleStatus Find(UInt64 id)
	{
		if (itemBattleStatusMap.ContainsKey(id))
			return itemBattleStatusMap[id];

		// 見つからない場合
		return new ItemBattleStatus();
	}
}
