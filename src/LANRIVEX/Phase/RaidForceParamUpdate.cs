/*
 * Forces the next turn's parameters to update and marks the next turn ready, both in Awake; there
 * is no per-frame work and IsFinished returns true on its first call.
 */
using UnityEngine;

namespace LANRIVEX.Phase
{		
	/// <summary>
	/// ボスフェーズ：ターン終了時強制更新を行い決着チェック
	/// </summary>
	public class RaidForceParamUpdate : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.FORCEPARAM_UPDATE;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			
			G.g_stageTask.ForceUpdateNextTurnParameter();
			G.g_stageTask.UpdateNextTurnReady();
		}

		public void LateUpdate()
		{

		}

		/// <summary>
		/// フェーズ処理終了判定
		/// </summary>
		/// <returns>終了したかどうか</returns>
		public bool IsFinished()
		{
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
