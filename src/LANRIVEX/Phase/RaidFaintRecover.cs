/*
 * Ends the boss's faint state. Awake returns the camera to default and hides the enemy HP display.
 * If the turn reports a faint recovery, it also removes the main target's faint effect, restores
 * the boss size from the remaining tired ratio and resets the field color. The main target's idle
 * motion is set from the tier table in every case. All work happens in Awake, and IsFinished
 * returns true on its first call.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Managers;
using LANRIVEX.Units;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{		
	/// <summary>
	/// ボスフェーズ：怯み回復フェーズ
	/// </summary>
	public class RaidFaintRecover : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.FAINT_RECOVER;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
		
			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
			G.g_stageTask.m_enemies.SetActiveHp(false);
		
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsFaintRecover == true)
			{
				// The effect ID leaves the map together with its effect, so a later recovery for
				// the same target finds no entry and skips the removal.
				if (G.g_stageTask.m_faintEffectID.ContainsKey(G.g_stageTask.m_mainTarget))
				{
					G.g_stageTask.m_effectManager.RemoveEffect(G.g_stageTask.m_faintEffectID[G.g_stageTask.m_mainTarget]);
					G.g_stageTask.m_faintEffectID.Remove(G.g_stageTask.m_mainTarget);
				}
				// サイズ変更
				G.g_stageTask.m_enemies.FaintRecover(G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Param.LeftTiredRatio());
				G.g_stageTask.m_fieldModel.ResetColor();
			}
			G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].SetIdleMotion((eUNITMOTION)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.idle_animation_id);
			G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Fighting();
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
