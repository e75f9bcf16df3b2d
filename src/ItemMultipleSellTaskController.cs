/*
 * Sits on the same GameObject as the SelectSellItemIconListComponent and links it to the item-sell
 * task. It asks for confirmation before a multi-sell and forwards class sorting to the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using UniRx;
using UnityEngine;

public class ItemMultipleSellTaskController : MonoBehaviour
{
    public SelectSellItemIconListComponent ItemIconllList;

    private void Awake()
    {
        // Awake expects the list component on the same GameObject.
        ItemIconllList = base.gameObject.GetComponent<SelectSellItemIconListComponent>();

        ItemIconllList.OnExtensionInventory = ()=>{
            // After the item-limit release flow completes, the count display and the extension
            // button are refreshed.
            CommonUITask.OpenInventoryReleasedItemLimits(()=>{
                ItemIconllList.RefreshInventoryMaximum();
            });
        };
    }

    public void OpenConfirmSellModal(List<ItemInfo> sellItems)
    {
        var totalSellingPrice = 0;
        // Sums SellPrice over the selected items; the dialog text gets the item count and this
        // total.
        sellItems.ForEach(item => totalSellingPrice += item.SellPrice());
        var text = LANRIVEX.Tables.String.Format(395218u, new object[]{ sellItems.Count, totalSellingPrice });
        CommonUITask.ShowBackOkDialog(text, null,() => {
			// Only the OK action posts the sell message; backing out changes nothing.
			G.taskScheduler.PostMessage(TaskType.ItemSell, ItemMultipleSellTask.MessageID_SellSelectedItems, null);
        });
    }

    public void SortUpdateByClass(eCLASS classcode, List<ItemInfo> list, Action onComplete)
    {
        ItemIconllList.UpdateItemList(list, classcode, onComplete);
    }
}
