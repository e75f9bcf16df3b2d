/*
 * Fills in and animates one arena result panel. SetupByGameObjectData gets the panel's named child
 * objects one per call and registers each one it recognises under a team colour or an animation
 * key; it ignores names it does not list. The "list0" child becomes a PvPTeamGauge, which looks up
 * its own gauge sprite, percentage label and win/lose sprite for BLUE and RED. After setup,
 * SetResult routes one team's gauge value and outcome to that helper, and PlayTween starts the
 * OPEN or CLOSE animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
//==============================================================================
///<summary>
///アリーナ リザルト撃破情報
///</summary>
//==============================================================================
public class ArenaBattleResultKOsComponent : GameObjectListComponentBase{
	//============================================================================
	//Public Enum
	//============================================================================
	//アニメーション種類
	public enum eAnimationType : byte{
		/// <summary>
		/// Setup binds OPEN to the "tween0" child and CLOSE to "tween1". PlayTween does nothing for
		/// a value that has no bound tween.
		/// </summary>
		OPEN,
		CLOSE,
	}

	//============================================================================
	//Private Class
	//============================================================================
	//PvPゲージ関連情報クラス
	private class PvPTeamGauge{
		//========================================================================
		//Private Field
		//========================================================================
		private Dictionary<BattleHeaderPvPComponent.eTeamColor,UISprite> Gauges = new Dictionary<BattleHeaderPvPComponent.eTeamColor,UISprite>();
		private Dictionary<BattleHeaderPvPComponent.eTeamColor,UILabel> GaugeLabels = new Dictionary<BattleHeaderPvPComponent.eTeamColor,UILabel>();
		private Dictionary<BattleHeaderPvPComponent.eTeamColor,UISprite> Results = new Dictionary<BattleHeaderPvPComponent.eTeamColor,UISprite>();
		//========================================================================
		//Public Function
		//========================================================================
		//コンストラクタ
		public PvPTeamGauge(Art_GameObjectList obj){
			//PvPゲージ
			this.Gauges.Add(BattleHeaderPvPComponent.eTeamColor.BLUE,obj.FindByName("icon0").GetComponent<UISprite>());
			// Children with index 0 belong to BLUE and children with index 1 belong to RED. The
			// same pairing holds for the text0/text1 labels and for the icon2/icon3 result
			// sprites.
			this.Gauges.Add(BattleHeaderPvPComponent.eTeamColor.RED,obj.FindByName("icon1").GetComponent<UISprite>());
			//PvPゲージテキスト
			this.GaugeLabels.Add(BattleHeaderPvPComponent.eTeamColor.BLUE,obj.FindByName("text0").GetComponent<UILabel>());
			this.GaugeLabels.Add(BattleHeaderPvPComponent.eTeamColor.RED,obj.FindByName("text1").GetComponent<UILabel>());
			//リザルトスプライト
			this.Results.Add(BattleHeaderPvPComponent.eTeamColor.BLUE,obj.FindByName("icon2").GetComponent<UISprite>());
			this.Results.Add(BattleHeaderPvPComponent.eTeamColor.RED,obj.FindByName("icon3").GetComponent<UISprite>());
		}
		//PvPゲージ
		public void SetGauge(BattleHeaderPvPComponent.eTeamColor team,float gauge){
			// A colour with no entry is ignored rather than throwing, so only BLUE and RED have an
			// effect.
			if(!this.Gauges.ContainsKey(team)){return;}
			// The value is written as given, so callers pass the same 0-to-1 fraction that the
			// label below turns into a percentage.
			this.Gauges[team].fillAmount = gauge;
		}
		//PvPゲージラベル
		public void SetGaugeLabel(BattleHeaderPvPComponent.eTeamColor team,float gauge){
			if(!this.GaugeLabels.ContainsKey(team)){return;}
			// The float is scaled and formatted without rounding, so 0.5 shows "50%" and 0.125
			// shows "12.5%". ArenaJudgementComponent differs: it truncates to an int.
			this.GaugeLabels[team].text = (gauge*100).ToString()+"%";
		}
		//リザルトスプライト
		public void SetResultSprite(BattleHeaderPvPComponent.eTeamColor team,bool result){
			if(!this.Results.ContainsKey(team)){return;}
			// Both bool values are handled, so a registered team's sprite is replaced on every
			// call: true gives the win sprite and false the lose sprite.
			switch(result){
				case true:
					this.Results[team].spriteName = "spr_Games_win";
					break;
				case false:
					this.Results[team].spriteName = "spr_Games_lose";
					break;
			}
		}
		//PvPゲージ制御
		public void SetResult(BattleHeaderPvPComponent.eTeamColor team,float gauge,bool result){
			// The fill and its label get the same value, so the two always agree. Each call
			// touches a different widget, so their order does not affect the result.
			this.SetGauge(team,gauge);
			this.SetGaugeLabel(team,gauge);
			this.SetResultSprite(team,result);
		}
	}

	//============================================================================
	//Private Field
	//============================================================================
	private Dictionary<ArenaBattleResultKOsComponent.eAnimationType,Art_UIPlayTweens> Tweens = new Dictionary<ArenaBattleResultKOsComponent.eAnimationType,Art_UIPlayTweens>();
	/// <summary>
	/// Dies is keyed by team from label0/label1, and Damages from label2/label3.
	/// </summary>
	private Dictionary<BattleHeaderPvPComponent.eTeamColor,UILabel> Dies = new Dictionary<BattleHeaderPvPComponent.eTeamColor,UILabel>();
	private Dictionary<BattleHeaderPvPComponent.eTeamColor,UILabel> Damages = new Dictionary<BattleHeaderPvPComponent.eTeamColor,UILabel>();
	/// <summary>
	/// Stays null until the "list0" child has been set up.
	/// </summary>
	private ArenaBattleResultKOsComponent.PvPTeamGauge Gauge;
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
				// Each name is expected once: Dictionary.Add throws ArgumentException if a second
				// child maps to the same key, for example two objects named "tween0".
				this.Tweens.Add(ArenaBattleResultKOsComponent.eAnimationType.OPEN,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			case "tween1":{
				this.Tweens.Add(ArenaBattleResultKOsComponent.eAnimationType.CLOSE,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			//-----------------------------------------------
			//リスト
			//-----------------------------------------------
			case "list0":{
				// This is an assignment, so a second "list0" replaces the earlier helper instead
				// of throwing.
				this.Gauge = new ArenaBattleResultKOsComponent.PvPTeamGauge(obj.obj.GetComponent<Art_GameObjectList>());
			}break;
			//-----------------------------------------------
			//ラベル
			//-----------------------------------------------
			case "label0":{
				this.Dies.Add(BattleHeaderPvPComponent.eTeamColor.BLUE,obj.obj.GetComponent<UILabel>());
			}break;
			case "label1":{
				this.Dies.Add(BattleHeaderPvPComponent.eTeamColor.RED,obj.obj.GetComponent<UILabel>());
			}break;
			case "label2":{
				this.Damages.Add(BattleHeaderPvPComponent.eTeamColor.BLUE,obj.obj.GetComponent<UILabel>());
			}break;
			case "label3":{
				this.Damages.Add(BattleHeaderPvPComponent.eTeamColor.RED,obj.obj.GetComponent<UILabel>());
			}break;
		}
	}
	//============================================================================
	//Public Function
	//============================================================================
	//リザルト設定
	public void SetResult(BattleHeaderPvPComponent.eTeamColor team,float gauge,bool result){
		// Requires "list0" to have been set up first, since this forwards straight to Gauge.
		this.Gauge.SetResult(team,gauge,result);
	}
	//============================================================================
	///<summary>
	///Tweens
	///<param name="type"></param>
	///<param name="action"></param>
	///</summary>
	//============================================================================
	public void PlayTween(ArenaBattleResultKOsComponent.eAnimationType type,Action action=null){
		// A missing tween is skipped. The optional action is passed unchanged to
		// Art_UIPlayTweens.Play.
		if(!this.Tweens.ContainsKey(type)){return;}
		this.Tweens[type].Play(action);
	}
}
