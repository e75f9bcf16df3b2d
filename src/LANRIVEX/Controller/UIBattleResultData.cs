/*
 * Bundles a finished stage's result data for the result screen. The constructor also derives,
 * once, which side the screen hands off to afterwards.
 */
using System.Collections.Generic;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
	public class UIBattleResultData
	{
		public UIBattleResultData(ResultData result, StageData playStage, List<PlayerModel> nonLeaderModels, eSTAGERESULT stageResult, bool isPortalMatching)
		{
			Result = result;
			PlayStage = playStage;
			this.nonLeaderModels = nonLeaderModels;
			// These assignments must come before GetTransitionType, which reads NextStage,
			// StageResult, IsPortalMatching and Result.
			NextStage = StageData.GetNextStage(PlayStage);
			StageResult = stageResult;
			IsPortalMatching = isPortalMatching;
			TransitionType = GetTransitionType();
		}
		public StageData PlayStage { get; private set; }
		public ResultData Result { get; private set; }
		public List<PlayerModel> nonLeaderModels { get; private set; }
		public StageData NextStage { get; private set; }
		public eSTAGERESULT StageResult { get; private set; }
		public eSTAGE_RESULT_TRANSITION TransitionType { get; private set; }
		public bool IsPortalMatching { get; private set; }

		public bool IsValidNextStage()
		{
			// True only when a stage was played and the result newly opened at least one stage.
			return PlayStage != null
				&& Result.m_newOpenData.m_newOpenStages.Count != 0;
		}


		private eSTAGE_RESULT_TRANSITION GetTransitionType()
		{
			if( PlayStage.stage_type == eSTAGETYPE.TRAINING 
			||  PlayStage.stage_type == eSTAGETYPE.TUTORIAL )
			{
				return eSTAGE_RESULT_TRANSITION.NONE;
			}

			if( StageResult == eSTAGERESULT.WIN )
			{
				// A win returns to the battle side only when it is not a first clear, not a portal
				// match, and either the next stage fails IsNextStageUntrampled or the stage is a
				// boss stage. Any other win goes to the lobby side.
				if( !Result.m_first
				&& ( !StageData.IsNextStageUntrampled( NextStage )
				|| PlayStage.IsBossStage )
				&& !IsPortalMatching )
				{
					return eSTAGE_RESULT_TRANSITION.WIN_BY_BATTLESIDE;
				}
				return eSTAGE_RESULT_TRANSITION.WIN_BY_LOBBYSIDE;
			}

			if( Result.m_first )
			{
				return eSTAGE_RESULT_TRANSITION.LOSE_BY_LOBBYSIDE;
			}
			return eSTAGE_RESULT_TRANSITION.LOSE_BY_BATTLESIDE;
		}
	}

}
