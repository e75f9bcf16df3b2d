/*
 * Keeps a scrollable NGUI grid of item icons in step with the player's item inventory, reusing
 * icons through a pool instead of destroying and recreating them. Awake creates the pool with the
 * item limit and subscribes to replacement events, and Initialize wires the scroll view, empties
 * the grid and subscribes to additions. UpdateItemList rebuilds the list for a class filter: it
 * keeps icons whose item Id is still present, returns the rest to the pool, and adds new icons
 * either at once or in batches over several frames. ItemList is the shared state, and every lookup
 * in it matches by currentItemInfo.Id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Tables;
using UnityEngine;
using LANRIVEX.Task;

public class ItemListComponent : GameObjectListComponentBase
{
    protected GameObject _itemIconPrefab;
    #region フィールド
    [SerializeField]
    protected UIGrid itemIconGrid;
    [SerializeField]
    protected UIScrollView itemScrollView;
    [SerializeField]
    protected UIScrollBar itemScrollBar;
    [SerializeField]
    protected LANRIVEX.UITemplate.View.ItemInventoryCountComponent inventoryCount;
    [SerializeField]
    protected ItemInventorySortButton sortButton;
    protected UIInventoryIconPool inventoryIconPool;

    //現在選択されているソート番号
    public eCLASS currentSortClassCode = eCLASS.NONE;

    /// <summary>
    /// True only while the AddItemIcons coroutine runs; UpdateItemList returns at once while it is
    /// set, so a call made during a batched load is dropped, not queued.
    /// </summary>
    protected bool isUpdating = false;
    #endregion

    #region プロパティ
    protected GameObject ItemIconPrefab
    {
        get
        {
            // Loaded lazily on first access and cached; if the load yields null, the next access
            // tries again.
            if (_itemIconPrefab == null)
            {
                _itemIconPrefab = Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Equip") as GameObject;
            }
            return _itemIconPrefab;
        }
    }

    /// <summary>
    /// Icons currently shown, in the order they were added; OnAddItems, OnReplace and
    /// UpdateItemList all find entries by item Id.
    /// </summary>
    protected List<ItemIconComponent> ItemList = new List<ItemIconComponent>();

    /// <summary>
    /// Built anew on each access, so callers get a snapshot that later list changes do not affect.
    /// </summary>
    public List<ItemInfo> ItemInfoList { get { return ItemList.Select(item => item.currentItemInfo).ToList(); } }
    #endregion



    protected override void Awake()
    {
        base.Awake();
        //ItemIconの破棄と生成を繰り返さないようにpoolで管理
        inventoryIconPool = this.gameObject.AddComponent<UIInventoryIconPool>();
        inventoryIconPool.Initialize(G.UserInfo.ItemLimits.Item);
        // OnReplace is subscribed here but OnAdd only in Initialize; OnDestroy removes both
        // handlers.
        G.ItemInventory.OnReplace += OnReplace;
    }

    public void Initialize()
    {
        Initialize(itemScrollView, itemScrollBar, itemIconGrid);
    }

    void OnDestroy()
    {
        G.ItemInventory.OnReplace -= OnReplace;
        ItemList.Clear();
        G.ItemInventory.OnAdd -= OnAddItems;
    }

    protected void OnAddItems(List<ItemInfo> items)
    {
        items.ForEach(item =>
        {
            // An item already shown is reinitialized in place, so an OnAdd for an Id that is
            // already listed never creates a second icon.
            var old = ItemList.FirstOrDefault(icon => icon.currentItemInfo.Id == item.Id);
            if (old != null)
            {
                //存在していたらサブリストも更新してOnReplaceを起動
                old.Initialize(item);
            }
            else if (currentSortClassCode == eCLASS.NONE || item.Master.GetClassCode() == currentSortClassCode)
            {
                // A new item gets an icon only when no class filter is set or its class matches
                // the filter; the others stay hidden until the next UpdateItemList.
                AddItemIcon(item);
            }
        });
        Reposition();
        UpdateInventoryCount();
    }

    protected void OnReplace(ItemInfo info)
    {
        // Only refreshes an icon that is already listed; an Id that is not shown is ignored rather
        // than added.
        var icon = ItemList.FirstOrDefault(item => item.currentItemInfo.Id == info.Id);
        if (icon != null)
        {
            icon.Initialize(info);
        }
    }

    public void Initialize(UIScrollView scrollView, UIScrollBar scrollBar, UIGrid grid)
    {
        itemIconGrid = grid;
        itemScrollView = scrollView;
        itemScrollBar = scrollBar;
        // Destroys the old children first so a repeated Initialize starts from an empty grid.
        itemIconGrid.gameObject.DestroyAllChildren();
        itemIconGrid.GetComponent<UIWidget>().SetDimensions(487, 100);

        InitializeSortTab();
        G.ItemInventory.OnAdd += OnAddItems;

        if (sortButton != null)
        {
            sortButton.Initialize(null, grid, null);
        }
    }

    /// <summary>
    /// ソートボタンを準備する処理
    /// </summary>
    protected virtual void InitializeSortTab()
    {
        EnhanceSelectItemListSortTabComponent sortTab = base.GetComponent<EnhanceSelectItemListSortTabComponent>();
        if (sortTab == null)
        {
            sortTab = this.gameObject.AddComponent<EnhanceSelectItemListSortTabComponent>();
        }
        // A tab selection reaches the virtual OnSelectedSortTab, which does nothing here and is
        // overridden by subclasses.
        sortTab.OnSelectedTab += OnSelectedSortTab;
    }

    /// <summary>
    /// アイテム一覧を更新する
    /// </summary>
    /// <param name="infos">Infos.</param>
    /// <param name="classcode">Classcode.</param>
    public virtual void UpdateItemList(List<ItemInfo> infos, eCLASS classcode, Action onComplete)
    {
        // On a null list or while a batched load is running, this returns without ever invoking
        // onComplete.
        if (infos == null || isUpdating) return;
        currentSortClassCode = classcode;
        if (currentSortClassCode != eCLASS.NONE)
        {
            infos = infos.GetFilteredItemInfoListByClassCode(currentSortClassCode);
        }

        var exsitItems = new List<ItemIconComponent>();
        var newItems = new List<ItemInfo>();

        // Splits the infos into icons to keep and items to create. With ItemList showing Ids 1, 2
        // and 3 and infos 2 and 4, icon 2 moves to exsitItems and 4 goes to newItems; Clean then
        // pools icons 1 and 3, and ItemList becomes [2] before 4 is added.
        foreach (var info in infos)
        {
            var exsit = ItemList.FirstOrDefault(item => item.currentItemInfo.Id == info.Id);
            if (exsit == null)
            {
                newItems.Add(info);
            }
            else
            {
                ItemList.Remove(exsit);
                exsitItems.Add(exsit);
            }
        }
        Clean(ItemList);
        ItemList.AddRange(exsitItems);
        UpdateInventoryCount();

        // A stack built from the list pops the last element first, so new items are added in
        // reverse order.
        var stack = new Stack<ItemInfo>(newItems);
        // Both bounds are checked on each pass while Pop shrinks stack.Count. With 6 new items and
        // a pool Count of at least 6, three are added here (i = 0..2) and three are left for the
        // coroutine.
        for (var i = 0; i < inventoryIconPool.Count && i < stack.Count; i++)
        {
            this.AddItemIcon(stack.Pop());
        }

        if (stack.Count > 0)
        {
            // The coroutine repositions the grid and invokes onComplete after its last batch.
            StartCoroutine(AddItemIcons(stack.ToList(), onComplete));
        }
        else
        {
            Reposition();

            if (onComplete != null) onComplete();
        }
    }

    protected void Reposition()
    {
        // Snaps the scroll view back to its start before the grid lays out its children, then sets
        // the scrollbar to match.
        itemIconGrid.enabled = true;
        itemScrollView.SetDragAmount(0, 0, true);
        itemScrollView.ResetPosition();

        itemIconGrid.Reposition();
        itemScrollBar.value = 0;
    }

    protected virtual IEnumerator AddItemIcons(List<ItemInfo> items, Action onComplete)
    {
        isUpdating = true;
        // With 25 items, the icons are added in batches of 10, 10 and 5 on three frames, then one
        // more frame passes before Reposition.
        var createIconCount = 10;

        for (var i = 0; i < items.Count; i += createIconCount)
        {
            for (var j = 0; j < createIconCount && i + j < items.Count; j++)
            {
                var info = items[i + j];
                AddItemIcon(info);
            }
            yield return null;
        }
        yield return null;
        Reposition();

        if (onComplete != null) onComplete();
        // The flag is cleared only after onComplete, so an UpdateItemList call made inside
        // onComplete is ignored.
        isUpdating = false;
    }

    protected virtual void AddItemIcon(ItemInfo info)
    {
        // The pool is tried first; a new icon is instantiated from the prefab under the grid only
        // when Pop returns null.
        ItemIconComponent itemIcon = inventoryIconPool.Pop(info, itemIconGrid.transform);
        if (itemIcon == null)
        {
            var cloneItemIcon = NGUITools.AddChild(itemIconGrid.gameObject, ItemIconPrefab);
            itemIcon = SetItemIconComponent(cloneItemIcon);
            itemIcon.Initialize(info);

            //ドラックでカーソルを上げてもドラッグイベントが発生するようにしておく
            var dragScroll = itemIcon.gameObject.AddComponent<UIDragScrollView>();
            // Only newly created icons get the drag forwarder here; pooled icons are not given one
            // at this point.
            dragScroll.scrollView = itemScrollView;
        }

        ItemList.Add(itemIcon);
    }

    /// <summary>
    /// ItemIconComponentを生成する際に継承先ごとに必要なComponentを付与する為の汎用Method
    /// </summary>
    /// <returns>The item icon component.</returns>
    /// <param name="icon">Icon.</param>
    protected virtual ItemIconComponent SetItemIconComponent(GameObject icon)
    {
        // Subclasses override this to attach their own icon component type.
        var itemIconBase = icon.AddComponent<EnhanceBaseSelectItemIconComponent>();
        return itemIconBase;
    }

    protected virtual void Clean()
    {
        Clean(ItemList);
    }

    protected virtual void Clean(List<ItemIconComponent> items)
    {
        // Detaches the icons from the grid before pooling them; the list passed in is then
        // cleared, so passing ItemList empties it.
        itemIconGrid.RemoveChildren(items.Select(item => item.transform));
        foreach (var item in items)
        {
            inventoryIconPool.Push(item);
        }

        items.Clear();
    }

    protected virtual void UpdateInventoryCount()
    {
        // Prefers the count component. Otherwise it writes the inventory count and the item limit
        // into child labels found by path, and skips any label that is missing.
        if (inventoryCount != null)
        {
            inventoryCount.UpdateCurrentInventoryCount();
        }
        else
        {
            var existNum = this.gameObject.FindChild("Grp_Bottom_Anim/Spr_counter/Lbl_hold");
            var limitNum = this.gameObject.FindChild("Grp_Bottom_Anim/Spr_counter/Lbl_all");
            if (existNum != null)
            {
                existNum.GetComponent<UILabel>().text = G.ItemInventory.Inventory.Count.ToString();
            }

            if (limitNum != null)
            {
                limitNum.GetComponent<UILabel>().text = G.UserInfo.ItemLimits.Item.ToString();
            }
        }
    }

    /// <summary>
    /// Empty in the base class; subclasses decide what a sort tab does.
    /// </summary>
    public virtual void OnSelectedSortTab(eCLASS type)
    {
    }

    public void SortUpdateByClass(eCLASS classcode, List<ItemInfo> list)
    {
        // Passes no completion callback.
        this.UpdateItemList(list, classcode, null);
    }
}
