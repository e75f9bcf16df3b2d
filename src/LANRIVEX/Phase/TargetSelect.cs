/*
 * Lets the player pick which enemy to target. When auto mode is on, when there is at most one
 * selectable part, or when not every player character can act, Awake targets the enemy with the
 * lowest HP and the phase ends on the first check. Otherwise it starts a 9 second timer held in
 * m_zakoTargetSelectTime, moves the player's lane toward the enemies and switches to the target
 * camera. LateUpdate drives the gauge and locks the choice one second before the end, and
 * IsFinished moves the lane back and shows the target line.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase{
public class TargetSelect : PhaseBase
{
	private const float WAIT_TIME = 9f;
	private bool isShowCommand;
	
	public TargetSelect() {}
	
	/// <summary>
	/// Orders by ascending HP, breaking ties by ascending LocalNpcID: enemies with HP 30/id 5, HP
	/// 30/id 2 and HP 10/id 7 sort as 7, 2, 5.
	/// </summary>
	private int UnitSort(UnitModel a, UnitModel b)
	{
		if(a.Param.Hp == b.Param.Hp) return a.LocalNpcID.CompareTo(b.LocalNpcID);
		return a.Param.Hp.CompareTo(b.Param.Hp);
	}
	
	public void Awake()
	{
		
		//id順に並び替え、その後生体情報順に並び替え
		var uni = new List<UnitModel>(G.g_stageTask.m_enemyGroupList);
		uni.Sort(UnitSort);
		
		//PlayerPowerGauge(HPバフ)非表示
		G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), false);
		
		G.g_stageTask.PhaseAuto = G.g_stageTask.m_isAuto;
		var t_selectNum = G.g_stageTask.m_enemies.GetSelectPartsNum(G.g_stageTask.m_enemyGroupList);
		//ターとゲット決定しなくていい条件
		if(t_selectNum <= 1 || !G.g_stageTask.m_players[G.g_stageTask.m_myLane].IsAllCharacterAction()) G.g_stageTask.PhaseAuto = true;
		if (G.g_stageTask.PhaseAuto) {
			//自動ターゲット選択
			G.g_stageTask.OnChangeTarget(uni[0].LocalNpcID);
			G.g_stageTask.OnDecidedTarget();
			G.g_stageTask.m_zakoTargetSelectTime = 0f;
			G.g_stageTask.TargetLine.SetNode(G.g_stageTask.m_myLane, TargetLineComponent.eObject.END, G.g_stageTask.m_units[G.g_stageTask.GetMyPlayerController().m_target].GetNodeTransform(eMODELNODES.BODY).gameObject);
			G.g_stageTask.TargetLine.SetActive(G.g_stageTask.m_myLane, true);
			return;
		}
		
		//入力時間等の設定
		if(t_selectNum > 1) 
		{
			// This point is only reached with t_selectNum above one, since one or fewer forces the
			// automatic path. The panel is given 8 of the 9 seconds, leaving the last second for
			// the decision.
			G.g_stageTask.m_zakoTargetSelectTime = WAIT_TIME;
			G.g_stageTask.m_enemies.SetCommandInputTime(G.g_stageTask.m_zakoTargetSelectTime-1);
		}
		G.g_stageTask.m_enemies.UpdatePartsButton(G.g_stageTask.m_enemyGroupList);
		
		//レーン位置制御
		var laneinfo = G.g_stageTask.m_laneGroup.getLaneGroupPosInfo(LANRIVEX.Task.eLANEINDEX.TARGET_CENTER);	//centerを敵方に移動
		G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.localPosition = laneinfo.getLanePosInfo("center").pos;
		G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.eulerAngles = laneinfo.getLanePosInfo("center").angle;
		//ターゲット選択カメラに切り替え
		G.g_stageTask.CameraChange(eCAMERAINDEX.TARGET);
		
		isShowCommand = false;
		
		//ラインを無効にしておく
		G.g_stageTask.TargetLine.SetActive(G.g_stageTask.m_myLane, false);
	}
	
	public void LateUpdate()
	{
		if(G.g_stageTask.PhaseAuto) return;
		
		G.g_stageTask.m_zakoTargetSelectTime -= Time.deltaTime;
		
		if(G.g_stageTask.m_zakoTargetSelectTime <= 0f) return;
		
		//残り時間1秒前
		if(G.g_stageTask.m_zakoTargetSelectTime <= 1f)
		{
			// Runs once per phase through isShowCommand: the input panel is closed and the target
			// line is pointed at whatever target is current at that moment.
			if(!isShowCommand) 
			{
				//決定時の時間確保
				G.g_stageTask.m_enemies.EndCommandInput();
				G.g_stageTask.TargetLine.SetNode(G.g_stageTask.m_myLane, TargetLineComponent.eObject.END, G.g_stageTask.m_units[G.g_stageTask.GetMyPlayerController().m_target].GetNodeTransform(eMODELNODES.BODY).gameObject);
				isShowCommand = true;
			}
			return;
		}
		
		//commandパネル入力率更新
		G.g_stageTask.m_enemies.UpdateGauge(G.g_stageTask.m_zakoTargetSelectTime - 1f);
	}

	public bool IsFinished()
	{
		if(G.g_stageTask.PhaseAuto) return true;
		if(G.g_stageTask.m_zakoTargetSelectTime <= 0f)
		{
			//レーン位置を戻す
			var laneinfo = G.g_stageTask.m_laneGroup.getLaneGroupPosInfo(eLANEINDEX.NORMAL);	//レーンをもとの位置に戻す
			G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.localPosition = laneinfo.getLanePosInfo("center").pos;
			G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.eulerAngles = laneinfo.getLanePosInfo("center").angle;
			//ラインを有効にしておく
			G.g_stageTask.TargetLine.SetActive(G.g_stageTask.m_myLane, true);
			return true;
		}
		return false;
	}
}
}
