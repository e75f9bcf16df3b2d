/*
 * Extends the item list for selling. Icons post selection messages to the ItemSell task, and this
 * component observes the task's SelectedItems reactive collection to show numbered check marks,
 * the total sell price and the confirm button state. The reset, confirm and sort controls also
 * post messages to the task instead of changing the selection themselves. SetupByGameObjectData
 * wires the sort button, the extension button and the open and close tweens by object name, and
 * Start relies on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using UniRx;
using UnityEngine;

/// <summary>
/// vegeなどのアイテムを選択して売却ボタンで売却登録をするリスト管理Coｍponent。
/// </summary>
public class SelectSellItemIconListComponent : ItemListComponent
{
    public enum eAnimationType
    {
        Open,
        Close,
    }

    #region フィールド
    [SerializeField]
    private UIButton confirmSellButton;

    [SerializeField]
    private UIButton resetItemSelectButton;

    [SerializeField]
    private UILabel sellPriceLabel;

    /// <summary>
    /// Open requires the "tween0" entry; Dictionary.Add throws if a tween name is registered twice.
    /// </summary>
    private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    private UIComponentPool<CheckMarkIconComponent> checkMarkIconPool = new UIComponentPool<CheckMarkIconComponent>();
    /// <summary>
    /// Marks in selection order; a mark's position in this list gives the number passed to SetData.
    /// </summary>
    private List<CheckMarkIconComponent> displayCheckMarkIcons = new List<CheckMarkIconComponent>();

    public Action OnExtensionInventory;
    private UIButton extensionButton;
    #endregion

    private void pushExtensionInventory(){
        if (OnExtensionInventory != null) OnExtensionInventory();
    }

    /// <summary>
    /// GameObjectDataに登録されているGameObjectに対応する処理
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "Popup_objectList":
                var gameobjectList = obj.obj.GetComponent<Art_GameObjectList>();
                var gameObject = gameobjectList.FindByName("PopupList");
                sortButton = gameObject.GetComponent<ItemInventorySortButton>();
                if (sortButton == null)
                {
                    sortButton = gameObject.AddComponent<ItemInventorySortButton>();
                }
                break;
            case "button0":
                extensionButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(extensionButton.onClick, pushExtensionInventory);
                break;
            case "tween0":
                animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    void Start()
    {
        Initialize();

        // Creates the check-mark pool with 200 under this object, after Initialize has set up the
        // list.
        checkMarkIconPool.Initialize(200, this.gameObject);
        // The cast assumes the ItemSell task is an ItemMultipleSellTask.
        var task = (ItemMultipleSellTask)(G.taskScheduler.GetTask(TaskType.ItemSell));

        task.Properties.SelectedItems.ObserveAdd().Subscribe(info =>
        {
            confirmSellButton.isEnabled = true;

            AddCheckMark(info.Value);
            // The total is recomputed from every selected item each time, not adjusted by the one
            // added.
            sellPriceLabel.text = ((task.Properties.SelectedItems.Select(item => item.SellPrice())).Sum()).ToString();
        }).AddTo(this);

        task.Properties.SelectedItems.ObserveRemove().Subscribe(info =>
        {
            if (task.Properties.SelectedItems.Count == 0) confirmSellButton.isEnabled = false;

            // All marks go back to the pool and are re-added for the remaining items, so the
            // numbering closes gaps. With A, B and C marked 1, 2 and 3, removing B gives A = 1 and
            // C = 2.
            SetCheckMark(task.Properties.SelectedItems.Where(item => item.Id != info.Value.Id).ToList());
            sellPriceLabel.text = ((task.Properties.SelectedItems.Select(item => item.SellPrice())).Sum()).ToString();
        }).AddTo(this);


        task.Properties.SelectedItems.ObserveReset().Subscribe(_ =>
        {
            confirmSellButton.isEnabled = false;

            // Null clears the marks without adding any back.
            SetCheckMark(null);

            sellPriceLabel.text = ((task.Properties.SelectedItems.Select(item => item.SellPrice())).Sum()).ToString();
        }).AddTo(this);

        EventDelegate.Add(confirmSellButton.onClick,OnConfirmSellItemsButton);
        EventDelegate.Add(resetItemSelectButton.onClick,OnResetSelectItemsButton);

        // Sets the starting total and keeps confirm disabled until the first selection arrives.
        sellPriceLabel.text = ((task.Properties.SelectedItems.Select(item => item.SellPrice())).Sum()).ToString();
        confirmSellButton.isEnabled = false;

        extensionButton.isEnabled = G.UserInfo.ItemLimits.IsItemExtendable;
    }

    private void OnRemove(ItemInfo info)
    {
        var icon = ItemList.FirstOrDefault(item => item.currentItemInfo.Id == info.Id);
        ItemList.Remove(icon);

        UpdateItemList(G.ItemInventory.Inventory, eCLASS.NONE, null);
    }

    /// <summary>
    /// ソートボタンを準備する処理
    /// </summary>
    protected override void InitializeSortTab()
    {
        // Uses a class tab component in place of the base list's sort tab.
        SortItemListClassTabComponent sortTab = base.GetComponent<SortItemListClassTabComponent>();
        if (sortTab == null)
        {
            sortTab = this.gameObject.AddComponent<SortItemListClassTabComponent>();
        }
        sortTab.OnSelectedTab += OnSelectedSortTab;
    }

    public void RefreshInventoryMaximum(){
        UpdateInventoryCount();

        extensionButton.isEnabled = G.UserInfo.ItemLimits.IsItemExtendable;
    }

    protected override ItemIconComponent SetItemIconComponent(GameObject icon)
    {
        var vegeBaseIcon = icon.AddComponent<SellSelectItemIconComponent>();
        return vegeBaseIcon;
    }

    /// <summary>
    /// Every shown mark returns to the pool first; a non-null list is then marked again in its own
    /// order.
    /// </summary>
    private void SetCheckMark(List<ItemInfo> selectedItems)
    {
        displayCheckMarkIcons.ForEach(item =>
        {
            checkMarkIconPool.Push(item);

        });
        displayCheckMarkIcons.Clear();
        if (selectedItems != null)
        {
            selectedItems.ForEach(item =>
            {
                AddCheckMark(item);
            });
        }
    }

    private void AddCheckMark(ItemInfo selectItem)
    {
        // An item with no shown icon, such as one hidden by the class filter, gets no mark and
        // uses no number.
        var itemIcon = ItemList.FirstOrDefault(item => item.currentItemInfo.Id == selectItem.Id);
        if (itemIcon != null)
        {
            var pop = checkMarkIconPool.Pop(itemIcon.gameObject.transform);
            if (pop == null)
            {
                var checkMarkIcon = NGUITools.AddChild(itemIcon.gameObject, CheckMarkIconComponent.CheckMarkPrefab);
                pop = checkMarkIcon.GetComponent<CheckMarkIconComponent>();
            }

            displayCheckMarkIcons.Add(pop);
            // The count is taken after the Add, so the numbers start at 1.
            pop.SetData(displayCheckMarkIcons.Count, itemIcon.gameObject);
        }
    }

    private void OnConfirmSellItemsButton()
    {
        G.taskScheduler.PostMessage(TaskType.ItemSell, ItemMultipleSellTask.MessageID_OpenConfirmModal, null);
    }

    private void OnResetSelectItemsButton()
    {
        G.taskScheduler.PostMessage(TaskType.ItemSell, ItemMultipleSellTask.MessageID_ResetSelectedItems, null);
    }

    public override void OnSelectedSortTab(eCLASS type)
    {
        // The task does the sorting and is expected to call back into the list with the filtered
        // items.
        G.taskScheduler.PostMessage(TaskType.ItemSell, ItemMultipleSellTask.MessageID_SortInventoryByClass, type);
    }

    public void Open()
    {
        animations[eAnimationType.Open].Play();
    }
}
