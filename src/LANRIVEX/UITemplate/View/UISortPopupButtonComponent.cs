/*
 * Holds the sprite that names the sort order and the popup list that selects it; Initialize only
 * stores the data, and IsReady needs both references.
 */
using System;
using UnityEngine;
using LANRIVEX.UITemplate.Interface;

namespace LANRIVEX.UITemplate.View
{
    [AddComponentMenu("UITemplates/View/UISortPopupButtonComponent")]
    public class UISortPopupButtonComponent : MonoBehaviour
    {
        [Serializable]
        public class UIScrollPopupButtonComponentData : IUIViewComponentData
        {
            public UISprite SortOrderNameSprite;
            public UIPopupList currentSortOrderPopupList;

            public bool IsReady
            {
                get
                {
                    return SortOrderNameSprite != null && currentSortOrderPopupList != null;
                }
            }
        }

        /// <summary>
        /// Unity serializes this public field, so it can be set in the Inspector without calling
        /// Initialize.
        /// </summary>
        public UIScrollPopupButtonComponentData componentData;

        public void Initialize(UIScrollPopupButtonComponentData data)
        {
            this.componentData = data;
        }
    }
}
