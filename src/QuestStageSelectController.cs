/*
 * Shows the stage list panel for one area, switches the list by difficulty tab and passes a chosen
 * stage to OnSeletedStage. OnInitialize creates the panel and the reward and norm dialog
 * controllers. Open stores the area that later tab switches read, and Close and OnRelease hand off
 * to the panel and the UI manager. Each button handler plays a sound effect before acting.
 */
using System;
using LANRIVEX.Api;
using LANRIVEX.Tables;

public class QuestStageSelectController : QuestListController.IStageSelectController
{
    private UIManager m_UIManager;
    private ushort m_PnlQuestStageSelect;
    private QuestStageSelectComponent stageListComponent;

    public Action<QuestListController.StageInfo> OnSeletedStage;

    private QuestListController.AreaInfo areaInfo;

    private QuestRewardDialogController rewardDialogControl = new QuestRewardDialogController();
    private QuestNormDialogController normDialogControl = new QuestNormDialogController();

    private void selectedStage(QuestListController.StageInfo stage)
    {
        PlaySE((ushort)ResourcesID.SE._16_common00_782);
        if (OnSeletedStage != null)
        {
            OnSeletedStage(stage);
        }
    }

    public void OnInitialize()
    {
        m_UIManager = new UIManager();
        m_PnlQuestStageSelect = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_Quest_StageSelect");

        // A zero id means the panel failed to load, and nothing else is set up in that case.
        if (m_PnlQuestStageSelect == 0)
        {
            TriLogger.Log("pre_Pnl_Quest_AreaSelect load error");
            return;
        }

        stageListComponent = m_UIManager.getTransform(m_PnlQuestStageSelect).gameObject.AddComponent<QuestStageSelectComponent>();
        stageListComponent.OnSelectTab = switchTab;
        stageListComponent.OnSelectedStage = selectedStage;
        stageListComponent.OnOpenStageReward = openStageReward;
        stageListComponent.OnOpenNorm = openStageNorm;

        rewardDialogControl.OnInitialize();
        normDialogControl.OnInitialize();
    }

    public void OnRelease()
    {
        rewardDialogControl.OnRelease();
        normDialogControl.OnRelease();
        m_UIManager.cleanUp();
    }

    public void Open(QuestListController.AreaInfo info, eSTAGE_DIFFICULTY firstDifficuty, Action onTweenEnd)
    {
        // Kept because switchTab reads the stage list for each difficulty from this area.
        areaInfo = info;
        stageListComponent.Setup(areaInfo, firstDifficuty);
        stageListComponent.Open(onTweenEnd);
    }

    public void Close(Action onTweenEnd)
    {
        stageListComponent.Close(onTweenEnd);
    }

    private void switchTab(eSTAGE_DIFFICULTY difficulty)
    {
        PlaySE((ushort)ResourcesID.SE._16_common00_784);
        // Looks up the chosen difficulty's stages in the area stored by the last Open.
        stageListComponent.SwitchList(areaInfo.Stages[difficulty]);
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

    private void PlaySE(ushort id)
    {
        G.audioManager.PlaySE(id, eSOUNDPRIORITY.SYSTEM_SE);
    }
}
