/*
 * Holds the phase until the turn-end push has been received, then shows the HP buff gauge for each
 * character of the local player and ends the cut-in. Awake only records the phase; the closing
 * work runs in IsFinished on the first check that sees the flag.
 */
using UnityEngine;
using System.Linq;
using LANRIVEX.Units;
using LANRIVEX.Task;
using LANRIVEX.Managers;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase
{
	//================================================================
	// ターン終了情報を受信待機
	//================================================================
	public class RaidWaitPushTurnEnd : PhaseBase
	{
		//=================
		// constructor 
		//=================
		public RaidWaitPushTurnEnd()
		{
		}

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNEND_WAIT;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
		}

		public void LateUpdate()
		{
		}
		
		public bool IsFinished()
		{
			// ターン終了情報を受信するまで次へ進まない
			if(!G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnEndReceive)
				return false;

			// ここでHpバフ更新するのは、レイド用
			G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList<byte>(), true);
			G.g_stageTask.EndCutin();

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
