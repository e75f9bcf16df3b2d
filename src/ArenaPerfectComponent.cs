/*
 * Plays this panel's open and close animations. Setup binds the "tween0" child to OPEN and the
 * "tween3" child to CLOSE, and PlayTween starts whichever one is requested.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
//==============================================================================
///<summary>
///アリーナ 全滅判定
///</summary>
//==============================================================================
public class ArenaPerfectComponent : GameObjectListComponentBase{
	//============================================================================
	//Public Enum
	//============================================================================
	//アニメーション種類
	public enum eAnimationType : byte{
		/// <summary>
		/// The two tween children have non-consecutive names: OPEN comes from "tween0" and CLOSE
		/// from "tween3". Any other name falls through the switch unregistered.
		/// </summary>
		OPEN,
		CLOSE,
	}

	//============================================================================
	//Private Field
	//============================================================================
	private Dictionary<ArenaPerfectComponent.eAnimationType,Art_UIPlayTweens> Tweens = new Dictionary<ArenaPerfectComponent.eAnimationType,Art_UIPlayTweens>();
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
			//Tween
			//-----------------------------------------------
			case "tween0":{
				// Dictionary.Add throws ArgumentException if the same name is set up twice for one
				// component.
				this.Tweens.Add(ArenaPerfectComponent.eAnimationType.OPEN,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			case "tween3":{
				this.Tweens.Add(ArenaPerfectComponent.eAnimationType.CLOSE,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
		}
	}
	//============================================================================
	///<summary>
	///Tweens
	///<param name="type"></param>
	///<param name="action"></param>
	///</summary>
	//============================================================================
	public void PlayTween(ArenaPerfectComponent.eAnimationType type,Action action=null){
		// Returns silently for an animation whose child was never registered, for example when
		// "tween3" is absent. The optional action is passed unchanged to Art_UIPlayTweens.Play.
		if(!this.Tweens.ContainsKey(type)){return;}
		this.Tweens[type].Play(action);
	}
}
