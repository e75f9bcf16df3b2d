/*
 * Material picker list: taps toggle item ids in a selection of at most eight, numbered check marks
 * follow the selected icons in order, and icons are enabled or disabled according to the
 * selection. UpdateUIData and UpdateItemList set or clear the selection, and each path ends in
 * RepositionCheckMarks, which also refreshes icon enabling.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using LANRIVEX.ItemUI;
using UnityEngine;

[RequireComponent(typeof(LANRIVEX.UITemplate.Panel.UITemplateItemListPanelComponent))]
public class SelectEnhancementMaterialItemListPanelComponent : 
	ItemListPanelComponent,
	IItemListPanelComponent
{
	private const string CheckMarkIconPrefabPath = "UI/Common/Component/pre_Spr_CheckMark_Red";
	private const byte materialLimit = 8;
	private ulong? currentBaseItemId;
	private EnhanceMaterialItemIconComponent enhancementBaseItemIcon;
	private List<ulong> temporarySelectedMaterialIds = new List<ulong> ();
	/// <summary>
	/// Keys 1 to 8, one reusable check mark per selection slot; Start creates any missing ones,
	/// hidden.
	/// </summary>
	private Dictionary<byte, CheckMarkIconComponent> CheckMarkIcons = new Dictionary<byte, CheckMarkIconComponent>();

	public List<ulong> TemporarySelectedMaterialIds
	{
		get
		{
			return temporarySelectedMaterialIds;
		}
	}

	private void Start()
	{
		var prefab = Resources.Load(CheckMarkIconPrefabPath) as GameObject;
		for (byte i = 1; i <= materialLimit; i++)
		{
			if (CheckMarkIcons.ContainsKey(i))
			{
				continue;
			}
			var obj = NGUITools.AddChild(gameObject, prefab);
			CheckMarkIcons.Add(i, obj.GetComponent<CheckMarkIconComponent>());
			obj.SetActive(false);
		}
	}

	protected override ItemIconComponent SetItemIconComponent(GameObject icon)
	{
		var componet = icon.AddComponent<EnhanceMaterialItemIconComponent>();
		// Routes every icon tap to OnTapMaterialIcon.
		componet.OnTapItemButton = OnTapMaterialIcon;
		return componet;
	}

	void OnTapMaterialIcon(ItemInfo item)
	{
		// A selected id is removed; an unselected one is added only below the limit, so a ninth
		// pick is ignored.
		if (temporarySelectedMaterialIds.Any ((id) => {
			return id == item.Id;
		})) {
			temporarySelectedMaterialIds.Remove (item.Id);
		} else if (temporarySelectedMaterialIds.Count < materialLimit) {
			temporarySelectedMaterialIds.Add (item.Id);
		}
		RepositionCheckMarks (temporarySelectedMaterialIds);
	}

	public void UpdateUIData(ulong baseItemId, List<ulong> materialIds)
	{
		currentBaseItemId = baseItemId;
		if (materialIds != null) {
			// Keeps the caller's list instance, not a copy, so later taps change that list too;
			// null keeps the current selection.
			temporarySelectedMaterialIds = materialIds;
		}
		RepositionCheckMarks (temporarySelectedMaterialIds);
	}

	public void RepositionCheckMarks(List<ulong> materialIds)
	{
		UpdateItemIconEnable(materialIds);

		if (materialIds == null) {
			return;
		}

		// Mark k goes on the icon of the k-th id; an id with no icon in the list hides its mark.
		for (int i = 0; i < materialIds.Count; i++) {
			byte materialIndex = (byte)(i + 1);
			if (!CheckMarkIcons.ContainsKey(materialIndex)) {
				continue;
			}
			var icon = CheckMarkIcons[materialIndex];
			ulong itemId = materialIds.ToArray () [i];
			var targetIcon = ItemList.FirstOrDefault (component => component.currentItemInfo.Id == itemId);
			if (targetIcon == null) {
				icon.gameObject.SetActive (false);
				continue;
			}
			// Reparenting and then zeroing the local position centres the mark on the icon.
			icon.transform.parent = targetIcon.transform;
			icon.transform.position = Vector3.zero;
			icon.transform.localPosition = Vector3.zero;
			icon.gameObject.SetActive (true);
			icon.SetData (materialIndex);
		}

		// Hides marks numbered above the selection count, e.g. after dropping from five picks to
		// three, marks 4 and 5 are hidden.
		if (materialIds.Count < CheckMarkIcons.Where (item => item.Value.gameObject.activeSelf).Count ()) {
			Func<KeyValuePair<byte, CheckMarkIconComponent>, bool> rests = item => {
				return item.Value.gameObject.activeSelf && item.Key > materialIds.Count;
			};
			foreach(var item in CheckMarkIcons.Where(rests)) {
				item.Value.gameObject.SetActive (false);
			}
		}
	}

	public override void UpdateItemList(List<ItemInfo> infos, System.Action onComplete)
	{
		base.UpdateItemList (infos, onComplete);
		// The selection is emptied in place, which also empties any list shared through
		// UpdateUIData.
		TemporarySelectedMaterialIds.Clear ();
		this.RepositionCheckMarks (TemporarySelectedMaterialIds);
	}

	public void UpdateItemIconEnable(List<ulong> materialIds)
	{
		bool isLimit = materialIds != null
			&& materialIds.Count >= materialLimit;
		ItemList.ForEach (icon => {
			UpdateIconEnable(icon, isLimit, materialIds);
		});
	}

	private void UpdateIconEnable(ItemIconComponent icon, bool isLimit ,List<ulong> materialIds)
	{
		// At eight picks only already selected icons stay enabled, so they can still be
		// deselected; below the limit, equipped, locked and base items are disabled.
		if (isLimit) {
			icon.IsEnabled = materialIds.Any((material) => {
				return material == icon.currentItemInfo.Id;
			});
		} else {
			icon.IsEnabled = IsEnabledIcon(icon);
		}
	}

	private bool IsEnabledIcon(ItemIconComponent icon)
	{
		return !icon.currentItemInfo.IsEquiped()
		        && !icon.currentItemInfo.IsLocked()
		        && ( currentBaseItemId != icon.currentItemInfo.Id || currentBaseItemId == null );
	}
}
