/*
 * Anchors three party-line markers to party members. Setup records the Art_Constraint on "pos0",
 * "pos1" and "pos2" under the KNIGHT, HEALER and HUNTER classes. SetPosition then points the
 * constraint for a given class at a target object's transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;
//==============================================================================
///<summary>
///アリーナパーティーラインWidgetコンポーネント
///</summary>
//==============================================================================
public class ArenaPartyLineComponent : GameObjectListComponentBase{
	//============================================================================
	//Public Enum
	//============================================================================
	//位置
	public enum ePosition : byte{
		KNIGHT,
		HEALER,
		HUNTER,
	}

	//============================================================================
	//Private Field
	//============================================================================
	private Dictionary<eCLASS,Art_Constraint> Positions = new Dictionary<eCLASS,Art_Constraint>();
	//============================================================================
	///<summary>
	///起動時呼出
	///</summary>
	//============================================================================
	protected override void Awake(){
		//-----------------------------------------------
		//Super Call
		//-----------------------------------------------
		base.Awake();
	}
	//============================================================================
	///<summary>
	///使用CS内容セットアップ
	///<param name="obj"></param>
	///</summary>
	//============================================================================
	protected override void SetupByGameObjectData(GameObjectData obj){
		//-----------------------------------------------
		//Super Call
		//-----------------------------------------------
		base.SetupByGameObjectData(obj);
		//-----------------------------------------------
		//コンポーネント登録
		//-----------------------------------------------
		switch(obj.name){
			//-----------------------------------------------
			//位置
			//-----------------------------------------------
			case "pos0":{
				// Dictionary.Add throws on a repeated position name, so each of pos0 to pos2 may
				// appear at most once.
				this.Positions.Add(eCLASS.KNIGHT,obj.obj.GetComponent<Art_Constraint>());
			}break;
			case "pos1":{
				this.Positions.Add(eCLASS.HEALER,obj.obj.GetComponent<Art_Constraint>());
			}break;
			case "pos2":{
				this.Positions.Add(eCLASS.HUNTER,obj.obj.GetComponent<Art_Constraint>());
			}break;
		}
	}
	//============================================================================
	//Public Function
	//============================================================================
	public void SetPosition(eCLASS classcode,GameObject target){
		// A class with no registered marker is ignored, so only KNIGHT, HEALER and HUNTER can be
		// positioned. Transform is a reference type, so the constraint holds the target's live
		// transform, not a snapshot of its position.
		if(!this.Positions.ContainsKey(classcode)){return;}
		this.Positions[classcode].targetTransform = target.transform;
	}
}
