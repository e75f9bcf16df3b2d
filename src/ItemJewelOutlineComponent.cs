/*
 * Shows an item's jewels: during setup it creates an icon under each of six socket entries and an
 * effect view for each of three combo effect entries. SetItemInfo clears every icon, puts each
 * jewel into the icon for its socket number, then shows one effect view per combo effect from the
 * jewel inventory and hides the rest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemJewelOutlineComponent : ItemInfoComponent
{
	private System.Collections.Generic.List<JewelOutlineEffect> effectList = new List<JewelOutlineEffect>(3);
	private System.Collections.Generic.List<JewelIconComponent> iconList = new List<JewelIconComponent>(6);

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
		case "genset1_objectList":
			SetJewelEffect(obj.obj, 0);
			break;
		case "genset2_objectList":
			SetJewelEffect(obj.obj, 1);
			break;
		case "genset3_objectList":
			SetJewelEffect(obj.obj, 2);
			break;
		
		case "gemsocket1":
			SetJewelIcon(obj.obj, 0);
			break;
		case "gemsocket2":
			SetJewelIcon(obj.obj, 1);
			break;
		case "gemsocket3":
			SetJewelIcon(obj.obj, 2);
			break;
		case "gemsocket4":
			SetJewelIcon(obj.obj, 3);
			break;
		case "gemsocket5":
			SetJewelIcon(obj.obj, 4);
			break;
		case "gemsocket6":
			SetJewelIcon(obj.obj, 5);
			break;
        }
	}

	/// <summary>
	/// List.Insert throws when index exceeds the count, so socket entries must be set up in order
	/// from "gemsocket1"; the same holds for the effect entries.
	/// </summary>
	private void SetJewelIcon(GameObject parent, int index)
	{
		var prefab = JewelIconComponent.JewelIconPrefab;
		var iconComp = NGUITools.AddChild(parent, prefab).AddComponent<JewelIconComponent>();
		iconList.Insert(index, iconComp);
	}

	private void SetJewelEffect(GameObject objectList, int index)
	{
		var obj = new JewelOutlineEffect();
		obj.Initialize(objectList.GetComponent<Art_GameObjectList>());
		effectList.Insert(index, obj);
	}

    public override void SetItemInfo(ItemInfo info)
    {
		var jewelList = ItemInfoExtentions.GetJewelInfoAll(info);

        iconList.ForEach(icon =>
        {
            // Every icon is reset first, so sockets without a jewel show empty.
            icon.Initialize(null);
        });

		TriLogger.Log("--jewelList.Count: " + jewelList.Count);

        // 宝石情報
        jewelList.ForEach(jewel =>
		{
			if (jewel != null)
            {
				// Socket numbers start at 1: a jewel in socket 3 goes to icon index 2.
				var icon = iconList.ToArray()[jewel.Master.socket - 1];
				icon.Initialize(jewel);
			}
		});
		
		// 効果情報
		JewelComboEffectInfo[] comboEffects 
			= G.JewelInventory.Util.GetComboEffects(jewelList).ToArray();

		for (int i = 0; i < effectList.Count; i++)
		{
			var effect = effectList.ToArray()[i];
			// With one combo effect, slot 0 is shown with its data and slots 1 and 2 are hidden.
			effect.Hide(i >= comboEffects.Count());
			if (i < comboEffects.Count())
				effect.SetData(comboEffects.ToArray()[i]);
		}
    }
}

/// <summary>宝石コンボ効果の表示</summary>
public class JewelOutlineEffect
{
	/// <summary>
	/// Combo effect view: Initialize finds the "name" sprite and "value" label in the given list,
	/// SetData fills them from one effect, and Hide toggles the whole list object.
	/// </summary>
	private const string spriteFormat = "txt_param_{0:D2}";

	private Art_GameObjectList rootObject;
	private UISprite effectTypeIcon;
	private UILabel powerLabel;

	public void Initialize(Art_GameObjectList objectList)
	{
		rootObject = objectList;
		effectTypeIcon = objectList.FindByName("name").GetComponent<UISprite>();
		powerLabel = objectList.FindByName("value").GetComponent<UILabel>();
	}

	public void SetData(JewelComboEffectInfo info)
	{
		// The series is zero-padded to two digits, so series 4 gives "txt_param_04".
		effectTypeIcon.spriteName = string.Format(spriteFormat, info.CurrentEffectData.series);
		// Picks the power for the effect's current tier, so a power of 15 shows "+15%".
		powerLabel.text = "+" + info.CurrentEffectData.effectPower.ToArray()[info.Tier] + "%";
	}

	public void Hide(bool isHide)
	{
		rootObject.gameObject.SetActive(!isHide);
	}
}
