/*
 * Accepts a list of item sub-categories and builds a display for a matching item under its own
 * object. SetItemModel uses an icon for materials, a weapon model loaded in a coroutine for main
 * category 1, a model instantiated from a path built from sub-category, model id and variation for
 * main category 2, and an icon for everything else. Every result is moved onto the GUI layer, the
 * weapon case once more after loading completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Units;

public class UICompositionResultPedestal : MonoBehaviour
{
	[SerializeField]
	private List<byte> targetItemCategories = new List<byte>();

	private GameObject ItemIconPrefab
	{
		get
		{
			return Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Equip") as GameObject;
		}
	}

	public void Initialize(List<byte> target, bool isDualHand)
	{
		this.targetItemCategories = target;
	}

	public bool IsMatch(LANRIVEX.Tables.Item master)
	{
		// An empty list never matches.
		return this.targetItemCategories.Any((byte id) => id == master.subCategory);
	}

	public void SetItemModel(ItemInfo info)
	{
		LANRIVEX.Tables.Item master = info.Master;
		string folderFormat = "Players/{0:D2}/{1:D3}/";
		string fileFormat = "pc_{0:D2}_{1:D3}_{2:D3}";
		// For subCategory 3, model_id 12 and variation 1 the path is
		// "Players/03/012/pc_03_012_001".
		string name = string.Format(folderFormat, master.subCategory, master.model_id) + string.Format(fileFormat, master.subCategory, master.model_id, master.variation);
		if (master.IsMaterial)
		{
			this.SetItemIcon().Initialize(info);
		}
		else if (master.GetMainCategory() == 1)
		{
			// The weapon loads asynchronously, so the layer change at the end of this method can
			// run before the weapon exists; SetupWeaponModel sets the layer again once loading is
			// done.
			G.dataloadManager.StartCoroutine(this.SetupWeaponModel(master.item_id));
		}
		else if (master.GetMainCategory() == 2)
		{
			// Old children are removed first so only the new model sits on the pedestal.
			GameObjectExtensions.DestroyAllChildren(base.gameObject);
			GameObject original = G.dataloadManager.LoadAsGameObject(name);
			GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
			G.dataloadManager.RepairMaterialOfInstantiatedObject(gameObject);
			gameObject.transform.SetParentAndReset(base.gameObject.transform);
		}
		else
		{
			this.SetItemIcon().Initialize(info);
		}
		// Applied after every branch so the model or icon renders on the GUI layer with the rest
		// of the result screen.
		this.SetLayerRecursively(base.gameObject, LayerMask.NameToLayer("GUI"));
	}

	private IEnumerator SetupWeaponModel(uint itemId)
	{
		yield return G.dataloadManager.StartCoroutine(ViewLoadUtils.EquipWeapon(base.gameObject, itemId));
		this.SetLayerRecursively(base.gameObject, LayerMask.NameToLayer("GUI"));
		yield break;
	}

	private void SetLayerRecursively(GameObject obj, int layer)
	{
		obj.layer = layer;
		// Recurses through all descendants, not just direct children.
		foreach (Transform transform in obj.transform)
		{
			this.SetLayerRecursively(transform.gameObject, layer);
		}
	}

	/// <summary>
	/// Replaces any children with a single item icon and disables its collider and button and hides
	/// the button's tween target, so the icon only displays and does not react to taps.
	/// </summary>
	private ItemIconComponent SetItemIcon()
	{
		GameObjectExtensions.DestroyAllChildren(base.gameObject);
		ItemIconComponent itemIconComponent = NGUITools.AddChild(base.gameObject, this.ItemIconPrefab).AddComponent<ItemIconComponent>();
		Collider component = itemIconComponent.GetComponent<Collider>();
		if (component != null)
		{
			component.enabled = false;
		}
		UIButton component2 = itemIconComponent.GetComponent<UIButton>();
		if (component2 != null)
		{
			component2.enabled = false;
			if (component2.tweenTarget != null)
			{
				component2.tweenTarget.SetActive(false);
			}
		}
		return itemIconComponent;
	}
}
