/*
 * Shows the character's twenty ASSIST (sub) equipment slots as icons in a grid, with buttons to
 * remove all sub equipment or auto-equip all. Awake builds the icons, and SetIcons refreshes each
 * one with its equipped item and lock state. Icon taps and both buttons hand off to static
 * CharacterEquipTask calls.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Utils;
using LANRIVEX.Task;


using LANRIVEX.Tables;


/*----------------------------------------------------------------------
	装備画面 サブ装備パネルコンポーネント
-----------------------------------------------------------------------*/
public class CharacterSubEquipTabComponent : GameObjectListComponentBase
{
	private UIGrid itemIconGrid;

	/// <summary>
	/// Keyed by slot number, 1 to 20.
	/// </summary>
	private Dictionary<byte , EquipItemIconComponent> equipIcons = new Dictionary<byte, EquipItemIconComponent>();

	#region UnityMethods

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "button0":
			{
				UIButton button = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick , OnRemoveButton);
				SoundTriggerComponent.AddSoundComponent( button , SoundTriggerComponent.eSoundType.SE_PUSH );
			}
			break;

			case "button1":
			{
				UIButton button = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick , OnAutoEquipmentAll);
				SoundTriggerComponent.AddSoundComponent( button , SoundTriggerComponent.eSoundType.SE_PUSH );
			}
			break;
			case "node0":
			{
				itemIconGrid = obj.obj.GetComponent<UIGrid>();
			}
			break;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		
		// Existing Children Destroy.
		itemIconGrid.gameObject.DestroyAllChildren();

		// Creates one icon for each ASSIST slot from 1 to 20. Each starts empty and has
		// UIDragScrollView added, so dragging on an icon also scrolls.
		for( byte slot = 1 ; slot <= 20 ; slot++)
		{
			// UIGridのLogic仕様上、AddChildをしないと、Grid表示が崩れる。
			GameObject go = NGUITools.AddChild(itemIconGrid.gameObject , ItemIconComponent.ItemIconPrefab);
			EquipItemIconComponent icon = go.AddComponent<EquipItemIconComponent>();
			icon.InitializeEquipIconButton(Equipment.eEQUIPMENT_REGION.ASSIST , slot , OnEquipButton);
			icon.gameObject.AddComponent<UIDragScrollView>();
			icon.Initialize(null);
			equipIcons[slot] = icon;
		}
		// Lays out the new icons at once rather than waiting for the grid's own update.
		itemIconGrid.Reposition();
	}

	void Start()
	{
		// 最初の一度だけ　初期化。
		itemIconGrid.enabled = true;
	}

	#endregion

	public void SetIcons( CharacterInfoForEquipment equipment)
	{
		// Returns early if Awake has not yet built the icons.
		if( equipIcons.Count == 0 )
		{
			return;
		}

		foreach( var x in equipIcons)
		{
			// スロット開放済みかどうか。
			int slot = x.Value.RegionSlot.Slot;
			int availableSlot = G.RestrictionFeature.GetAvailableEquipmentSlotCont( Equipment.eEQUIPMENT_REGION.ASSIST );
			// A slot is locked when its number is above the count of available slots. With 5
			// available, slots 6 to 20 are locked.
			bool isLocked = slot > availableSlot;

			if( equipment != null )
			{
				// The equipped item's GUID for this region and slot is looked up in the inventory
				// to get the ItemInfo the icon displays.
				ulong GUID = equipment.Equipment.Get(x.Value.RegionSlot);
				x.Value.Initialize(G.ItemInventory.Inventory.GetItemInfoById(GUID) , isLocked );
			}
			else
			{
				// With no character data every icon is shown empty, but the lock state is still
				// applied.
				x.Value.Initialize(null , isLocked );
			}
		}
	}

	private void OnEquipButton( EquipItemIconComponent icon)
	{
		// 着脱画面へ。
		CharacterEquipTask.SelectEquipChangeItemMessage( icon.RegionSlot , icon.currentItemInfo);
	}

	private void OnRemoveButton()
	{
		CharacterEquipTask.RemoveSubEquipmentAll();
	}
	private void OnAutoEquipmentAll()
	{
		CharacterEquipTask.AutoSubEquipmentAll();
	}
}
