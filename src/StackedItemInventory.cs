/*
 * Holds the player's stacked-item counts in one list, which is refilled from the server or changed
 * locally. Counts go through SetCount, which adds an entry for an unseen id and mirrors gold and
 * free stone into G.UserInfo so both stay in step. UpdateStoneCount writes the free stone itself
 * and passes the whole stone info on. All counts are uint, and an unlisted id reads as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;
using LANRIVEX.Tables;

/// <summary>
/// 所持スタックアイテム(ゴールド, 石, ポイント, 素材など)のインベントリ
/// </summary>
public class StackedItemInventory
{
	public List<StackedItemInfo> Inventory = new List<StackedItemInfo>();

	/// <summary>
	/// サーバーから一覧を取り直す
	/// </summary>
	public void UpdateInventory(Action<List<StackedItemInfo>, InventoryBase<StackedItemInfo>.eResponseType> onComplete)
	{
		var api = new ApiInventoryStackedItems();
		api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED,
			data => {
				// Clearing first drops items that are missing from the response; each entry then
				// goes through SetCount, so gold and free stone reach G.UserInfo too.
				this.Inventory.Clear();
				((ApiInventoryStackedItems)data).ApiResponse.Value.StackedItems.ForEach(UpdateInventory);
				if (onComplete != null) onComplete(this.Inventory, InventoryBase<StackedItemInfo>.eResponseType.Success);
			},
			(data, reaction) => {
				// On failure the list comes back as it was, flagged Error.
				if (onComplete != null) onComplete(this.Inventory, InventoryBase<StackedItemInfo>.eResponseType.Error);
			});
		WebRequestManager.WebRequest(api);
	}

	/// <summary>
	/// 個数をサーバーの値に置き換える
	/// </summary>
	public void UpdateInventory(StackedItem stackedItem)
	{
		SetCount((uint)stackedItem.MasterStackedItemId, (uint)stackedItem.Count);
	}

	/// <summary>
	/// 獲得分を加える
	/// </summary>
	public void AddInventory(StackedItem stackedItem)
	{
		if (stackedItem == null)
		{
			return;
		}
		uint id = (uint)stackedItem.MasterStackedItemId;
		// Adds to what is held: with 30 held and 5 gained, the count becomes 35; an unlisted item
		// starts from 0.
		SetCount(id, GetCount(id) + (uint)stackedItem.Count);
	}

	public void AddInventory(List<StackedItemInfo> stackedItems)
	{
		stackedItems.ForEach(item => SetCount(item.MasterStackedItemId, GetCount(item.MasterStackedItemId) + item.Count));
	}

	public uint GetCount(uint masterStackedItemId)
	{
		var item = this.Inventory.GetStackedItemInfoById(masterStackedItemId);
		return item == null ? 0 : item.Count;
	}

	public void UpdateGoldCount(uint gold)
	{
		SetCount(Constants.STACKED_ITEM_MASTER_ID_GOLD, gold);
	}

	public void UpdateStoneCount(UserInfo.StoneInfo stone)
	{
		var item = this.Inventory.GetStackedItemInfoById(Constants.STACKED_ITEM_MASTER_ID_FREE_STONE);
		if (item == null)
		{
			this.Inventory.Add(new StackedItemInfo(Constants.STACKED_ITEM_MASTER_ID_FREE_STONE, (uint)stone.free_stone));
		}
		else
		{
			item.Count = (uint)stone.free_stone;
		}
		G.UserInfo.UpdateStoneInfoForStackedItemInventory(stone);
	}

	/// <summary>
	/// amount 個を加えると上限を超えるか
	/// </summary>
	public bool IsItemOverflow(uint masterStackedItemId, uint amount)
	{
		// With 95 held, 10 more and a limit of 100, 105 > 100 gives true; reaching the limit
		// exactly is not overflow.
		return GetCount(masterStackedItemId) + amount > G.UserInfo.ItemLimits.Stack(masterStackedItemId);
	}

	/// <summary>
	/// 進化に必要な素材が足りないか
	/// </summary>
	public bool HaveNotEnoghMaterial(ItemInfo info)
	{
		var requiredItems = info.GetRequiredEvolveItem();
		if (requiredItems == null)
		{
			// With no evolution requirements, no material can be short.
			return false;
		}
		return requiredItems.Any(required => GetCount(required.ItemId) < required.Count);
	}

	private void SetCount(uint masterStackedItemId, uint count)
	{
		var item = this.Inventory.GetStackedItemInfoById(masterStackedItemId);
		if (item == null)
		{
			this.Inventory.Add(new StackedItemInfo(masterStackedItemId, count));
		}
		else
		{
			item.Count = count;
		}
		if (masterStackedItemId == Constants.STACKED_ITEM_MASTER_ID_GOLD)
		{
			G.UserInfo.UpdateGoldForStackedItemInventory(count);
		}
		else if (masterStackedItemId == Constants.STACKED_ITEM_MASTER_ID_FREE_STONE)
		{
			var stone = G.UserInfo.stone;
			// Only the free count changes; the two store stone counts are carried over from the
			// current info.
			G.UserInfo.UpdateStoneInfoForStackedItemInventory(new UserInfo.StoneInfo((int)count, stone.app_store_stone, stone.google_play_stone));
		}
	}
}
