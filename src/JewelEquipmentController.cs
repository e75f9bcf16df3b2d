/*
 * Drives the jewel screen for one base item. Initialize builds the top, change, enhance-confirm,
 * set-effect detail and set-effect outline panels through its own UIManager, then binds their
 * buttons to the shared JewelEnhanceTaskModel. Taps on icons and sockets write the selected
 * inventory or equipped jewel into the model, and subscriptions on those two properties enable or
 * disable the detail buttons. Attach, enhance and remove requests go through the model, and their
 * callbacks update the panels. Global inventory replace and remove events push fresh jewel and
 * item instances back into the model; Initialize subscribes them and Cleanup must unsubscribe
 * them.
 */
using System;
using System.Linq;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;
using UniRx;
using static LANRIVEX.Tables.Jewel;

public class JewelEquipmentController : IJewelEnhancementUIController
{
	private UIManager uiManager;
	private JewelEquipmentTopPanelComponent topPanel;
	private Pnl_GemChangeComponent gemChangePanel;
	private Pnl_GemSetEffectDetailComponent itemSetEffectDetailPanel;
	private Pnl_GemSetEffectOutlineComponent setEffectOutlinePanel;
	private ConfirmJewelEnhancementPanelComponent confirmJewelEnhancePanel;
	private JewelEnhanceTaskModel model;

	public JewelEquipmentController()
	{
		uiManager = new UIManager();
	}

	public void Initialize(JewelEnhanceTaskModel model)
	{
		this.model = model;

		ushort topPanelID = uiManager.addPanel(JewelEquipmentTopPanelComponent.GetPrefabPath);

		// The top panel's component is attached to the GameObject the manager created, while the
		// other panels are created by their own AddPanel helpers.
		topPanel = uiManager.getTransform(topPanelID).gameObject.AddComponent<JewelEquipmentTopPanelComponent>();
		gemChangePanel = Pnl_GemChangeComponent.AddPanel(uiManager);
		confirmJewelEnhancePanel = ConfirmJewelEnhancementPanelComponent.AddPanel(uiManager);
		itemSetEffectDetailPanel = Pnl_GemSetEffectDetailComponent.AddPanel(uiManager);
		setEffectOutlinePanel = Pnl_GemSetEffectOutlineComponent.AddPanel(uiManager);

		// Only jewels whose IsEquip is false are listed; OnJewelReplace and the remove flow keep
		// the list in step afterwards.
		topPanel.jewelIconList.UpdateItemList(G.JewelInventory.Inventory.Where(jewel => jewel.IsEquip == false).ToList());
		topPanel.jewelIconList.OnSelectJewelIcon = jewel =>
		{
			model.currentSelectedInventoryJewel.Value = jewel;
		};

		topPanel.JewelSocketView.SetupTapSocketEvent(jewel =>
		{
			model.currentSelectedEquipmentedJewel.Value = jewel;
		});

		// Changing currentState makes JewelTaskController close this screen and open the
		// multiple-sell screen.
		topPanel.jewelListButton.ClickAsObservable().Subscribe(_ =>
		{
			model.currentState.Value = JewelEnhanceTaskModel.TaskState.JewelMultipleSell;
		}).AddTo(topPanel);

		topPanel.ItemDetail.itemSetComponent.detailButton.ClickAsObservable().Subscribe(_ =>
		{
			itemSetEffectDetailPanel.Open(model.currentBaseItemInfo.Value);
		}).AddTo(topPanel);

		topPanel.Initialize(model);
		InitializeEnhancePanel(confirmJewelEnhancePanel);

		// button0 and button1 of the equipped-jewel detail open the enhance panel and the removal
		// confirmation for whichever jewel that detail currently shows.
		topPanel.selectedEquipmentedJewelDetail.CurrentGameObjectList.FindByName("button0").GetComponent<UIButton>()
			.ClickAsObservable().Subscribe(_ =>
			{
				OpenJewelEnhancePanel(topPanel.selectedEquipmentedJewelDetail.CurrentJewelInfo);
			}).AddTo(topPanel);

		topPanel.selectedEquipmentedJewelDetail.CurrentGameObjectList.FindByName("button1").GetComponent<UIButton>()
			.ClickAsObservable().Subscribe(_ => 
			{
				OpenConfirmRemoveJewelFromSelectedItem(topPanel.selectedEquipmentedJewelDetail.CurrentJewelInfo);
			}).AddTo(topPanel);
		
		topPanel.selectedInventoryJewelDetail.CurrentGameObjectList.FindByName("button0").GetComponent<UIButton>()
			.ClickAsObservable().Subscribe(_ =>
			{
				OpenJewelEnhancePanel(topPanel.selectedInventoryJewelDetail.CurrentJewelInfo);
			}).AddTo(topPanel);

		topPanel.selectedInventoryJewelDetail.CurrentGameObjectList.FindByName("button1").GetComponent<UIButton>()
			.ClickAsObservable().Subscribe(_ =>
			{
				// Add mutates the list in place, so the property still holds the same reference
				// and needs SetValueAndForceNotify to reach subscribers; the state change then
				// opens the sell screen, whose Open shows this jewel as checked.
				model.selectedSellJewels.Value.Add(topPanel.selectedInventoryJewelDetail.CurrentJewelInfo);
				model.selectedSellJewels.SetValueAndForceNotify(model.selectedSellJewels.Value);
				model.currentState.Value = JewelEnhanceTaskModel.TaskState.JewelMultipleSell;
			}).AddTo(topPanel);

		topPanel.selectedInventoryJewelDetail.CurrentGameObjectList.FindByName("button2").GetComponent<UIButton>()
			.ClickAsObservable().Subscribe(_ =>
			{
				SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_PUSH, eSOUNDPRIORITY.SYSTEM_SE);
				// The selection is rechecked against the inventory by Id, so a jewel sold or
				// removed in the meantime does not open the change panel.
				if (model.currentSelectedInventoryJewel.Value != null && G.JewelInventory.Inventory.Any(jewel => jewel.Id == model.currentSelectedInventoryJewel.Value.Id))
				{
					gemChangePanel.Open(model.currentBaseItemInfo.Value, model.currentSelectedInventoryJewel.Value);
				}
			}).AddTo(topPanel);

		topPanel.currentFilterdJewelEffectDetailButton.ClickAsObservable().Subscribe(_ =>
		{

			if (topPanel.sortButton.OrderTypeAndSeries.ContainsKey(topPanel.sortButton.CurrentOrderType))
			{
				eSeries series = topPanel.sortButton.OrderTypeAndSeries[topPanel.sortButton.CurrentOrderType];
				var data = G.JewelInventory.Util.GetComboEffectData((byte)series);

				setEffectOutlinePanel.Open(data);
			}
		}).AddTo(topPanel);

		gemChangePanel.BackButton.ClickAsObservable().Subscribe(_ =>
		{
			gemChangePanel.Close();
			SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_CANCEL, eSOUNDPRIORITY.SYSTEM_SE);

		}).AddTo(gemChangePanel);

		// The same inventory check gates the OK button; presses that fail it are dropped without a
		// sound.
		gemChangePanel.OkButton.ClickAsObservable()
			.Where(_ => 
				model.currentSelectedInventoryJewel.Value != null &&
				G.JewelInventory.Inventory.Any(jewel => jewel.Id == model.currentSelectedInventoryJewel.Value.Id) 
			)
			.Subscribe(_ =>
			{
				// The button stays disabled until the attach callback runs, so a second request
				// cannot be sent while the first is pending.
				gemChangePanel.OkButton.isEnabled = false;
				SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_OK, eSOUNDPRIORITY.SYSTEM_SE);
				model.AttachJewelEquipmentItemApi(
					model.currentBaseItemInfo.Value.Id, 
					model.currentSelectedInventoryJewel.Value,
					() => 
					{
						gemChangePanel.OkButton.isEnabled = true;
						gemChangePanel.Close();
					});

			}).AddTo(gemChangePanel);


		model.currentSelectedEquipmentedJewel.Subscribe(jewel =>
		{
			// These run on every change of the equipped selection, including forced notifies from
			// OnJewelReplace and the null from OnJewelRemove; a null jewel disables both buttons.
			topPanel.selectedEquipmentedJewelDetail.CurrentGameObjectList.FindByName("button0").GetComponent<UIButton>().isEnabled = jewel != null && jewel.CanLevelUp();
			topPanel.selectedEquipmentedJewelDetail.CurrentGameObjectList.FindByName("button1").GetComponent<UIButton>().isEnabled = jewel != null && jewel.CanRemove();
		}).AddTo(topPanel);



		model.currentSelectedInventoryJewel.Subscribe(jewel =>
		{
			topPanel.selectedInventoryJewelDetail.CurrentGameObjectList.FindByName("button0").GetComponent<UIButton>().isEnabled = jewel != null && jewel.CanLevelUp();
			// Selling (button1) and changing (button2) are both limited to jewels that are neither
			// random nor equipped.
			topPanel.selectedInventoryJewelDetail.CurrentGameObjectList.FindByName("button1").GetComponent<UIButton>().isEnabled = jewel != null && !jewel.Master.IsRandomJewel && !jewel.IsEquip;
			topPanel.selectedInventoryJewelDetail.CurrentGameObjectList.FindByName("button2").GetComponent<UIButton>().isEnabled = jewel != null && !jewel.Master.IsRandomJewel && !jewel.IsEquip;
		}).AddTo(topPanel);

		// These handlers hang on global inventories and outlive the panels, so Cleanup removes the
		// same three.
		G.ItemInventory.OnReplace += OnItemReplace;
		G.JewelInventory.OnReplace += OnJewelReplace;
		G.JewelInventory.OnRemove += OnJewelRemove;
	}

	private void InitializeEnhancePanel(ConfirmJewelEnhancementPanelComponent panel)
	{
		// Presses pass only while the panel is Ready and no enhance request is awaiting a
		// response, so rapid taps send a single request; the callback plays the success or failure
		// animation with the gold held after the call.
		panel.EnhanceButton.ClickAsObservable()
		.Where(_ => panel.CurrentState.Value == ConfirmJewelEnhancementPanelComponent.ePanelState.Ready && model.IsWaitingForReponseOfJewelEnhanceApi == false)
		.Subscribe(_ =>
		{
			model.EnhanceJewelApi(panel.CurrentJewelInfo, (after, isSuccess) =>
			{
				if (isSuccess)
				{
					panel.PlayLevelUp(after, G.UserInfo.gold);
				}
				else
				{
					panel.PlayFailed(after, G.UserInfo.gold);
				}
			});
		}).AddTo(panel);
	}

	public void OpenJewelEnhancePanel(JewelInfo jewel)
	{
		confirmJewelEnhancePanel.Open(jewel, G.UserInfo.gold);
	}

	/// <summary>
	/// ジュエルをベースのアイテムから外す確認ダイアログを出します
	/// </summary>
	void OpenConfirmRemoveJewelFromSelectedItem(JewelInfo jewel)
	{
		// Free space for one jewel is checked first and ends the flow with a notice dialog; gold
		// is checked only after the player confirms the price dialog, where a lack of gold swaps
		// the open dialog for another notice.
		var price = model.CalcRemoveJewelFromItemPrice(jewel);
		bool isEnoughGold = G.UserInfo.IsEnoughGold(price);
		bool isEnoughFreeSpace = G.JewelInventory.IsEnoughFreeSpace(1);

		if (!isEnoughFreeSpace)
		{
			CommonUITask.ShowBackDialog(
				string.Empty,
				G.stringsParamHolder.Param<string>(394320, 1),
				null);

			return;
		}
		// The message is the price followed by a localized string.
		CommonUITask.ShowBackOkDialog(string.Empty, price + G.stringsParamHolder.Param<string>(394322, 1), () =>
		{
			if (!isEnoughGold)
			{
				CommonUITask.CloseModalDialog(() =>
				{
					CommonUITask.ShowBackDialog(
						string.Empty,
						G.stringsParamHolder.Param<string>(394321, 1),
						null);
				});
			}
			else
			{
				// Removal runs only if the jewel is still equal to the selected equipped jewel;
				// otherwise the dialog just closes. On success the jewel goes back into the
				// unequipped icon list.
				if (jewel == model.currentSelectedEquipmentedJewel.Value)
				{
					model.RemoveJewelFromItem(model.currentBaseItemInfo.Value, jewel, () =>
					{
						topPanel.jewelIconList.AddIcon(jewel);
						topPanel.jewelIconList.Reposition();
						CommonUITask.CloseModalDialog();
					});
				}
				else
				{
					CommonUITask.CloseModalDialog();
				}
			}
		}, true);
	}

	void OnJewelReplace(JewelInfo jewel)
	{
		// Inventory events supply a new JewelInfo for the same Id; force-notifying swaps it into a
		// matching selection so the button states are recomputed from the updated data.
		if (model.currentSelectedEquipmentedJewel.Value != null && model.currentSelectedEquipmentedJewel.Value.Id == jewel.Id)
		{
			model.currentSelectedEquipmentedJewel.SetValueAndForceNotify(jewel);
		}

		if (model.currentSelectedInventoryJewel.Value != null && model.currentSelectedInventoryJewel.Value.Id == jewel.Id)
		{
			model.currentSelectedInventoryJewel.SetValueAndForceNotify(jewel);
		}

		// A jewel that has just become equipped leaves the unequipped icon list.
		if (jewel.IsEquip)
		{
			topPanel.jewelIconList.RemoveIcon(jewel);
		}
	}

	void OnJewelRemove(JewelInfo jewel)
	{
		// A jewel gone from the inventory can no longer be selected, so the matching selection
		// falls back to null, which disables its buttons.
		if (model.currentSelectedEquipmentedJewel.Value != null && model.currentSelectedEquipmentedJewel.Value.Id == jewel.Id)
		{
			model.currentSelectedEquipmentedJewel.SetValueAndForceNotify(null);
		}

		if (model.currentSelectedInventoryJewel.Value != null && model.currentSelectedInventoryJewel.Value.Id == jewel.Id)
		{
			model.currentSelectedInventoryJewel.SetValueAndForceNotify(null);
		}
	}

	void OnItemReplace(ItemInfo item)
	{
		// Force-notifying the base item also makes JewelTaskController reselect the jewel in the
		// item's first socket and clear the inventory selection.
		if (model.currentBaseItemInfo != null && model.currentBaseItemInfo.Value != null && model.currentBaseItemInfo.Value.Id == item.Id)
		{
			model.currentBaseItemInfo.SetValueAndForceNotify(item);
		}
	}

	public void Open()
	{
		topPanel.Open();
	}

	public void Close()
	{
		topPanel.Close();
	}

	public void Cleanup()
	{
		G.ItemInventory.OnReplace -= OnItemReplace;
		G.JewelInventory.OnReplace -= OnJewelReplace;
		G.JewelInventory.OnRemove -= OnJewelRemove;

		uiManager.cleanUp();
	}

	/// <summary>
	/// 戻るボタンが押されたときの処理
	/// </summary>
	public void Back()
	{
		// JewelTaskController reacts to this state change by closing this screen and opening base
		// item selection.
		model.currentState.Value = JewelEnhanceTaskModel.TaskState.BaseItemSelect;
	}
}
