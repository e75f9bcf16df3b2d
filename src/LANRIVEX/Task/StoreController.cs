/*
 * Drives the store screens. MakeUI loads five panels through UIManager and wires their buttons
 * back into this controller, and OnRelease removes those panels. The owner then opens one of three
 * screens: the tabbed top panel, the tab-less special panel or the limited store. It passes a
 * close callback that all three share through one field. Button presses play a sound and go out
 * through the public OnPushTab, OnPushBuy and OnPushAgeCheck delegates, which the owner must
 * assign first; banner presses open the package or normal detail panel, chosen by the item's
 * IsPackage flag.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Utils;
using UnityEngine;

namespace LANRIVEX.Task
{
    // 通常ストアのコントローラ
    //
    public class StoreController
    {
        /// <summary>
        /// Store type of the current tab; PushBanner passes it to whichever detail panel it opens.
        /// </summary>
        private eSTORE_TYPE activeStoreType;
        private UIManager uiManager;
        private StoreTopComponent topComponent;
        /// <summary>
        /// Panel IDs come from addPanel, where 0 means the prefab failed to load; OnRelease removes
        /// each of them.
        /// </summary>
        private ushort mainUIID;
        private StorePackageDetailCpmponent packageDetailComponent;

        private ushort packageDetailUIID;
        private StoreItemDetailComponent normalDetailComponent;
        private ushort normalDetailUIID;
        private LimitedStoreTopComponent limitedTopComponent;
        private ushort limitedTopUIID;

        private StoreTopComponent specialComponent;
        private ushort specialUIID;

        /// <summary>
        /// One close callback shared by the top, special and limited stores; each close handler
        /// invokes it once and then clears it, so every open must supply a new one.
        /// </summary>
        private System.Action OnPushClose;
        public System.Action<eSTORE_TYPE> OnPushTab;
        public System.Action<StoreItemData> OnPushBuy;
        public System.Action OnPushAgeCheck;

        /// <summary>
        /// Set by OpenLimitedStore and cleared in the limited panel's close callback;
        /// CloseLimitedStore does nothing while it is false.
        /// </summary>
        private bool IsLimitedStoreOpend { get; set; }
        /// <summary>
        /// Holds topComponent or specialComponent while one is shown, and null once its close has
        /// completed; SwitchTab and CloseStoreTop act on it.
        /// </summary>
        private StoreTopComponent activeStoreTopComponent;


        public StoreController () { }

        /// <summary>
        /// Must run before any Open method, which use the components made here. Panels load in a
        /// fixed order, and the first prefab that fails is logged and ends setup, leaving that
        /// component and every later one null.
        /// </summary>
        public void MakeUI(UIManager uiManager)
        {
            this.uiManager = uiManager;
            if (!MakeStoreTopComponent("pre_Pnl_Store_Top", out this.topComponent, out this.mainUIID))
            {
                return;
            }
            if (!MakeStoreTopComponent("pre_Pnl_Store_Top_NoTab", out this.specialComponent, out this.specialUIID))
            {
                return;
            }

            this.packageDetailUIID = uiManager.addPanel("UI/Common/Component/pre_Pnl_Store_Package_Check");
            if (this.packageDetailUIID == 0)
            {
                TriLogger.Log("pre_Pnl_Store_Package_Check load error");
                return;
            }
            // Both detail panels route buying into the same PushBuyItem path that the limited
            // store uses.
            this.packageDetailComponent = uiManager.getTransform(this.packageDetailUIID).gameObject.AddComponent<StorePackageDetailCpmponent>();
            this.packageDetailComponent.OnPushBuy = this.PushBuyItem;
            this.packageDetailComponent.OnPushClose = this.ClosePackageDetail;

            this.normalDetailUIID = uiManager.addPanel("UI/Common/Component/pre_Pnl_Store_Check");
            if (this.normalDetailUIID == 0)
            {
                TriLogger.Log("pre_Pnl_Store_Check load error");
                return;
            }
            this.normalDetailComponent = uiManager.getTransform(this.normalDetailUIID).gameObject.AddComponent<StoreItemDetailComponent>();
            this.normalDetailComponent.OnPushBuy = this.PushBuyItem;
            this.normalDetailComponent.OnPushClose = this.CloseNormalDetail;

            this.limitedTopUIID = uiManager.addPanel("UI/Common/Component/pre_Pnl_Limited_Store");
            if (this.limitedTopUIID == 0)
            {
                TriLogger.Log("Pnl_Limited_Store load error");
                return;
            }
            // The limited panel has no tab or banner callbacks; its close handler checks
            // IsLimitedStoreOpend rather than activeStoreTopComponent.
            this.limitedTopComponent = uiManager.getTransform(this.limitedTopUIID).gameObject.AddComponent<LimitedStoreTopComponent>();
            this.limitedTopComponent.OnPushCheckAge = this.OpenCheckAge;
            this.limitedTopComponent.OnPushCheckStackRecept = this.OpenCheckStackRecep;
            this.limitedTopComponent.OnPushHowToTrade = this.OpenHowToTrade;
            this.limitedTopComponent.OnPushBuy = this.PushBuyItem;
            this.limitedTopComponent.OnPushClose = this.PushCloseFromLimitedStore;
        }
            
        /// <summary>
        /// Builds either top panel the same way: it loads the prefab under UI/Common/Component/,
        /// attaches a StoreTopComponent and wires six callbacks. It returns false with component
        /// null when addPanel yields 0.
        /// </summary>
        private bool MakeStoreTopComponent(string prefabName, out StoreTopComponent component, out ushort uiid)
        {
            component = null;
            uiid = uiManager.addPanel("UI/Common/Component/" + prefabName);
            if (uiid == 0)
            {
                TriLogger.Log(prefabName + " load error");
                return false;
            }
            component = uiManager.getTransform(uiid).gameObject.AddComponent<StoreTopComponent>();
            component.OnPushCheckAge = this.OpenCheckAge;
            component.OnPushCheckStackRecept = this.OpenCheckStackRecep;
            component.OnPushHowToTrade = this.OpenHowToTrade;
            component.OnPushTab = this.PushTab;
            component.OnPushBanner = this.PushBanner;
            component.OnPushClose = this.PushCloseFromStoreTop;
            return true;
        }

        /// <summary>
        /// Removes all five panels by ID and drops the UIManager reference, so
        /// MakeStoreTopComponent and MakeUI cannot run again without a new manager.
        /// </summary>
        public void OnRelease()
        {
            this.uiManager.remove(this.mainUIID);
            this.uiManager.remove(this.specialUIID);
            this.uiManager.remove(this.packageDetailUIID);
            this.uiManager.remove(this.normalDetailUIID);
            this.uiManager.remove(this.limitedTopUIID);
            this.uiManager = null;
        }

        /// <summary>
        /// Calls ExistsItem and IsActiveAlert once per tab in StoreTabItems order, and initializes
        /// each tab with the negated existence result and its alert state.
        /// </summary>
        public void OpenNormalStore(System.Action onPushClose, System.Func<eSTORE_TYPE, bool> ExistsItem, System.Func<eSTORE_TYPE, bool> IsActiveAlert)
        {
            this.OnPushClose = onPushClose;
            this.activeStoreTopComponent = this.topComponent;

            eSTORE_TYPE first = eSTORE_TYPE.NONE;
            for (int i = 0; i < StoreUIUtil.StoreTabItems.Count; i++)
            {
                eSTORE_TYPE type = StoreUIUtil.StoreTabItems[i];
                bool isExist = ExistsItem(type);
                this.activeStoreTopComponent.IntializeTab(type, !isExist, IsActiveAlert(type));
                // Keeps the first tab that has items. If only STONE and ACCESSORY_AND_MATERIAL
                // have items, STONE becomes the starting tab, since BARGAIN comes first but is
                // empty.
                if (isExist && first == eSTORE_TYPE.NONE)
                {
                    first = type;
                }
            }

            if (first != eSTORE_TYPE.NONE)
            {
                this.activeStoreType = first;
            }
            else
            {
                // When no tab has items, falls back to the first entry, BARGAIN, so some tab is
                // always active.
                this.activeStoreType = StoreUIUtil.StoreTabItems[0];
            }
            // The owner is told the starting tab before the panel opens, and no sound plays here,
            // unlike PushTab.
            this.OnPushTab(this.activeStoreType);
            this.activeStoreTopComponent.Open();
        }
        /// <summary>
        /// Shows the tab-less panel locked to one store type; no tabs are initialized, unlike in
        /// OpenNormalStore.
        /// </summary>
        public void OpenSpecialStore(eSTORE_TYPE onlyStore, System.Action onPushClose)
        {
            this.activeStoreTopComponent = this.specialComponent;
            this.OnPushClose = onPushClose;
            this.activeStoreType = onlyStore;
            this.OnPushTab(this.activeStoreType);
            this.activeStoreTopComponent.Open();
        }

        private void PushCloseFromStoreTop()
        {
            this.PlaySE(1001); // 戻る
            this.CloseStoreTop();
        }
        public void CloseStoreTop()
        {
            if (this.activeStoreTopComponent == null)
            {
                return;
            }
            // The callback runs when the panel finishes closing, and only then is
            // activeStoreTopComponent cleared; after that, the null check above turns further
            // calls into no-ops.
            this.activeStoreTopComponent.Close(() =>
                {
                    if (this.OnPushClose != null)
                    {
                        this.OnPushClose();
                        this.OnPushClose = null;
                    }
                    this.activeStoreTopComponent = null;
                });
        }

        /// <summary>
        /// Writes the shared OnPushClose field, replacing any callback a top store left in it.
        /// </summary>
        public void OpenLimitedStore(System.Action onPushClose, StoreItemData limitedItem)
        {
            this.OnPushClose = onPushClose;
            this.limitedTopComponent.Setup(limitedItem);
            this.limitedTopComponent.Open();
            this.IsLimitedStoreOpend = true;
        }

        private void PushCloseFromLimitedStore()
        {
            this.PlaySE(1001); // 戻る
            this.CloseLimitedStore();
        }
        public void CloseLimitedStore()
        {
            if (!this.IsLimitedStoreOpend)
            {
                return;
            }
            this.limitedTopComponent.Close(() =>
                {
                    if (this.OnPushClose != null)
                    {
                        this.OnPushClose();
                        this.OnPushClose = null;
                    }
                    this.IsLimitedStoreOpend = false;
                });
        }

        // 引き継ぎ本番施行
        private void OpenCheckStackRecep()
        {
            this.PlaySE(1000);    // 決定音

            // A RestoreRoutine starts only from the dialog's OK action, since the back action is
            // null; the routine itself ignores a start while another restore is running.
            CommonUITask.ShowBackOkDialog(Tables.String.ConvertString(393831), null, () =>
                {
                    RestoreRoutine routine = new RestoreRoutine(); //リストア開始
                    routine.Run();
                });
        }

        private void OpenHowToTrade()
        {
            this.PlaySE(1000); // 決定音
            CommonUITask.OpenWebViewDialog(eWEBVIEW_MODE.Legalissue, null, null);
        }

        private void OpenCheckAge()
        {
            this.PlaySE(1000); // 決定音
            // Calls OnPushAgeCheck directly, so it must be assigned before any age-check button is
            // pressed.
            this.OnPushAgeCheck();
        }

        private void PushTab(eSTORE_TYPE type)
        {
            this.PlaySE(1000); // 決定音
            this.OnPushTab(type);
        }

        /// <summary>
        /// Records the type before swapping the list, so a banner pushed afterwards sets up its
        /// detail panel with this tab's type.
        /// </summary>
        public void SwitchTab(eSTORE_TYPE type, List<StoreItemData> activeLineup)
        {
            this.activeStoreType = type;
            this.activeStoreTopComponent.SwitchList(this.activeStoreType, activeLineup);
        }

        private void PushBanner(StoreItemData data)
        {
            this.PlaySE(1000); // 決定音

            // Package items open the package detail panel and all others the normal one; both buy
            // through PushBuyItem and close through their own handlers.
            if (data.IsPackage)
            {
                this.packageDetailComponent.Setup(this.activeStoreType, data);
                this.packageDetailComponent.Open();
            }
            else
            {
                this.normalDetailComponent.Setup(this.activeStoreType, data);
                this.normalDetailComponent.Open();
            }
        }

        private void PushBuyItem(StoreItemData data)
        {
            this.PlaySE(1000); // 決定音

            this.OnPushBuy(data);
        }

        private void ClosePackageDetail()
        {
            this.PlaySE(1001); // 戻る
            this.packageDetailComponent.Close();
        }
        private void CloseNormalDetail()
        {
            this.PlaySE(1001); // 戻る
            this.normalDetailComponent.Close();
        }

        private void PlaySE(ushort id)
        {
            G.audioManager.PlaySE(id, eSOUNDPRIORITY.SYSTEM_SE);
        }

        /// <summary>
        /// Closes whichever detail panels report IsOpened, without the sound the close-button
        /// handlers play.
        /// </summary>
        public void CloseDetailDialog()
        {
            if (this.packageDetailComponent.IsOpened)
            {
                this.packageDetailComponent.Close();
            }
            if (this.normalDetailComponent.IsOpened)
            {
                this.normalDetailComponent.Close();
            }
        }
    }
}
