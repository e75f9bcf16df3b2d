/*
 * Holds the enemy bet-skill slots for the LEFT, CENTER and RIGHT lanes, plus the panel's open and
 * close animations. During setup, the "list0", "list1" and "list2" children each get a new
 * ArenaEnemyGrpBetSkillComponent attached, recorded under its lane. "tween0" and "tween1" are
 * bound to OPEN and CLOSE. Callers then fetch a slot with SkillIcon and drive it directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
//==============================================================================
///<summary>
///アリーナ 敵ベットスキル1<BR>
///</summary>
//==============================================================================
public class ArenaEnemyBetSkillsComponent : GameObjectListComponentBase{
	//============================================================================
	//Public Enum
	//============================================================================
	//アニメーション種類
	public enum eAnimationType : byte{
		OPEN,
		CLOSE,
	}

	//============================================================================
	//Private Field
	//============================================================================
	private Dictionary<ArenaEnemyBetSkillsComponent.eAnimationType,Art_UIPlayTweens> Tweens = new Dictionary<ArenaEnemyBetSkillsComponent.eAnimationType,Art_UIPlayTweens>();
	/// <summary>
	/// Only setup fills this, so a lane whose list child was never seen has no entry.
	/// </summary>
	private Dictionary<LANRIVEX.Task.eUILANE,ArenaEnemyGrpBetSkillComponent> Icons = new Dictionary<LANRIVEX.Task.eUILANE,ArenaEnemyGrpBetSkillComponent>();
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
	///</summary>
	//============================================================================
	protected override void SetupByGameObjectData(GameObjectData obj){
		//-----------------------------------------------
		//Super Call
		//-----------------------------------------------
		base.SetupByGameObjectData(obj);
		//変数宣言
		ArenaEnemyGrpBetSkillComponent scr0,scr1,scr2;
		//-----------------------------------------------
		//コンポーネント登録
		//-----------------------------------------------
		switch(obj.name){
			//-----------------------------------------------
			//Tween
			//-----------------------------------------------
			case "tween0":{
				this.Tweens.Add(ArenaEnemyBetSkillsComponent.eAnimationType.OPEN,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			case "tween1":{
				this.Tweens.Add(ArenaEnemyBetSkillsComponent.eAnimationType.CLOSE,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			//-----------------------------------------------
			//リスト
			//-----------------------------------------------
			case "list0":{
				// AddComponent attaches a fresh slot component to the child object itself. If
				// "list0" appears again, a second component is added and then Icons.Add throws on
				// the duplicate lane.
				scr0 = obj.obj.AddComponent<ArenaEnemyGrpBetSkillComponent>();
				this.Icons.Add(LANRIVEX.Task.eUILANE.LEFT,scr0);
			}break;
			case "list1":{
				scr1 = obj.obj.AddComponent<ArenaEnemyGrpBetSkillComponent>();
				this.Icons.Add(LANRIVEX.Task.eUILANE.CENTER,scr1);
			}break;
			case "list2":{
				scr2 = obj.obj.AddComponent<ArenaEnemyGrpBetSkillComponent>();
				this.Icons.Add(LANRIVEX.Task.eUILANE.RIGHT,scr2);
			}break;
		}
	}
	//============================================================================
	///<summary>
	///Icon
	///<param name="uilane"></param>
	///</summary>
	//============================================================================
	public ArenaEnemyGrpBetSkillComponent SkillIcon(LANRIVEX.Task.eUILANE uilane){
		// Returns null for a lane with no registered slot, so callers must check the result before
		// using it.
		if(!this.Icons.ContainsKey(uilane)){return null;}
		return this.Icons[uilane];
	}
}
