/*
 * Builds the screen for choosing a replacement item for one equipment slot. Awake wires a
 * scrollable, sortable item list. SetData shows the current item, fills the list and places a
 * remove button under the last row. Choosing a list item or pressing remove posts a message to the
 * character equipment task rather than changing equipment here.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLinq;
using LANRIVEX;
using LANRIVEX.Utils;
using LANRIVEX.Tables;
using LANRIVEX.Task;


/*-------------------------------------------------------------------------------
	キャラクター装備変更画面コンポーネント
-------------------------------------------------------------------------------*/
public class CharacterEquipSelectEquipChangeComponent : GameObjectListComponentBase
{
	public enum eAnimationType
	{
		Open,
		Close,
	}

	private ItemOutlineBannerComponent currentItemBanner;

	private UIButton removeCurrentEquipmentButton;

	private Dictionary<eAnimationType , Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	private ItemInfoScrollViewComponent itemInfoScrollView;

	private UIGrid uigrid;

	private UIScrollView scrollView;



	private ItemInventorySortButton inventorySortButton;

	#region UnityMethods
	protected override void Awake()
	{
		base.Awake();

		// The list nodes are found directly through Art_GameObjectList here, not through
		// SetupByGameObjectData.
		SetupScrollView();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "tween0":
				animations[eAnimationType.Open] = obj.obj.GetComponent<Art_UIPlayTweens>();
			break;

			case "tween1":
				animations[eAnimationType.Close] = obj.obj.GetComponent<Art_UIPlayTweens>();
			break;
			case "btn_item_now":
			{
				currentItemBanner = ItemOutlineBannerComponent.InstantiateComponent( obj.obj);
			}
			break;
			case "button1":
			{
				removeCurrentEquipmentButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(removeCurrentEquipmentButton.onClick , OnRemoveEquipmentBanner);
				SoundTriggerComponent.AddSoundComponent( removeCurrentEquipmentButton , SoundTriggerComponent.eSoundType.SE_PUSH );
			}
			break;

			case "text0":
			{
				obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>( 105555u , 1);
			}
			break;
		}
	}

	public void SetupScrollView()
	{
		var list = base.GetComponent<Art_GameObjectList>();

		UIPopupList popupList = list.FindByName("popuplist").GetComponent<UIPopupList>();
		this.scrollView = list.FindByName("itemList_scrollView").GetComponent<UIScrollView>();
		this.uigrid = list.FindByName("grp_item_List").GetComponent<UIGrid>();

		// An existing sort component on the popup is reused; one is added only when none is
		// present.
		this.inventorySortButton = popupList.GetComponent<ItemInventorySortButton>();
		if( inventorySortButton == null )
		{
			inventorySortButton = popupList.gameObject.AddComponent<ItemInventorySortButton>();
		}

		this.itemInfoScrollView = scrollView.gameObject.AddComponent<ItemInfoScrollViewComponent>();

		// Taps on list entries are routed to OnItemBannerFromList.
		this.itemInfoScrollView.Initialize( popupList, scrollView, this.uigrid , OnItemBannerFromList );
		this.inventorySortButton.Initialize( popupList , uigrid , null );

		// These nine sort orders are given to the popup in the order listed here.
		List<ItemInventorySortButton.eItemSortOrderType> popupListType = new List<ItemInventorySortButton.eItemSortOrderType>();
		popupListType.Add( ItemInventorySortButton.eItemSortOrderType.RarityPriority );
		popupListType.Add( ItemInventorySortButton.eItemSortOrderType.AttackPriority );
		popupListType.Add( ItemInventorySortButton.eItemSortOrderType.DefensePriority );
		popupListType.Add( ItemInventorySortButton.eItemSortOrderType.AccuracyPriority );
		popupListType.Add( ItemInventorySortButton.eItemSortOrderType.EvasionPriority);
		popupListType.Add( ItemInventorySortButton.eItemSortOrderType.CriticalPriority);
		popupListType.Add( ItemInventorySortButton.eItemSortOrderType.TechniquePriority );
		popupListType.Add( ItemInventorySortButton.eItemSortOrderType.NewItemPriority );
		popupListType.Add( ItemInventorySortButton.eItemSortOrderType.ItemLevelPriority );
		inventorySortButton.SetupItemPopupListItems( popupListType );
	}
	#endregion

	public void PlayAnimation( eAnimationType type )
	{
		// An animation type with no registered tween is ignored.
		if( animations.ContainsKey(type))
		{
			animations[type].Play();
		}
	}

	public void SetData(ItemInfo current , Equipment.RegionSlot regionSlot , List<ItemInfo> listItems )
	{
		this.currentItemBanner.SetData( current, null );

		// The list is cleared before adding so that repeated calls replace the entries instead of
		// appending.
		this.itemInfoScrollView.Clear();
		this.itemInfoScrollView.AddItems(listItems);
		
		var pos = removeCurrentEquipmentButton.transform.localPosition;
		// Puts the remove button just below the last grid row. For example, 3 items with
		// cellHeight 100 and grid y -50 give y = -300 + -50 = -350.
		var y = ((listItems.Count * this.uigrid.cellHeight)* -1)+this.uigrid.transform.localPosition.y;
		removeCurrentEquipmentButton.transform.localPosition = 
			new Vector3 (
				pos.x,y,pos.z
		);

		// Shown only when something is equipped and the slot is not one listed in
		// CharacterUtil.EquipmentMustRegionSlot, so those slots can't be emptied from here.
		this.removeCurrentEquipmentButton.gameObject.SetActive( 
			current != null && !CharacterUtil.EquipmentMustRegionSlot.Any(item =>
			                                                              item.Region == regionSlot.Region &&
			                                                              item.Slot == regionSlot.Slot)
		    );
	}

	public void OnItemBannerFromList( ItemInfo item )
	{
		// The chosen item goes to the task as the message payload, to bring up the change
		// confirmation.
		G.taskScheduler.PostMessage( TaskType.CharacterEquipTask , CharacterEquipTask.MessageID_EquipChangeConfirm , item);
	}

	public void OnRemoveEquipmentBanner( )
	{
		// The remove message carries no payload.
		G.taskScheduler.PostMessage( TaskType.CharacterEquipTask , CharacterEquipTask.MessageID_RemoveEquip , null );
	}
}
