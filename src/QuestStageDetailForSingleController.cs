/*
 * Single-play version of the stage detail panel: it shows the panel once the stage bundle loads,
 * its stage start button plays a sound and raises OnStageStart, and it has no member profiles to
 * open.
 */
using System;
using LANRIVEX.Api;
using LANRIVEX.Tables;

public class QuestStageDetailForSingleController : QuestStageDetailControllerBase
{
    public Action OnStageStart;

    protected override ApiErrorConfig.eSCREENID ScreenId { get { return ApiErrorConfig.eSCREENID.FREEMATCHING_STAGEDETAIL; } }

    private void stageStart()
    {
        PlaySE((ushort)ResourcesID.SE._16_common00_782);
        if (OnStageStart != null)
        {
            OnStageStart();
        }
    }

    protected override void AddCallback(QuestStageDetailComponent component)
    {
        component.OnStageStart = stageStart;
    }

    public void Open(QuestListController.StageInfo info, Action onTweenEnd)
    {
        InternalOpen(info, onTweenEnd);
    }

    protected override void OnOpenUI(QuestListController.StageInfo info, Action onTweenEnd)
    {
        stageDetailComponent.SetupForSingle(info);
        stageDetailComponent.Open(onTweenEnd);
    }

    /// <summary>
    /// Single play has no member list, so profile taps do nothing.
    /// </summary>
    protected override void openOtherProfile(int index){}
}
