using System;
using LANRIVEX.UITemplate.Interface;
using UnityEngine;

namespace LANRIVEX.UITemplate.View
{
    /// <summary>
    /// Component of inventory count
    /// </summary>
    [AddComponentMenu("UITemplates/View/ItemInventoryCountComponent")]
    public class ItemInventoryCountComponent : MonoBehaviour
    {
        /// <summary>
        /// Parameter component data class for ItemInventoryCountComponent
        /// </summary>
        [Serializable]
        public class ItemInventoryCountComponentData : IUIViewComponentData
        {
            /// <summary>
            /// Label of UI for inventory count
            /// </summary>
            public UILabel currentInventoryCount;

            /// <summary>
            /// Label of UI for inventory max.
            /// </summary>
            public UILabel maxInventoryCount;

            /// <summary>
            /// True only when both labels are assigned; SetData on data that is not ready would
            /// dereference a null label.
            /// </summary>
            public bool IsReady
            {
                get { return currentInventoryCount != null && maxInventoryCount != null; }
            }
        }

        private ItemInventoryCountComponentData componentData;

        /// <summary>
        /// Label of UI for inventory count
        /// </summary>
        [SerializeField] private UILabel currentInventoryCount;

        /// <summary>
        /// Label of UI for inventory max.
        /// </summary>
        [SerializeField] private UILabel maxInventoryCount;


        /// <summary>
        /// Initialize by specified data
        /// </summary>
        /// <param name="data">Component data holding the labels</param>
        public void Initialize(ItemInventoryCountComponentData data)
        {
            // The data's labels replace any inspector-assigned ones, so a later Initialize with
            // other data retargets the display.
            componentData = data;
            currentInventoryCount = componentData.currentInventoryCount;
            maxInventoryCount = componentData.maxInventoryCount;
        }

        /// <summary>
        /// Shows the current inventory count and limit
        /// </summary>
        public void UpdateCurrentInventoryCount()
        {
            // Count is the number of entries in the inventory; the limit comes from user info.
            SetData(G.ItemInventory.Inventory.Count, G.UserInfo.ItemLimits.Item);
        }

        /// <summary>
        /// Set number on component
        /// </summary>
        /// <param name="count">Current inventory count.</param>
        /// <param name="limit">Maximum inventory</param>
        public void SetData(int count, int limit)
        {
            // Values are shown as plain integers with no clamping, so a count above the limit
            // shows as is, e.g. 105 and 100.
            currentInventoryCount.text = count.ToString();
            maxInventoryCount.text = limit.ToString();
        }
    }
}
