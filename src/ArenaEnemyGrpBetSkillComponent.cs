/*
 * Drives one enemy bet-skill slot: a player-name label, a CPU marker, four slot-level animations
 * and a nested EnemySkillIcon for the skill itself. SetupByGameObjectData gets the slot's named
 * children one per call. "list0" is wrapped in EnemySkillIcon, which looks up its own cost label,
 * two sprites and two tweens from that list when it is constructed. UpdateSkillSprite,
 * UpdateSkillCost and PlaySkillTween only forward to that nested object, so they need "list0" to
 * have been set up. The slot-level methods read the dictionaries and the name label filled by the
 * other cases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
//==============================================================================
///<summary>
///アリーナ 敵ベットスキル
///</summary>
//==============================================================================
public class ArenaEnemyGrpBetSkillComponent : GameObjectListComponentBase{
	//============================================================================
	//Public Class
	//============================================================================
	public class EnemySkillIcon{
		//========================================================================
		//Public Enum
		//========================================================================
		//アニメーション種類
		public enum eAnimationType : byte{
			/// <summary>
			/// These OPEN and CLOSE values belong to the skill icon. They are bound to the "tween0"
			/// and "tween1" entries of the icon's own list, separate from the slot's tw-named
			/// tweens.
			/// </summary>
			OPEN,
			CLOSE,
		}

		//UI上のスプライト
		public enum eSprites : byte{
			//スキルアイコン
			SKILL_ICON,
			//属性アイコン
			SKILL_ELEMENT,
		}

		//========================================================================
		//Private Field
		//========================================================================
		private UILabel skillCost;
		/// <summary>
		/// SKILL_ICON comes from "spr0" and SKILL_ELEMENT from "spr2".
		/// </summary>
		private Dictionary<EnemySkillIcon.eSprites,UISprite> Sprites = new Dictionary<EnemySkillIcon.eSprites,UISprite>();
		private Dictionary<EnemySkillIcon.eAnimationType,Art_UIPlayTweens> Tweens = new Dictionary<EnemySkillIcon.eAnimationType,Art_UIPlayTweens>();
		//========================================================================
		///<summary>
		///使用CS内容セットアップ
		///<param name="obj"></param>
		///</summary>
		//========================================================================
		public EnemySkillIcon(Art_GameObjectList obj){
			//ラベル
			this.skillCost = obj.FindByName("text1").GetComponent<UILabel>();
			//スプライト
			//アイコン
			this.Sprites.Add(EnemySkillIcon.eSprites.SKILL_ICON,obj.FindByName("spr0").GetComponent<UISprite>());
			this.Sprites.Add(EnemySkillIcon.eSprites.SKILL_ELEMENT,obj.FindByName("spr2").GetComponent<UISprite>());
			//Tweens
			this.Tweens.Add(EnemySkillIcon.eAnimationType.OPEN,obj.FindByName("tween0").GetComponent<Art_UIPlayTweens>());
			this.Tweens.Add(EnemySkillIcon.eAnimationType.CLOSE,obj.FindByName("tween1").GetComponent<Art_UIPlayTweens>());
		}
		//============================================================================
		//Public Function
		//============================================================================
		//ラベル
		public void UpdateLabel (string value){
			// skillCost is set in the constructor, so this has no key check. The text is shown
			// exactly as passed.
			this.skillCost.text = value;
		}
		//スプライト
		public void UpdateSprite(EnemySkillIcon.eSprites type,string value){
			// An unregistered sprite kind is ignored. Otherwise the value replaces the sprite's
			// name.
			if(!this.Sprites.ContainsKey(type)){return;}
			this.Sprites[type].spriteName = value;
		}
		//============================================================================
		///<summary>
		///Tweens
		///<param name="type"></param>
		///<param name="action"></param>
		///</summary>
		//============================================================================
		public void PlayTween(EnemySkillIcon.eAnimationType type,Action action=null){
			if(!this.Tweens.ContainsKey(type)){return;}
			this.Tweens[type].Play(action);
		}
	}

	//============================================================================
	//Public Enum
	//============================================================================
	//アニメーション種類
	public enum eAnimationType : byte{
		/// <summary>
		/// The tween children have non-sequential names: OPEN is "tw6", CLOSE is "tw7", CHANGE is
		/// "tw5" and FIXED is "tw1". Other tw-named children fall through the switch unregistered.
		/// </summary>
		OPEN,
		CLOSE,
		CHANGE,
		FIXED,
	}

	//UI上のスプライト
	public enum eSprites : byte{
		/// <summary>
		/// CPU is the only entry. Its "icon5" child is stored twice: as a sprite, to rename it, and
		/// as a GameObject, to show or hide it.
		/// </summary>
		CPU
	}

	//============================================================================
	//Private Field
	//============================================================================
	private UILabel playerName;
	private Dictionary<ArenaEnemyGrpBetSkillComponent.eAnimationType,Art_UIPlayTweens> Tweens = new Dictionary<ArenaEnemyGrpBetSkillComponent.eAnimationType,Art_UIPlayTweens>();
	private Dictionary<ArenaEnemyGrpBetSkillComponent.eSprites,UISprite> Sprites = new Dictionary<ArenaEnemyGrpBetSkillComponent.eSprites,UISprite>();
	/// <summary>
	/// Holds the same objects whose UISprite is in Sprites, so SetSpriteActive can toggle the whole
	/// object rather than only its sprite.
	/// </summary>
	private Dictionary<ArenaEnemyGrpBetSkillComponent.eSprites,GameObject> Objs = new Dictionary<ArenaEnemyGrpBetSkillComponent.eSprites,GameObject>();
	/// <summary>
	/// Null until the "list0" child has been set up, and every skill-forwarding method below
	/// dereferences it.
	/// </summary>
	private ArenaEnemyGrpBetSkillComponent.EnemySkillIcon skillIcon;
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
			case "tw6":{
				// Dictionary.Add throws on a repeated name, so each tw child must arrive only
				// once.
				this.Tweens.Add(ArenaEnemyGrpBetSkillComponent.eAnimationType.OPEN,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			case "tw7":{
				this.Tweens.Add(ArenaEnemyGrpBetSkillComponent.eAnimationType.CLOSE,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			case "tw5":{
				this.Tweens.Add(ArenaEnemyGrpBetSkillComponent.eAnimationType.CHANGE,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			case "tw1":{
				this.Tweens.Add(ArenaEnemyGrpBetSkillComponent.eAnimationType.FIXED,obj.obj.GetComponent<Art_UIPlayTweens>());
			}break;
			//-----------------------------------------------
			//リスト
			//-----------------------------------------------
			case "list0":{
				this.skillIcon = new ArenaEnemyGrpBetSkillComponent.EnemySkillIcon(obj.obj.GetComponent<Art_GameObjectList>());
			}break;
			//-----------------------------------------------
			//ラベル
			//-----------------------------------------------
			case "text1":{
				// This is an assignment, so a repeated "text1" replaces the earlier label. This
				// "text1" is a direct child and is distinct from the "text1" cost label found
				// inside list0.
				this.playerName = obj.obj.GetComponent<UILabel>();
			}break;
			//-----------------------------------------------
			//CPUマーク
			//-----------------------------------------------
			case "icon5":{
				this.Sprites.Add(ArenaEnemyGrpBetSkillComponent.eSprites.CPU,obj.obj.GetComponent<UISprite>());
				this.Objs.Add(ArenaEnemyGrpBetSkillComponent.eSprites.CPU,obj.obj);
			}break;
		}
	}
	//============================================================================
	//Public Function
	//============================================================================
	//名前ラベル更新
	public void UpdateLabel(string value){
		// Needs "text1" to have been set up, because playerName is written without a check.
		this.playerName.text = value;
	}
	//============================================================================
	///<summary>
	///スプライト
	///<param name="type"></param>
	///<param name="value"></param>
	///</summary>
	//============================================================================
	public void UpdateSprite(ArenaEnemyGrpBetSkillComponent.eSprites type,string value){
		// A type with no entry is a no-op, the same guard the nested icon uses.
		if(!this.Sprites.ContainsKey(type)){return;}
		this.Sprites[type].spriteName = value;
	}
	//============================================================================
	///<summary>
	///Tweens
	///<param name="type"></param>
	///<param name="action"></param>
	///</summary>
	//============================================================================
	public void PlayTween(ArenaEnemyGrpBetSkillComponent.eAnimationType type,Action action=null){
		if(!this.Tweens.ContainsKey(type)){return;}
		this.Tweens[type].Play(action);
	}
	//============================================================================
	///<summary>
	///スプライトのアクティブ制御
	///<param name="type">対象スプライトの種類</param>
	///<param name="flag">アクティブフラグ</param>
	///</summary>
	//============================================================================
	public void SetSpriteActive(ArenaEnemyGrpBetSkillComponent.eSprites type,bool flag){
		// Toggles the whole GameObject, so the CPU marker is hidden together with anything under
		// it. An unregistered type is ignored.
		if(!this.Objs.ContainsKey(type)){return;}
		this.Objs[type].SetActive(flag);
	}
	//============================================================================
	///<summary>
	///スキルアイコンスプライト
	///<param name="type"></param>
	///<param name="value"></param>
	///</summary>
	//============================================================================
	public void UpdateSkillSprite(ArenaEnemyGrpBetSkillComponent.EnemySkillIcon.eSprites type,string value){
		// Forwards unchanged; the nested icon ignores a sprite type it lacks.
		this.skillIcon.UpdateSprite(type,value);
	}
	//============================================================================
	///<summary>
	///スキルアイコンラベル
	///<param name="value"></param>
	///</summary>
	//============================================================================
	public void UpdateSkillCost(string value){
		// Writes to the nested icon's cost label, not to the player-name label.
		this.skillIcon.UpdateLabel(value);
	}
	//============================================================================
	///<summary>
	///スキルアイコンTweens
	///<param name="type"></param>
	///<param name="action"></param>
	///</summary>
	//============================================================================
	public void PlaySkillTween(ArenaEnemyGrpBetSkillComponent.EnemySkillIcon.eAnimationType type,Action action=null){
		// The tween played is the nested icon's, not one from this slot's Tweens; the two
		// OPEN/CLOSE sets are independent.
		this.skillIcon.PlayTween(type,action);
	}
}
