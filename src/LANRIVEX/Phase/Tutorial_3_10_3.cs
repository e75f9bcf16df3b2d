/*
 * Reports the tutorial boss battle's result to the server and waits for the reply. Awake builds a
 * winning BattleResultRequest and sends it. The completion callback and the error callback both
 * set endApi, so IsFinished turns true once any reply arrives, whether it succeeds or fails.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Api;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	public class Tutorial_3_10_3 : PhaseBase
	{
		private bool endApi;
		
		public Tutorial_3_10_3()
		{
		}
	
		public void Awake()
		{
			this.endApi = false;
			var param = new BattleResultRequest();
            param.Win				= true;
            param.LesserCount		= 0;
            param.TurnCount			= (int)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn;
            param.KnockedOutCount	= 0;
            var api = new ApiBattleResult(param);
            // TUTORIAL_BOSSBATTLE is the screen id handed to the error handling, together with
            // both callbacks.
            api.Initialize(ApiErrorConfig.eSCREENID.TUTORIAL_BOSSBATTLE, ApiBattleResultComplete, ApiBattleResultError);
            WebRequestManager.WebRequest(api);
		}
		
		public void LateUpdate()
		{
		}
		
		public bool IsFinished()
		{
			if( this.endApi )
			{
				return true;
			}
			return false;
		}
		
		private void ApiBattleResultComplete(ApiBase data)
		{
			this.endApi = true;
		}
		
		private void ApiBattleResultError(ApiBase data, ApiErrorConfig.eACTION reaction)
		{
			this.endApi = true;
		}
	}
}
