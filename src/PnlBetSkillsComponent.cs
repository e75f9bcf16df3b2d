/*
 * Runs the bet-skill panel, which has three lanes (centre, right and left) plus panel-wide open,
 * close and cut-in tweens. Each lane is a GrpBetSkill built from a named list child. The outer
 * methods take a lane, return silently if that lane was never registered, and otherwise forward to
 * its GrpBetSkill. A bet goes through ToBet on the target lane: the source lane picks a ball
 * colour and a tween. When that tween finishes, a BetPowerupComponent popup is instantiated from a
 * lazily loaded prefab and shows the power of the skill last opened on the target lane. SkillIcon
 * fills in the icon, element and cost of that skill.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;

/// <summary>
/// PnlBetSkillsComponent (Controller)
/// </summary>
public class PnlBetSkillsComponent : GameObjectListComponentBase
{
	public enum eAnimationType : byte
	{
		ALL_OPEN, ALL_CLOSE, CUTIN,
	}

	//ベットエフェクト
	private GameObject _BetEffectPrefab;
	/// <summary>
	/// Loaded from Resources on first use and cached; if the load returns null it is tried again on
	/// the next access.
	/// </summary>
	private GameObject BetEffectPrefab { get { if (_BetEffectPrefab == null) _BetEffectPrefab = Resources.Load("UI/Battle/Component/pre_betPowerup") as GameObject; return _BetEffectPrefab; } }

	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	/// <summary>
	/// Bets and Origins are filled together under the same lane keys. Origins keeps the raw list
	/// object so a whole lane can be switched on or off.
	/// </summary>
	private Dictionary<eUILANE, GrpBetSkill> Bets = new Dictionary<eUILANE, GrpBetSkill>();
	private Dictionary<eUILANE, GameObject> Origins = new Dictionary<eUILANE, GameObject>();

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)//ネストするオブジェクトの初期化はそれぞれの制御クラスで
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			//スキルアイコン等（中央）
			case "list0":
				// GrpBetSkill's constructor resolves all of its named children right away, during
				// this setup call.
				Bets.Add(eUILANE.CENTER, new GrpBetSkill(obj.obj.GetComponent<Art_GameObjectList>()));

				Origins.Add(eUILANE.CENTER, obj.obj);
				break;

			//スキルアイコン等（右）
			case "list1":
				Bets.Add(eUILANE.RIGHT, new GrpBetSkill(obj.obj.GetComponent<Art_GameObjectList>()));

				Origins.Add(eUILANE.RIGHT, obj.obj);
				break;

			//スキルアイコン等（左）
			case "list2":
				Bets.Add(eUILANE.LEFT, new GrpBetSkill(obj.obj.GetComponent<Art_GameObjectList>()));

				Origins.Add(eUILANE.LEFT, obj.obj);
				break;

			//アニメーション開く
			case "tween0":
				Tweens.Add(eAnimationType.ALL_OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());

				break;

			//アニメーション隠す
			case "tween1":
				Tweens.Add(eAnimationType.ALL_CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;

			//カットイン
			case "tween2":
				Tweens.Add(eAnimationType.CUTIN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
		}
	}

	//アニメーションリスト追加
	public void PlayTween(eAnimationType type, Action action = null)
	{
		if (!Tweens.ContainsKey(type)) return;

		Tweens[type].Play(action);
	}

	//以降、ベット関係
	//ベットボタン有効にする
	public void SetBetButtonActive(eUILANE uilane, bool flag)
	{
		if (!Bets.ContainsKey(uilane)) return;

		Bets[uilane].SetBetButtonActive(flag);
	}

	//ベットボール消したりする
	public void ClearBetIcon(eUILANE uilane)
	{
		if (!Bets.ContainsKey(uilane)) return;

		Bets[uilane].ClearBetIcon();
	}

	//ベットボタンが押されたときの挙動
	public void SetBetButtonAction(eUILANE uilane, Action action)
	{
		if (!Bets.ContainsKey(uilane)) return;

		Bets[uilane].PushAction = action;
	}

	public void PlayBetTween(eUILANE uilane, GrpBetSkill.eAnimationType type)
	{
		if (!Bets.ContainsKey(uilane)) return;

		Bets[uilane].PlayTween(type);
	}

	public void OpenSkill(eUILANE uilane, PlayerSkill skill, LANRIVEX.Controller.UserInfo userinfo = null)
	{
		if (!Bets.ContainsKey(uilane)) return;

		Bets[uilane].OpenSkill(skill, userinfo);
	}


	public void ToBet(eUILANE from, eUILANE to, byte betball)
	{
		if (!Bets.ContainsKey(from)) return;
		// Both lanes must be registered, but only the target lane's GrpBetSkill changes. The
		// source lane only decides the ball colour and the tween.
		if (!Bets.ContainsKey(to)) return;

		Bets[to].ToBet(from, betball, BetEffectPrefab);
	}

	public void SetBetSkillHide(eUILANE uilane, bool flag)
	{
		if (!Origins.ContainsKey(uilane)) return;

		// Passing true activates the lane's whole list object, and false deactivates it.
		Origins[uilane].SetActive(flag);
	}

	public void SetBetIconHide(eUILANE uilane, bool flag)
	{
		if (!Bets.ContainsKey(uilane)) return;

		Bets[uilane].SetBetIconHide(flag);
	}

	public void UpdateBet(eUILANE uilane, List<eUILANE> uilanes)
	{
		if (!Bets.ContainsKey(uilane)) return;

		Bets[uilane].UpdateBet(uilanes);
	}

	/// <summary>
	/// Controls one lane: skill name, level, an optional user name and CPU mark, the skill icon,
	/// three bet-ball sprites, a bet button and a node that holds popup effects. Every part is
	/// looked up by child name in the constructor.
	/// </summary>
	public class GrpBetSkill
	{
		public enum eAnimationType : byte
		{
			START, FIXED, BET_CENTER, BET_LEFT, BET_RIGHT, CHANGE,
			OPEN, CLOSE,
		}

		public enum eLabel : byte
		{
			SKILL_NAME, USER_NAME, SKILL_LEVEL,
		}

		public enum eSprite : byte
		{
			BET_BALL, BET,
			BET_BALL_1, BET_BALL_2, BET_BALL_3,
			SKILL_NAME, CPU,
		}

		//ベットボタン
		private GameObject betSign;
		private BoxCollider betCollider;
		private UIButton betButton;
		/// <summary>
		/// Invoked on each button click; while it is null, clicks do nothing.
		/// </summary>
		public Action PushAction;

		private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
		private Dictionary<eSprite, UISprite> Sprites = new Dictionary<eSprite,UISprite>();
		private Dictionary<eLabel, UILabel> Labels = new Dictionary<eLabel,UILabel>();

		private GameObject skillNode;
		private SkillIcon skillIcon;

		private GameObject betEffectNode;

		private PlayerSkill setSkill;

		public GrpBetSkill(Art_GameObjectList objlist)
		{
			skillIcon = new SkillIcon(objlist.FindByName("list0").GetComponent<Art_GameObjectList>());
			skillNode = objlist.FindByName("list0");

			//トゥイーン
			Tweens.Add(eAnimationType.START, objlist.FindByName("tw0").GetComponent<Art_UIPlayTweens>());
			Tweens.Add(eAnimationType.FIXED, objlist.FindByName("tw1").GetComponent<Art_UIPlayTweens>());
			Tweens.Add(eAnimationType.BET_CENTER, objlist.FindByName("tw2").GetComponent<Art_UIPlayTweens>());
			Tweens.Add(eAnimationType.BET_LEFT, objlist.FindByName("tw3").GetComponent<Art_UIPlayTweens>());
			Tweens.Add(eAnimationType.BET_RIGHT, objlist.FindByName("tw4").GetComponent<Art_UIPlayTweens>());
			Tweens.Add(eAnimationType.CHANGE, objlist.FindByName("tw5").GetComponent<Art_UIPlayTweens>());
			Tweens.Add(eAnimationType.OPEN, objlist.FindByName("tw6").GetComponent<Art_UIPlayTweens>());
			Tweens.Add(eAnimationType.CLOSE, objlist.FindByName("tw7").GetComponent<Art_UIPlayTweens>());

			//スプライト
			Sprites.Add(eSprite.BET_BALL, objlist.FindByName("icon0").GetComponent<UISprite>());
			Sprites.Add(eSprite.BET, objlist.FindByName("icon1").GetComponent<UISprite>());
			Sprites.Add(eSprite.BET_BALL_1, objlist.FindByName("icon2").GetComponent<UISprite>());
			Sprites.Add(eSprite.BET_BALL_2, objlist.FindByName("icon3").GetComponent<UISprite>());
			Sprites.Add(eSprite.BET_BALL_3, objlist.FindByName("icon4").GetComponent<UISprite>());
			Sprites.Add(eSprite.SKILL_NAME, objlist.FindByName("icon5").GetComponent<UISprite>());
			// "icon6" and "text1" are optional, so the CPU and USER_NAME entries exist only for
			// lists that have those children.
			if (objlist.FindByName("icon6") != null)//自分には使われないアイコン（使用者がCPUですよマーク）
			{
				Sprites.Add(eSprite.CPU, objlist.FindByName("icon6").GetComponent<UISprite>());
			}

			//ベットサイン
			betSign = objlist.FindByName("node0");

			//ラベル
			Labels.Add(eLabel.SKILL_NAME, objlist.FindByName("text0").GetComponent<UILabel>());
			if (objlist.FindByName("text1") != null)//自分以外のラベル
			{
				Labels.Add(eLabel.USER_NAME, objlist.FindByName("text1").GetComponent<UILabel>());
			}
			Labels.Add(eLabel.SKILL_LEVEL, objlist.FindByName("text3").GetComponent<UILabel>());

			//ベットボタン
			betButton = objlist.FindByName("btn0").GetComponent<UIButton>();
			betCollider = objlist.FindByName("btn0").GetComponent<BoxCollider>();
			// Clicks are routed through OnPushButton, so PushAction can be replaced at any time
			// after construction.
			EventDelegate.Add(betButton.onClick, OnPushButton);

			betEffectNode = objlist.FindByName("node1");
		}

		private void OnPushButton()
		{
			if (PushAction != null)
			{
				PushAction.Invoke();
			}
		}

		//ベットボタン有効にする
		public void SetBetButtonActive(bool flag)
		{
			// The sign, the button and its collider are switched together, so a disabled button
			// also stops being hit.
			betSign.SetActive(flag);
			betButton.enabled = flag;
			betCollider.enabled = flag;
		}

		//ベットボールをけしたり
		public void ClearBetIcon()
		{
			Sprites[eSprite.BET_BALL_1].gameObject.SetActive(false);
			Sprites[eSprite.BET_BALL_2].gameObject.SetActive(false);
			Sprites[eSprite.BET_BALL_3].gameObject.SetActive(false);
			SetBetButtonActive(false);
			// Also destroys any bet popups still under the effect node.
			CleanBetEffect();
		}

		private void SetSkillParam(PlayerSkill skill, LANRIVEX.Controller.UserInfo userinfo)
		{
			Labels[eLabel.SKILL_NAME].text = skill.skillParam.oneLineSkillName;
			Labels[eLabel.SKILL_LEVEL].text = skill.GetSkillLvString();
			skillIcon.Set(skill);
			// A null userinfo leaves the user-name label and the CPU mark as they were.
			if (userinfo != null)
			{
				Labels[eLabel.USER_NAME].text = userinfo.username;
				//スキル使用者がNPCだったら表示する
				if (userinfo.isNpc)
				{
					Sprites[eSprite.CPU].gameObject.SetActive(true);
				}
				else
				{
					Sprites[eSprite.CPU].gameObject.SetActive(false);
				}
			}

			// Kept for AddBetEffect, which builds the popup text from this skill.
			setSkill = skill;
		}

		//アニメーションリスト追加
		public void PlayTween(eAnimationType type, Action action = null)
		{
			if (!Tweens.ContainsKey(type)) return;

			Tweens[type].Play(action);
		}

		public void OpenSkill(PlayerSkill skill, LANRIVEX.Controller.UserInfo userinfo)
		{
			// An id of 0 means no skill, so only the empty frame stays visible. setSkill and the
			// labels keep whatever the previous skill set.
			if (skill.m_skillid == 0)//なし
			{
				Sprites[eSprite.SKILL_NAME].gameObject.SetActive(false);
				skillNode.SetActive(false);
				//枠のみ
			}
			else
			{
				skillNode.SetActive(true);
				Sprites[eSprite.SKILL_NAME].gameObject.SetActive(true);
				SetSkillParam(skill, userinfo);
			}
		}

		//ベットボールの色の変更
		private void SetBetSprite(eSprite target, eUILANE uilane)
		{
			// The ball is coloured after the lane the bet came from; any other lane returns before
			// the ball is shown.
			switch (uilane)
			{
				case eUILANE.CENTER:
					Sprites[target].spriteName = "spr_costBar_center";
					break;
				case eUILANE.LEFT:
					Sprites[target].spriteName = "spr_costBar_left";
					break;
				case eUILANE.RIGHT:
					Sprites[target].spriteName = "spr_costBar_right";
					break;
				default:
					return;
			}
			Sprites[target].gameObject.SetActive(true);
		}

		//ベットアニメーションを呼び出し
		public void ToBet(eUILANE from, byte index, GameObject prefab)
		{
			// Indexes 0, 1 and 2 map to BET_BALL_1, BET_BALL_2 and BET_BALL_3 because those follow
			// BET_BALL and BET in eSprite; for example, index 1 gives (eSprite)3, which is
			// BET_BALL_2.
			eSprite ball = (eSprite)(2 + index);
			SetBetSprite(ball, from);

			// The popup is added only when the lane's tween completes, and the same index is
			// passed on as the bet count.
			switch (from)
			{
				case eUILANE.CENTER:
					PlayTween(eAnimationType.BET_CENTER, () => { AddBetEffect(prefab, index); });
					break;
				case eUILANE.LEFT:
					PlayTween(eAnimationType.BET_LEFT, () => { AddBetEffect(prefab, index); });
					break;
				case eUILANE.RIGHT:
					PlayTween(eAnimationType.BET_RIGHT, () => { AddBetEffect(prefab, index); });
					break;
				default:
					return;
			}
		}

		//複数のベットボールを表示させるときとかに
		public void UpdateBet(List<eUILANE> uilanes)
		{
			// Balls are filled in list order: the first lane colours BET_BALL_1, the second
			// BET_BALL_2, and so on. Balls past the end of the list are left untouched.
			byte s = 0;
			foreach (eUILANE uilane in uilanes)
			{
				eSprite ball = (eSprite)(2 + s);
				SetBetSprite(ball, uilane);
				s++;
			}
		}

		public void SetBetIconHide(bool flag)
		{
			Sprites[eSprite.BET].gameObject.SetActive(flag);
		}

		//以下非同期
		//ベットエフェクトをつける
		public void AddBetEffect(GameObject prefab, byte betnum)
		{
			// Each call makes a new instance under betEffectNode, so several popups can exist at
			// once until they finish or CleanBetEffect runs.
			GameObject effect = GameObject.Instantiate(prefab) as GameObject;
			BetPowerupComponent comp = effect.AddComponent<BetPowerupComponent>();
			effect.transform.SetParentAndReset(betEffectNode.transform);
			// setSkill.skillParam is read here, so OpenSkill must have run with a real skill
			// before a bet lands on this lane.
			comp.SetPowerup(setSkill.skillParam, betnum);
			// The popup removes itself when its open tween ends. The null check covers a popup
			// already destroyed by CleanBetEffect, because Unity makes destroyed objects compare
			// equal to null.
			comp.PlayTween(BetPowerupComponent.eAnimationType.OPEN, () => { if (effect != null) GameObject.Destroy(effect); });
		}

		//ベットエフェクトを消す
		public void CleanBetEffect() { betEffectNode.DestroyAllChildren(); }
	}

	//スキルアイコン部分を制御するクラス
	private class SkillIcon
	{
		public enum eAnimationType : byte
		{
			OPEN, CLOSE,
		}

		public enum eSprite : byte
		{
			SKILL_ICON,
			SKILL_ELEMENT,
		}

		private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
		private Dictionary<eSprite, UISprite> Sprites = new Dictionary<eSprite, UISprite>();
		private UILabel costLabel;
		private UILabel skilllvLabel;

		/// <summary>
		/// Resolves the open and close tweens, the icon and element sprites and the cost label from
		/// named children of the lane's "list0".
		/// </summary>
		public SkillIcon(Art_GameObjectList objlist)
		{
			Tweens.Add(eAnimationType.OPEN, objlist.FindByName("tween0").GetComponent<Art_UIPlayTweens>());
			Tweens.Add(eAnimationType.CLOSE, objlist.FindByName("tween1").GetComponent<Art_UIPlayTweens>());

			Sprites.Add(eSprite.SKILL_ICON, objlist.FindByName("spr0").GetComponent<UISprite>());
			Sprites.Add(eSprite.SKILL_ELEMENT, objlist.FindByName("spr2").GetComponent<UISprite>());

			costLabel = objlist.FindByName("text1").GetComponent<UILabel>();
		}

		//スキルアイコンの設定
		public void Set(PlayerSkill skill)
		{
			costLabel.text = skill.skillParam.skill_cost.ToString();
			// Sprite names are built from the enums' numeric values; for example, a mark_category
			// of 3 gives "ico_skills_mark_3".
			Sprites[eSprite.SKILL_ICON].spriteName  = "ico_skills_mark_" + (byte)skill.skillParam.mark_category;
			Sprites[eSprite.SKILL_ELEMENT].spriteName  = "ico_skills_element_" + (byte)skill.skillParam.sub_attribute;
		}
	}
}
