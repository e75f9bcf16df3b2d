/*
 * Gathers a stage's rewards from the drop tables and shows them in the reward dialog. Open
 * collects gem drops and merges the picked items of the three stage-clear tables, and separately
 * of the two region tables, into lists without repeated item ids across tables. It then sorts each
 * list from high to low rarity and keeps at most 5 clear items and 10 drop items. The dialog's
 * close button plays a tap sound and closes it.
 */
using System.Collections.Generic;

public class QuestRewardDialogController : QuestListController.IStageSelectController
{
	/// <summary>
	/// Caps on how many item ids each list passes to the dialog.
	/// </summary>
	private static readonly int ClearItemViewMax = 5;
	private static readonly int DropItemViewMax = 10;

	private UIManager m_UIManager;
	private QuestRewardDialogComponent rewardDialogComponent;

	public void OnInitialize()
	{
		m_UIManager = new UIManager();
		ushort dialogId = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_RewardDialog");
		if (dialogId == 0)
		{
			TriLogger.Log("pre_Pnl_RewardDialog load error");
			return;
		}

		rewardDialogComponent = m_UIManager.getTransform (dialogId).gameObject.AddComponent<QuestRewardDialogComponent> ();
		rewardDialogComponent.OnClose = onClose;
	}

	private void onClose()
	{
		G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, eSOUNDPRIORITY.SYSTEM_SE);
		Close (null);
	}

	public void Open(LANRIVEX.Tables.StageData stage)
	{
		List<LANRIVEX.Tables.JewelDrop> jewelItems = LANRIVEX.Tables.JewelDrop.GetStageDropItems (stage.drop_gem);

		List<LANRIVEX.Tables.ItemDrop> clearDropItems = new List<LANRIVEX.Tables.ItemDrop> ();
		// Every call appends to the same list, so an item from an earlier table keeps its first
		// entry and later entries with the same item_id are skipped.
		clearDropItems = ItemDropToItemId (clearDropItems, LANRIVEX.Tables.ItemDrop.GetStageClearDropItems (stage.drop_stageclear1));
		clearDropItems = ItemDropToItemId (clearDropItems, LANRIVEX.Tables.ItemDrop.GetStageClearDropItems (stage.drop_stageclear2));
		clearDropItems = ItemDropToItemId (clearDropItems, LANRIVEX.Tables.ItemDrop.GetStageClearDropItems (stage.drop_stageclear3));

		// 表示件数制限、順位づけ
		List<uint> clearItems = FilterRewardItems (clearDropItems, ClearItemViewMax);

		List<LANRIVEX.Tables.ItemDrop> dropItems = new List<LANRIVEX.Tables.ItemDrop> ();
		dropItems = ItemDropToItemId (dropItems, LANRIVEX.Tables.ItemDrop.GetStageRegionDropItems(stage.drop_id1));
		dropItems = ItemDropToItemId (dropItems, LANRIVEX.Tables.ItemDrop.GetStageRegionDropItems(stage.drop_id2));
		List<uint> showItemDrops = FilterRewardItems (dropItems, DropItemViewMax);

		rewardDialogComponent.Setup (jewelItems, clearItems, showItemDrops);
		rewardDialogComponent.Open (null);
	}

	/// <summary>
	/// Adds ChoicePickupItem's picks from tableItems to showPickupItems, skipping any whose item_id
	/// is already present, and returns the same list it was given. When the list is empty, the
	/// picks are added as they come, so repeats inside that first table are not filtered.
	/// </summary>
	private List<LANRIVEX.Tables.ItemDrop> ItemDropToItemId (List<LANRIVEX.Tables.ItemDrop> showPickupItems, List<LANRIVEX.Tables.ItemDrop> tableItems)
	{
		// すでにあるアイテムリストに同じアイテムがあるか
		if (showPickupItems.Count == 0)
		{
			showPickupItems.AddRange (LANRIVEX.Tables.ItemDrop.ChoicePickupItem (tableItems));
		} else {
			List<LANRIVEX.Tables.ItemDrop> pickupItems = LANRIVEX.Tables.ItemDrop.ChoicePickupItem (tableItems);
			foreach (LANRIVEX.Tables.ItemDrop justItem in pickupItems) 
			{
				if (showPickupItems.Exists (item => item.item_id == justItem.item_id)) 
				{
					continue;
				}
				showPickupItems.Add (justItem);
			}
		}
		return showPickupItems;
	}

	private List<uint> FilterRewardItems(List<LANRIVEX.Tables.ItemDrop> items, int limit)
	{
		// Returning yRarity - xRarity puts higher rarity first: if x has rarity 3 and y has 5, the
		// result is 2, so y sorts ahead. The bytes are promoted to int, so the difference cannot
		// wrap, and List.Sort may reorder items of equal rarity.
		items.Sort ((x, y) => 
			{
				// 正：x > y, 負：x < y
				// 貴重度高→低
				byte xRarity = GetRatiry(x);
				byte yRarity = GetRatiry(y);
				return yRarity - xRarity;
			});

		// アイテム一覧から、アイテム番号を取り出し返す
		List<uint> ret = new List<uint>();
		for (int i = 0; i < limit && i < items.Count; i ++) {
			ret.Add(items[i].item_id);
		}
		return ret;
	}

	/// <summary>
	/// Stacked items take their rarity from EtcItemData; all others use DisplayRarity from an Item
	/// built from the id.
	/// </summary>
	private byte GetRatiry(LANRIVEX.Tables.ItemDrop dropItem)
	{
		if (ItemExtensions.IsStackedItem (dropItem.item_id)) {
			EtcItemData itemData = EtcItemData.Get (dropItem.item_id);
			return itemData.rarity;
		} else {
			LANRIVEX.Tables.Item statusItem = new LANRIVEX.Tables.Item (dropItem.item_id);
			return statusItem.DisplayRarity;
		}
	}

	public void Close(System.Action onTweenEnd)
	{
		rewardDialogComponent.Close (onTweenEnd);
	}

	public void OnRelease()
	{
		m_UIManager.cleanUp();
	}
}
