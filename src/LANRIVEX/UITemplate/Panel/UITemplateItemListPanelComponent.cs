/*
 * Builds an item list panel from four optional parts: a scroll view, a sort popup button, an item
 * count display and category tabs. Initialize handles each part the same way. When the part's
 * serialized data block is assigned and IsReady, Initialize adds the matching component to this
 * GameObject if none is held yet, then passes the data to it.
 */
using LANRIVEX.UITemplate.View;
using LANRIVEX.UITemplate.Interface;
using UnityEngine;

namespace LANRIVEX.UITemplate.Panel
{
    [AddComponentMenu("UITemplates/Panel/ItemListPanel")]
    public class UITemplateItemListPanelComponent : MonoBehaviour
    {
        [Header("-- アイテムスクロールビュー")]
        [SerializeField] public UIScrollViewComponent.UIScrollViewComponentData iconScrollViewData = null;

        [Header("-- アイテムのソートボタン")]
        [SerializeField] public UISortPopupButtonComponent.UIScrollPopupButtonComponentData sortPopupButtonData = null;

        [Header("-- 所持数の表示")]
        [SerializeField] public ItemInventoryCountComponent.ItemInventoryCountComponentData itemCountData = null;

        [Header("-- アイテム一覧のタブ")]
        [Tooltip("アイテム一覧のタブ(0: 全部, 1: ナイト, 2:ヒーラー ,3:ハンター)")]
        [SerializeField] public UITabViewCoponent.UITabViewCoponentData sortTabComponentData = null;

        /// <summary>
        /// Filled by Initialize; hidden from the Inspector but public, so other code can read the
        /// created parts.
        /// </summary>
        [HideInInspector] public UIScrollViewComponent scrollViewComponent;
        [HideInInspector] public UISortPopupButtonComponent sortPopupButton;
        [HideInInspector] public ItemInventoryCountComponent inventoryCount;
        [HideInInspector] public UITabViewCoponent sortTabViewComponent;

        public void Initialize()
        {
            if (iconScrollViewData != null && iconScrollViewData.IsReady)
            {
                // Because the held component is reused, calling Initialize again re-applies the
                // data without adding a second component.
                if (scrollViewComponent == null)
                {
                    scrollViewComponent = this.gameObject.AddComponent<UIScrollViewComponent>();
                }

                scrollViewComponent.Initialize(iconScrollViewData);
            }

            if (sortPopupButtonData != null && sortPopupButtonData.IsReady)
            {
                if (sortPopupButton == null)
                {
                    sortPopupButton = this.gameObject.AddComponent<UISortPopupButtonComponent>();
                }
                sortPopupButton.Initialize(sortPopupButtonData);
            }

            if (itemCountData != null && itemCountData.IsReady)
            {
                if (inventoryCount == null)
                {
                    inventoryCount = this.gameObject.AddComponent<ItemInventoryCountComponent>();
                }
                inventoryCount.Initialize(itemCountData);
            }
            // The tab data's IsReady is always true, so only the null check decides here.
            if (sortTabComponentData != null && sortTabComponentData.IsReady)
            {
                if (sortTabViewComponent == null)
                {
                    sortTabViewComponent = this.gameObject.AddComponent<UITabViewCoponent>();
                }
                // This overload is given no callback, so OnEnableTabDelegate is set to null and
                // tab changes notify nothing until it is assigned.
                sortTabViewComponent.Initialize(sortTabComponentData);
            }
        }
    }
}
