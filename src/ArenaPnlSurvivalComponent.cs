/*
 * Shows how many members survive on each side and animates the panel in for either side, or out.
 * Setup binds "text0" and "text1" to the FRIEND and ENEMY labels, and "tween0" to "tween2" to
 * FRIEND_OPEN, ENEMY_OPEN and CLOSE. After setup, SetSurviveNum writes a count into one label and
 * PlayTween starts one animation. The two calls are independent, so a count can be set before or
 * after an open animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
//==============================================================================
///<summary>
///アリーナ 生存判定ウィジェット
///</summary>
//==============================================================================
public class ArenaPnlSurvivalComponent : GameObjectListComponentBase{
	//============================================================================
	//Public Enum
	//============================================================================
	//ラベル
	public enum eLabel : byte{
		/// <summary>
		/// Label keys are separate from animation keys: FRIEND and ENEMY here choose a text, while
		/// FRIEND_OPEN and ENEMY_OPEN choose which side's opening plays.
		/// </summary>
		FRIEND,
		ENEMY,
	}
	//アニメーション種類
	public enum eAnimationType : byte{
		/// <summary>
		/// Each side has its own open animation, but both share a single CLOSE.
		/// </summary>
		FRIEND_OPEN,
		ENEMY_OPEN,
		CLOSE,
	}

	//============================================================================
	//Private Field
	//============================================================================
	private Dictionary<ArenaPnlSurvivalComponent.eLabel,UILabel> Labels = new Dictionary<ArenaPnlSurvivalComponent.eLabel,UILabel>();
	private Dictionary<ArenaPnlSurvivalComponent.eAnimationType,Art_UIPlayTweens> Tweens = new Dictionary<ArenaPnlSurvivalComponent.eAnimationType,Art_UIPlayTweens>();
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
		//-----------------------------------------------
		//コンポーネント登録
		//-----------------------------------------------
		switch(obj.name){
			//-----------------------------------------------
			//ラベル
			//-----------------------------------------------
			case "text0":{
				// Each name must arrive only once, because Dictionary.Add throws on a second
				// "text0".
				this.Labels.Add(ArenaPnlSurvivalComponent.eLabel.FRIEND,obj.obj.GetComponent<UILabel>());
			}break;
			case "text1":{
				this.Labels.Add(ArenaPnlSurvivalComponent.eLabel.ENEMY,obj.obj.GetComponent<UILabel>());
			}break;
			//-----------------------------------------------
			//Tween
			//-----------------------------------------------
			case "tween0":{
				// The tween children map to the animation values in enum order: tween0 to
				// FRIEND_OPEN, tween1 to ENEMY_OPEN and tween2 to CLOSE.
				this.Tweens.Add(ArenaPnlSurvivalComponent.eAnimationType.FRIEND_OPEN,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			case "tween1":{
				this.Tweens.Add(ArenaPnlSurvivalComponent.eAnimationType.ENEMY_OPEN,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			case "tween2":{
				this.Tweens.Add(ArenaPnlSurvivalComponent.eAnimationType.CLOSE,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
		}
	}
	//============================================================================
	//Public Function
	//============================================================================
	//============================================================================
	///<summary>
	///生存人数設定
	///<param name="label"></param>
	///<param name="num"></param>
	///</summary>
	//============================================================================
	public void SetSurviveNum(ArenaPnlSurvivalComponent.eLabel label,byte num){
		// A label that was never registered is ignored. A byte count prints as plain digits within
		// 0 to 255, for example 4 becomes "4".
		if(!this.Labels.ContainsKey(label)){return;}
		this.Labels[label].text = num.ToString();
	}
	//============================================================================
	///<summary>
	///Tweens
	///<param name="type"></param>
	///<param name="action"></param>
	///</summary>
	//============================================================================
	public void PlayTween(ArenaPnlSurvivalComponent.eAnimationType type,Action action=null){
		// An unregistered animation is skipped. The optional action is passed to
		// Art_UIPlayTweens.Play as given.
		if(!this.Tweens.ContainsKey(type)){return;}
		this.Tweens[type].Play(action);
	}
}
