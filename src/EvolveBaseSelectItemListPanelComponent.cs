/*
 * Selection panel that attaches the evolve item list to its template object and initializes it,
 * and plays its open or close animation when asked.
 */
using UniLinq;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.ItemUI;
using LANRIVEX.UITemplate.Panel;

public class EvolveBaseSelectItemListPanelComponent : EvolveMixBaseItemSelectPanel
{
	protected override void SetupComponent (UITemplateItemListPanelComponent uitemplate)
	{
		this.itemListComponent = uitemplate.gameObject.AddComponent<EvolveBaseSelectItemListComponent>();
		this.itemListComponent.Initialize();
	}

	public void Open()
	{
		// If no animation is registered for this type, Open does nothing instead of throwing on
		// the dictionary lookup; Close below behaves the same way.
		if (this.animations.ContainsKey(MixBaseItemSelectPanel.AnimationType.Open))
		{
			this.animations[MixBaseItemSelectPanel.AnimationType.Open].Play();
		}
	}

	public void Close()
	{
		if (this.animations.ContainsKey(MixBaseItemSelectPanel.AnimationType.Close))
		{
			this.animations[MixBaseItemSelectPanel.AnimationType.Close].Play();
		}
	}
}
