/*
 * Builds and switches the enhance screen's panels for the enhance task. CreateUI makes a UI
 * manager and adds the base-select, detail, material-select, animation and result panels. It hooks
 * the animation's end and skip to messages for the task. It then fills both item lists from the
 * inventory, one after the other, before calling onComplete. OpenUI closes the previous state's
 * panel and opens the current one by index, and does nothing before CreateUI. Release cleans the
 * panels up through the manager.
 */
using System;
using System.Collections.Generic;
using ItemEnhanceTaskUI;
using LANRIVEX.ItemUI;
using LANRIVEX.Task;

/// <summary>
/// 強化画面のView: 状態ごとのパネル(ベース選択, 詳細, 素材選択, 演出, 結果)を開閉する
/// </summary>
public class ItemEnhanceTaskView
{
	private const string CompositionResultPrefabPath = "UI/Common/Component/pre_Pnl_compositionResult";

	private UIManager uiManager;

	public EnhanceBaseSelectItemListPanelComponent mixBaseItemSelectPanel;
	public EnhanceDetailAndConfirmPanelComponent detailPanel;
	public SelectEnhancementMaterialPanelComponent selectMaterialPanel;
	public EnhanceAnimationPanelComponent animationPanel;
	public EnhanceResultPanelComponent resultPanel;

	// ItemEnhanceTask.UIStateType の順
	private List<IItemEnhanceStatePanelComponent> statePanels;

	public void CreateUI(Action onComplete)
	{
		uiManager = new UIManager();

		mixBaseItemSelectPanel = uiManager.getGameObject(uiManager.addPanel(MixBaseItemSelectPanel.GetPrefabPath)).AddComponent<EnhanceBaseSelectItemListPanelComponent>();
		mixBaseItemSelectPanel.Initialize();
		detailPanel = uiManager.getGameObject(uiManager.addPanel(EnhanceDetailAndConfirmPanelComponent.PrefabPath)).AddComponent<EnhanceDetailAndConfirmPanelComponent>();
		selectMaterialPanel = uiManager.getGameObject(uiManager.addPanel(SelectEnhancementMaterialPanelComponent.PrefabPath)).AddComponent<SelectEnhancementMaterialPanelComponent>();
		selectMaterialPanel.Initialize();
		// The composition result controller gets its own panel and is handed to the animation
		// panel instead of being kept here.
		var composition = uiManager.getGameObject(uiManager.addPanel(CompositionResultPrefabPath)).AddComponent<UICompositionResultController>();
		animationPanel = uiManager.getGameObject(uiManager.addPanel(CommonSkipButtonPanelComponent.PrefabPath)).AddComponent<EnhanceAnimationPanelComponent>();
		animationPanel.Initialize(composition);
		// The movie's end (or its skip button) shows the result panel.
		animationPanel.OnEndAnimation = () => G.taskScheduler.PostMessage(TaskType.ItemEnhance, ItemEnhanceTask.MessageID_ShowResultPanel, null);
		animationPanel.OnSkipAnimation = () => G.taskScheduler.PostMessage(TaskType.ItemEnhance, ItemEnhanceTask.MessageID_SkipResultAnimationAndShowResultPanel, null);
		resultPanel = uiManager.getGameObject(uiManager.addPanel(EnhanceResultPanelComponent.PrefabPath)).AddComponent<EnhanceResultPanelComponent>();

		// OpenUI indexes this list with the task's state numbers. For example, current 2 and
		// previous 1 close detailPanel and open selectMaterialPanel.
		statePanels = new List<IItemEnhanceStatePanelComponent>() { mixBaseItemSelectPanel, detailPanel, selectMaterialPanel, animationPanel, resultPanel };

		mixBaseItemSelectPanel.UpdateItemList(G.ItemInventory.Inventory, () =>
		{
			// The material list is filled only once the base list reports done, so onComplete runs
			// after both lists are filled.
			selectMaterialPanel.UpdateItemList(G.ItemInventory.Inventory, onComplete);
		});
	}

	/// <summary>
	/// The task reports its values before the panels exist, so nothing is drawn until CreateUI.
	/// </summary>
	public void UpdateUI(ulong baseItemId, List<ulong> materialIds)
	{
		if (selectMaterialPanel == null)
		{
			return;
		}
		selectMaterialPanel.UpdateUI(baseItemId, materialIds);
	}

	public void OpenUI(int current, int previous, ulong baseItemId, List<ulong> materialIds)
	{
		if (statePanels == null)
		{
			return;
		}
		// Closing runs before opening. An index outside 0 to 4 throws, and when current equals
		// previous the same panel closes and then opens.
		statePanels[previous].Close();
		statePanels[current].Open(baseItemId, materialIds);
	}

	public void Release()
	{
		// Before CreateUI there is no manager, so Release does nothing.
		if (uiManager != null)
		{
			uiManager.cleanUp();
		}
	}
}
