/*
 * Starts a battle for a chosen stage and, when the server answers, builds the stage task and hands
 * it to LoadTaskManager along with the previous task. The constructor picks one of three start
 * requests: the training call for training stages, the normal call for others, or the debug call
 * when G.dbgPresetID is nonzero. Normal and debug replies share OnComplete, which refreshes
 * stamina and picks a tutorial or regular zako task; training replies build a BossTask. Each
 * failure reaches the caller's onError without its reaction value.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class RequestFreeMatchingStageStart
{
    private TaskBase beforeTask;
    private System.Action<LANRIVEX.Api.ApiBase> OnError;
	
    public RequestFreeMatchingStageStart ( LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenId, TaskBase beforeTask, System.Action<LANRIVEX.Api.ApiBase> onError, LANRIVEX.Tables.StageData gotoStage )
    {
        this.beforeTask = beforeTask;
        this.OnError = onError;

        // In all three branches the request's MasterStageId comes from gotoStage.boss_stage_id.
        if( gotoStage.stage_type == eSTAGETYPE.TRAINING )
        {
            var req = new LANRIVEX.Api.BattleStartTrainingRequest();
            req.MasterStageId = gotoStage.boss_stage_id;

            var api = new LANRIVEX.Api.ApiBattleStartTraining( req );
            api.Initialize( screenId, ApiBattleStartTrainingComplete, ApiBattleStartTrainingError );

            WebRequestManager.WebRequest( api );
        }
		else
		{
			LANRIVEX.Api.ApiBase api = null;

			// A nonzero preset id switches to the debug request and sends the id as GroupId; its
			// errors still go to ApiBattleStartError.
			if( G.dbgPresetID == 0 )
			{
				var req = new LANRIVEX.Api.BattleStartRequest();
				req.MasterStageId = gotoStage.boss_stage_id;

				api = new LANRIVEX.Api.ApiBattleStart( req );
				api.Initialize( screenId, ApiBattleStartComplete, ApiBattleStartError );
			}
			else
			{
				var req = new LANRIVEX.Api.DebugBattleStartRequest();
				req.MasterStageId = gotoStage.boss_stage_id;
				req.GroupId       = G.dbgPresetID;

				api = new LANRIVEX.Api.ApiDebugBattleStart( req );
				api.Initialize( screenId, ApiDebugBattleStartComplete, ApiBattleStartError );
			}

			WebRequestManager.WebRequest( api );
		}
    }

    private void ApiBattleStartComplete( LANRIVEX.Api.ApiBase data )
    {
        var api = (LANRIVEX.Api.ApiBattleStart)data;

        OnComplete( api.ApiResponse.Value.BattleStartInfo );
    }

    private void ApiDebugBattleStartComplete( LANRIVEX.Api.ApiBase data )
    {
        var api = (LANRIVEX.Api.ApiDebugBattleStart)data;

        OnComplete( api.ApiResponse.Value.BattleStartInfo );
    }

    /// <summary>
    /// The stage is looked up again from the MasterStageId in the response, not from the gotoStage
    /// passed to the constructor.
    /// </summary>
    private void OnComplete( LANRIVEX.Api.BattleStartInfo battleStartInfo )
    {
        //スタミナ情報を更新
        G.UserInfo.stamina = (ushort)battleStartInfo.UserBattleInfo.Stamina;
        StageData nextStage = StageData.Get( (ushort)battleStartInfo.MasterStageId );

        // Tutorial stages get a TutorialZakoTask and every other type a ZakoTask; both receive the
        // start info through StageChangeArgs.
        if( nextStage.stage_type == eSTAGETYPE.TUTORIAL )
        {
            G.g_stageTask = new TutorialZakoTask( nextStage.boss_stage_id, false, new StageChangeArgs( nextStage.boss_stage_id, battleStartInfo ) );
        }
        else
        {
            G.g_stageTask = new ZakoTask( nextStage.boss_stage_id, false, new StageChangeArgs( nextStage.boss_stage_id, battleStartInfo ) );
        }

        // The fourth LoadSetting argument is true for every stage type except ZAKO_RAID.
        LoadTaskManager.Load( new LANRIVEX.Task.LoadTask.LoadSetting( this.beforeTask, G.g_stageTask, nextStage.boss_stage_id, nextStage.stage_type != eSTAGETYPE.ZAKO_RAID, Tips.eSTAGESTATE.BATTLE ) );
    }

    private void ApiBattleStartTrainingComplete( LANRIVEX.Api.ApiBase data )
    {
        var api = (LANRIVEX.Api.ApiBattleStartTraining)data;

        StageData nextStage = StageData.Get( (ushort)api.ApiResponse.Value.BattleStartBoss.MasterStageId );

        // If the response names a stage that is not TRAINING, nothing is loaded and no callback
        // runs.
        if( nextStage.stage_type == eSTAGETYPE.TRAINING )
        {
            G.g_stageTask = new BossTask( nextStage.boss_stage_id, false, new StageChangeArgs( api ) );

            ushort stageID = nextStage.boss_stage_id;
            LoadTaskManager.Load( new LANRIVEX.Task.LoadTask.LoadSetting( this.beforeTask, G.g_stageTask, stageID, Tips.eSTAGESTATE.BATTLE ) );
        }
    }

    private void ApiBattleStartError( LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction )
    {
        this._ApiBattleStartError( api );
    }

    private void ApiBattleStartTrainingError( LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction )
    {
        this._ApiBattleStartError( api );
    }

    /// <summary>
    /// Both start-error handlers funnel here and ignore the reaction.
    /// </summary>
    private void _ApiBattleStartError( LANRIVEX.Api.ApiBase api )
    {
        this.OnError( api );
    }
}
