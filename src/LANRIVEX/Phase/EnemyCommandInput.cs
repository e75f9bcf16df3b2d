using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase{
/// <summary>
/// Phase that chooses one skill at random for each enemy, always in the centre lane.
/// </summary>
public class EnemyCommandInput : PhaseBase
{
	public EnemyCommandInput() {}
	
	public void Awake()
	{
		foreach (var uni in G.g_stageTask.m_enemyGroupList)
		{
			var model = (MonsterModel)uni;
			// The upper bound of Next is exclusive, so every skill in the array can be
			// picked, and a one-skill array always yields index 0.
			int t_random = G.g_stageTask.m_CurrentTurnInfo.m_Random.Next(0, model.record.skills.Length);	//スキルからランダムに1つ発動する
			G.g_stageTask.m_offlineBattleController.InputEnemySkill(model.LocalNpcID, model.record.skills[t_random], eLANETYPE.CENTER);
		}
	}
	
	public void LateUpdate() {}
	
	public bool IsFinished(){ return true; }
}
}
