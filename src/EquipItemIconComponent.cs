/*
 * Item icon that remembers the equipment region and slot it stands for. When clicked, it runs the
 * base icon behaviour and then passes itself to a callback, so the listener can read RegionSlot.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Utils;

public class EquipItemIconComponent : ItemIconComponent {

	public Equipment.RegionSlot RegionSlot;

	public System.Action<EquipItemIconComponent> OnEquipIconButton; 

	//指定した親オブジェクトの下にアイコンを生成し、RegionSlotを格納します。
	public static EquipItemIconComponent InstantiateItemIcon(GameObject parent, Equipment.eEQUIPMENT_REGION region, byte slot, System.Action<EquipItemIconComponent> OnEquipIcon) {
		var obj = NGUITools.AddChild(parent, EquipItemIconComponent.ItemIconPrefab);
		// Reuses the component if the prefab already carries one, and adds it otherwise.
		var component = obj.GetComponent<EquipItemIconComponent>();
		if(component == null) {
			component = obj.AddComponent<EquipItemIconComponent>();
		}
		
		component.InitializeEquipIconButton(region, slot, OnEquipIcon);
		return component;
	}

	//装備アイコンをクリックした際の動作を格納します。
	public virtual void InitializeEquipIconButton(Equipment.eEQUIPMENT_REGION region, byte slot, System.Action<EquipItemIconComponent> onEquipIcon) {
		RegionSlot = new Equipment.RegionSlot{Region = region, Slot = slot};
		OnEquipIconButton = onEquipIcon;
	}

	// イベントボタンがクリックされた時の処理（兄弟クラスは使用しなかったため、上位で対応）
	public override void OnItemButton () {
		// The base handler runs first, then the slot callback if one is set.
		base.OnItemButton ();
		
		if(OnEquipIconButton != null) {
			OnEquipIconButton(this);
		}
	}
}
