/*
 * Builds the top panel of the jewel screen and keeps it in step with a JewelEnhanceTaskModel and
 * the global jewel and item inventories. Setup binds these from named children: the item detail,
 * the socket view, two jewel detail views, the inventory icon list, the sort button, the counter,
 * and the open and close tweens. Initialize must run after setup. It subscribes to the model's
 * reactive values and registers inventory event handlers, which OnDestroy removes. Later inventory
 * events patch the selected-jewel detail, the icon list and the socket view in place.
 */
using UnityEngine;
using UniRx;
using System.Collections.Generic;
using System.Linq;

public class JewelEquipmentTopPanelComponent : GameObjectListComponentBase
{
	public enum AnimationType
	{
		Open,
		Close,
	}
	
	public ItemJewelDetailComponent ItemDetail;
	public JewelSocketViewComponent JewelSocketView;
	public JewelIconListComponent jewelIconList;
	public JewelSortPopupListButtonComponent sortButton;
	public JewelDetailComponent selectedEquipmentedJewelDetail;
	public JewelDetailComponent selectedInventoryJewelDetail;
	public UIButton jewelListButton;
	public UIButton currentFilterdJewelEffectDetailButton;

	private JewelInventoryCountComponent inventoryCounter;
	private JewelEnhanceTaskModel model;

	/// <summary>
	/// tween0 is stored as Open and tween1 as Close. Open and Close throw KeyNotFoundException if
	/// their tween was not bound, and a second tween of the same name would throw on Add.
	/// </summary>
	private Dictionary<AnimationType, Art_UIPlayTweens> animations = new Dictionary<AnimationType, Art_UIPlayTweens>();
	
	public static string GetPrefabPath
	{
		get { return @"UI/Common/Component/pre_Pnl_GemTop"; }
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "list0":
				var list0 = obj.GetComponent<Art_GameObjectList>();
				ItemDetail = ItemJewelDetailComponent.Instantiate(list0.FindByName("node0"));
				ItemDetail.Initialize(ItemJewelDetailComponent.eUIType.ItemInfo);
				JewelSocketView = JewelSocketViewComponent.InstantiateComponent(list0.FindByName("node1"));
				// Two detail views are made here. list0 shows the model's selected equipped jewel
				// and list1 shows the selected inventory jewel.
				selectedEquipmentedJewelDetail = list0.FindByName("list0").AddComponent<JewelDetailComponent>();
				selectedInventoryJewelDetail = list0.FindByName("list1").AddComponent<JewelDetailComponent>();
				break;
			case "list1":
				var list1 = obj.GetComponent<Art_GameObjectList>();
				var scrollview = list1.FindByName("scrollview").GetComponent<UIScrollView>();
				var grid = list1.FindByName("grid").GetComponent<UIGrid>();
				jewelIconList = obj.obj.AddComponent<JewelIconListComponent>();
				jewelIconList.Initialize(grid, scrollview);
				
				sortButton = obj.obj.AddComponent<JewelSortPopupListButtonComponent>();
				sortButton.OnChange = OnChangeSortType;
				jewelListButton = list1.FindByName("button1").GetComponent<UIButton>();
				var counter = list1.FindByName("list0").GetComponent<Art_GameObjectList>();
				currentFilterdJewelEffectDetailButton = list1.FindByName("list1").GetComponent<Art_GameObjectList>().FindByName("button0").GetComponent<UIButton>();
				inventoryCounter = counter.gameObject.AddComponent<JewelInventoryCountComponent>();
				inventoryCounter.Initialize(counter.FindByName("text0").GetComponent<UILabel>(), 
				                            counter.FindByName("text1").GetComponent<UILabel>());
				// This is called once by hand so the starting state matches the All filter: the
				// counter is shown and the filtered-effect button is hidden.
				OnChangeSortType(JewelSortPopupListButtonComponent.eSortOrderType.All);
				sortButton.Initialize(
					list1.FindByName("icon0").GetComponent<UISprite>(), 
					list1.FindByName("button0").GetComponent<UIPopupList>(), 
					jewelIconList);
				break;
			case "tween0":
				animations.Add(AnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				animations.Add(AnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
				break;
		}
	}

	public void Initialize(JewelEnhanceTaskModel model)
	{
		this.model = model;
		// AddTo(this) ties each subscription's lifetime to this component.
		model.currentBaseItemInfo.Subscribe(item => {UpdateUI(item);}).AddTo(this);
		
		// Tapping a list icon writes its jewel into the model. The subscription below then shows
		// that jewel in the inventory detail view.
		jewelIconList.OnSelectJewelIcon = (info) => { model.currentSelectedInventoryJewel.Value = info; };
		
		ItemDetail.itemSetComponent.changeButton.ClickAsObservable().Subscribe(_ => {model.currentState.Value = JewelEnhanceTaskModel.TaskState.BaseItemSelect;}).AddTo(this);
		
		model.currentSelectedInventoryJewel.Subscribe(jewel => {
			selectedInventoryJewelDetail.gameObject.SetActive(jewel != null);
			selectedInventoryJewelDetail.SetData(jewel);
			if (jewel != null)
			{
				// Socket numbers are 1-based and toggles are 0-based, so a jewel with socket 2
				// selects toggle 1.
				JewelSocketView.SelectSocketToggle(jewel.Master.socket - 1);
			}
		}).AddTo(this);
		
		model.currentSelectedEquipmentedJewel.Subscribe(jewel => { selectedEquipmentedJewelDetail.SetData(jewel); }).AddTo(this);
		// This second subscription to the base item, made after the UpdateUI one, resets the
		// socket selection to the first toggle.
		model.currentBaseItemInfo.Subscribe(item => { JewelSocketView.SelectSocketToggle(0); }).AddTo(this);
		
		// These events live on global inventories, so the handlers must be removed in OnDestroy.
		G.JewelInventory.OnRemove += RemoveInventoryJewel;
		G.JewelInventory.OnReplace += ReplaceInventoryJewel;
		G.ItemInventory.OnReplace += ReplaceInventoryItem;
	}

	void OnDestroy()
	{
		G.JewelInventory.OnRemove -= RemoveInventoryJewel;
		G.JewelInventory.OnReplace -= ReplaceInventoryJewel;
		G.ItemInventory.OnReplace -= ReplaceInventoryItem;
	}

	private void RemoveInventoryJewel(JewelInfo jewel)
	{
		// The detail view is cleared only if it shows the removed jewel. The icon is removed from
		// the list in every case, and an Id not in the list is ignored.
		if (selectedInventoryJewelDetail.CurrentJewelInfo != null &&
		    jewel.Id == selectedInventoryJewelDetail.CurrentJewelInfo.Id)
		{
			selectedInventoryJewelDetail.SetData(null);
		}
		jewelIconList.RemoveIcon(jewel);
	}

	private void ReplaceInventoryJewel(JewelInfo jewel)
	{
		// A replaced jewel that is the selected one and is now equipped is dropped from both the
		// detail view and the list. Any other replaced jewel only has its icon refreshed.
		if (selectedInventoryJewelDetail.CurrentJewelInfo != null &&
		    jewel.Id == selectedInventoryJewelDetail.CurrentJewelInfo.Id &&
		    jewel.IsEquip == true)
		{
			selectedInventoryJewelDetail.SetData(null);
			jewelIconList.RemoveIcon(jewel);
		}
		else
		{
			jewelIconList.UpdateIcon(jewel);
		}
		// The socket view is told of every replacement, whichever branch ran.
		JewelSocketView.OnReplaceJewel(jewel);
	}

	private void ReplaceInventoryItem(ItemInfo item)
	{
		// The panel redraws only when the replaced item is the current base item. This reads
		// Value.Id, so a base item must already be set.
		if (item.Id == model.currentBaseItemInfo.Value.Id)
		{
			UpdateUI(item);
		}
	}

	public void UpdateUI(ItemInfo iteminfo)
	{
		if (ItemDetail != null)
		{
			ItemDetail.UpdateUI(iteminfo);
		}
		// A null item sends the socket view to EmptyUI.
		if (JewelSocketView != null && iteminfo != null)
		{
			JewelSocketView.UpdateSocketView(iteminfo);
		}
		else
		{
			JewelSocketView.EmptyUI();
		}
	}

	public void Open()
	{
		animations[AnimationType.Open].Play();
	}

	public void Close()
	{
		animations[AnimationType.Close].Play();
	}

	void OnChangeSortType(JewelSortPopupListButtonComponent.eSortOrderType type)
	{
		// The All filter shows the inventory counter. Any other filter shows the filtered-effect
		// detail button instead.
		inventoryCounter.gameObject.SetActive(type == JewelSortPopupListButtonComponent.eSortOrderType.All);
		currentFilterdJewelEffectDetailButton.gameObject.SetActive(type != JewelSortPopupListButtonComponent.eSortOrderType.All);
	}
}
