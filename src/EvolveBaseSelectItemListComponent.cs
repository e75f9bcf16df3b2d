/*
 * Item list used to pick the evolve base: its icons get the evolve-specific icon component, and a
 * sort-tab change is posted to the background scheduler after the base class reloads the list.
 */
using UniLinq;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.ItemUI;


public class EvolveBaseSelectItemListComponent : LANRIVEX.ItemUI.ItemListPanelComponent
{
	protected override ItemIconComponent SetItemIconComponent (GameObject icon)
	{
		var component = icon.AddComponent<EvolveBaseSelectItemIconComponent>();
		return component;
	}
    
	public override void OnSelectedSortTab(eCLASS type)
	{
		base.OnSelectedSortTab(type);
		
		G.taskScheduler.PostMessage(
			TaskType.Background,
			BackgroundTaskType.ItemListChangeSortTab,
			type
		);
	}
}
