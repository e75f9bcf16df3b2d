/*
 * Applies damage-over-time and heal-over-time effects for one side, chosen by the constructor's
 * type: 1 for the player side, 2 for the enemy group. Awake runs that side's list through
 * DotHotExec and starts a 1.5 second wait. Once the wait ends, IsFinished refreshes every unit's
 * buffs and debuffs a single time and adds 2 more seconds if any buffs remain, then reports
 * finished.
 */
using UnityEngine;
using System;
using System.Linq;
using LANRIVEX.Units;
using LANRIVEX.Task;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase{
public class DotHot : PhaseBase
{
	private byte type;
	private float waitTime;
	private bool isUpdate;

	public DotHot(byte type) {
		this.type = type;
	}
	public void Awake()
	{
		waitTime = 0f;
		isUpdate = false;
		
		switch (type) {
		case 1:
			// With no damage info, or with an empty list on the next line, Awake returns before
			// the 1.5 second wait is set, so the phase can end on the first check.
			if(G.g_stageTask.m_DamageInfo == null) {waitTime = 0f; return;} //未入手の場合は待ち時間無し
			if(G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_player.Count <= 0)	return;	//自分のドット処理無し
			G.g_stageTask.DotHotExec(G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_player);
			break;
		case 2:
			if(G.g_stageTask.m_DamageInfo == null) {waitTime = 0f; return;} //未入手の場合は待ち時間無し
			if(G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_enemy.Count <= 0)	return;	//敵のドット処理無し
			G.g_stageTask.DotHotExec(G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_enemy);
			break;
		}
		
		waitTime = 1.5f;
	}
	
	public void LateUpdate()
	{
		if(waitTime <= 0f) return;
		waitTime -= Time.deltaTime;
	}
	
	public bool IsFinished()
	{
		
		if(waitTime <= 0f) {
			if(!isUpdate) {
				byte amount = 0;
				switch (type) {
				case 1:
					foreach (var player in G.g_stageTask.m_players.Values)
					{
						foreach (var model in player.characters.Values)
						{
							model.UpdateBuff();
							model.UpdateDeBuff();
							amount += model.Param.LeftBuffs();
						}
					}
					break;
				case 2:
					foreach (var model in G.g_stageTask.m_enemyGroupList)
					{
						model.UpdateBuff();
						model.UpdateDeBuff();
						amount += model.Param.LeftBuffs();
					}
					break;
				}
				if(amount > 0) waitTime = 2f;
				isUpdate = true;
				return false;
			}
			return true;
		}
		
		return false;
	}
}
}
