/*
 * Scrollable grid of item icons that can be filtered by class tab and kept in step with inventory
 * add and replace events. UpdateItemList keeps icons whose item ids are still present and returns
 * the rest to an icon pool. It then adds icons for new items, first while the pool has icons and
 * then via a coroutine in batches of ten per frame. The full list lives in ItemInfoList, and
 * per-class sublists are cached in itemInfoMap until the next list is set. Initialize must be
 * called before any list update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using UE = UnityEngine;
using LANRIVEX.Tables;
using UniRx;
using LANRIVEX.UITemplate.Panel;
using LANRIVEX.UITemplate.View;
	
namespace LANRIVEX.ItemUI
{
	[UE.RequireComponent(typeof(UITemplateItemListPanelComponent))]
	public class ItemListPanelComponent : GameObjectListComponentBase, IItemListPanelComponent
	{
		/// <summary>
		/// Icons currently shown in the grid, matched to items by Id.
		/// </summary>
		protected List<ItemIconComponent> ItemList = new List<ItemIconComponent> ();
		
		protected UE.GameObject _itemIconPrefab;
		protected LANRIVEX.UITemplate.View.UIScrollViewComponent scrollView;
		protected LANRIVEX.UITemplate.View.ItemInventoryCountComponent inventoryCount;
		protected LANRIVEX.UITemplate.View.UISortPopupButtonComponent sortPopupButton;
		protected ItemInventorySortButton sortButton;
		protected UITabViewCoponent classcodeFilterTabComponent;
		
		protected UIInventoryIconPool inventoryIconPool;
		public eCLASS currentSortClassCode;
		
		/// <summary>
		/// True while AddItemIcons is running; both UpdateItemList overloads return early while it
		/// is set.
		/// </summary>
		protected bool isUpdating;
		
		public Action<ItemInfo> OnTapItemIcon;
		
		/// <summary>
		/// Cache of per-class item lists built lazily by GetItemList. The subscription in Awake
		/// clears it whenever ItemInfoList changes.
		/// </summary>
		protected Dictionary<eCLASS, List<ItemInfo>> itemInfoMap = new Dictionary<eCLASS, List<ItemInfo>>();
		public ReactiveProperty<List<ItemInfo>> ItemInfoList = new ReactiveProperty<List<ItemInfo>>();
		
		protected UE.GameObject ItemIconPrefab {
			get {
				// The prefab is loaded from Resources on first use and reused after that.
				if (this._itemIconPrefab == null) {
					_itemIconPrefab = UE.Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Equip") as UE.GameObject;
				}
				return this._itemIconPrefab;
			}
		}
		
		public eCLASS CurrentSortClassCode {
			get {
				return currentSortClassCode;
			}
		}

		protected override void Awake ()
		{
			base.Awake ();
			inventoryIconPool = gameObject.AddComponent<UIInventoryIconPool>();
			// The icon pool is sized from the user's item limit.
			inventoryIconPool.Initialize(G.UserInfo.ItemLimits.Item);
			// These handlers are removed again in OnDestroy.
			G.ItemInventory.OnReplace += OnReplace;
			G.ItemInventory.OnAdd += OnAddItems;

			ItemInfoList
				.Subscribe(items => {
					// Setting a new full list drops every cached class filter and stores the list
					// under NONE.
					itemInfoMap.Clear();
					if (itemInfoMap.ContainsKey(eCLASS.NONE)) {
						itemInfoMap.Add(eCLASS.NONE, items);
					} else {
						itemInfoMap[eCLASS.NONE] = items;
					}
				})
				.AddTo(this);
		}
		
		/// <summary>
		/// Binds the template's views and clears any children already in the icon grid. It then
		/// initializes the class tabs with OnEnableTab as their callback.
		/// </summary>
		public void Initialize()
		{
			var uitemplate = GetComponent<UITemplateItemListPanelComponent>();
			uitemplate.Initialize();
			
			scrollView = uitemplate.scrollViewComponent;
			inventoryCount = uitemplate.inventoryCount;
			sortPopupButton = uitemplate.sortPopupButton;
			classcodeFilterTabComponent = uitemplate.sortTabViewComponent;
			
			if (sortPopupButton != null) {
				InitializeSortButton();
			}
			
			scrollView.componentData.itemIconGrid.gameObject.DestroyAllChildren();
			classcodeFilterTabComponent.Initialize(OnEnableTab);
		}
 
		void InitializeSortButton()
		{
			sortButton = sortPopupButton.gameObject.AddComponent<ItemInventorySortButton>();
			sortButton.Initialize(sortPopupButton, scrollView.componentData.itemIconGrid);
		}
 
		void OnDestroy()
		{
			G.ItemInventory.OnReplace -= OnReplace;
			ItemList.Clear();
			G.ItemInventory.OnAdd -= OnAddItems;
		}
 
		protected void OnEnableTab (int id)
		{
			// Tab ids are read as class codes; any id other than knight, healer or hunter selects
			// all classes.
			switch ((eCLASS)id) {
			case eCLASS.KNIGHT:
				OnSelectedSortTab(eCLASS.KNIGHT);
				break;
			case eCLASS.HEALER:
				OnSelectedSortTab(eCLASS.HEALER);
				break;
			case eCLASS.HUNTER:
				OnSelectedSortTab(eCLASS.HUNTER);
				break;
			default:
				OnSelectedSortTab(eCLASS.NONE);
				break;
			}
		}

		public virtual void OnSelectedSortTab(eCLASS type)
		{
			currentSortClassCode = type;
			ReloadItemList(currentSortClassCode);
		}
		
		protected void OnReplace(ItemInfo info)
		{
			// Only an icon already on screen is refreshed; a replaced item with no icon is
			// ignored.
			ItemIconComponent targetIcon = ItemList.FirstOrDefault(item => item.currentItemInfo.Id == info.Id);
			if (targetIcon != null) {
				targetIcon.Initialize(info);
			}
		}

		protected void OnAddItems(List<ItemInfo> items)
		{
			items.ForEach(item => {
				var target = ItemList.FirstOrDefault(icon => icon.currentItemInfo.Id == item.Id);
				if (target != null) {
					target.Initialize(item);
				} else {
					// A new item gets an icon only when no class filter is active or its class
					// matches the current one.
					if (currentSortClassCode == eCLASS.NONE || item.Master.GetClassCode() == currentSortClassCode) {
						AddItemIcon(item);
					}
				}
			});

            // The grid is repositioned once after the whole batch, not per item.
            this.scrollView.Reposition();
			if (inventoryCount) {
				inventoryCount.UpdateCurrentInventoryCount();
			}
		}
		
		protected virtual IEnumerator AddItemIcons(List<ItemInfo> items, Action onComplete)
		{
			isUpdating = true;
			// Example: 25 items are added as 10, 10 and 5 over three frames. One more frame then
			// passes before the grid is repositioned and onComplete runs.
			int perFrame = 10;
			for (int i = 0; i < items.Count; i += perFrame) { 
				for (int j = 0; j < perFrame && i + j < items.Count; j++) { 
					AddItemIcon(items[i + j]); 
				} 
				yield return null; 
			}
			yield return null;
			scrollView.Reposition();
			if (onComplete != null) {
				onComplete();
			}
			isUpdating = false;
		}
		
		protected virtual void AddItemIcon(ItemInfo info)
		{
			// A pooled icon is tried first. Only when the pool gives null is a new icon built from
			// the prefab, with a drag handler and the tap callback.
			ItemIconComponent icon = inventoryIconPool.Pop(info, scrollView.componentData.itemIconGrid.transform);
			if (icon == null) {
				var obj = NGUITools.AddChild(scrollView.componentData.itemIconGrid.gameObject, ItemIconPrefab) as UE.GameObject;
				icon = SetItemIconComponent(obj);
				icon.Initialize(info);
				var drag = icon.gameObject.AddComponent<UIDragScrollView>();
				drag.scrollView = scrollView.componentData.itemScrollView;
				
				// The tap callback is attached only to newly built icons.
				if (OnTapItemIcon != null) {
					icon.OnTapItemButton = OnTapItemIcon;
				}
			}
			ItemList.Add(icon);
		}
		
		protected virtual ItemIconComponent SetItemIconComponent(UE.GameObject icon)
		{
			var component = icon.AddComponent<ItemIconComponent>();
			return component;
		}
			
		protected virtual void Clean()
		{
			Clean(ItemList);
		}
		
		protected virtual void Clean(List<ItemIconComponent> items)
		{
			// The icons are detached from the grid and pushed back into the pool, and the given
			// list is emptied.
			scrollView.componentData.itemIconGrid.RemoveChildren(items.Select(item => item.transform));
			foreach (var item in items) {
				inventoryIconPool.Push(item);
			}
			items.Clear();
		}
		
		protected List<ItemInfo> GetItemList(eCLASS classcode)
		{
			// On a miss, the current full list is filtered by class and stored, so later calls for
			// that class reuse it.
			if (!itemInfoMap.ContainsKey(classcode)) {
				itemInfoMap.Add(classcode, ItemInfoList.Value.Where(item => item.Master.GetClassCode() == classcode).ToList());
			}
			return itemInfoMap[classcode];
		}
		
		public void ReloadItemList(eCLASS classcode)
		{
			UpdateItemList(GetItemList(classcode), null);
		}
		
		public virtual void UpdateItemList(List<ItemInfo> infos, eCLASS classcode, Action onComplete)
		{
			// A null list, or a call made while icons are still being added in batches, is dropped
			// without any callback.
			if (infos == null || isUpdating) {
				return;
			}
			
			// Stores the unfiltered list first, which also resets the class cache through the
			// subscription.
			ItemInfoList.Value = infos;
			
			currentSortClassCode = classcode;
			// NONE shows every item; any other class narrows the list before display.
			if (currentSortClassCode != eCLASS.NONE) {
				infos = infos.GetFilteredItemInfoListByClassCode(currentSortClassCode);
			}
			
			UpdateItemList(infos, onComplete);
		}
		
		public virtual void UpdateItemList(List<ItemInfo> infos, Action onComplete)
		{
			if (infos == null || isUpdating) {
				return;
			}

			// Icons whose item ids appear in the new list are moved aside, so the Clean below
			// recycles only icons no longer needed.
			var existItems = new List<ItemIconComponent>();
			var newItems = new List<ItemInfo>();
			foreach (var info in infos) {
				var icon = ItemList.FirstOrDefault(item => item.currentItemInfo.Id == info.Id);
				if (icon == null) {
					newItems.Add(info);
				} else {
					ItemList.Remove(icon);
					existItems.Add(icon);
				}
			}
			
			// アイコンを全て削除
			Clean(ItemList);
			
			ItemList.AddRange(existItems);
			if (inventoryCount) {
				inventoryCount.UpdateCurrentInventoryCount();
			}
			
			// プールから可能な分だけ再利用
			var newItemStack = new Stack<ItemInfo>(newItems);
			int i;
			for (i = 0; i < inventoryIconPool.Count && i < newItemStack.Count; i++) {
				AddItemIcon(newItemStack.Pop());
			}
			
			// Items left over when the pool runs out are added by the coroutine, which also
			// repositions the grid and calls onComplete.
			if (newItemStack.Count > 0) {
				StartCoroutine(AddItemIcons(newItemStack.ToList(), onComplete));
			} else {
				// 新たに生成するアイコンがなければソートして終了
				scrollView.Reposition();
				if (onComplete != null) {
					onComplete();
				}
			}
		}
	}
}
