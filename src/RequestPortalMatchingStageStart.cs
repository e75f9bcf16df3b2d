/*
 * Skips the zako part of a portal-matched stage and loads its boss fight. The constructor keeps
 * the previous task and the BattleStartInfo from matching, then sends ApiBattleFinishZako. On
 * success it builds a BossTask from the response's stage id and the original stage's boss stage
 * id, then hands it to LoadTaskManager. Errors go to onError without the reaction.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class RequestPortalMatchingStageStart
{
    private TaskBase beforeTask;
    private System.Action<LANRIVEX.Api.ApiBase> OnError;
    private LANRIVEX.Api.BattleStartInfo battleStartInfo;

    public RequestPortalMatchingStageStart(LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenId, TaskBase beforeTask, System.Action<LANRIVEX.Api.ApiBase> onError, LANRIVEX.Api.BattleStartInfo battleStartInfo)
    {
        this.beforeTask = beforeTask;
        this.battleStartInfo = battleStartInfo;
        this.OnError = onError;

        //ボス戦スキップ(ザコをスキップしてボス戦に飛ぶ)
        var api = new LANRIVEX.Api.ApiBattleFinishZako();

        api.Initialize(screenId, ApiBattleFinishZakoComplete, ApiBattleFinishZakoError);

        WebRequestManager.WebRequest(api);
    }

    private void ApiBattleFinishZakoComplete(LANRIVEX.Api.ApiBase data)
    {
        var api = (LANRIVEX.Api.ApiBattleFinishZako)data;
        // The stage comes from the stored start info, while the BossTask's own id comes from the
        // response.
        StageData nowStage = StageData.Get((ushort)battleStartInfo.MasterStageId);

        //ボスステージSTART!
        G.g_stageTask = new BossTask((ushort)api.ApiResponse.Value.MasterStageId, true, new PortalMatchingArgs(nowStage.boss_stage_id, battleStartInfo));
        LoadTaskManager.Load(new LANRIVEX.Task.LoadTask.LoadSetting(this.beforeTask, G.g_stageTask, nowStage.boss_stage_id, false, Tips.eSTAGESTATE.BATTLE));
    }

    private void ApiBattleFinishZakoError(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        this.OnError(api);
    }
}
