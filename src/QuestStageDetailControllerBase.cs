/*
 * Base for the stage detail panel controllers. It builds the panel and wires the panel's reward,
 * norm, equipment-set and profile buttons to dialog controllers or to subclass hooks. On open it
 * loads the stage's asset bundle first, and the subclass's OnOpenUI shows the panel only after
 * that load, and only if Close did not run in the meantime. OnInitialize must run before
 * InternalOpen or Close, since both use the component it creates.
 */
using LANRIVEX.Api;
using LANRIVEX.Tables;
using System;
using System.Collections;
using UnityEngine;

public abstract class QuestStageDetailControllerBase
    : QuestListController.IStageSelectController
{
    private UIManager m_UIManager;
    protected QuestStageDetailComponent stageDetailComponent;
    private string loadedStageAssetBundleName;
    /// <summary>
    /// Close sets this and InternalOpen clears it. The download coroutine checks it after the
    /// bundle load, so a panel closed mid-download never reaches OnOpenUI.
    /// </summary>
    private bool requestClose;

    protected abstract ApiErrorConfig.eSCREENID ScreenId { get; }
    protected abstract void AddCallback(QuestStageDetailComponent component);
    protected abstract void OnOpenUI(QuestListController.StageInfo info, Action onTweenEnd);
    protected abstract void openOtherProfile(int index);

    private QuestRewardDialogController rewardDialogControl = new QuestRewardDialogController();
    private QuestNormDialogController normDialogControl = new QuestNormDialogController();
    private QuestEquipmentSetController equipmentSetControl = new QuestEquipmentSetController();

    public void OnInitialize()
    {
        m_UIManager = new UIManager();
        var panelId = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_Quest_StageDetail");
        // A zero panel id means the prefab failed to load. The method then returns before the
        // component exists or any dialog controller is initialized.
        if (panelId == 0)
        {
            TriLogger.Log("pre_Pnl_Quest_Top load error");
            return;
        }

        stageDetailComponent = m_UIManager.getTransform(panelId).gameObject.AddComponent<QuestStageDetailComponent>();
        stageDetailComponent.OnOpenStageReward = openStageReward;
        stageDetailComponent.OnOpenNorm = openStageNorm;
        stageDetailComponent.OnOpenEquipmentSet = openEquipmentSet;
        stageDetailComponent.OnOpenOtherProfile = openOtherProfile;
        // Runs after the shared callbacks are set, so a subclass can add its own buttons (stage
        // start, standby, room exit and so on) on the same component.
        AddCallback(stageDetailComponent);

        rewardDialogControl.OnInitialize();
        normDialogControl.OnInitialize();
        equipmentSetControl.OnInitialize();
    }

    public void OnRelease()
    {
        rewardDialogControl.OnRelease();
        normDialogControl.OnRelease();
        equipmentSetControl.OnRelease();
        // Dropping the reference lets late replies detect that the panel is gone, such as the
        // multiplay matching-state handler, which checks for null.
        stageDetailComponent = null;
        m_UIManager.cleanUp();
    }

    protected void InternalOpen(QuestListController.StageInfo info, Action onTweenEnd)
    {
        // Reset before the coroutine starts; otherwise a Close from an earlier open would stop
        // this open from ever showing the panel.
        requestClose = false;
        G.dataloadManager.StartCoroutine(DownloadStageDataAssetBundle(info, onTweenEnd));
    }

    public void Close(Action onTweenEnd)
    {
        requestClose = true;
        // Unloads the bundle named by the most recent download before the panel's close tween
        // starts.
        G.GetAssetBundleManager().UnloadAssetBundle(loadedStageAssetBundleName);
        stageDetailComponent.Close(onTweenEnd);
    }

    private IEnumerator DownloadStageDataAssetBundle(QuestListController.StageInfo info, Action onTweenEnd)
    {
        // The bundle is chosen from the master's last stage id as formatted by NyIDParser; e.g. a
        // formatted id S gives stage_S.unity3d.
        loadedStageAssetBundleName = "stage_" + NyIDParser.StageStringFromID(info.Master.GetLastStageId()) + ".unity3d";
        yield return G.dataloadManager.StartCoroutine(G.GetAssetBundleManager().LoadAssetBundle(loadedStageAssetBundleName));
        // Close may have run while the load was pending, in which case the UI is not opened.
        if (requestClose)
        {
            yield break;
        }

        OnOpenUI(info, onTweenEnd);

        yield break;
    }

    private void openStageReward(StageData stage)
    {
        PlaySE((ushort)ResourcesID.SE._16_common00_782);
        rewardDialogControl.Open(stage);
    }

    private void openStageNorm(QuestListController.StageInfo stage)
    {
        PlaySE((ushort)ResourcesID.SE._16_common00_782);
        normDialogControl.Open(stage);
    }

    private void openEquipmentSet()
    {
        PlaySE((ushort)ResourcesID.SE._16_common00_782);
        equipmentSetControl.Open(ScreenId);
    }

    protected void PlaySE(ushort id)
    {
        G.audioManager.PlaySE(id, eSOUNDPRIORITY.SYSTEM_SE);
    }
}
