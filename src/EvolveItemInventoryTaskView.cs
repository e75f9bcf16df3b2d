/*
 * Builds the evolve-item inventory screen: Initialize creates a UI manager, adds the panel prefab
 * and refreshes the stacked item inventory; the drawing component is attached only when that
 * refresh calls back. Release tears the panels down.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Api;

public class EvolveItemInventoryTaskView
{
	private const string pnlEvolveItemsPath = "UI/Common/Component/pre_Pnl_EvolveItems";
	private UIManager uiManager;
	private ushort pnl_evolveItemsId;
	
	public EvolveItemInventoryTaskView()
	{
	}

	public void Initialize()
	{
		uiManager = new UIManager();

		// 装備強化
		pnl_evolveItemsId = uiManager.addPanel(pnlEvolveItemsPath);
		var pnlObject = uiManager.getTransform(pnl_evolveItemsId).gameObject;


		var inventory = G.StackedItemInventory;
		inventory.UpdateInventory((items, WebRequestCompleteCallbackDelegate) =>
		{
			//進化進化アイテム内部の描画処理
			pnlObject.AddComponent<EvolveItemInventoryComponent>();
		});
	}

	public void Release()
	{
		// Initialize must have run first, since uiManager is only created there.
		uiManager.cleanUp();
	}
}
