/*
 * Runs the equipment evolve screen. It reads the stacked item and item inventories, builds a list
 * panel and a detail panel, and opens the list once it has been filled. Tapping a base item opens
 * its detail. An evolve message sends the request, stores the returned gold, rereads both
 * inventories in sequence and redraws. The header's back action loads the character menu for the
 * current leader.
 */
using LANRIVEX.Api;
using LANRIVEX.ItemUI;
using LANRIVEX.Tables;
using UnityEngine;

namespace LANRIVEX.Task
{
	/// <summary>
	/// 装備進化画面: 進化できるアイテムの一覧から選び、素材とゴールドを使って進化する
	/// </summary>
	public class ItemEvolveTask : TaskBase
	{
		public const string DetailPrefabPath = "UI/Common/Component/pre_Pnl_EvolveMix_Detail";

		private UIManager uiManager;
		private EvolveBaseSelectItemListPanelComponent itemListPanel;
		private EvolveMixDetailComponent detailComponent;
		private byte loadingFlag;

		public ItemEvolveTask() : base(TaskType.ItemEvolve)
		{
		}

		public override void LoadBackground()
		{
			G.taskScheduler.SendMessage(TaskType.Background, 10000, 2);
		}

		public override void OnAddTask()
		{
			base.OnAddTask();
			loadingFlag = LoadingUITask.Show();
			HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, () =>
			{
				LoadTaskManager.Load(new LoadTask.LoadSetting(this, new CharacterMenuTask(G.UserInfo.leaderJobCode)) { isFadeOut = false });
			}));
		}

		public override void OnInitialize()
		{
			base.OnInitialize();
			// The evolve materials are stacked items, so both inventories are read before the list
			// is drawn.
			G.StackedItemInventory.UpdateInventory((stackedItems, stackedResponse) =>
			{
				G.ItemInventory.UpdateInventory((items, itemResponse) => CreateUI());
			});
		}

		private void CreateUI()
		{
			uiManager = new UIManager();
			ushort listPanel = uiManager.addPanel(MixBaseItemSelectPanel.GetPrefabPath);
			// Both components are added to the loaded panels at run time with AddComponent rather
			// than found with GetComponent.
			itemListPanel = uiManager.getGameObject(listPanel).AddComponent<EvolveBaseSelectItemListPanelComponent>();
			itemListPanel.Initialize(false);
			itemListPanel.PushEvolveMaterial = () =>
			{
				LoadTaskManager.Load(new LoadTask.LoadSetting(this, new EvolveItemInventoryTask()) { isFadeOut = false });
			};
			ushort detailPanel = uiManager.addPanel(DetailPrefabPath);
			detailComponent = uiManager.getGameObject(detailPanel).AddComponent<EvolveMixDetailComponent>();
			// The loading indicator is hidden only in this completion callback, after the list has
			// opened.
			itemListPanel.UpdateItemList(G.ItemInventory.Inventory, () =>
			{
				itemListPanel.Open();
				loadingFlag = LoadingUITask.Hide(loadingFlag);
			});
		}

		public override void OnRelease()
		{
			if (uiManager != null)
			{
				uiManager.cleanUp();
			}
			base.OnRelease();
		}

		public override object HandleMessage(Message message)
		{
			base.HandleMessage(message);
			switch (message.ID)
			{
				case (ushort)ItemEvolveMenu.ItemEvolveTageUIMessage.TapBaseItemSelectIcon:
					// The param is unboxed to ulong, so it must have been boxed as a ulong; any
					// other numeric type throws InvalidCastException.
					detailComponent.Open((ulong)message.param);
					break;
				case BackgroundTaskType.GetEvolveItemInfo:
					Evolve((ulong)message.param);
					break;
			}
			return null;
		}

		/// <summary>
		/// 進化を依頼する。返答にアイテムは無いので、両インベントリを読み直してから表示を更新する。
		/// </summary>
		private void Evolve(ulong itemId)
		{
			var request = new ItemEvolveRequest();
			request.ItemId = itemId;
			var api = new ApiItemEvolve(request);
			api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, data =>
			{
				// The gold from the response replaces the local value before the inventories are
				// reread.
				G.UserInfo.gold = (uint)((ApiItemEvolve)data).ApiResponse.Value.Gold;
				G.StackedItemInventory.UpdateInventory((stackedItems, stackedResponse) =>
				{
					G.ItemInventory.UpdateInventory((items, itemResponse) =>
					{
						// The screen is redrawn once it has been built.
						if (itemListPanel != null)
						{
							// No completion callback is passed here, so this redraw does not
							// reopen the list or touch the loading flag.
							itemListPanel.UpdateItemList(G.ItemInventory.Inventory, null);
							detailComponent.Open(itemId);
						}
					});
				});
			}, null);
			WebRequestManager.WebRequest(api);
		}
	}
}
