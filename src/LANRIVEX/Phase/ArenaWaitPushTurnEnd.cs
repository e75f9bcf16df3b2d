/*
 * Waiting phase that stays unfinished until the turn-end push flag is set. It then shows the buff
 * HP gauge for the local player's characters, ends the cut-in and finishes, while Awake only
 * records the phase.
 */
using System.Linq;
using UnityEngine;

using LANRIVEX;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	public class ArenaWaitPushTurnEnd : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNEND_WAIT;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
		}
		
		public void LateUpdate()
		{
		}
		
		public bool IsFinished()
		{			
			// ターン終了通知受信済み
			if( !G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnEndReceive )
				return false;

			// Buff HpBar 表示
			G.g_stageTask.PlayerHpBuffGauge.SetActive( G.g_stageTask.GetMyPlayerController().characters.Keys.ToList( ), true );
			
			G.g_stageTask.EndCutin ();

			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

			return true;
		}
	}
}
