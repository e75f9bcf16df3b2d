/*
 * Prepares the turn: it switches to the command camera, makes sure the player's target still
 * exists, refills cost on later turns, then holds for one second.
 */
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase{
public class Initialize : PhaseBase
{
	float waitTime;

	public Initialize() {}

	public void Awake()
	{
		TriLogger.Log("Initialize:Awake");
		
		G.g_stageTask.CameraChange(eCAMERAINDEX.COMMAND);
		// If the saved target is no longer in m_units, the first entry of m_enemyGroupList becomes
		// the new target, so that list must not be empty here.
		if(!G.g_stageTask.m_units.ContainsKey(G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target)) G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target = G.g_stageTask.m_enemyGroupList[0].LocalNpcID;
		
		//コマンドのコストと現在の残りコストを比べて少ないほうに併せる
		if(!G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn) {
			G.g_stageTask.m_players[G.g_stageTask.m_myLane].SupplementationCost(G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost);
			G.g_stageTask.BattleFooter.UpdateCost(G.g_stageTask.m_players[G.g_stageTask.m_myLane].NowCost);
		}
		
		waitTime = 1f;
	}
	
	public void LateUpdate()
	{
		waitTime -= Time.deltaTime;
	}

	public bool IsFinished()
	{
		if(waitTime <= 0f) return true;
		return false;
	}
}
}
