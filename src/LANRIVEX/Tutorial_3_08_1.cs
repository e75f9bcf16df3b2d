/*
 * Runs a timed faint sequence with no input. It spends four seconds in LOTTERY, then
 * FinishFaintChance switches the camera, makes the main target faint and plays the faint effects.
 * After four more seconds in FAINT it reaches END. IsFinished also waits for the lead log to stop
 * playing.
 */
using UnityEngine;
using System;

namespace LANRIVEX
{
	namespace Phase
	{
		public class Tutorial_3_08_1 : PhaseBase
		{
			private Single waitTime;
			private enum eSTATE : byte
			{
				LOTTERY,
				FAINT,
				END
			}
			private eSTATE m_state;

			public Tutorial_3_08_1()
			{
				
			}


			void FinishFaintChance()
			{
				G.g_stageTask.CameraChange(Task.eCAMERAINDEX.FAINT_SUCCESS);
				G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].StartFaint();

				G.g_stageTask.m_enemies.InstantUpdateBossTired(G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Param.LeftTiredRatio());
				G.g_stageTask.m_enemies.PlayFaintDirection();
				

				if (G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 173)
				{
					G.g_stageTask.m_spriteEffectManager.AddEffect(new Managers.SpriteEffectArgs("UI/Battle/Component/pre_Pnl_breakDown", G.g_uiCamera.transform));
				}

				waitTime = 4f;
				m_state = eSTATE.FAINT;
			}
		

			public void Awake()
			{
				G.g_stageTask.CameraChange(Task.eCAMERAINDEX.FAINT_LOTTERY);

				G.g_stageTask.m_LeadLog.Add(new Controller.LeadLogArgs(Tables.String.ConvertString(75766), null));


				waitTime = 4f;
				m_state = eSTATE.LOTTERY;
				
			}
			

			public void LateUpdate()
			{
				// Each frame subtracts deltaTime, and once the timer reaches zero the current
				// state acts. In END nothing further happens, though the timer keeps falling.
				waitTime -= Time.deltaTime;
				if (waitTime <= 0f)
				{
					switch (m_state)
					{
						case eSTATE.LOTTERY:
							FinishFaintChance();
							break;
							
						case eSTATE.FAINT:
							m_state = eSTATE.END;
							break;
					}
				}
			}


			public bool IsFinished()
			{
				// Both conditions are needed: END alone still returns false while the lead log is
				// playing.
				if (m_state == eSTATE.END)
				if (G.g_stageTask.m_LeadLog.IsPlaying() == false)
				{
					return true;
				}
				return false;
			}
		}
	}
}
