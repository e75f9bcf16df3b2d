/*
 * Waits, behind the boss wait panel, for the pushes that follow all allies sending their actions:
 * the next turn or the game end. When the revival-start push has come, game end always means a
 * loss; without it, next turn is checked before game end, and game end plays the boss death on a
 * WIN or the loss result otherwise. After 40 seconds with nothing received, each further check
 * logs an error and shows a connection message while the phase keeps waiting.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	//================================================================
	// 味方全員の行動送信待機
	//================================================================
	public class RaidWaitSyncAllPlayer : PhaseBase
	{
		float waitTime;
		//=================
		// constructor 
		//=================
		public RaidWaitSyncAllPlayer()
		{
		}

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.SYNCALLPLAYER_WAIT;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], true);
			// Seconds before the no-response message; counted down in LateUpdate.
			waitTime = 40;
		}

		public void LateUpdate()
		{
			waitTime -= Time.deltaTime;
		}
		
		public bool IsFinished()
		{
			if(G.g_stageTask.m_CurrentTurnInfo.m_IsPushRevivalStartReceive)
			{
				if(G.g_stageTask.m_IsPushGameEndReceive)
				{
					G.g_stageTask.m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], false);
					G.g_stageTask.m_fieldModel.ResetColor();
					G.g_stageTask.ShowLoseResult();
					G.g_stageTask.m_directionState = eDIRECTIONSTATE.LOSE;
					G.g_stageTask.m_stageState = eSTAGESTATE.NONE;
	
					G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished:GameEnd");
					return true;
				}
				else if(G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive)
				{
					G.g_stageTask.m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], false);
					G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
					return true;
				}
				else
				{
					// Revival started but neither game end nor next turn has arrived yet, so the
					// phase keeps waiting.
					return false;
				}
			}
			else
			{
				if(G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive)
				{
					G.g_stageTask.m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], false);
					G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
					return true;
				}
				if(G.g_stageTask.m_IsPushGameEndReceive)
				{
					if(G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
					{
						G.g_stageTask.PlayBossDieDirection();
					}
					else
					{
						G.g_stageTask.m_fieldModel.ResetColor();
						G.g_stageTask.ShowLoseResult();
						G.g_stageTask.m_stageState = eSTAGESTATE.NONE;
						G.g_stageTask.m_directionState = eDIRECTIONSTATE.LOSE;
					}

					return true;
				}
				if(waitTime <= 0.0f)
				{
					TriLogger.LogE("----- No Receive PushNextTurn:" + G.UserInfo.FriendCode);
					G.ShowSystemMessage("Server Connect Error(kari)");
					return false;
				}
				return false;
			}
		}
	}
}
