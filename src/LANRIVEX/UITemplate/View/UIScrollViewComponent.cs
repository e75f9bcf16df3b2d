/*
 * Holds the grid, scroll view, scroll bar and collider of an item list. Initialize stores the
 * data, and Reposition then uses the grid, scroll view and bar to lay the icons out again and
 * return the bar to its start.
 */
using System;
using UnityEngine;
using LANRIVEX.UITemplate.Interface;

namespace LANRIVEX.UITemplate.View
{
    [AddComponentMenu("UITemplates/View/UIScrollViewComponent")]
    public class UIScrollViewComponent : MonoBehaviour
    {
        [Serializable]
        public class UIScrollViewComponentData : IUIViewComponentData
        {
            public UIGrid itemIconGrid;
            public UIScrollView itemScrollView;
            public UIScrollBar itemScrollBar;
            public Collider scrollCollider;

            public bool IsReady
            {
                get { return itemIconGrid != null && itemScrollView != null && itemScrollBar != null && scrollCollider != null; }
            }
        }

        [SerializeField] public UIScrollViewComponentData componentData;

        public void Initialize(UIScrollViewComponentData data)
        {
            this.componentData = data;
        }

        /// <summary>
        /// Needs componentData with its grid, scroll view and bar set, as IsReady checks; otherwise
        /// the first access throws.
        /// </summary>
        public void Reposition()
        {
            //UIGridが表示順序の再配置を行うためのフラグを立てる
            componentData.itemIconGrid.enabled = true;
            // ドラック可能量の更新
            componentData.itemScrollView.SetDragAmount(0, 0, true);
            //Boundsの再設定
            componentData.itemScrollView.ResetPosition();
            //アイコン再配置
            componentData.itemIconGrid.Reposition();
            //スクロールバー項目を0に
            componentData.itemScrollBar.value = 0;
        }
    }
}
