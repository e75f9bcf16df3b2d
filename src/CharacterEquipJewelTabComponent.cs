/*
 * Builds the jewel tab's equipment icons and fills them from a character's equipment. At setup,
 * six icon sets are created: weapon slots 1 to 3, plus slot 1 of body, head and accessory. Each
 * set pairs an item icon with a jewel-socket view on named nodes. SetIcons later walks the
 * restriction table's slot limits, looks up the equipped item per slot and locks slots beyond the
 * available count. Tapping an icon that holds a real item opens the item's socket detail view.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using static LANRIVEX.Utils.Equipment;
using LANRIVEX.Task;

public class CharacterEquipJewelTabComponent : GameObjectListComponentBase
{
	private List<JewelTabItemInfoComponent> ItemIcons = new List<JewelTabItemInfoComponent>();

	public override void SetupByGameObjectList( Art_GameObjectList objList )
	{
		base.SetupByGameObjectList( objList );

		eEQUIPMENT_REGION region = eEQUIPMENT_REGION.WEAPON;
		// The slot numbers start at 1, matching the 1-based slot loop in SetIcons.
		InstantiateIconSet( region, 1, "weapon0", "gem we0" );
		InstantiateIconSet( region, 2, "weapon1", "gem we1" );
		InstantiateIconSet( region, 3, "weapon2", "gem we2" );
		
		region = eEQUIPMENT_REGION.BODY;
		InstantiateIconSet( region, 1, "armor0", "gem ar0" );

		region = eEQUIPMENT_REGION.HEAD;
		InstantiateIconSet( region, 1, "armor1", "gem ar1" );

		region = eEQUIPMENT_REGION.ACCESSORY;
		InstantiateIconSet( region, 1, "accessory0", "gem ac0" );
	}

	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );

		switch( obj.name )
		{
		case "button0":
			UIButton button = obj.obj.GetComponent<UIButton>();
			SoundTriggerComponent.AddSoundComponent( button, SoundTriggerComponent.eSoundType.SE_OK );
			// The button keeps its OK sound but starts hidden.
			button.gameObject.SetActive( false );
			break;
		}
	}

	private void InstantiateIconSet( eEQUIPMENT_REGION region, byte slot, string itemIconNodeName, string jewelSocketNodeName )
	{
		var itemIconNode = CurrentGameObjectList.FindByName( itemIconNodeName );
        var jewelSocketNode = CurrentGameObjectList.FindByName(jewelSocketNodeName);
        
        var icon = EquipItemIconComponent.InstantiateItemIcon( itemIconNode, region, slot, OnEquipIcon);
        var socket = SmallJewelSocketViewComponent.InstantiateComponent( jewelSocketNode );

        // The info component lives on the icon node and is kept in ItemIcons so SetIcons can find
        // it by region and slot.
        var iconSet = itemIconNode.AddComponent<JewelTabItemInfoComponent>();
		ItemIcons.Add( iconSet );

		// Icons start unlocked; the real lock state is only applied by SetIcons.
		bool isLock = false;
		iconSet.Initialize( icon, socket, isLock);
	}
	
	public void SetIcons(CharacterInfoForEquipment equipment)
	{
		// Each entry's Key is a region and its Value is the number of slots to walk. Regions with
		// no icon on this tab are skipped.
		foreach (var region in G.RestrictionFeature.EquipmentSlotAvailableLimit)
		{
			var localIcons = ItemIcons.Where( icon => icon.ItemIcon.RegionSlot.Region == region.Key );
			if (localIcons.Count() == 0)
			{
				continue;
			}

			// A region with no equipment entry yields null, so every slot in it gets a null item
			// info.
			Dictionary<byte, ulong> items = equipment.Equipment.Items.ContainsKey(region.Key) ? equipment.Equipment.Items[region.Key] : null;

			for ( byte i = 1; i <= region.Value ; ++i )
			{
				JewelTabItemInfoComponent localComp = localIcons.FirstOrDefault( icon => icon.ItemIcon.RegionSlot.Slot == i );
				// Example: weapon has Value 3 but only 2 slots available, so slot 3 is marked
				// locked and slots 1 and 2 are not.
				bool isLock = localComp != null && IsLocked(localComp.RegionSlot);
				// An empty slot, or a region with no items, passes null so the icon shows as
				// empty.
				ItemInfo info = (items != null && items.ContainsKey(i)) ? G.ItemInventory.Inventory.GetItemInfoById(items[i]) : null;
				if (localComp != null)
				{
					localComp.SetItemInfo( info, isLock );
				}
			}
		}
	}

	private bool IsLocked(RegionSlot regionSlot)
	{
		int limit = G.RestrictionFeature.GetAvailableEquipmentSlotCont(regionSlot.Region);
		return regionSlot.Slot > limit;
	}

	public void OnEquipIcon( EquipItemIconComponent icon )
	{
		// Empty icons and items with Id 0 open nothing.
		if ( icon.currentItemInfo != null && icon.currentItemInfo.Id != 0 )
		{
			CommonUITask.OpenItemSocketDetail(icon.currentItemInfo);
		}
	}
}
