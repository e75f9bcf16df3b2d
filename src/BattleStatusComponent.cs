/*
 * Builds the battle HUD from named child objects passed one at a time to SetupByGameObjectData,
 * sorting them into open/close tweens, three buttons, hidden per-lane party panels for the player
 * and enemy sides, and a PvP panel. AddPlayerStatus and AddEnemyStatus show a lane's panel and
 * spawn a status prefab with a face icon for each supported class. Until that happens, the update
 * and icon methods do nothing for that character. The PvP methods forward straight to the GrpPvP
 * wrapper, so the "list6" object must have been set up first. Button taps go out through the
 * public PushGiveup and PushBack actions.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using LANRIVEX.Tables;

public class BattleStatusComponent : GameObjectListComponentBase
{
	// parts
	private UIButton GiveupButton;
	private UIButton BackButton;
	private UIButton ColliderButton;
	private BoxCollider GiveupCollider; // 逃げるボタンの上に情報ウィンドウが出てきた時にタップできなくする
	private BoxCollider BackCollider;   // エネミー情報ウィンドウの上に情報ウィンドウが出てきた時にタップできなくする
	private BoxCollider AllCollider;    // エネミー情報ウィンドウのタップを反応するようにする時使用
	private GameObject AllNode;
	/// <summary>
	/// Invoked by taps on button0; if it is left null, the tap has no effect.
	/// </summary>
	public System.Action PushGiveup;
	/// <summary>
	/// Invoked by taps on both button1 and button2, so tapping either one fires the same action.
	/// </summary>
	public System.Action PushBack;
	public GameObject BossGaugeNode;

	private GameObject PvPNode;
	private UISprite AllyLine;
	private UISprite EnemyLine;
	/// <summary>
	/// Stays null until "list6" is set up; every PvP update method dereferences it without
	/// checking.
	/// </summary>
	GrpPvP pvpInfo;

	// Animation
	public enum eAnimationType : byte {
		OPEN,
		CLOSE,
	};
	Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
	
	/// <summary>
	/// The node and status dictionaries for each side are filled together, so a lane found in a
	/// status dictionary always has a node as well.
	/// </summary>
	Dictionary<eUILANE, GameObject> playerStatusNodes = new Dictionary<eUILANE, GameObject>();
	Dictionary<eUILANE, GameObject> enemyStatusNodes = new Dictionary<eUILANE, GameObject>();
	Dictionary<eUILANE, GrpParty> playerStatuses = new Dictionary<eUILANE, GrpParty>();
	Dictionary<eUILANE, GrpParty> enemyStatuses = new Dictionary<eUILANE, GrpParty>();


	protected override void Awake()
	{
		base.Awake();
	}


	/// <summary>
	/// Called once per named child. Because the lists and tweens use Dictionary.Add, a name that
	/// arrives twice throws ArgumentException rather than replacing the first entry.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			// パーツ
			case "tween0":
				Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "button0":
				this.GiveupButton = obj.obj.GetComponent<UIButton>();
				this.GiveupCollider = obj.obj.GetComponent<BoxCollider>();
				EventDelegate.Add(this.GiveupButton.onClick, this.OnPushGiveup);
				break;
			case "button1":
				this.BackButton = obj.obj.GetComponent<UIButton>();
				this.BackCollider = obj.obj.GetComponent<BoxCollider>();
				EventDelegate.Add(this.BackButton.onClick, this.OnPushBack);
				break;
			case "button2":
				this.AllNode = obj.obj;
				this.ColliderButton = obj.obj.GetComponent<UIButton>();
				this.AllCollider = obj.obj.GetComponent<BoxCollider>();
				// Routed to OnPushBack like button1, so the whole area under button2 behaves as a
				// back button.
				EventDelegate.Add(this.ColliderButton.onClick, this.OnPushBack);
				break;
			case "node0":
				this.BossGaugeNode = obj.obj;
				break;
			case "icon0":
				this.AllyLine = obj.obj.GetComponent<UISprite>();
				break;
			case "icon1":
				this.EnemyLine = obj.obj.GetComponent<UISprite>();
				break;
			case "list0":
				playerStatusNodes.Add(eUILANE.LEFT, obj.obj);
				playerStatuses.Add(eUILANE.LEFT, new GrpParty(obj.obj.GetComponent<Art_GameObjectList>()));
				// Each lane panel starts hidden and is shown only by AddPlayerStatus or
				// AddEnemyStatus for that lane.
				obj.obj.SetActive(false);
				break;
			case "list1":
				playerStatusNodes.Add(eUILANE.CENTER, obj.obj);
				playerStatuses.Add(eUILANE.CENTER, new GrpParty(obj.obj.GetComponent<Art_GameObjectList>()));
				obj.obj.SetActive(false);
				break;
			case "list2":
				playerStatusNodes.Add(eUILANE.RIGHT, obj.obj);
				playerStatuses.Add(eUILANE.RIGHT, new GrpParty(obj.obj.GetComponent<Art_GameObjectList>()));
				obj.obj.SetActive(false);
				break;
			case "list3":
				enemyStatusNodes.Add(eUILANE.LEFT, obj.obj);
				enemyStatuses.Add(eUILANE.LEFT, new GrpParty(obj.obj.GetComponent<Art_GameObjectList>()));
				obj.obj.SetActive(false);
				break;
			case "list4":
				enemyStatusNodes.Add(eUILANE.CENTER, obj.obj);
				enemyStatuses.Add(eUILANE.CENTER, new GrpParty(obj.obj.GetComponent<Art_GameObjectList>()));
				obj.obj.SetActive(false);
				break;
			case "list5":
				enemyStatusNodes.Add(eUILANE.RIGHT, obj.obj);
				enemyStatuses.Add(eUILANE.RIGHT, new GrpParty(obj.obj.GetComponent<Art_GameObjectList>()));
				obj.obj.SetActive(false);
				break;
			case "list6":
				// The GrpPvP constructor looks up its children immediately, so "list6" must
				// already contain them.
				this.pvpInfo = new GrpPvP(obj.obj.GetComponent<Art_GameObjectList>());
				this.PvPNode = obj.obj;
				break;
		}
	}


	void OnPushGiveup()
	{
		if (this.PushGiveup != null)
		{
			this.PushGiveup();
		}
	}


	void OnPushBack()
	{
		if (this.PushBack != null)
		{
			this.PushBack();
		}
	}


	// アクティブ・非アクティブもやる
	public void SetActiveGiveup(bool flag)
	{
		// The collider and the UIButton are both toggled, so a disabled button neither catches
		// touches nor reacts; the NGUI state is then set instantly to match.
		GiveupCollider.enabled = flag;
		GiveupButton.enabled = flag;

		if (flag) GiveupButton.SetState(UIButtonColor.State.Normal, true);
		else GiveupButton.SetState(UIButtonColor.State.Disabled, true);
	}


	public void SetActiveBack(bool flag)
	{
		// Hiding AllNode also hides button2's own object. The colliders are switched off as well,
		// so nothing behind stays blocked.
		AllNode.SetActive(flag);

		BackButton.enabled = flag;
		BackCollider.enabled = flag;
		AllCollider.enabled = flag;
		ColliderButton.enabled = flag;

		if (flag) BackButton.SetState(UIButtonColor.State.Normal, true);
		else BackButton.SetState(UIButtonColor.State.Disabled, true);
	}


	public void AddPlayerStatus(eUILANE uilane, PlayerController player)
	{
		// An unknown lane is ignored. Calling this twice for the same lane makes AddPlayer add the
		// same class codes again, which throws on the duplicate dictionary keys.
		if (!playerStatuses.ContainsKey(uilane)) return;

		// プレイヤー情報のセット
		this.playerStatusNodes[uilane].SetActive(true);
		this.playerStatuses[uilane].AddPlayer(player);
	}


	public void AddEnemyStatus(eUILANE uilane, PlayerController player)
	{
		if (!enemyStatuses.ContainsKey(uilane)) return;

		// プレイヤー情報のセット
		this.enemyStatusNodes[uilane].SetActive(true);
		this.enemyStatuses[uilane].AddPlayer(player);
	}


	/// <summary>
	/// If the tween type was never registered, the method returns early and the callback is never
	/// run, so callers waiting on it would not continue.
	/// </summary>
	public void PlayTween(eAnimationType type, System.Action action = null)
	{
		if (!Tweens.ContainsKey(type)) return;
		Tweens[type].Play(action);
	}


	/// <summary>
	/// Refreshes only the one character whose class code matches, in the given lane, and leaves the
	/// job icon alone.
	/// </summary>
	public void UpdateStatus(eUILANE uilane, PlayerModel character)
	{
		if (!playerStatuses.ContainsKey(uilane)) return;
		playerStatuses[uilane].UpdateStatus(character);
	}


	/// <summary>
	/// The lane comes from the player's own userinfo. All of that player's characters and the user
	/// name are refreshed.
	/// </summary>
	public void UpdateBattleStatus(PlayerController player)
	{
		if (!playerStatuses.ContainsKey(player.userinfo.uilane)) return;
		playerStatuses[player.userinfo.uilane].UpdateStatus(player);
	}


	public void UpdateBattleStatus(System.Collections.Generic.List<PlayerController> players)
	{
		foreach (var player in players)
		{
			this.UpdateBattleStatus(player);
		}
	}


	public void UpdateEnemyStatus(eUILANE uilane, PlayerModel character)
	{
		if (!enemyStatuses.ContainsKey(uilane)) return;
		enemyStatuses[uilane].UpdateStatus(character);
	}


	public void UpdateEnemyBattleStatus(PlayerController player)
	{
		if (!enemyStatuses.ContainsKey(player.userinfo.uilane)) return;
		enemyStatuses[player.userinfo.uilane].UpdateStatus(player);
	}


	public void UpdateEnemyBattleStatus(System.Collections.Generic.List<PlayerController> players)
	{
		foreach (var player in players)
		{
			this.UpdateEnemyBattleStatus(player);
		}
	}


	/// <summary>
	/// Only hides the widgets. pvpInfo still exists, so later PvP updates keep writing to the
	/// hidden objects.
	/// </summary>
	public void DisablePvP()
	{
		this.EnemyLine.gameObject.SetActive(false);
		this.PvPNode.SetActive(false);
	}


	/// <summary>
	/// faint and hp are written straight into sprite fillAmount, so they are expected as fractions
	/// from 0 to 1.
	/// </summary>
	public void UpdatePvPInfo(ushort killcount, float faint, float hp)
	{
		this.pvpInfo.FriendInfoUpdate(killcount, faint, hp);
	}
	public void UpdateEnemyPvPInfo(ushort killcount, float faint, float hp)
	{
		this.pvpInfo.EnemyInfoUpdate(killcount, faint, hp);
	}

	public void UpdateKillCount(ushort killcount)
	{
		this.pvpInfo.UpdateKillCount(killcount);
	}


	public void UpdateObeliskTired(float faint)
	{
		this.pvpInfo.UpdateObeliskTired(faint);
	}


	public void UpdateObeliskHp(float hp)
	{
		this.pvpInfo.UpdateObeliskHp(hp);
	}


	public void UpdateEnemyKillCount(ushort killcount)
	{
		this.pvpInfo.UpdateEnemyKillCount(killcount);
	}


	public void UpdateEnemyObeliskTired(float faint)
	{
		this.pvpInfo.UpdateEnemyObeliskTired(faint);
	}


	public void UpdateEnemyObeliskHp(float hp)
	{
		this.pvpInfo.UpdateEnemyObeliskHp(hp);
	}


	/// <summary>
	/// Replaces the small job icon with the large job text sprite for the character with a matching
	/// class.
	/// </summary>
	public void SetLargeIcon(eUILANE uilane, PlayerModel character)
	{
		if (!playerStatuses.ContainsKey(uilane)) return;
		playerStatuses[uilane].SetLargeIcon(character);
	}


	public void SetEnemyLargeIcon(eUILANE uilane, PlayerModel character)
	{
		if (!enemyStatuses.ContainsKey(uilane)) return;
		enemyStatuses[uilane].SetLargeIcon(character);
	}


	public void SetSmallIcon(eUILANE uilane, PlayerModel character)
	{
		if (!playerStatuses.ContainsKey(uilane)) return;
		playerStatuses[uilane].SetSmallIcon(character);
	}


	public void SetEnemySmallIcon(eUILANE uilane, PlayerModel character)
	{
		if (!enemyStatuses.ContainsKey(uilane)) return;
		enemyStatuses[uilane].SetSmallIcon(character);
	}


	/// <summary>
	/// Moves the status prefab spawned for class body under the slot of class node. The dictionary
	/// keys still follow body.
	/// </summary>
	public void ChangeCharacterNode(eUILANE uilane, eCLASS body, eCLASS node)
	{
		if (!playerStatuses.ContainsKey(uilane)) return;
		playerStatuses[uilane].ChangeCharacterNode(body, node);
	}


	public void ChangeEnemyCharacterNode(eUILANE uilane, eCLASS body, eCLASS node)
	{
		if (!enemyStatuses.ContainsKey(uilane)) return;
		enemyStatuses[uilane].ChangeCharacterNode(body, node);
	}

	/// <summary>
	/// One per lane. It has three fixed slots, keyed HEALER, KNIGHT and HUNTER, that receive
	/// spawned status prefabs.
	/// </summary>
	class GrpParty
	{
		private UILabel userName;
		/// <summary>
		/// bodys holds each spawned prefab root and characters holds its wrapper. Both use the same
		/// class code keys, and both are filled only in AddPlayer.
		/// </summary>
		Dictionary<eCLASS, GameObject> bodys = new Dictionary<eCLASS, GameObject>();
		Dictionary<eCLASS, GameObject> characterNodes = new Dictionary<eCLASS, GameObject>();
		Dictionary<eCLASS, GrpPlayerStatus> characters = new Dictionary<eCLASS, GrpPlayerStatus>();


		public GrpParty(Art_GameObjectList objlist)
		{
			this.userName = objlist.FindByName("text0").GetComponent<UILabel>();
			this.characterNodes.Add(eCLASS.HEALER, objlist.FindByName("node0"));
			this.characterNodes.Add(eCLASS.KNIGHT, objlist.FindByName("node1"));
			this.characterNodes.Add(eCLASS.HUNTER, objlist.FindByName("node2"));
		}


		public void AddPlayer(PlayerController player)
		{
			this.userName.text = player.userinfo.username;

			foreach (var character in player.characters.Values)
			{
				// A character whose class is not one of the three slots gets no status panel, and
				// later updates skip it too.
				if (!characterNodes.ContainsKey(character.Param.ClassCode)) continue;
				// 新しいプレイヤーの作成
				ushort instId = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_PlayerStatus", this.characterNodes[character.Param.ClassCode].transform, System.String.Empty);
				// An instance id of 0 means the prefab was not created. Skipping here keeps bodys
				// and characters in step.
				if (instId == 0) continue;
				this.bodys.Add(character.Param.ClassCode, G.g_stageTask.m_uiManager.getGameObject(instId));
				// 作成したプレイヤーに顔をつける
				this.characters.Add(character.Param.ClassCode, new GrpPlayerStatus(G.g_stageTask.m_uiManager.getGameObject(instId).GetComponent<Art_GameObjectList>()));
				this.characters[character.Param.ClassCode].AddFace(character);
				// The first refresh sets the small job icon. Later refreshes use
				// UpdateStatusNoJobIcon, so a choice made by SetSmallIcon or SetLargeIcon is kept.
				this.characters[character.Param.ClassCode].UpdateStatus(character);
			}
		}


		public void UpdateStatus(PlayerController player)
		{
			this.userName.text = player.userinfo.username;

			foreach (var character in player.characters.Values)
			{
				if (!characters.ContainsKey(character.Param.ClassCode)) continue;
				characters[character.Param.ClassCode].UpdateStatusNoJobIcon(character);
			}
		}


		public void UpdateStatus(PlayerModel character)
		{
			if (!characters.ContainsKey(character.Param.ClassCode)) return;
			characters[character.Param.ClassCode].UpdateStatusNoJobIcon(character);
		}


		public void SetSmallIcon(PlayerModel character)
		{
			if (!characters.ContainsKey(character.Param.ClassCode)) return;
			characters[character.Param.ClassCode].SetSmallIcon(character.Param.ClassCode);
		}


		public void SetLargeIcon(PlayerModel character)
		{
			if (!characters.ContainsKey(character.Param.ClassCode)) return;
			characters[character.Param.ClassCode].SetLargeIcon(character.Param.ClassCode);
		}


		public void ChangeCharacterNode(eCLASS body, eCLASS node)
		{
			if (!bodys.ContainsKey(body)) return;
			// Looking up node throws KeyNotFoundException if it is not one of the three slot
			// classes. Two bodies can end up under the same slot.
			bodys[body].transform.parent = this.characterNodes[node].transform;
			// Resetting the local position snaps the moved body onto its new slot's anchor instead
			// of keeping its old offset.
			bodys[body].transform.localPosition = Vector3.zero;
		}
	};


	class GrpPlayerStatus
	{
		GrpFaceIcon faceIcon;
		GameObject faceNode;
		private UISprite jobIcon;
		private UISprite jobIconLarge;
		/// <summary>
		/// Entry 0 is the "color1" fill driven by the remaining HP ratio. Entry 1 is the "color2"
		/// fill, which starts empty.
		/// </summary>
		List<UISprite> hpGauge = new List<UISprite>();
		List<GrpBuffIcon> buffIcons = new List<GrpBuffIcon>();


		public GrpPlayerStatus(Art_GameObjectList objlist)
		{
			hpGauge.Add(objlist.FindByName("gage0").FindChild("color1").GetComponent<UISprite>());
			hpGauge.Add(objlist.FindByName("gage0").FindChild("color2").GetComponent<UISprite>());
			hpGauge[1].fillAmount = 0;

			faceNode = objlist.FindByName("node0");

			// Checks for "icon1" through "icon8" and skips any that are absent, so there are up to
			// eight buff slots, in name order.
			for (int i = 1; i <= 8; i++)
			{
				if (objlist.FindByName("icon" + i) == null) continue;
				GrpBuffIcon buffIcon = new GrpBuffIcon(objlist.FindByName("icon" + i));
				buffIcons.Add(buffIcon);
			}

			// Unlike the buff icons, "icon10" and "icon11" must exist, or GetComponent is called
			// on a missing object.
			jobIcon = objlist.FindByName("icon10").GetComponent<UISprite>();
			jobIconLarge = objlist.FindByName("icon11").GetComponent<UISprite>();
		}


		/// <summary>
		/// Every slot is hidden first, so slots used by a longer earlier list do not stay visible.
		/// For example, with 4 slots, 3 buffs and 2 debuffs, the buffs fill slots 0 to 2, the first
		/// debuff takes slot 3 and the second debuff is dropped.
		/// </summary>
		private void UpdateBuffs(PlayerModel character)
		{
			foreach (var icon in buffIcons)
			{
				icon.SetActive(false);
			}

			int count = 0;
			// Buffs fill slots first, then debuffs continue from the next index; effects beyond
			// the last slot are not shown.
			foreach (var buff in character.Param.Buffs)
			{
				if (count >= buffIcons.Count) break;
				buffIcons[count].UpdateBuff(buff.m_effecttype, buff.m_cancelable, buff.m_turn);
				count++;
			}

			foreach (var deBuff in character.Param.Debuffs)
			{
				if (count >= buffIcons.Count) break;
				buffIcons[count].UpdateBuff(deBuff.m_effecttype, deBuff.m_cancelable, deBuff.m_turn);
				count++;
			}
		}


		/// <summary>
		/// An unlisted class gets an empty sprite name.
		/// </summary>
		private string GetJobIcon(eCLASS classcode)
		{
			switch (classcode)
			{
				default:
					return System.String.Empty;
				case eCLASS.KNIGHT:
					return "ico_job_1";
				case eCLASS.HEALER:
					return "ico_job_0";
				case eCLASS.HUNTER:
					return "ico_job_2";
			}
		}


		private string GetJobText(eCLASS classcode)
		{
			// The numeric value of the enum becomes the suffix: a class with byte value 2 gives
			// "txt_job_2".
			return "txt_job_" + (byte)classcode;
		}


		// バフ・デバフ・HP
		public void UpdateStatus(PlayerModel character)
		{
			// LeftHpRatio is used as the fill amount, so 0.25 fills a quarter of the gauge.
			hpGauge[0].fillAmount = character.Param.LeftHpRatio();
			UpdateBuffs(character);

			this.jobIcon.gameObject.SetActive(true);
			this.jobIcon.spriteName = GetJobIcon(character.Param.ClassCode);
			this.jobIconLarge.gameObject.SetActive(false);
		}


		// バフ・デバフ・HP
		public void UpdateStatusNoJobIcon(PlayerModel character)
		{
			hpGauge[0].fillAmount = character.Param.LeftHpRatio();
			UpdateBuffs(character);
		}


		public void SetSmallIcon(eCLASS classcode)
		{
			this.jobIcon.gameObject.SetActive(true);
			this.jobIcon.spriteName = GetJobIcon(classcode);
			this.jobIconLarge.gameObject.SetActive(false);
		}


		public void SetLargeIcon(eCLASS classcode)
		{
			this.jobIcon.gameObject.SetActive(false);
			this.jobIconLarge.gameObject.SetActive(true);
			this.jobIconLarge.spriteName = GetJobText(classcode);
		}


		public void AddFace(PlayerModel character)
		{
			// The face prefab is created under "node0". If the instance id is 0, faceIcon stays
			// null and no face is drawn.
			ushort instId = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_FaceIcon", this.faceNode.transform, System.String.Empty);
			if (instId == 0) return;
			this.faceIcon = new GrpFaceIcon(G.g_stageTask.m_uiManager.getGameObject(instId).GetComponent<Art_GameObjectList>());
			this.faceIcon.UpdateFace(character);
		}
	};


	// パーツ
	class GrpFaceIcon
	{
		UISprite hair;
		UISprite face;
		public enum eAnimationType : byte
		{
			DAMAGE,
			DIE,
			REBIRTH,
		};
		Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

		public GrpFaceIcon(Art_GameObjectList objlist)
		{
			hair = objlist.FindByName("icon0").GetComponent<UISprite>();
			face = objlist.FindByName("icon1").GetComponent<UISprite>();
			Tweens.Add(eAnimationType.DAMAGE, objlist.FindByName("tween0").GetComponent<Art_UIPlayTweens>());
			Tweens.Add(eAnimationType.DIE, objlist.FindByName("tween1").GetComponent<Art_UIPlayTweens>());
			Tweens.Add(eAnimationType.REBIRTH, objlist.FindByName("tween2").GetComponent<Art_UIPlayTweens>());
		}


		public void UpdateFace(PlayerModel character)
		{
			// The first three bytes from the parser are zero-padded to widths 2, 3 and 3. For
			// example, bytes 1, 2 and 3 give "pc_01_002_003". Hair and face use the same pattern.
			byte[] hairid = NyIDParser.PcNpcBytesFromID(character.HairId);
			hair.spriteName = "pc_" + hairid[0].ToString("D2") + "_" + hairid[1].ToString("D3") + "_" + hairid[2].ToString("D3");
			byte[] faceid = NyIDParser.PcNpcBytesFromID(character.FaceId);
			face.spriteName = "pc_" + faceid[0].ToString("D2") + "_" + faceid[1].ToString("D3") + "_" + faceid[2].ToString("D3");
		}
	}


	class GrpBuffIcon
	{
		UISprite icon;
		UISprite turn;


		public GrpBuffIcon(GameObject obj)
		{
			this.icon = obj.GetComponent<UISprite>();
			this.turn = obj.FindChild("count").GetComponent<UISprite>();
			this.icon.gameObject.SetActive(false);
			this.turn.gameObject.SetActive(false);
		}


		public void SetActive(bool flag)
		{
			this.icon.gameObject.SetActive(flag);
			this.turn.gameObject.SetActive(flag);
		}


		public void UpdateBuff(LANRIVEX.Tables.eEFFECTTYPE effecttype, bool cancelable, byte turnnum)
		{
			this.SetActive(true);
			byte code = (byte)effecttype;
			// The flag is inverted: a cancelable effect gets suffix 0, any other gets 1. Effect
			// code 5, cancelable, with 3 turns gives "ico_status_005_0" and "ico_status_nums_3".
			byte cancel = cancelable ? (byte)0 : (byte)1;
			this.icon.spriteName = "ico_status_" + code.ToString("D3") + "_" + cancel.ToString("D1");
			this.turn.spriteName = "ico_status_nums_" + turnnum.ToString();
		}
	}


	/// <summary>
	/// Blue widgets take the friendly side's values and red widgets take the enemy side's. The blue
	/// kill count is read from "text1" and the red one from "text0", and the HP parts come from the
	/// nested "list0".
	/// </summary>
	class GrpPvP
	{
		private UISprite blueFaintGauge;
		private UILabel blueKillCount;
		private UISprite blueHpGauge;
		private UILabel blueHpRatio;
		private UISprite redFaintGauge;
		private UILabel redKillCount;
		private UISprite redHpGauge;
		private UILabel redHpRatio;

		public GrpPvP(Art_GameObjectList objlist)
		{
			this.blueFaintGauge = objlist.FindByName("icon0").GetComponent<UISprite>();
			this.blueKillCount = objlist.FindByName("text1").GetComponent<UILabel>();
			this.blueHpGauge = objlist.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon0").GetComponent<UISprite>();
			this.blueHpRatio = objlist.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>();
			this.redFaintGauge = objlist.FindByName("icon1").GetComponent<UISprite>();
			this.redKillCount = objlist.FindByName("text0").GetComponent<UILabel>();
			this.redHpGauge = objlist.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon1").GetComponent<UISprite>();
			this.redHpRatio = objlist.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("text1").GetComponent<UILabel>();
		}


		/// <summary>
		/// Applies the faint gauge, the kill count and the HP gauge and text, in that order.
		/// </summary>
		public void FriendInfoUpdate(ushort killcount, float faint, float hp)
		{
			this.UpdateObeliskTired(faint);
			this.UpdateKillCount(killcount);
			this.UpdateObeliskHp(hp);
		}


		public void EnemyInfoUpdate(ushort killcount, float faint, float hp)
		{
			this.UpdateEnemyObeliskTired(faint);
			this.UpdateEnemyKillCount(killcount);
			this.UpdateEnemyObeliskHp(hp);
		}


		public void UpdateKillCount(ushort killcount)
		{
			this.blueKillCount.text = killcount.ToString();
		}


		public void UpdateObeliskTired(float faint)
		{
			this.blueFaintGauge.fillAmount = faint;
		}


		public void UpdateObeliskHp(float hp)
		{
			this.blueHpGauge.fillAmount = hp;
			// The cast truncates rather than rounds: 0.5 shows "50%", and 0.999 shows "99%".
			int val = (int)(hp * 100.0f);
			this.blueHpRatio.text = val.ToString() + "%";
		}


		public void UpdateEnemyKillCount(ushort killcount)
		{
			this.redKillCount.text = killcount.ToString();
		}


		public void UpdateEnemyObeliskTired(float faint)
		{
			this.redFaintGauge.fillAmount = faint;
		}


		public void UpdateEnemyObeliskHp(float hp)
		{
			this.redHpGauge.fillAmount = hp;
			// Same truncation as the friendly side. For example, 0.125 becomes 12, shown as "12%".
			int val = (int)(hp * 100.0f);
			this.redHpRatio.text = val.ToString() + "%";
		}
	}
}
