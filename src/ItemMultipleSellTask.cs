/*
 * Runs a screen for selling up to ten inventory items at once. OnLateUpdate steps a load state
 * machine that refreshes the inventory, builds the view and fills the item list. After that,
 * scheduler messages toggle selections, re-sort by class, show warnings and confirmation, and send
 * the sell request. The selection lives in Properties.SelectedItems, shared with the view
 * controller, and is cleared after a re-sort, a reset or a successful sale.
 */
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using System;
using System.Collections.Generic;
using UniLinq;
using UniRx;
using Message = LANRIVEX.Task.Message;


public class ItemMultipleSellTask : TaskBase
{
    /// <summary>
    /// Cap on SelectedItems: once ten items are selected, selecting an item not already in the list
    /// is ignored.
    /// </summary>
    private const int selectLimit = 10;

    public const ushort MessageID_OpenConfirmModal = 10001;
    public const ushort MessageID_SortInventoryByClass = 10002;
    public const ushort MessageID_SelectSellItem = 10010;

    public const ushort MessageID_SellSelectedItems = 10100;
    public const ushort MessageID_ResetSelectedItems = 10101;

    public enum eLOADSTATE : byte
    {
        WAITING_REQUEST_INVENTORY = 0,
        WAITING_RESPONSE_INVENTORY = 1,
        WAITING_HIERARCHIE = 2,
        WAITING_UI = 3,
        UPDATE_UI = 4,
        WAITING_ITEMLIST = 5,
        LOAD_COMPLETE = 6,
        LOAD_ERROR = 7,
    }

    private eLOADSTATE loadState;
    private ItemMultipleSellTaskView taskView;
    public ItemMultipleSellProperties Properties;
    /// <summary>
    /// Token returned by LoadingUITask.Show in OnAddTask and handed back to Hide once the item list
    /// opens.
    /// </summary>
    private byte LoadingUIFlag;

    public ItemMultipleSellTask()
        : base(TaskType.ItemSell)
    {
        taskView = new ItemMultipleSellTaskView();
        Properties = new ItemMultipleSellProperties();
        loadState = eLOADSTATE.WAITING_REQUEST_INVENTORY;
    }

    public override void LoadBackground()
    {
        G.taskScheduler.SendMessage(TaskType.Background, BackgroundTask.MessageID_SetEnable, 2);
    }

    /// <summary>
    /// Advances the load one step per call and returns true only at LOAD_COMPLETE. The inventory
    /// request and the list sort finish through callbacks. The state is set before each call, so
    /// later frames idle in WAITING_RESPONSE_INVENTORY or WAITING_ITEMLIST instead of sending the
    /// request or starting the sort again.
    /// </summary>
    private bool loadData()
    {
        switch (loadState)
        {
            case eLOADSTATE.WAITING_REQUEST_INVENTORY:
                loadState = eLOADSTATE.WAITING_RESPONSE_INVENTORY;
                G.ItemInventory.UpdateInventory((items, resType) =>
                {
                    loadState = eLOADSTATE.WAITING_UI;
                });
                break;
            case eLOADSTATE.WAITING_RESPONSE_INVENTORY:
                break;
            case eLOADSTATE.WAITING_UI:
                loadState = eLOADSTATE.UPDATE_UI;
                taskView.initialize();
                break;
            case eLOADSTATE.UPDATE_UI:
                loadState = eLOADSTATE.WAITING_ITEMLIST;

                // The first fill uses eCLASS.NONE. Its callback opens the list, hides the loading
                // overlay and marks the load complete.
                taskView.Controller.SortUpdateByClass(eCLASS.NONE, G.ItemInventory.Inventory, () =>
                {
                    taskView.Controller.ItemIconllList.Open();
                    LoadingUIFlag = LoadingUITask.Hide(LoadingUIFlag);

                    loadState = eLOADSTATE.LOAD_COMPLETE;
                });

                break;
            case eLOADSTATE.LOAD_ERROR:
                TriLogger.Log("load error!!!!!!!!!!!!");
                return false;
            case eLOADSTATE.LOAD_COMPLETE:
                return true;
            default:
                break;
        }

        return false;
    }

    public override void OnAddTask()
    {
        base.OnAddTask();

        G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, 20014, true);
        LoadingUIFlag = LoadingUITask.Show();
    }

    public override void OnInitialize()
    {
        base.OnInitialize();

        G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_ShowOnlyIfHiddenHeaderFooterAllWithAnimation, null);

        HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, () =>
        {
            var load = new LoadTask.LoadSetting(this, new CharacterMenuTask(G.UserInfo.leaderJobCode));
            load.isFadeOut = false;
            LoadTaskManager.Load(load);
        }));
    }

    public override void OnRelease()
    {
        taskView.Release();

        base.OnRelease();
    }

    public override void OnLateUpdate()
    {
        base.OnLateUpdate();

        // Loading is polled on each late update until it completes; after that, loadData is not
        // called again.
        if (loadState != eLOADSTATE.LOAD_COMPLETE)
        {
            if (!loadData())
            {
                return;
            }
        }
    }

    public override object HandleMessage(Message message)
    {
        base.HandleMessage(message);
        switch (message.ID)
        {
            case MessageID_OpenConfirmModal:
                // A warning dialog comes first if any selected item is above R rarity, above level
                // 1, or has a non-zero jewel id. Its OK button leads to the sell confirmation;
                // otherwise the confirmation opens directly.
                if (ContaintsWarningMaterial(Properties.SelectedItems))
                {
                    var data = new CommonOkWindowData();
                    data.text = GetEnhanceLabelWarning(Properties.SelectedItems) + G.stringsParamHolder.Param<string>(
                                    StringParam.ID.Param0000393316_component_tabitem_sell__text_03, 1);
                    data.onOk = OpenConfirmSellModaAfterWarningl;
                    LANRIVEX.Task.CommonUITask.OpenModalDialog(data);
                }
                else
                {
                    OpenConfirmSellModal();
                }
                break;

            case MessageID_SellSelectedItems:
                var api = new ItemSellRequest();
                // Only the ids are sent. OnSellComplete reads them back from req.Request to remove
                // the same items from the local inventory.
                api.ItemIds = Properties.SelectedItems.Select(item => item.Id).ToList();

                var request = new ApiItemSell(api);
                request.Initialize(ApiErrorConfig.eSCREENID.INVENTORY_TOP, OnSellComplete, OnSellError);
                WebRequestManager.WebRequest(request);
                break;
            case MessageID_ResetSelectedItems:
                Properties.SelectedItems.Clear();
                break;
            case MessageID_SortInventoryByClass:
                taskView.Controller.SortUpdateByClass((eCLASS)message.param, G.ItemInventory.Inventory, null);
                // The selection is cleared whenever the class filter changes.
                Properties.SelectedItems.Clear();
                break;
            case MessageID_SelectSellItem:
                var selectedItem = (ItemInfo)message.param;
                if (selectedItem != null)
                {
                    // An item already selected (matched by Id) is toggled off. For example, with
                    // 10 items selected, tapping a selected item removes it, while tapping a new
                    // item does nothing.
                    if (Properties.SelectedItems.Any(item => item.Id == selectedItem.Id)) //선택 해제 
                    {
                        Properties.SelectedItems.Remove(selectedItem);
                    }
                    else if (Properties.SelectedItems.Count < selectLimit) //선택
                    {
                        // 10개의 리스트의 인덱스에 선택 등록
                        Properties.SelectedItems.Add(selectedItem);
                    }
                }
                break;
        }
        return null;
    }

    private void OpenConfirmSellModaAfterWarningl()
    {
        // The confirmation opens from the close callback, so it appears only after the warning
        // dialog has closed.
        LANRIVEX.Task.CommonUITask.CloseModalDialog(OpenConfirmSellModal);
    }

    private void OpenConfirmSellModal()
    {
        // ToList passes a copy of the selection rather than the live collection.
        taskView.Controller.OpenConfirmSellModal(Properties.SelectedItems.ToList());
    }

    /// <summary>
    /// Applies a successful sale: sets gold from the response, removes each sold id from the local
    /// inventory, clears the selection and redraws the list unfiltered.
    /// </summary>
    void OnSellComplete(ApiBase api)
    {
        var req = (ApiItemSell)api;

        //재화 갱신
        G.UserInfo.gold = (uint)req.ApiResponse.Value.Gold;

        foreach (var id in req.Request.ItemIds)
        {
            //인벤에서 지움
            var item = G.ItemInventory.Inventory.GetItemInfoById((uint)id);
            G.ItemInventory.Remove(item);
        }

        Properties.SelectedItems.Clear();

        taskView.Controller.ItemIconllList.UpdateItemList(G.ItemInventory.Inventory, eCLASS.NONE, null);
    }

    void OnSellError(ApiBase api, ApiErrorConfig.eACTION errorAction)
    {
    }

    private bool ContaintsWarningMaterial(IEnumerable<ItemInfo> materials)
    {
        return ContaintsRarerityThanRInMaterials(materials) ||
               ContaintsLevelThanOneInMaterials(materials) ||
               ContaintsEquipJewelInMaterials(materials);
    }

    /// <summary>
    /// Appends one newline-terminated line for each condition that holds, in rarity, level, jewel
    /// order. For example, a level 3 item with a jewel yields the level line and then the jewel
    /// line.
    /// </summary>
    private string GetEnhanceLabelWarning(IEnumerable<ItemInfo> materials)
    {
        string warningText = string.Empty;
        if (this.ContaintsRarerityThanRInMaterials(materials))
        {
            warningText += (G.stringsParamHolder.Param<string>(StringParam.ID.Param0000085550_itemsell_text05) + "\n");
        }

        if (this.ContaintsLevelThanOneInMaterials(materials))
        {
            warningText += (G.stringsParamHolder.Param<string>(StringParam.ID.Param0000085551_itemsell_text06) + "\n");
        }

        if (this.ContaintsEquipJewelInMaterials(materials))
        {
            warningText += (G.stringsParamHolder.Param<string>(StringParam.ID.Param0000085552_itemsell_text07) + "\n");
        }

        return warningText;
    }

    private bool ContaintsRarerityThanRInMaterials(IEnumerable<ItemInfo> materials)
    {
        return materials.Any(item => item.Master.DisplayRarity > Constants.ITEM_RARITY_R);
    }

    private bool ContaintsLevelThanOneInMaterials(IEnumerable<ItemInfo> materials)
    {
        return materials.Any(item => item.Level > 1);
    }

    private bool ContaintsEquipJewelInMaterials(IEnumerable<ItemInfo> materials)
    {
        // An item counts as carrying jewels when any entry of JewelIds is non-zero.
        return materials.Any(item => item.JewelIds.Any(jewel => jewel != 0));
    }
}

/// <summary>
/// State shared between the task and its view. As a ReactiveCollection, SelectedItems lets
/// observers see adds, removes and clears.
/// </summary>
public class ItemMultipleSellProperties
{
    public ReactiveCollection<ItemInfo> SelectedItems;

    public ItemMultipleSellProperties()
    {
        SelectedItems = new ReactiveCollection<ItemInfo>();
    }
}
