/*
 * Shows a composition result: setup attaches a rarity view and an item model view to named
 * children and picks up open and close tweens. Show fills the model view from one item, fills or
 * hides the rarity view, then plays the open tween; Close only plays the close tween.
 */
using UnityEngine;
using LANRIVEX.Tables;

public class UICompositionResultController : GameObjectListComponentBase
{
	private UICompositionResultRarityComponent rarityView;

	private UICompositionResultItemModelComponent itemModelView;

	private Art_UIPlayTweens openTween;

	private Art_UIPlayTweens closeTween;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "list0":
			this.rarityView = obj.obj.AddComponent<UICompositionResultRarityComponent>();
			break;
		case "list1":
			this.itemModelView = obj.obj.AddComponent<UICompositionResultItemModelComponent>();
			break;
		case "tween0":
			this.openTween = obj.obj.GetComponent<Art_UIPlayTweens>();
			break;
		case "tween1":
			this.closeTween = obj.obj.GetComponent<Art_UIPlayTweens>();
			break;
		}
	}

	public void Show(ItemInfo info, bool showRarity = true)
	{
		if (showRarity)
		{
			this.rarityView.SetData(info);
		}
		else
		{
			// With showRarity false the rarity view is hidden, not filled, so it shows nothing
			// from a previous item.
			this.rarityView.Disable();
		}
		this.itemModelView.SetData(info);
		this.openTween.Play();
	}

	public void Close()
	{
		this.closeTween.Play();
	}
}
