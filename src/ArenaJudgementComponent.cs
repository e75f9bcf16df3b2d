/*
 * Shows the arena reward judgement: a kill count and an HP gauge with a percentage label for each
 * team, plus four staged animations. Setup routes the "list0" child into a GrpGauge helper, which
 * looks up a friend gauge and an enemy gauge, each with its label, inside that list. Setup also
 * binds the direct "text0"/"text1" labels and "tween0" to "tween3". SetJudgementInfo is the single
 * entry point for data: for the chosen team it writes the kill count to that team's label and
 * passes hp to the matching gauge. PlayTweens starts one stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
//==============================================================================
///<summary>
///アリーナ 報酬判定ウィジェット
///</summary>
//==============================================================================
public class ArenaJudgementComponent : GameObjectListComponentBase{
	//============================================================================
	//Private Class
	//============================================================================
	//ゲージ
	private class GrpGauge{
		//============================================================================
		//Private Field
		//============================================================================
		private UILabel friendGaugeLabel;
		private UISprite friendGauge;
		private UILabel enemyGaugeLabel;
		private UISprite enemyGauge;
		//============================================================================
		///<summary>
		///使用CS内容セットアップ
		///</summary>
		//============================================================================
		public GrpGauge(Art_GameObjectList objlist){
			this.friendGaugeLabel = objlist.FindByName("text0").GetComponent<UILabel>();
			this.friendGauge = objlist.FindByName("icon0").GetComponent<UISprite>();
			this.enemyGaugeLabel = objlist.FindByName("text1").GetComponent<UILabel>();
			this.enemyGauge = objlist.FindByName("icon1").GetComponent<UISprite>();
		}
		//============================================================================
		//Public Function
		//============================================================================
		public void SetFriendGauge(float gauge){
			// fillAmount takes the fraction directly, while the label truncates toward zero after
			// scaling. For example, hp 0.756 fills 0.756 of the sprite and reads "75%", not "76%".
			this.friendGauge.fillAmount = gauge;
			int per = (int)(gauge*100f);
			this.friendGaugeLabel.text = per.ToString()+"%";
		}
		public void SetEnemyGauge(float gauge){
			// The enemy side uses the same conversion, for example 1.0 gives a full sprite and
			// "100%".
			this.enemyGauge.fillAmount = gauge;
			int per = (int)(gauge*100f);
			this.enemyGaugeLabel.text = per.ToString()+"%";
		}
	}

	//============================================================================
	//Public Enum
	//============================================================================
	//アニメーション種類
	public enum eAnimationType : byte{
		/// <summary>
		/// Setup binds these to "tween0", "tween1", "tween2" and "tween3" in this order. PlayTweens
		/// skips a stage whose child is missing.
		/// </summary>
		OPEN,
		GAUGEIN,
		KILLIN,
		CLOSE,
	}

	//ラベル
	public enum eLabel : byte{
		/// <summary>
		/// These keys belong to the direct "text0"/"text1" children, which are separate from the
		/// same-named percentage labels inside the gauge list.
		/// </summary>
		FRIEND_KILL,
		ENEMY_KILL,
	}

	//チーム
	public enum eTeam : byte{
		/// <summary>
		/// Chooses which label and gauge SetJudgementInfo updates. A value outside these two
		/// matches no case and changes nothing.
		/// </summary>
		FRIEND,
		ENEMY,
	}

	//============================================================================
	//Private Field
	//============================================================================
	private Dictionary<ArenaJudgementComponent.eAnimationType,Art_UIPlayTweens> Tweens = new Dictionary<ArenaJudgementComponent.eAnimationType,Art_UIPlayTweens>();
	private Dictionary<ArenaJudgementComponent.eLabel,UILabel> Labels = new Dictionary<ArenaJudgementComponent.eLabel,UILabel>();
	/// <summary>
	/// Null until "list0" has been set up, and SetJudgementInfo needs it.
	/// </summary>
	private ArenaJudgementComponent.GrpGauge gauge;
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
			case "list0":{
				// This is an assignment, so a repeated "list0" replaces the helper instead of
				// throwing the way the dictionary Add calls below do.
				this.gauge = new ArenaJudgementComponent.GrpGauge(obj.obj.GetComponent<Art_GameObjectList>());
			}break;
			//-----------------------------------------------
			//ラベル
			//-----------------------------------------------
			case "text0":{
				this.Labels.Add(ArenaJudgementComponent.eLabel.FRIEND_KILL,obj.obj.GetComponent<UILabel>());
			}break;
			case "text1":{
				this.Labels.Add(ArenaJudgementComponent.eLabel.ENEMY_KILL,obj.obj.GetComponent<UILabel>());
			}break;
			//-----------------------------------------------
			//Tween
			//-----------------------------------------------
			case "tween0":{
				this.Tweens.Add(ArenaJudgementComponent.eAnimationType.OPEN,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			case "tween1":{
				this.Tweens.Add(ArenaJudgementComponent.eAnimationType.GAUGEIN,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			case "tween2":{
				this.Tweens.Add(ArenaJudgementComponent.eAnimationType.KILLIN,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			case "tween3":{
				this.Tweens.Add(ArenaJudgementComponent.eAnimationType.CLOSE,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
		}
	}
	//============================================================================
	//Public Function
	//============================================================================
	//============================================================================
	///<summary>
	///Tweens
	///<param name="type"></param>
	///<param name="action"></param>
	///</summary>
	//============================================================================
	public void PlayTweens(ArenaJudgementComponent.eAnimationType type,Action action=null){
		// A missing stage returns without effect. The optional action is passed unchanged to
		// Art_UIPlayTweens.Play.
		if(!this.Tweens.ContainsKey(type)){return;}
		this.Tweens[type].Play(action);
	}
	//============================================================================
	///<summary>
	///撃破数設定
	///<param name="label"></param>
	///<param name="killcount"></param>
	///</summary>
	//============================================================================
	private void SetKillCount(ArenaJudgementComponent.eLabel label,byte killcount){
		// A byte prints as 0 to 255, for example 7 becomes "7". A label that was never registered
		// is skipped.
		if(!this.Labels.ContainsKey(label)){return;}
		this.Labels[label].text = killcount.ToString();
	}
	//============================================================================
	///<summary>
	///判定情報設定
	///<param name="team"></param>
	///<param name="hp"></param>
	///<param name="killcount"></param>
	///</summary>
	//============================================================================
	public void SetJudgementInfo(ArenaJudgementComponent.eTeam team,float hp,byte killcount){
		// Each branch updates only its own team, so showing both sides takes two calls, one per
		// eTeam value.
		switch(team){
			case ArenaJudgementComponent.eTeam.FRIEND:{
				this.SetKillCount(ArenaJudgementComponent.eLabel.FRIEND_KILL,killcount);
				this.gauge.SetFriendGauge(hp);
			}break;
			case ArenaJudgementComponent.eTeam.ENEMY:{
				this.SetKillCount(ArenaJudgementComponent.eLabel.ENEMY_KILL,killcount);
				this.gauge.SetEnemyGauge(hp);
			}break;
		}
	}
}
