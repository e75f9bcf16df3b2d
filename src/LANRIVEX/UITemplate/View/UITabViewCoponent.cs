/*
 * Turns a list of NGUI toggles into numbered tabs. Initialize registers an onChange handler on
 * each toggle and uses the toggle's list index as its tab number. OnChangeTabState forwards only
 * switch-on events to OnEnableTabDelegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.UITemplate.Interface;

namespace LANRIVEX.UITemplate.View
{

    [AddComponentMenu("UITemplates/View/UITabViewCoponent")]
    public class UITabViewCoponent : MonoBehaviour
    {
        //タブの数だけUIToggleを登録必要がある
        [Serializable]
        public class UITabViewCoponentData : IUIViewComponentData
        {
            public List<UIToggle> tabComponents = new List<UIToggle>();

            public bool IsReady
            {
                get { return true; }
            }
        }

        [SerializeField] UITabViewCoponentData componentData;

        public Action<int> OnEnableTabDelegate;

        /// <summary>
        /// Uses the data set in the Inspector; if none is set, it logs an error and registers
        /// nothing.
        /// </summary>
        public void Initialize(Action<int> onEnableTabDelegate)
        {
            if (componentData != null)
            {
                Initialize(componentData, onEnableTabDelegate);
            }
            else
            {
                TriLogger.LogError("componentData is null !");
            }
        }

        /// <summary>
        /// A null data argument keeps the current componentData, and the loop below then runs on
        /// that.
        /// </summary>
        public void Initialize(UITabViewCoponentData data, Action<int> onEnableTabDelegate = null)
        {
            if (data != null)
            {
                componentData = data;
            }
            OnEnableTabDelegate = onEnableTabDelegate;
            for (int i = 0; i < componentData.tabComponents.Count; i++)
            {
                SetUpToggleButton(componentData.tabComponents[i], i);
            }
        }

        void SetUpToggleButton(UIToggle toggle, int type)
        {
            // UIToggle.current is the toggle raising the event, and type is captured per toggle,
            // so the toggle at index 2 always reports tab 2.
            EventDelegate.Add(toggle.onChange, () => { OnChangeTabState(UIToggle.current.value, type); });
        }

        public void OnChangeTabState(bool enable, int type)
        {
            if (enable && OnEnableTabDelegate != null)
            {
                OnEnableTabDelegate(type);
            }
        }
    }
}
