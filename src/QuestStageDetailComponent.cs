/*
 * Shows one stage's boss info, a team list and the start controls for solo or room play.
 * SetupByGameObjectData builds helpers from named children: an embedded stage banner,
 * UIStageDetail for boss, area and power info, UITeamDetai for three member rows, and two button
 * sets for free and team play. SetupForSingle and SetupForMulti fill these from a StageInfo, and a
 * non-empty room code selects team mode. UpdateRoomMember and SwitchReady then refresh the rows
 * while in a room. Clicks leave through callback fields, and several write-only properties forward
 * into the button helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Api;

public class QuestStageDetailComponent : GameObjectListComponentBase {

	#region variable

		#region define detail component

	/// <summary>
	/// Caches the boss, area and power widgets of the list0 child. The constructor looks each one
	/// up by name and expects all of them to exist.
	/// </summary>
	private class UIStageDetail {
		private GameObject root;

		private UITexture bossTex;

		private UI2DSprite areaImageSprite;

		private UILabel recommendBattlePowerLabel;

		private UILabel nowBattlePowerLabel;

		private UISprite elementIconSprite;

		private UISprite elementTextSprite;

		private UISprite tribeIconSprite;

		private UILabel limitTurnLabel;

		public UIStageDetail(Art_GameObjectList objList) {
			root = objList.gameObject;

			bossTex = objList.FindByName ("icon0").GetComponent<UITexture> ();
			areaImageSprite = objList.FindByName ("icon4").GetComponent<UI2DSprite> ();
			recommendBattlePowerLabel = objList.FindByName ("text2").GetComponent<UILabel> ();
			nowBattlePowerLabel = objList.FindByName ("text3").GetComponent<UILabel> ();
			elementIconSprite = objList.FindByName ("icon5").GetComponent<UISprite> ();
			elementTextSprite = objList.FindByName ("icon6").GetComponent<UISprite> ();
			tribeIconSprite = objList.FindByName ("icon8").GetComponent<UISprite> ();
			limitTurnLabel = objList.FindByName ("text4").GetComponent<UILabel> ();
		}

		public void Setup(StageData stage) {
			// Boss
			bossTex.mainTexture = G.dataloadManager.LoadAsBossImage (stage.model_npc_id);

			// General
			AreaData area = AreaData.Get (stage.area_id);
			// The area image comes from the AreaData row found by the stage's area_id, not from
			// the stage itself.
			areaImageSprite.sprite2D = G.dataloadManager.LoadAsAreaImage (area.area_model_id);
			// The #,0 format adds group separators and no decimals. For example, 12345 gives
			// 12,345.
			recommendBattlePowerLabel.text = stage.recommend_totalpower.ToString ("#,0");
			// Current power is recomputed from the user's data on each Setup and shown next to the
			// recommended value.
			nowBattlePowerLabel.text	= G.UserInfo.CalculateTotalBattlePower ().ToString ("#,0");

			Npc boss = GetBossData (stage);
			// If no NPC in the stage table matches the boss model, the element and tribe sprites
			// keep their previous names.
			if (boss != null) {
				elementIconSprite.spriteName = GetElementIconSpriteName (boss.element);
				elementTextSprite.spriteName = GetElementTextSpriteName (boss.element);
				tribeIconSprite.spriteName = GetTribeSpriteName (boss.species);
			}

			limitTurnLabel.text = stage.limit_turn.ToString();
		}

		public void SetActive(bool isActive) {
			root.SetActive (isActive);
		}

		/// <summary>
		/// Maps each attribute around a cycle: FIRE gives WATER, WATER gives TREE and TREE gives
		/// FIRE, while LIGHT and DARK map to each other. NONE and any other value give NONE.
		/// </summary>
		private eSUBATTRIBUTE GetWeekAttribute (eSUBATTRIBUTE attribute) {
			switch (attribute) {
			case eSUBATTRIBUTE.NONE:	return eSUBATTRIBUTE.NONE;
			case eSUBATTRIBUTE.FIRE:	return eSUBATTRIBUTE.WATER;
			case eSUBATTRIBUTE.WATER:	return eSUBATTRIBUTE.TREE;
			case eSUBATTRIBUTE.TREE:	return eSUBATTRIBUTE.FIRE;
			case eSUBATTRIBUTE.LIGHT:	return eSUBATTRIBUTE.DARK;
			case eSUBATTRIBUTE.DARK:	return eSUBATTRIBUTE.LIGHT;
			default:					return eSUBATTRIBUTE.NONE;
			}
		}

		private string GetElementIconSpriteName(eSUBATTRIBUTE attribute) {
			eSUBATTRIBUTE weakTo = GetWeekAttribute(attribute);
			// The suffix is the byte value of the mapped attribute, not the boss's own. A FIRE
			// boss therefore gets the WATER value.
			return "ico_small_element_" + (byte)weakTo;
		}

		private string GetElementTextSpriteName(eSUBATTRIBUTE attribute) {
			eSUBATTRIBUTE weakTo = GetWeekAttribute(attribute);
			string elementName = string.Empty;
			switch (weakTo) {
			case eSUBATTRIBUTE.NONE:	break;
			// The text sprite also uses the mapped attribute. For example, a TREE boss maps to
			// FIRE and gives txt_paramLabel_small_fire.
			case eSUBATTRIBUTE.FIRE:	elementName = "fire";	break;
			case eSUBATTRIBUTE.WATER:	elementName = "water";	break;
			case eSUBATTRIBUTE.TREE:	elementName = "wood";	break;
			case eSUBATTRIBUTE.LIGHT:	elementName = "light";	break;
			case eSUBATTRIBUTE.DARK:	elementName = "dark";	break;
			}
			return "txt_paramLabel_small_" + elementName;
		}

		private string GetTribeSpriteName(eSPECIES species) {
			return "ico_small_tribe_" + (byte)species;
		}

		/// <summary>
		/// Loads the NPC table at Stages/&lt;id&gt;/nt&lt;id&gt;, where &lt;id&gt; is the string
		/// form of the stage's last stage id. It returns the first NPC whose modelid equals
		/// model_npc_id, or null if none does. The table is reloaded on every call.
		/// </summary>
		private Npc GetBossData(StageData stage) {
			string stage_id = NyIDParser.StageStringFromID(stage.GetLastStageId ());
			string filename = "nt" + stage_id;
			Dictionary<byte, Npc> npcTable = Npc.LoadFromCsv ("Stages/" + stage_id + "/" + filename);
			foreach (var npc in npcTable.Values) {
				if (npc.modelid == stage.model_npc_id) {
					return npc;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Holds three PartyOneLineComponent rows built under node0, node1 and node2. Indices 0 to 2 in
	/// the public methods address these rows in that order.
	/// </summary>
	private class UITeamDetai {
		const string profilePrefabName = "UI/Common/Component/pre_Grp_partyOneLine";

		private GameObject profilePrefab;

		private GameObject root;

		private List<PartyOneLineComponent> profiles = new List<PartyOneLineComponent>();

		public UITeamDetai(Art_GameObjectList objList, Action<int> openOtherProfile) {
			root = objList.gameObject;
			// Each delegate captures its own constant, so clicking a row reports 0, 1 or 2 to
			// openOtherProfile.
			profiles.Add (Generate(objList.FindByName("node0"), delegate { openOtherProfile(0); }));
			profiles.Add (Generate(objList.FindByName("node1"), delegate { openOtherProfile(1); }));
			profiles.Add (Generate(objList.FindByName("node2"), delegate { openOtherProfile(2); }));
		}

		private PartyOneLineComponent Generate(GameObject parent, Action triggerAction) {
			// The prefab is loaded for the first row and reused for the next two.
			if (profilePrefab == null) {
				profilePrefab = Resources.Load (profilePrefabName) as GameObject;
			}

			var obj = MonoBehaviour.Instantiate (profilePrefab);
			obj.transform.SetParentAndReset(parent.transform);
			// The row component is added to the new instance here, and the click delegate becomes
			// its PushTrigger.
			PartyOneLineComponent profile = obj.AddComponent<PartyOneLineComponent>();
			profile.PushTrigger = triggerAction;
			return profile;
		}

		/// <summary>
		/// The index is not range checked here, so callers must keep it below Count.
		/// </summary>
		public void SetupProfile(int index, string name, bool isReady, bool isOwner, uint hairId, uint faceId, uint totalPower) {
			this.profiles [index].Setup (name, isReady, isOwner, hairId, faceId, totalPower);
		}

		public void SwitchReady(int index, bool isReady) {
			this.profiles [index].SwitchReady (isReady);
		}

		public void ClearProfile(int index) {
			this.profiles [index].Clear ();
		}

		public void SetActive(bool isActive) {
			root.SetActive (isActive);
		}

		public int Count { get { return profiles.Count; } }
	}


	private class FreePlayButtons {
		private GameObject root;

		private UIButton startButton;

		public Action OnStageStart;

		/// <summary>
		/// Expects an Art_GameObjectList with a button0 child on the root. The click goes through
		/// stageStart, so OnStageStart can be assigned or replaced after construction.
		/// </summary>
		public FreePlayButtons(GameObject _root) {
			Art_GameObjectList objList = _root.GetComponent<Art_GameObjectList>();
			root = _root;
			startButton = objList.FindByName ("button0").GetComponent<UIButton> ();
			EventDelegate.Add (startButton.onClick, stageStart);
		}

		private void stageStart() {
			if (OnStageStart != null) {
				OnStageStart ();
			}
		}

		public void SetActive(bool isActive) {
			root.SetActive (isActive);
		}
	}

	private class TeamPlayButtons {
		private GameObject root;

		private UIButton startButton;
		private UIButton standbyButton;
		private UIButton roomDissolutionButton;
		private UIButton roomExitButton;

		public Action OnStageStart;
		public Action<UIButton> OnSwitchStandby;
		public Action OnRoomDissolution;
		public Action OnRoomExit;

		public TeamPlayButtons(GameObject _root) {
			Art_GameObjectList objList = _root.GetComponent<Art_GameObjectList>();
			root = _root;
			startButton = objList.FindByName ("button0").GetComponent<UIButton> ();
			standbyButton = objList.FindByName ("button1").GetComponent<UIButton> ();
			roomDissolutionButton = objList.FindByName ("button2").GetComponent<UIButton> ();
			roomExitButton = objList.FindByName ("button3").GetComponent<UIButton> ();
			EventDelegate.Add (startButton.onClick, stageStart);
			EventDelegate.Add (standbyButton.onClick, switchStandby);
			EventDelegate.Add (roomDissolutionButton.onClick, roomDissolution);
			EventDelegate.Add (roomExitButton.onClick, roomExit);
		}

		private void stageStart() {
			if (OnStageStart != null) {
				OnStageStart ();
			}
		}

		private void switchStandby() {
			if (OnSwitchStandby != null) {
				OnSwitchStandby (standbyButton);
			}
		}

		private void roomDissolution() {
			if (OnRoomDissolution != null) {
				OnRoomDissolution ();
			}
		}

		private void roomExit() {
			if (OnRoomExit != null) {
				OnRoomExit ();
			}
		}


		/// <summary>
		/// The owner sees start and dissolve, and everyone else sees standby and exit, so the two
		/// pairs never show together.
		/// </summary>
		public void SetActive(bool isActive, bool isMyselfOwner) {
			root.SetActive (isActive);
			startButton.gameObject.SetActive (isMyselfOwner);
			roomDissolutionButton.gameObject.SetActive (isMyselfOwner);

			standbyButton.gameObject.SetActive (!isMyselfOwner);
			roomExitButton.gameObject.SetActive (!isMyselfOwner);
		}

		public void SwitchReadyMySelf(bool isReady) {
			// A member who is ready cannot leave the room until they cancel ready.
			roomExitButton.isEnabled = !isReady;
		}
	}

		#endregion

	//components
	private QuestStageBannerComponent stageBanner;
	private UIButton bossTabButton;
	private UIButton teamTabButton;
	private FreePlayButtons freeButtons;
	private TeamPlayButtons teamButtons;

	private UIButton equipmentSetButton;
	private UILabel roomCodeLabel;
	private GameObject roomCodeRoot;

	private UIStageDetail stageDetail;
	private UITeamDetai teamDetail;

	private GameObject lockEquipmentSet;

	private GameObject backGroundCollision;


	//anim

	private enum eANIMATION {
		OPEN,
		CLOSE
	}
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();


	//callback

	public Action<StageData> OnOpenStageReward;
	public Action<QuestListController.StageInfo> OnOpenNorm;
	public Action OnOpenEquipmentSet;
	public Action<int> OnOpenOtherProfile;


	/// <summary>
	/// These setters write into the button helpers, so they can be used only after list2 and list4
	/// have been processed by SetupByGameObjectData.
	/// </summary>
	public Action<UIButton> OnSwitchStandby {
		set { teamButtons.OnSwitchStandby = value; }
	}
	/// <summary>
	/// One start action serves both the solo and the team start buttons.
	/// </summary>
	public Action OnStageStart {
		set {
			freeButtons.OnStageStart = value;
			teamButtons.OnStageStart = value;
		}
	}
	public Action OnRoomDissolution {
		set { teamButtons.OnRoomDissolution = value; }
	}
	public Action OnRoomExit {
		set { teamButtons.OnRoomExit = value; }
	}
	#endregion

	private void stageReward(StageData stage) {
		if (OnOpenStageReward != null) {
			OnOpenStageReward (stage);
		}
	}

	private void openNorm(QuestListController.StageInfo stage) {
		if (OnOpenNorm != null) {
			OnOpenNorm (stage);
		}
	}

	private void equipmentSet() {
		if (OnOpenEquipmentSet != null) {
			OnOpenEquipmentSet ();
		}
	}

	private void openOtherProfile(int index) {
		if (OnOpenOtherProfile != null) {
			OnOpenOtherProfile (index);
		}
	}

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		switch (obj.name) {
		case "list3":
			// The banner script is added to the list3 child, and its norm and reward clicks are
			// routed through this panel's callbacks. Its selection callback is left unset.
			stageBanner			= obj.obj.AddComponent<QuestStageBannerComponent>();
			stageBanner.OnOpenNormList = openNorm;
			stageBanner.OnOpenReward = stageReward;
			break;
		case "button0":
			bossTabButton		= obj.obj.GetComponent<UIButton>();
			break;
		case "button1":
			teamTabButton		= obj.obj.GetComponent<UIButton>();
			break;
		case "button6":
			equipmentSetButton	= obj.obj.GetComponent<UIButton>();
			EventDelegate.Add (equipmentSetButton.onClick, equipmentSet);
			break;
		case "text0":
			roomCodeLabel		= obj.obj.GetComponent<UILabel>();
			break;
		case "node0":
			roomCodeRoot		= obj.obj;
			break;
		case "list0":
			stageDetail			= new UIStageDetail(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list1":
			teamDetail			= new UITeamDetai(obj.obj.GetComponent<Art_GameObjectList>(), openOtherProfile);
			break;
		case "tween0":
			// tween0 and tween1 fill the OPEN and CLOSE entries that Open and Close index.
			// Dictionary.Add throws if the same key is added twice.
			anim.Add (eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			anim.Add (eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "unlock0":
			lockEquipmentSet = obj.obj;
			break;
		case "list4":
			freeButtons			= new FreePlayButtons(obj.obj);
			break;
		case "list2":
			teamButtons			= new TeamPlayButtons(obj.obj);
			break;
		case "collision":
			backGroundCollision = obj.obj;
			break;
		}
		// Any child named list5 is switched off during setup.
		if (!string.IsNullOrEmpty (obj.name) && obj.name == "list5") {
			obj.obj.SetActive (false);
		}
	}

	#region public method

	public void SetupForSingle(QuestListController.StageInfo stageInfo) {
		// Single play is treated as owner with no room code. This selects the solo buttons and the
		// boss tab and keeps stamina visible.
		SetupForMulti (stageInfo, true, string.Empty);
	}

	public void SetupForMulti(QuestListController.StageInfo stageInfo, bool isMyselfOwner, string roomCode) {
		stageBanner.Setup (stageInfo, !isMyselfOwner);
		stageDetail.Setup (stageInfo.Master);

		// Team mode is decided by the room code alone. Any non-empty code shows the team buttons,
		// the room code and the team tab.
		bool isMulti = !string.IsNullOrEmpty (roomCode);
		freeButtons.SetActive (!isMulti);
		teamButtons.SetActive (isMulti, isMyselfOwner);

		// The equipment button follows the character feature unlock, and the lock overlay shows
		// while the feature is locked.
		lockEquipmentSet.SetActive (!G.RestrictionFeature.IsUnlockCharacterBasicFeature);
		equipmentSetButton.isEnabled = G.RestrictionFeature.IsUnlockCharacterBasicFeature;

		roomCodeRoot.SetActive (isMulti);
		if (isMulti) {
			teamTabButton.isEnabled = true;
			// Setting the toggle moves to the team tab in team mode. In solo mode the boss tab is
			// selected, and the team tab cannot be clicked.
			teamTabButton.GetComponent<UIToggle> ().value = true;
			roomCodeLabel.text = roomCode;
		} else {
			teamTabButton.isEnabled = false;
			bossTabButton.GetComponent<UIToggle> ().value = true;
		}

		//clear old profile
		for (int index = 0; index < teamDetail.Count; index++) {
			// Every row is cleared, so members from an earlier room do not show until
			// UpdateRoomMember fills the rows again.
			teamDetail.ClearProfile (index);
		}
	}

	public void Open(Action onTweenEnd) {
		// The background collision turns on before the open tween. Close turns it off only after
		// its own tween ends.
		backGroundCollision.SetActive (true);
		anim[eANIMATION.OPEN].Play (onTweenEnd);
	}

	public void Close(Action onTweenEnd) {
		anim[eANIMATION.CLOSE].Play (() => {
			backGroundCollision.SetActive (false);
			// onTweenEnd may be null. It is checked only after the collision has been turned off.
			if (onTweenEnd != null) {
				onTweenEnd();
			}
		});
	}

	public void UpdateRoomMember(string ownerFriendCode, List<RoomMember> members) {
		// Rows are filled in member order up to the row count. With 2 members and 3 rows, rows 0
		// and 1 are set and row 2 is cleared, and members past the third are not shown.
		for (int teamDetailIndex = 0; teamDetailIndex < teamDetail.Count; teamDetailIndex++) {
			if (teamDetailIndex < members.Count) {
				RoomMember member = members[teamDetailIndex];
				teamDetail.SetupProfile (
					teamDetailIndex,
					member.Name,
					member.Ready,
					member.FriendCode == ownerFriendCode,
					(uint)member.Leader.HairCode,
					(uint)member.Leader.FaceCode,
					(uint)member.TotalPower);
			} else {
				teamDetail.ClearProfile (teamDetailIndex);
			}
		}
	}

	public void SwitchReady(int index, bool isReady) {
		// Out-of-range indices are ignored. For any valid index, the same isReady also updates the
		// exit and equipment buttons.
		if (0 <= index && index < teamDetail.Count) {
			teamDetail.SwitchReady (index, isReady);
			teamButtons.SwitchReadyMySelf (isReady);

			if (isReady) {
				// While ready, equipment cannot be opened. Cancelling ready restores the
				// unlock-based state.
				equipmentSetButton.isEnabled = false;
			} else {
				equipmentSetButton.isEnabled = G.RestrictionFeature.IsUnlockCharacterBasicFeature;
			}
		}
	}
	#endregion
}
