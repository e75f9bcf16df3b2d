/*
 * Keeps the player's equipment items on top of InventoryBase, fetching them through
 * ApiGetInventoryItems. OnUpdated rebuilds the set of equipped jewel IDs and the battle status map
 * from the current list, so both follow the items only once it has run; EnhanceComplete calls it
 * after removing materials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 所持装備アイテムのインベントリ
/// </summary>
public class ItemInventory : InventoryBase<ItemInfo>
{
	public ItemBattleStatusMap BattleStatusMap = new ItemBattleStatusMap();

	// 装着中のジュエルID
	private HashSet<ulong> m_equipedJewelIds = new HashSet<ulong>();

	protected override ulong GetId(ItemInfo item)
	{
		return item.Id;
	}

	protected override void RequestInventory(Action<List<ItemInfo>> onComplete, Action onError)
	{
		new ApiGetInventoryItems().Request(onComplete, onError);
	}

	protected override void OnUpdated()
	{
		// Zero marks an empty socket, so it is filtered out before the set is built.
		m_equipedJewelIds = new HashSet<ulong>(this.Inventory.SelectMany(item => item.JewelIds).Where(id => id != 0));
		BattleStatusMap.UpdateList(this.Inventory);
	}

	public void AddInventory(List<LANRIVEX.Api.Item> items)
	{
		AddInventory(items.Select(item => new ItemInfo(item)).ToList());
	}

	public void ConsumeInventory(List<LANRIVEX.Api.Item> items)
	{
		items.ForEach(item => Remove(item.Id));
	}

	public ItemInfo GetItemInfoById(ulong id)
	{
		return this.Inventory.GetItemInfoById(id);
	}

	/// <summary>
	/// 強化完了: 残っている素材を除き、ベースのステータスを更新する
	/// </summary>
	public void EnhanceComplete(ulong baseItemId, List<ulong> materialIds)
	{
		// Only the materials are removed by ID here; OnUpdated then refreshes the jewel set and
		// status map from what is left.
		this.Inventory.RemoveAll(item => materialIds.Contains(item.Id));
		OnUpdated();
	}

	/// <summary>
	/// 所持数が上限に達しているか
	/// </summary>
	public bool IsItemOverflow()
	{
		// Reaching the limit counts as full: with a limit of 300, holding 300 items returns true.
		return this.Inventory.Count >= G.UserInfo.ItemLimits.Item;
	}

	public void AddEquipedJewelId(ulong jewelId)
	{
		// Adds to the set directly; the next OnUpdated rebuilds it from the items.
		m_equipedJewelIds.Add(jewelId);
	}

	public bool ContainsEquipJewels(JewelInfo jewel)
	{
		return m_equipedJewelIds.Contains(jewel.Id);
	}

	/// <summary>
	/// 指定ジュエルを装着しているアイテムのID (無ければ null)
	/// </summary>
	public ulong? GetEquippedJewelId(ulong jewelId)
	{
		var item = this.Inventory.FirstOrDefault(tmp => tmp.JewelIds.Contains(jewelId));
		return item == null ? (ulong?)null : item.Id;
	}

	/// <summary>
	/// The inventory keeps no icon textures, so the caller loads the icon itself.
	/// </summary>
	public Texture GetHasItemIcon(uint itemId)
	{
		return null;
	}
}
