/*
 * Holds the jewel enhancement screen's reactive state and carries out its server calls: equipping,
 * enhancing, selling and removing jewels. Callers watch currentState and the selection properties
 * to drive the UI. Each public API method sends its request through JewelTaskApi. Its private
 * completion handler then writes the server's gold into G.UserInfo and replaces or removes entries
 * in the global item and jewel inventories before calling the caller's callback. Enhancing is
 * guarded by a flag that both the success path and the error path clear, so only one enhance
 * request is in flight at a time.
 */
using System;
using LANRIVEX.Api;
using System.Collections.Generic;
using LANRIVEX.ItemUI;
using LANRIVEX.UITemplate.Panel;
using LANRIVEX.Tables;
using UniRx;

using UniLinq;
public class JewelEnhanceTaskModel
{
    public enum TaskState
    {
        BaseItemSelect,
        JewelEnhance,
        JewelMultipleSell
    }

    public ReactiveProperty<TaskState> currentState;

    // 玉強化のベースになるアイテム
    public ReactiveProperty<ItemInfo> currentBaseItemInfo;
    // 選択された玉を、アイテムに装着していない場合に使用する
    public ReactiveProperty<JewelInfo> currentSelectedInventoryJewel;
    // 選択された玉を、アイテムに装着してる場合に使用する
    public ReactiveProperty<JewelInfo> currentSelectedEquipmentedJewel;
    // 選択された複数売却対象の玉
    public ReactiveProperty<List<JewelInfo>> selectedSellJewels;

    /// <summary>
    /// True while an enhance request is pending; EnhanceJewelApi returns immediately while it is
    /// set, so a repeated request is dropped without any callback.
    /// </summary>
    public bool IsWaitingForReponseOfJewelEnhanceApi;


    private JewelTaskApi jewelApi;
    /// <summary>
    /// Maps a jewel rarity to the gold cost of releasing it from an item; a rarity that is not one
    /// of these keys makes CalcRemoveJewelFromItemPrice throw KeyNotFoundException.
    /// </summary>
    private Dictionary<byte, int> removeCosts = new Dictionary<byte, int> {
		{Constants.JEWEL_RARITY_N, Constants.JEWEL_RELEASING_COST_N},
		{Constants.JEWEL_RARITY_HN, Constants.JEWEL_RELEASING_COST_HN},
		{Constants.JEWEL_RARITY_R, Constants.JEWEL_RELEASING_COST_R},
		{Constants.JEWEL_RARITY_SR, Constants.JEWEL_RELEASING_COST_SR},
		{Constants.JEWEL_RARITY_L, Constants.JEWEL_RELEASING_COST_L},
		{Constants.JEWEL_RARITY_LL, Constants.JEWEL_RELEASING_COST_LL},
		{Constants.JEWEL_RARITY_UNKNOWN, Constants.JEWEL_RELEASING_COST_UNKNOWN},
	};

    public JewelEnhanceTaskModel()
    {
        // 最初は、玉から装着可能なアイテムを選択する
        currentState = new ReactiveProperty<TaskState>();
        // The parameterless ReactiveProperty constructor leaves currentState at the enum default,
        // BaseItemSelect, and the other properties at null.
        currentBaseItemInfo = new ReactiveProperty<ItemInfo>();
        currentSelectedInventoryJewel = new ReactiveProperty<JewelInfo>();
        currentSelectedEquipmentedJewel = new ReactiveProperty<JewelInfo>();
        // Starts with an empty list rather than null, so subscribers can enumerate it before
        // anything is chosen.
        selectedSellJewels = new ReactiveProperty<List<JewelInfo>>(new List<JewelInfo>());


        jewelApi = new JewelTaskApi();

    }

    public int CalcRemoveJewelFromItemPrice(JewelInfo jewel)
    {
        return removeCosts[jewel.Master.rarity];
    }

    public void AttachJewelEquipmentItemApi(ulong baseItemId, JewelInfo info, Action onComplete)
    {

        // 玉を装備した情報をサーバーに送る
        jewelApi.ApiItemEquipJewel(baseItemId, info, (api) =>
        {
            // Inventories are updated before onComplete runs, so the caller's callback already
            // sees the equipped state.
            OnCompleteAttachJewelEquipmentItemApi(api);
            if (onComplete != null) onComplete();
        }, null);
    }

    // 玉の装備に成功したら、実際にアイテムに玉を装着する
    void OnCompleteAttachJewelEquipmentItemApi(ApiBase api)
    {
        var apiEquip = api as ApiItemEquipJewel;
        var targetItem = new ItemInfo(apiEquip.ApiResponse.Value.Item);
        var equippedJewel = JewelInfoExtensions.GetItemInfoById(G.JewelInventory.Inventory, apiEquip.Request.JewelId);
        // 現在のアイテムに装備されてる玉を、Invに戻す
        var alreadyEquippedJewel = targetItem.GetJewelInfoBySocket(equippedJewel.Master.socket);
		// The lookup yields a nullable id that is then used as an item id; when it has a value,
		// that item drops the jewel and is written back.
		var er = G.ItemInventory.GetEquippedJewelId(alreadyEquippedJewel.Id);
		if (er != null)
		{
			var item = G.ItemInventory.GetItemInfoById(er.Value);
			item.UnequipJewel(alreadyEquippedJewel.Id);
			var list = new List<ItemInfo>();
			list.Add(item);
			G.ItemInventory.Replace(list);
		}

		// The new jewel is registered as equipped only after the displaced jewel has been cleared
		// from its item.
		G.ItemInventory.AddEquipedJewelId(apiEquip.Request.JewelId);

        // The item built from the server response replaces the local copy, so its sockets match
        // what the server stored.
        G.ItemInventory.Replace(targetItem);
        G.JewelInventory.Replace(equippedJewel);
    }

    public void EnhanceJewelApi(JewelInfo info, Action<JewelInfo, bool> onComplete)
    {
        if (IsWaitingForReponseOfJewelEnhanceApi) return;


        // Set before sending so that a second call made before the response arrives hits the guard
        // above.
        IsWaitingForReponseOfJewelEnhanceApi = true;
        jewelApi.ApiJewelEnhance(info.Id, (api) => {
            // Cleared before the response is handled, and also in the error callback below, so a
            // failed request does not block later enhances.
            IsWaitingForReponseOfJewelEnhanceApi = false;

            var apiEnhance = api as ApiJewelEnhance;
            OnCompleteEnhanceJewelApi(apiEnhance, onComplete);

        }, (errorApi, errorAction) => {
            IsWaitingForReponseOfJewelEnhanceApi = false;
        });
    }

    // 玉の強化に成功したら、スタックしてる玉も増えて、所持金も減る
    void OnCompleteEnhanceJewelApi(ApiJewelEnhance apiEnhance, Action<JewelInfo, bool> onComplete)
    {
        var targetJewel = JewelInfoExtensions.GetItemInfoById(G.JewelInventory.Inventory, apiEnhance.Request.JewelId);
        // On failure the unchanged jewel is reported. On success a copy one level higher is built;
        // for example, level 3 becomes level 4 with the same id, master and Sub.
        var upperJewel = (apiEnhance.ApiResponse.Value.Result == false) ? targetJewel : 
            new JewelInfo(targetJewel.Id, targetJewel.MasterJewelId, (byte)(targetJewel.Level + 1), targetJewel.Sub);

        // Gold is overwritten with the server's value whether or not the enhance succeeded.
        G.UserInfo.gold = (uint)apiEnhance.ApiResponse.Value.Gold;

        if (apiEnhance.ApiResponse.Value.Result == true)
            G.JewelInventory.Replace(upperJewel);
        // The callback receives the jewel to display and the success flag, so the UI can tell a
        // failed attempt from a level-up.
        if (onComplete != null) onComplete(upperJewel, apiEnhance.ApiResponse.Value.Result);
    }

    public void SellJewel(List<JewelInfo> jewels, Action<List<ulong>, uint, uint> onComplete)
    {
        jewelApi.ApiJewelSell(
            jewels.Select(jewel=>jewel.Id).ToList(),
            (api) => {
                var apiSell = api as ApiJewelSell;
                // The ApiJewelSell overload of OnCompleteEnhanceJewelApi is chosen by the argument
                // type; no error callback is given, so failures never reach onComplete.
                OnCompleteEnhanceJewelApi(apiSell, onComplete);
            }
        );
    }

    // 玉の売却に成功したら、売却した玉の情報をインベントリから削除して、所持金を増やす
    void OnCompleteEnhanceJewelApi(ApiJewelSell api, Action<List<ulong>, uint, uint> onComplete)
    {
        // The gold is saved before it is overwritten, so the callback gets both values; for
        // example, 1000 before and 1500 after a sale.
        var beforeGold = G.UserInfo.gold;
        G.UserInfo.gold = (uint)api.ApiResponse.Value.Gold;

		// Removes every requested id from the jewel inventory, using the ids sent in the request
		// rather than ids returned by the server.
		foreach(ulong it in api.Request.JewelIds)
		{	
			G.JewelInventory.Remove(it);
		}

        if (onComplete != null) onComplete(api.Request.JewelIds, beforeGold, (uint)api.ApiResponse.Value.Gold);

    }

	public void RemoveJewelFromItem(ItemInfo targetItem, JewelInfo removeJewel, Action onComplete)
	{
        // The jewel is identified to the server only by its master's socket on the target item,
        // not by the jewel id.
        jewelApi.ApiRemoveJewelFromItem(
            targetItem.Id, removeJewel.Master.socket, 
            (api) => {
                OnCompleteRemoveJewelFromItemApi(api as ApiItemReleaseJewel, onComplete);
        });
	}

	void OnCompleteRemoveJewelFromItemApi(ApiItemReleaseJewel api, Action onComplete)
	{
		// The server's gold value already includes the release cost, and the returned item
		// replaces the local one with that socket emptied.
		G.UserInfo.gold = (uint)api.ApiResponse.Value.Gold;

		G.ItemInventory.Replace(
			new ItemInfo(api.ApiResponse.Value.Item)
			);

        if (onComplete != null) onComplete();
	}


}
