/*
 * Shows the combo effects active on an item. Up to six small jewel icons are grouped by effect and
 * drawn with the sprite for each effect's series, and up to three parameter views show the effect
 * details. Setup maps icon0 to icon5 and list0 to list2 to integer keys. UpdateUI hides
 * everything, then walks the item's combo effect list. For each effect it lights needCount icons
 * after the ones used by earlier effects and fills the next parameter view.
 */
using UnityEngine;
using System.Collections.Generic;

public class JewelSetEffectOfItemSetComponent : GameObjectListComponentBase
{
	private Dictionary<int, UISprite> setEffectJewelIcon = new Dictionary<int, UISprite>();
	private Dictionary<int, ItemSetEffectParamViewComponent> paramViews = new Dictionary<int, ItemSetEffectParamViewComponent>();
	
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "icon0":
				setEffectJewelIcon.Add(0, obj.GetComponent<UISprite>());
				break;
			case "icon1":
				setEffectJewelIcon.Add(1, obj.GetComponent<UISprite>());
				break;
			case "icon2":
				setEffectJewelIcon.Add(2, obj.GetComponent<UISprite>());
				break;
			case "icon3":
				setEffectJewelIcon.Add(3, obj.GetComponent<UISprite>());
				break;
			case "icon4":
				setEffectJewelIcon.Add(4, obj.GetComponent<UISprite>());
				break;
			case "icon5":
				setEffectJewelIcon.Add(5, obj.GetComponent<UISprite>());
				break;
			case "list0":
				paramViews.Add(0, obj.obj.AddComponent<ItemSetEffectParamViewComponent>());
				break;
			case "list1":
				paramViews.Add(1, obj.obj.AddComponent<ItemSetEffectParamViewComponent>());
				break;
			case "list2":
				paramViews.Add(2, obj.obj.AddComponent<ItemSetEffectParamViewComponent>());
				break;
		}
	}

	public void UpdateUI(ItemInfo iteminfo)
	{
		var list = iteminfo.GetComboEffectInfoList();
		// Everything is hidden first so effects from a previously shown item do not stay visible.
		foreach (var icon in setEffectJewelIcon)
		{
			icon.Value.gameObject.SetActive(false);
		}
		foreach (var item in paramViews)
		{
			item.Value.Hide(true);
		}
		int count = 0;
		int viewIndex = 0;
		foreach (var item in list)
		{
			for (int i = 0; i < item.CurrentEffectData.needCount; i++)
			{
				// Icons are used one after another across effects. Effects needing 2 and then 3
				// light icons 0–1 and then 2–4. The needCount values together must fit in the six
				// keys, and there can be at most three effects.
				setEffectJewelIcon[i + count].gameObject.SetActive(true);
				setEffectJewelIcon[i + count].spriteName = string.Format("spr_gem_smallIcon_{0}", item.CurrentEffectData.series);
			}
			paramViews[viewIndex].Hide(false);
			paramViews[viewIndex].SetData(item, false);
			// count moves the next effect's first icon past this one's group, and viewIndex moves
			// to the next parameter view.
			count += (int)item.CurrentEffectData.needCount;
			viewIndex++;
		}
	}
}
