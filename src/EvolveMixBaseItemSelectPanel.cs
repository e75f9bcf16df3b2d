/*
 * Base-item selection panel whose list is shown only items that are neither at their evolve limit
 * nor materials. Both UpdateItemList overloads apply this filter and then pass the result, with
 * the callback, to the evolve item list component.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.ItemUI;
using LANRIVEX.UITemplate.Panel;
using LANRIVEX.UITemplate.View;

public class EvolveMixBaseItemSelectPanel : MixBaseItemSelectPanel
{
	protected override void SetupComponent (UITemplateItemListPanelComponent uitemplate)
	{
		itemListComponent = uitemplate.gameObject.AddComponent<EvolveBaseSelectItemListComponent>();
		itemListComponent.Initialize();
	}
	
	public override void UpdateItemList (List<ItemInfo> items, Action onComplete)
	{
		itemListComponent.UpdateItemList(GetItemListCanEvolve(items), onComplete);
	}
	
	public override void UpdateItemList (List<ItemInfo> items, eCLASS classcode, Action onComplete)
	{
		itemListComponent.UpdateItemList(GetItemListCanEvolve(items), classcode, onComplete);
	}
	
	private List<ItemInfo> GetItemListCanEvolve(List<ItemInfo> items)
	{
		// Where plus ToList builds a new list, so the caller's list is left unchanged.
		return items.Where(item => (!item.IsEvolveLimit() && !item.Master.IsMaterial)).ToList();
	}
}
