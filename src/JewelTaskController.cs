/*
 * Owns one shared JewelEnhanceTaskModel and three screen controllers keyed by TaskState, and
 * initializes each controller with that model. Changes to currentState close the previous screen
 * and open the new one, and the return button calls Back on whichever screen is current.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using UniRx;

public class JewelTaskController {
	Dictionary<JewelEnhanceTaskModel.TaskState, IJewelEnhancementUIController> uiControllers;
	private JewelEnhanceTaskModel model;

	public JewelTaskController()
	{
		uiControllers = new Dictionary<JewelEnhanceTaskModel.TaskState, IJewelEnhancementUIController>();
		model = new JewelEnhanceTaskModel();

		uiControllers.Add(JewelEnhanceTaskModel.TaskState.BaseItemSelect, new SelectJewelEnhancementBaseItemController());
		uiControllers.Add(JewelEnhanceTaskModel.TaskState.JewelEnhance, new JewelEquipmentController());
		uiControllers.Add(JewelEnhanceTaskModel.TaskState.JewelMultipleSell, new JewelMultipleSellController());

		foreach(var item in uiControllers) {
			item.Value.Initialize(model);
		}

		model.currentState.Pairwise().Subscribe(x =>
		{
			if (uiControllers.ContainsKey(x.Previous))
			{
				uiControllers[x.Previous].Close();
			}

			if (uiControllers.ContainsKey(x.Current))
			{
				uiControllers[x.Current].Open();
			}
		});

		model.currentBaseItemInfo.Subscribe(item =>
		{
			// Choosing a base item selects the jewel in its first socket and clears any inventory
			// pick; a null item clears both.
			JewelInfo jewel = item != null ? G.JewelInventory.Inventory.GetItemInfoById(item.JewelIds[0]) : null;
			model.currentSelectedEquipmentedJewel.SetValueAndForceNotify(jewel);
			model.currentSelectedInventoryJewel.SetValueAndForceNotify(null);
		});

		model.currentSelectedInventoryJewel.Subscribe(jewel =>
		{
			if (jewel != null && model.currentBaseItemInfo.Value != null)
			{
				ItemInfo item = model.currentBaseItemInfo.Value;
				// socket is 1-based. Example: socket 2 reads JewelIds[1], and an Id of 0 there
				// means the socket is empty, so no equipped jewel is selected.
				ulong equipmentedJewelID = item.JewelIds[jewel.Master.socket - 1];
				model.currentSelectedEquipmentedJewel.Value = equipmentedJewelID == 0 ? null : G.JewelInventory.Inventory.GetItemInfoById(equipmentedJewelID);
			}
		});
	}

	public void Initialize()
	{
		// Pairwise does not fire for the starting state, so the base item screen is opened here
		// rather than through the state subscription.
		if (uiControllers.ContainsKey(JewelEnhanceTaskModel.TaskState.BaseItemSelect))
		{
			uiControllers[JewelEnhanceTaskModel.TaskState.BaseItemSelect].Open();
		}

		LANRIVEX.Task.HeaderFooterTask.SetReturnButton(() =>
		{
			uiControllers[model.currentState.Value].Back();
		});
	}

	public void Cleanup()
	{
		foreach (var item in uiControllers)
		{
			item.Value.Cleanup();
		}

		this.model.currentState.Dispose();
		this.model.currentBaseItemInfo.Dispose();
	}
}
