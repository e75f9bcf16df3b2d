/*
 * Panel for choosing a base item, used either for enhancement or for evolution.
 * SetupByGameObjectData picks up a material button, a prompt label and two tween players by object
 * name, and it hides "button1". Initialize reads the button and label stored there, so that setup
 * must already have run. Initialize shows one control or the other depending on the mode, then
 * attaches an item list through the overridable SetupComponent. Both UpdateItemList overloads drop
 * material items before handing the list to that component.
 */
namespace LANRIVEX.ItemUI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LANRIVEX.Tables;

    [UnityEngine.RequireComponent(typeof(LANRIVEX.UITemplate.Panel.UITemplateItemListPanelComponent))]
    public class MixBaseItemSelectPanel : GameObjectListComponentBase, IItemListPanelComponent
    {
        public enum AnimationType
        {
            Open,
            Close,
        }
        
        /// <summary>
        /// Filled with Dictionary.Add, so a second "tween0" or "tween1" object throws
        /// ArgumentException.
        /// </summary>
        public Dictionary<AnimationType, Art_UIPlayTweens> animations = new Dictionary<AnimationType, Art_UIPlayTweens>();
        public Action PushEvolveMaterial;
        UIButton openEvolveMaterialInventoryButton;
        public UILabel pleaseSelectEnhanceBaseMessage;
        protected IItemListPanelComponent itemListComponent;
        public Action<ItemInfo> OnTapItemIcon;

        public static string GetPrefabPath
        {
            get { return "UI/Common/Component/pre_Pnl_Mix_baseSelect"; }
        }

        /// <summary>
        /// Reads through itemListComponent, so it is only valid after Initialize has run
        /// SetupComponent.
        /// </summary>
        public eCLASS CurrentSortClassCode
        {
            get { return itemListComponent.CurrentSortClassCode; }
        }

        protected override void SetupByGameObjectData(GameObjectData obj)
        {
            base.SetupByGameObjectData(obj);

            switch (obj.name)
            {
                case "button0":
                    openEvolveMaterialInventoryButton = obj.GetComponent<UIButton>();
                    EventDelegate.Add(openEvolveMaterialInventoryButton.onClick, OnPushEvolveMaterial);
                    break;
                case "button1":
                    obj.obj.SetActive(false);
                    break;
                case "localize":
                    pleaseSelectEnhanceBaseMessage = obj.GetComponent<UILabel>();
                    break;
                case "tween0":
                    animations.Add(AnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
                    break;
                case "tween1":
                    animations.Add(AnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
                    break;
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public void Initialize()
        {
            Initialize(true);
        }

        /// <summary>
        /// When isEnhance is true, the prompt label is shown and the evolve-material button hidden;
        /// when it is false, the reverse.
        /// </summary>
        public void Initialize(bool isEnhance, Action<ItemInfo> onTapItemIcon = null)
        {
            openEvolveMaterialInventoryButton.gameObject.SetActive(!isEnhance);
            pleaseSelectEnhanceBaseMessage.gameObject.SetActive(isEnhance);
            OnTapItemIcon = onTapItemIcon;

            var uitemplate = GetComponent<LANRIVEX.UITemplate.Panel.UITemplateItemListPanelComponent>();
            SetupComponent(uitemplate);
        }

        protected virtual void SetupComponent(LANRIVEX.UITemplate.Panel.UITemplateItemListPanelComponent uitemplate)
        {
            // With no tap callback, the enhance base-select icons are used; with one, a plain
            // ItemListPanelComponent is used and the callback is forwarded to it.
            if (OnTapItemIcon == null)
            {
                itemListComponent = uitemplate.gameObject.AddComponent<EnhanceBaseSelectItemListComponent>();
            }
            else
            {
                var component = uitemplate.gameObject.AddComponent<ItemListPanelComponent>();
                component.OnTapItemIcon = OnTapItemIcon;
                itemListComponent = component;
            }
            
            itemListComponent.Initialize();
        }

        /// <summary>
        /// Passes the current sort class so that refreshing the list keeps the selected tab.
        /// </summary>
        public virtual void UpdateItemList(List<ItemInfo> items, Action onComplete)
        {
            itemListComponent.UpdateItemList(GetItemListCanEnhancement(items), CurrentSortClassCode, onComplete);
        }

        public virtual void UpdateItemList(List<ItemInfo> items, eCLASS classcode, Action onComplete)
        {
            itemListComponent.UpdateItemList(GetItemListCanEnhancement(items), classcode, onComplete);
        }

        List<ItemInfo> GetItemListCanEnhancement(List<ItemInfo> items)
        {
            // For example, given three items where one item's master is a material, the list keeps
            // the other two.
            return items.Where(item => !item.Master.IsMaterial).ToList();
        }

        void OnPushEvolveMaterial()
        {
            if (PushEvolveMaterial != null)
                PushEvolveMaterial();
        }

        /// <summary>
        /// Shows the label even in evolve mode, where Initialize had hidden it.
        /// </summary>
        public void SetMessage(string message)
        {
            pleaseSelectEnhanceBaseMessage.gameObject.SetActive(true);
            pleaseSelectEnhanceBaseMessage.text = message;
        }
    }
}
