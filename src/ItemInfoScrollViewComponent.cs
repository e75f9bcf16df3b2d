/*
 * Fills an NGUI grid inside a scroll view with one item banner per ItemInfo. Initialize stores the
 * scroll view, grid and click callback, adds a sort button to the popup list and clears the grid;
 * Clear and AddItems depend on it having run first. AddItems creates the banners, makes them
 * draggable with the scroll view and lays the grid out again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// アイテムリスト実装用.3Dスクロールビューアイテム一覧でも使いまわせるためコンポーネントにしておきます
/// </summary>
public class ItemInfoScrollViewComponent : MonoBehaviour
{
    /// <summary>
    /// スクロールビュー
    /// </summary>
    private UIScrollView scrollView;
    /// <summary>
    /// グリッド
    /// </summary>
    private UIGrid uiGrid;
    /// <summary>
    /// アイテムクリック user action
    /// </summary>
    private Action<ItemInfo> OnItemButton;

    /// <summary>初期化処理</summary>
    public void Initialize(
        UIPopupList popupList,
        UIScrollView scrollView,
        UIGrid grid,
        System.Action<ItemInfo> onItemButton)
    {
        this.scrollView = scrollView;
        this.uiGrid = grid;
        this.OnItemButton = onItemButton;

        // In NGUI a maxPerLine of 0 means no limit, so all items go in one line.
        uiGrid.maxPerLine = 0;

        var sortButton = popupList.gameObject.AddComponent<ItemInventorySortButton>();

        Clear();
    }

    /// <summary>アイテム一覧クリア</summary>
    public void Clear()
    {
        // Removes every banner under the grid and returns the view to its start position.
        uiGrid.gameObject.DestroyAllChildren();

        scrollView.ResetPosition();
    }

    /// <summary>アイテム一覧追加</summary>
    public void AddItems(List<ItemInfo> items)
    {
        foreach (ItemInfo item in items)
        {
            ItemOutlineBannerComponent component = ItemOutlineBannerComponent.InstantiateComponent(uiGrid.gameObject);
            // Lets a drag that starts on a banner scroll the view instead of stopping at the
            // banner.
            component.gameObject.AddComponent<UIDragScrollView>();
            component.SetData(item, OnItemButton);
        }
        uiGrid.enabled = true;
        // Reposition lays out the new children; with an empty list the grid is only repositioned.
        uiGrid.Reposition();
    }
}
