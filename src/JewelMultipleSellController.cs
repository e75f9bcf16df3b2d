/*
 * Lets the player pick unequipped jewels and sell them in one batch. The shared model's
 * selectedSellJewels list holds the selection: icon taps toggle entries in place and force a
 * notify, and subscribers redraw check marks, enable the buttons and, at 10 entries, lock the
 * unselected icons. Pressing sell queues optional warning dialogs followed by the sale itself, and
 * each step pulls the next from sellModalActions once the player confirms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Task;
using UniRx;

public class JewelMultipleSellController : IJewelEnhancementUIController {

	UIManager uimanager = new UIManager();
	private JewelEnhanceTaskModel currentModel;
	private Pnl_GemListComponent jewelList;
	private Pnl_GemSellComponent confirmSellPanel;

	/// <summary>
	/// Holds the remaining steps of one sell press; each warning dialog's OK and the sale callback
	/// call DequeueAction to run the next one.
	/// </summary>
	private Queue<Action> sellModalActions = new Queue<Action>();

	public JewelMultipleSellController()
	{
			
	}

	public void Initialize(JewelEnhanceTaskModel model)
	{
		currentModel = model;
		jewelList = Pnl_GemListComponent.AddPanel(uimanager);
		confirmSellPanel = Pnl_GemSellComponent.AddPanel(uimanager);

		jewelList.Initialize(selectedJewel =>
		{
			if (model.selectedSellJewels.Value == null || selectedJewel == null)
			{
				return;
			}

			// Membership is tested by Id; either branch edits the list in place, hence the forced
			// notify below.
			if (model.selectedSellJewels.Value.Any(jewel => jewel.Id == selectedJewel.Id))
			{
				model.selectedSellJewels.Value.Remove(selectedJewel);
			}
			else
			{
				model.selectedSellJewels.Value.Add(selectedJewel);
			}

			model.selectedSellJewels.SetValueAndForceNotify(model.selectedSellJewels.Value);
		});

		model.selectedSellJewels.Subscribe(jewels =>
		{
			jewelList.SetCheckMark(jewels);
			jewelList.UnSelectAllButton.isEnabled = jewels.Count > 0;
            jewelList.SellSelectJewelsButton.isEnabled = jewels.Count > 0;
		}).AddTo(jewelList);

		// Pairwise emits only from the second value on. Example: selecting a tenth jewel gives
		// Count 10 and disables every unselected icon; dropping back to nine re-enables them all.
		model.selectedSellJewels.Pairwise().Subscribe(jewels =>
		{
			var isFull = jewels.Current.Count >= 10;

			if (isFull)
			{
				jewelList.DisableUnSelectedIcons(jewels.Current);
			}
			else
			{
				jewelList.EnableAllJewelIcon();
			}
		});

		jewelList.UnSelectAllButton.ClickAsObservable().Subscribe(_ =>
		{
			model.selectedSellJewels.SetValueAndForceNotify(new List<JewelInfo>());
		}).AddTo(jewelList);

		jewelList.SellSelectJewelsButton.ClickAsObservable().Subscribe(_ =>
		{
			confirmSellPanel.Open(model.selectedSellJewels.Value, G.UserInfo.gold);
		}).AddTo(jewelList);

		confirmSellPanel.SellButton.ClickAsObservable().Subscribe(_ =>
		{
			sellModalActions.Clear();
			// Example: a rarity 4 jewel whose sale would push gold past STACKED_ITEM_MAXIMUM_GOLD
			// queues the rarity warning, then the gold warning, then the sale; with neither
			// condition the sale runs at once. Prices are summed as int and cast to uint before
			// the player's gold is added.
			var isContainsHighRarityJewel = currentModel.selectedSellJewels.Value.Any(jewel => jewel.Master.rarity >= 4);
			var priceSum = (uint)currentModel.selectedSellJewels.Value.Select(jewel => (int)JewelInfoExtensions.SellPrice(jewel)).Sum();
			bool overStackGold = priceSum + G.UserInfo.gold > Constants.STACKED_ITEM_MAXIMUM_GOLD;
			
			if (isContainsHighRarityJewel) sellModalActions.Enqueue(OpenWarningModal);
			if (overStackGold) sellModalActions.Enqueue(OpenOverflowGoldWarning);
			
			sellModalActions.Enqueue(SellSelectedJewels);

			DequeueAction();
			
		}).AddTo(jewelList);

		G.JewelInventory.OnRemove += RemoveJewel;
	}

	void DequeueAction() {
		if (sellModalActions.Count > 0) {
			sellModalActions.Dequeue()();
		}
	}

	public void OpenWarningModal() {
		string text = string.Empty;

		// 希少ダイアログ
		text += G.stringsParamHolder.Param<string>(85550, 1) + "\n";

		// 売却確認ダイアログ
		text += G.stringsParamHolder.Param<string>(393316, 1) + "\n";
		ShowSellModal(text);
	}

	public void OpenOverflowGoldWarning() {
		ShowSellModal(G.stringsParamHolder.Param<string>(394329, 1));
	}

	private void ShowSellModal(string text) {
		CommonUITask.ShowBackOkDialog(text, null, () =>
		{
			DequeueAction();
		});
	}

	void SellSelectedJewels()
	{
		// The callback clears the selection in place without notifying, removes the check marks
		// and rebuilds the list from the current unequipped jewels; the confirm panel closes right
		// away, before the callback.
		currentModel.SellJewel(currentModel.selectedSellJewels.Value, (ids, before ,after) =>
		{
			currentModel.selectedSellJewels.Value.Clear();
			jewelList.ClearCheckMark();
			jewelList.UpdateUI(G.JewelInventory.Inventory.Where(jewel => jewel.IsEquip == false).ToList());
			DequeueAction();
		});
		confirmSellPanel.Close();
	}

	void RemoveJewel(JewelInfo jewel)
	{
		jewelList.jewelIconList.RemoveIcon(jewel);
	}

	public void Open()
	{
		jewelList.Open(G.JewelInventory.Inventory.Where(jewel => jewel.IsEquip == false).ToList());
		// Jewels queued from the equipment screen's sell button show as already checked.
		jewelList.SetCheckMark(currentModel.selectedSellJewels.Value);
	}

	public void Close()
	{
		// Leaving the screen empties the selection, and the forced notify clears the check marks
		// and disables both buttons.
		currentModel.selectedSellJewels.SetValueAndForceNotify(new List<JewelInfo>());
		jewelList.Close();
	}

	public void Cleanup()
	{
		uimanager.cleanUp();
		G.JewelInventory.OnRemove -= RemoveJewel;
	}

	/// <summary>
	/// 戻るボタンが押されたときの処理
	/// </summary>
	public void Back()
	{
		currentModel.currentState.Value = JewelEnhanceTaskModel.TaskState.JewelEnhance;
	}
}
