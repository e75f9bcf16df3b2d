/*
 * Enhance-mode base-item picker. It always builds an EnhanceBaseSelectItemListComponent, whatever
 * tap callback was passed to Initialize. Open and Close each play their tween only if one was
 * registered under that key, and Open ignores its id arguments.
 */
using System.Collections.Generic;
using LANRIVEX.ItemUI;
using LANRIVEX.Tables;
using UnityEngine;

namespace ItemEnhanceTaskUI
{
    public class EnhanceBaseSelectItemListPanelComponent : MixBaseItemSelectPanel, IItemEnhanceStatePanelComponent
    {
        protected override void SetupComponent(LANRIVEX.UITemplate.Panel.UITemplateItemListPanelComponent uitemplate)
        {
            itemListComponent = uitemplate.gameObject.AddComponent<EnhanceBaseSelectItemListComponent>();
            itemListComponent.Initialize();
        }

        public void Open(ulong baseItemId, List<ulong> materialIds)
        {
            if (animations.ContainsKey(AnimationType.Open))
                animations[AnimationType.Open].Play();
        }

        public void Close()
        {
            if (animations.ContainsKey(AnimationType.Close))
                animations[AnimationType.Close].Play();
        }
    }
}
