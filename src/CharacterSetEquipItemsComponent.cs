/*
 * Preview of an equipment set's items: six fixed main slots (three weapons, body, head, accessory)
 * and, when the art contains grid0, twenty support slots. InitializeAfterSetupGameObjectList
 * creates an item icon for each slot and pairs it with its lock marker in a PreviewItem. Setup
 * then fills every slot from an Equipment and marks as locked any slot beyond the count allowed
 * for its region. The support slots are created in code, so repositioning the grid waits for the
 * next Update through requestReposition.
 */
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Utils;
using UnityEngine;
using LANRIVEX.Tables;


public class CharacterSetEquipItemsComponent : GameObjectListComponentBase {

	[SerializeField] private UIGrid supportGrid;

	/// <summary>
	/// Set once the support icons are created and cleared by the first Update that sees it.
	/// </summary>
	private bool requestReposition;

	/// <summary>
	/// One entry per main slot, added during initialisation; SetMainItem indexes it directly.
	/// </summary>
	private Dictionary<CharacterInfoForEquipment.eEQUIPMENT,PreviewItem> mainItems = new Dictionary<CharacterInfoForEquipment.eEQUIPMENT, PreviewItem>();
	/// <summary>
	/// The list index is the support slot number, 0 to 19.
	/// </summary>
	private List<PreviewItem> supportItems = new List<PreviewItem>();

	protected override void SetupByGameObjectData(GameObjectData obj) {
		base.SetupByGameObjectData(obj);

		switch(obj.name) {
		case "text0":
		    obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105556,1);
		    break;
		case "text1":
		    obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105558,1);
			break;

		}
	}

	protected override void InitializeAfterSetupGameObjectList() {
		Art_GameObjectList artGameList = this.CurrentGameObjectList;

		// メイン装備の作成
		AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1,artGameList.FindByName("weapon0"),artGameList.FindByName("lock_we0"));
		AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT.WEAPON2,artGameList.FindByName("weapon1"),artGameList.FindByName("lock_we1"));
		AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT.WEAPON3,artGameList.FindByName("weapon2"),artGameList.FindByName("lock_we2"));
		AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT.BODY,artGameList.FindByName("armor0"),artGameList.FindByName("lock_ar0"));
		AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT.HEAD,artGameList.FindByName("armor1"),artGameList.FindByName("lock_ar1"));
		AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT.ACCESSORY,artGameList.FindByName("accessory0"),artGameList.FindByName("lock_ac0"));

		var subItemGridHolder = artGameList.FindByName("grid0");
		// Without grid0 no support slots are made and supportGrid stays null, which Setup and
		// Update both check.
		if(subItemGridHolder != null) {
			supportGrid= artGameList.FindByName("grid0").GetComponent<UIGrid>();
			supportGrid.gameObject.DestroyAllChildren();	// 元のサンプルを消す
			MakeSupportItems();
			this.requestReposition = true;
		}
	}

	private void AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT type,GameObject itemRoot,GameObject lockIcon) {
		this.mainItems.Add(type,new PreviewItem(CreateIcon(itemRoot),lockIcon));
	}

	private ItemIconComponent CreateIcon(GameObject parent) {
		var obj =  NGUITools.AddChild(parent, ItemIconComponent.ItemIconPrefab);
		var component = obj.AddComponent<ItemIconComponent>();
		return component;
	}

	/// <summary>
	/// Order matters: Setup compares each index with the weapon slot count, so WEAPON1 is the first
	/// to open.
	/// </summary>
	private static CharacterInfoForEquipment.eEQUIPMENT[] weaponSlot = new []{
		CharacterInfoForEquipment.eEQUIPMENT.WEAPON1,
		CharacterInfoForEquipment.eEQUIPMENT.WEAPON2,
		CharacterInfoForEquipment.eEQUIPMENT.WEAPON3,
	};

	private void MakeSupportItems() {
		// prefab読み込み
		var prefab = Resources.Load("UI/Common/Component/pre_Grp_ItemFrame") as GameObject;

		// 20個作る(GridコンポーネントによってReposition)

		for(byte i = 0; i < 20; i++) {
			// Each copy is a new frame named SubItem00 to SubItem19 and placed under the grid; its
			// icon0 object becomes the lock marker.
			var newIcon = UnityEngine.Object.Instantiate(prefab);
			newIcon.name = "SubItem" + i.ToString("00");
			newIcon.transform.SetParentAndReset(this.supportGrid.transform);
			Art_GameObjectList artGameList = newIcon.GetComponent<Art_GameObjectList>();
            
			supportItems.Add(
				new PreviewItem(CreateIcon(newIcon),artGameList.FindByName("icon0"))
			);
		}
	}

	public void Setup(Equipment editItem) {

		// Weapon slots lock by position. With a count of 2, indices 0 and 1 stay open and index 2
		// (WEAPON3) is locked.
		var weaponRegionCont = G.RestrictionFeature.GetAvailableEquipmentSlotCont(Equipment.eEQUIPMENT_REGION.WEAPON);

		for(int i = 0; i < weaponSlot.Length; i++) {
			var isSlotLock = weaponRegionCont <= i;
			var slot = weaponSlot[i];
			var item = editItem.GetItemInfo(slot);
			this.SetMainItem(slot,item,isSlotLock);
		}
		// Body, head and accessory are single slots, locked only when their region's count is
		// zero.
		var isArmorSlotLock = G.RestrictionFeature.GetAvailableEquipmentSlotCont(Equipment.eEQUIPMENT_REGION.BODY) == 0;
		var armorSlot = CharacterInfoForEquipment.eEQUIPMENT.BODY;
		var armorItem = editItem.GetItemInfo(armorSlot);
		this.SetMainItem(armorSlot,armorItem,isArmorSlotLock);

		var isHelmetSlotLock = G.RestrictionFeature.GetAvailableEquipmentSlotCont(Equipment.eEQUIPMENT_REGION.HEAD) == 0;
		var helmetSlot = CharacterInfoForEquipment.eEQUIPMENT.HEAD;
		var helmetItem = editItem.GetItemInfo(helmetSlot);
		this.SetMainItem(helmetSlot,helmetItem,isHelmetSlotLock);

		var isAccessorySlotLock = G.RestrictionFeature.GetAvailableEquipmentSlotCont(Equipment.eEQUIPMENT_REGION.ACCESSORY) == 0;
		var accessorySlot = CharacterInfoForEquipment.eEQUIPMENT.ACCESSORY;
		var accessoryItem = editItem.GetItemInfo(accessorySlot);
		this.SetMainItem(accessorySlot,accessoryItem,isAccessorySlotLock);

		if(supportGrid != null) {
			var supportCont = G.RestrictionFeature.GetAvailableEquipmentSlotCont(Equipment.eEQUIPMENT_REGION.ASSIST);
			var subItemIds = editItem.SubItemIds;
			for(int i = 0; i < 20; i++) {
				// Same rule as for weapons. With an assist count of 5, indices 5 to 19 are locked.
				var isSlotLock = supportCont <= i;
				ItemInfo item = null;
				if(i < subItemIds.Count) {	// 装備を設定しているならば、設定している分だけ表示するために、配列数まで検索する
					item = G.ItemInventory.Inventory.Find(h=>h.Id == subItemIds[i]);
				}

				// All 20 slots are written on every call, so a set with fewer IDs clears slots
				// filled by an earlier Setup.
				this.SetSubItem(i,item,isSlotLock);
			}
		}
	}

	private void SetMainItem(CharacterInfoForEquipment.eEQUIPMENT slot,ItemInfo item,bool isSlotLock) {
		this.mainItems[slot].SetItemInfo(item,isSlotLock);
	}

	private void SetSubItem(int index,ItemInfo item,bool isSlotLock) {
		this.supportItems[index].SetItemInfo(item,isSlotLock);
	}

	/// <summary>
	/// Repositions the grid once, on the frame after the support icons were made.
	/// </summary>
	void Update() {
		if(requestReposition) {
			if(this.supportGrid != null) {
				this.supportGrid.Reposition();
			}
			requestReposition = false;
		}
	}

	/// <summary>
	/// 表示用の装備アイテムのコンテナ
	/// </summary>
	private class PreviewItem {
		public ItemIconComponent ItemIcon;
		public GameObject LockIcon;

		public PreviewItem(ItemIconComponent itemIcon,GameObject lockIcon) {
			this.ItemIcon = itemIcon;
			this.LockIcon = lockIcon;
		}

		/// <summary>
		/// An item always hides the lock marker; an empty slot shows the marker only when the slot
		/// is locked.
		/// </summary>
		public void SetItemInfo(ItemInfo item,bool isSlotLock) {
			if(item != null) {
				this.ItemIcon.gameObject.SetActive(true);
				this.ItemIcon.Initialize(item);
				this.LockIcon.SetActive(false);
			} else {
				this.ItemIcon.gameObject.SetActive(false);
				this.LockIcon.SetActive(isSlotLock);
			}
		}
	}
}
