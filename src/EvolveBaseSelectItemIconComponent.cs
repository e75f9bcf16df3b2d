/*
 * Base item icon for evolution selection: it is disabled at the evolve limit, otherwise it
 * twinkles when the item can evolve with enough stacked materials, and taps post the item id to
 * the evolve task.
 */
using UnityEngine;

public class EvolveBaseSelectItemIconComponent : ItemIconComponent
{
	private GameObject twinkleCover;

	public static GameObject TwinklePrefab
	{
		get
		{
			return Resources.Load("UI/Common/Component/pre_Grp_IconTwinkle") as GameObject;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		twinkleCover = NGUITools.AddChild (this.gameObject, TwinklePrefab);
		twinkleCover.SetActive (false);
	}

	public override void Initialize (ItemInfo info, bool isLocked)
	{
		base.Initialize (info, isLocked);
		IsEnabled = !currentItemInfo.IsEvolveLimit ();

		// Checks the UIButton's enabled flag after IsEnabled is set; a disabled icon gets neither
		// cover nor twinkle, and an enabled but unevolvable one gets the cover.
		if (GetComponent<UIButton>().isEnabled)
		{
			bool canEvolve = info.CanEvolve () && !G.StackedItemInventory.HaveNotEnoghMaterial (info);
			SetCoverSprite (canEvolve == false);
			twinkleCover.SetActive (canEvolve);
		}
		else
		{
			SetCoverSprite (false);
			twinkleCover.SetActive (false);
		}
	}

	public override void OnItemButton ()
	{
		G.taskScheduler.PostMessage (
			LANRIVEX.Task.TaskType.ItemEvolve,
			(ushort)ItemEvolveMenu.ItemEvolveTageUIMessage.TapBaseItemSelectIcon,
			currentItemInfo.Id);
	}

}
