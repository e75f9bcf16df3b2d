/*
 * Checks whether a game-end notice has arrived. On a win, including a forced end, it starts the
 * boss death presentation. On any other result it restores the field colour, shows the defeat
 * result and sets the stage state to NONE to end the battle. Without a notice nothing happens, and
 * IsFinished returns true at once.
 */
using UnityEngine;
using Controller.Judge;
using LANRIVEX.Task;

namespace LANRIVEX.Phase {
	public class RaidJudgeGameEnd : PhaseBase {

		public RaidJudgeGameEnd() {
		}

		[Judge( eJUDGE_TYPE.PHASE_BATTLE_RAID_JUDGEGAMEEND, Order:0 )]
		public void Awake() {

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.JUDGEGAMEEND;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake" );

			if( G.g_stageTask.m_IsPushGameEndReceive ) {
				if ( G.g_stageTask.m_stageResult == eSTAGERESULT.WIN ) {
					// 強制終了も含む勝利
					G.g_stageTask.PlayBossDieDirection();
				}
				else {
					G.g_stageTask.m_fieldModel.ResetColor();	// 背景の色を戻す
					G.g_stageTask.ShowLoseResult();			// 敗北演出
					G.g_stageTask.m_stageState = eSTAGESTATE.NONE;		// バトルを終了させる
					G.g_stageTask.m_directionState = eDIRECTIONSTATE.LOSE;
				}
				// ここで負けたら次phaseに行かずに終了演出(バトル終了演出はなし。クエストのガバガバ演出を使い回す)
				// 生存していて、勝利した場合は勝利演出残り
			}
		}

		public void LateUpdate() { }

		public bool IsFinished() {
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished" );
			return true;
		}
	}
}
