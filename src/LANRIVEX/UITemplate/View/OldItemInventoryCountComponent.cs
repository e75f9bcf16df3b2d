/*
 * Keeps the two labels for the maximum and current item counts; IsReady needs both, and Initialize
 * only stores the given data block without writing any text.
 */
using System;
using UnityEngine;
using LANRIVEX.UITemplate.Interface;

namespace LANRIVEX.UITemplate.View
{
    [AddComponentMenu("UI_Template/View/ItemInventoryCountComponent")]
    public class ItemInventoryCountComponent : MonoBehaviour
    {
        [Serializable]
        public class ItemInventoryCountComponentData: IUIViewComponentData
        {
            public UILabel MaxItemCount;
            public UILabel currentItemCount;

            public bool IsReady
            {
                get { return MaxItemCount != null && currentItemCount != null; }
            }
        }

        [SerializeField]
        public ItemInventoryCountComponentData componentData;

        /// <summary>
        /// Replaces the serialized data with whatever is passed, null included.
        /// </summary>
        public void Initialize(ItemInventoryCountComponentData data)
        {
            this.componentData = data;
        }

    }
}
