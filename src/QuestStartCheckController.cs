/*
 * Runs the checks needed before a stage starts and reports the result through OnComplete or
 * OnCancel. Start stores the screen id and the stage, then checks whether any stackable item the
 * stage yields would overflow the inventory, asking the user to continue if so. It then checks
 * stamina. When stamina is short it offers a stone-paid stamina heal request, or shows the
 * stone-short dialog when stones are too few. OnComplete and OnCancel are called directly, so both
 * must be set before Start.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class QuestStartCheckController : QuestListController.IStageSelectController
{
    public Action OnComplete;
    public Action OnCancel;
    public Action OnGotoShop;

    private ApiErrorConfig.eSCREENID screenId;
    private StageData stage;

    public void Start(ApiErrorConfig.eSCREENID _screenId, StageData data)
    {
        screenId = _screenId;
        stage = data;
        // The overflow check runs first and passes the stage to the stamina check when nothing
        // overflows or the user confirms.
        CheckStackedItemOverflow(stage, CheckStaminaShort);
    }

    public void Close(Action onTweenEnd)
    {
        // This controller shows nothing of its own, so closing only reports the tween as finished.
        if (onTweenEnd != null){ onTweenEnd(); }
    }

    public void OnRelease(){}

    
    private void CheckStaminaShort(StageData stage)
    {
        if (!IsStaminaShort(stage))
        {
            OnComplete();
            return;
        }

        AskStaminaRecovery();
    }

    private bool IsStaminaShort(StageData stage)
    {
        // E.g. 8 stamina against a stage cost of 10 is short, while an equal amount is enough.
        return G.UserInfo.stamina < stage.stamina;
    }

    private bool IsStaminaRecoveryStoneShort()
    {
        // Compares the total stone count with the QUEST_RECOVERY_STONE config value; having
        // exactly that many is enough.
        return G.UserInfo.stone.GetTotalStone() < G.configParamHolder.Param<uint>((uint)ConfigParamID.QUEST_RECOVERY_STONE, 1);
    }

    private void AskStaminaRecovery()
    {
        // With too few stones the user gets only the stone-short dialog, which is given OnCancel.
        if (IsStaminaRecoveryStoneShort())
        {
            StaminaAndStoneShort();
            return;
        }
        CommonStoneModalWindowData askDialogData = new CommonStoneModalWindowData();
        askDialogData.text = G.stringsParamHolder.Param<string>((uint)StringsID.QUEST_153, 1);
        // Next closes the stone dialog and sends the heal request; Back closes it and cancels.
        askDialogData.onNext = () =>
                                  {
                                      CommonUITask.CloseModalStoneDialog();
                                      ExecApiUseStone();
                                  };
        askDialogData.onBack = () =>
                                  {
                                      CommonUITask.CloseModalStoneDialog();
                                      OnCancel();
                                  };
        CommonUITask.OpenModalStoneDialog(askDialogData);
    }

    private void StaminaAndStoneShort()
    {
        CommonUITask.ShowStoneShortDialog(LANRIVEX.Tables.String.ConvertString((uint)StringsID.QUEST_158), OnCancel);
    }

    private void CheckStackedItemOverflow(StageData stage, Action<StageData> OnNext)
    {
        List<string> itemNames = GetStackedItemOverflowItemNames(stage);
        if (itemNames.Count == 0)
        {
            OnNext(stage);
            return;
        }

        // Back cancels the start, and continuing passes the stage to the next check.
        CommonUITask.ShowStackItemOverflowDialog(itemNames
                                                    , OnCancel
                                                    , () => OnNext(stage));
    }

    private List<string> GetStackedItemOverflowItemNames(StageData stage)
    {
        // Collects each stackable item the stage can yield, in this order: gold, norm mission
        // rewards, stage clear drops, then region drops.
        List<uint> stackedItem = new List<uint>();

        // Boss gold and lesser gold are the same item, so a stage with both adds it once; e.g.
        // gold_boss 100 and gold_lesser 50 give one entry.
        if (stage.gold_boss != 0)
        {
            stackedItem = CheckAndAddStackedItem(stackedItem, EtcItemData.Gold.ItemId);
        }        
        if (stage.gold_lesser != 0)
        {
            stackedItem = CheckAndAddStackedItem(stackedItem, EtcItemData.Gold.ItemId);
        }
        stackedItem = ChoiceNormStackedItem(stackedItem, stage.boss_stage_id);
        stackedItem = ChoiceStackedItem(stackedItem, ItemDrop.GetStageClearDropItems(stage.drop_stageclear1));
        stackedItem = ChoiceStackedItem(stackedItem, ItemDrop.GetStageClearDropItems(stage.drop_stageclear2));
        stackedItem = ChoiceStackedItem(stackedItem, ItemDrop.GetStageClearDropItems(stage.drop_stageclear3));
        stackedItem = ChoiceStackedItem(stackedItem, ItemDrop.GetStageRegionDropItems(stage.drop_id1));
        stackedItem = ChoiceStackedItem(stackedItem, ItemDrop.GetStageRegionDropItems(stage.drop_id2));

        List<string> itemNames = new List<string>();
        foreach (uint itemId in stackedItem)
        {
            EtcItemData itemData = EtcItemData.Get(itemId);
            // An item is reported only if it is flagged for the stage check and the inventory
            // overflow test against its caution_cost passes.
            if(itemData.stage_check && G.StackedItemInventory.IsItemOverflow(itemId, itemData.caution_cost))
            {
                itemNames.Add(itemData.name_str_id);
            }
        }
        return itemNames;
    }

    private List<uint> CheckAndAddStackedItem(List<uint> list, uint itemId)
    {
        // Non-stackable ids and ids already listed are skipped, so each id appears at most once.
        // The same list instance is returned.
        if (!itemId.IsStackedItem()){ return list; }
        if (list.Exists(id => id == itemId)){ return list; }

        list.Add(itemId);
        return list;
    }

    private List<uint> ChoiceStackedItem(List<uint> list, List<ItemDrop> dropItems)
    {
        foreach(ItemDrop item in  dropItems)
        {
            list = CheckAndAddStackedItem(list, item.item_id);
        }
        return list;
    }

    private List<uint> ChoiceNormStackedItem(List<uint> list, ushort stageId)
    {
        foreach(var missions in G.missionDataHolder)
        {
            Mission data = missions.Value;
            // Only NORM missions cleared on the stage's boss stage id add their reward item.
            if (data.clear_stage_id != stageId){ continue; }
            if (data.mission_type != Mission.eTYPE.NORM){continue;}

            list = CheckAndAddStackedItem(list, data.reward_item_id);
        }
        return list;
    }

    #region ApiUseStone

    private void ExecApiUseStone()
    {
        CommonUITask.CloseModalDialog();
        var request = new ApiStaminaHeal();
        request.Initialize(screenId, ApiStaminaHealComplete, ApiStaminaHealError);
        WebRequestManager.WebRequest(request);
    }

    private void ApiStaminaHealComplete(ApiBase data)
    {
        ApiStaminaHeal api = (ApiStaminaHeal)data;
        G.UserInfo.stone = new UserInfo.StoneInfo(api.ApiResponse.Value.Stones);
        // The refreshed stone and stamina values from the reply replace the local ones before the
        // success dialog, and OK on that dialog completes the check.
        G.UserInfo.stamina = (ushort)api.ApiResponse.Value.Stamina.Value;
        G.UserInfo.staminaLastUpdateTime = (uint)api.ApiResponse.Value.Stamina.UpdatedAt;

        CommonOkWindowData dialogData = new CommonOkWindowData();
        dialogData.text = G.stringsParamHolder.Param<string>((uint)StringsID.QUEST_157, 1);
        dialogData.onOk = () =>
                          {
                              CommonUITask.CloseModalDialog();
                              OnComplete();
                          };
        CommonUITask.OpenModalDialog(dialogData);
    }

    private void ApiStaminaHealError(ApiBase api, ApiErrorConfig.eACTION reaction)
    {
        // A failed stamina heal cancels the start.
        OnCancel();
    }

    #endregion ApiUseStone
}
