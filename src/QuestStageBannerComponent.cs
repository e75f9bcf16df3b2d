/*
 * Shows one stage as a banner and reports clicks on it. The list base hands each named child to
 * SetupByGameObjectData, which caches the labels, icons and sprites by name and wires the reward
 * and norm buttons. After that, the banner's own UIButton is hooked up to report selection. Setup
 * fills the cached widgets from one StageInfo and keeps that info, so the three click handlers can
 * pass it, or its Master, to whichever callbacks the owner assigned.
 */
using System;
using UnityEngine;

public class QuestStageBannerComponent : GameObjectListComponentBase {
	public static readonly string bannerPrefabName = "UI/Common/Component/pre_Grp_stageBanner";

	/// <summary>
	/// Loads the prefab from Resources on every call. Because of the as cast, the result is null if
	/// the asset is missing or is not a GameObject.
	/// </summary>
	public static GameObject LoadBannerPrefab() {
		return Resources.Load(bannerPrefabName) as GameObject;
	}

	#region variable

	private UIButton bannerButton;

	private UILabel titleLabel;

	private GameObject newIcon;

	private GameObject clearIcon;

	private UISprite difficultySprite;

	private UILabel staminaLabel;

	private UIButton normButton;

	private UISprite normIconSprite;

	private UISprite playModeSprite;
	private GameObject lockIcon;

	private QuestListController.StageInfo stageInfo;


	//callback;

	public Action<QuestListController.StageInfo> OnOpenNormList;
	public Action<LANRIVEX.Tables.StageData> OnOpenReward;
	public Action<QuestListController.StageInfo> OnSelectBanner;
	#endregion

	#region private method

	private void openNorm() {
		// Stages with no norm missions open nothing, so the norm list callback fires only when
		// there is at least one mission to show.
		if (stageInfo.NormMissions.Count == 0) {
			return;
		}
		if (OnOpenNormList != null) {
			OnOpenNormList (stageInfo);
		}
	}

	private void openReward() {
		if (OnOpenReward != null) {
			OnOpenReward (stageInfo.Master);
		}
	}

	private void onClickBanner() {
		if (OnSelectBanner != null) {
			OnSelectBanner (stageInfo);
		}
	}
	#endregion

	#region override method
	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		switch (obj.name) {
		case "text0":
			titleLabel = obj.obj.GetComponent<UILabel> ();
			break;
		case "icon0":
			newIcon = obj.obj;
			break;
		case "icon1":
			clearIcon = obj.obj;
			break;
		case "icon2":
			difficultySprite = obj.obj.GetComponent<UISprite> ();
			break;
		case "text1":
			staminaLabel = obj.obj.GetComponent<UILabel> ();
			break;
		case "button0":
			// The reward button is only wired to openReward and is not kept in a field.
			UIButton rewardButton = obj.obj.GetComponent<UIButton> ();
			EventDelegate.Add (rewardButton.onClick, openReward);
			break;
		case "button1":
			// The button1 object carries both the crown sprite and the norm button, so both fields
			// point at the same child.
			normIconSprite = obj.obj.GetComponent<UISprite> ();

			normButton = obj.obj.GetComponent<UIButton> ();

			EventDelegate.Add (normButton.onClick, openNorm);
			break;
		case "icon6":
			playModeSprite = obj.obj.GetComponent<UISprite> ();
			break;
		case "node0":
			lockIcon = obj.obj;
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList ()
	{
		// The click target is the banner's own object, not a child. Without a UIButton there, the
		// banner cannot be selected, and Setup skips the enable toggle.
		bannerButton = GetComponent<UIButton> ();
		if (bannerButton != null) {
			EventDelegate.Add (bannerButton.onClick, onClickBanner);
		}
	}
	#endregion

	#region public method

	public void Setup (QuestListController.StageInfo info, bool roomMember) {
		gameObject.SetActive (true);
		this.stageInfo = info;
		titleLabel.text = info.Master.name;

		// Status is a single value, so at most one badge shows. Any status other than NEW or
		// CLEARED hides both.
		newIcon.SetActive (info.status == eSTAGE_USERSTATUS.NEW);
		clearIcon.SetActive (info.status == eSTAGE_USERSTATUS.CLEARED);

		// A difficulty outside these three cases leaves the sprite from the previous Setup in
		// place.
		switch (info.Master.stage_difficulty) {
		case LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY:
			difficultySprite.spriteName = "txt_stageDifficulty_0";
			break;
		case LANRIVEX.Tables.eSTAGE_DIFFICULTY.NORMAL:
			difficultySprite.spriteName = "txt_stageDifficulty_1";
			break;
		case LANRIVEX.Tables.eSTAGE_DIFFICULTY.HARD:
			difficultySprite.spriteName = "txt_stageDifficulty_2";
			break;
		}
		// Stamina cost is hidden for room members. The text is still written, so it is correct
		// whenever the label is shown.
		staminaLabel.gameObject.SetActive (!roomMember);
		staminaLabel.text = info.Master.stamina.ToString ();

		// The crown sprite is chosen by the cleared count. For example, 2 cleared norm missions
		// gives ico_crown_2.
		normIconSprite.spriteName = "ico_crown_" + this.stageInfo.ClearedNormMissionCount.ToString ();

		playModeSprite.spriteName = info.Master.IsBossStage ? "txt_multi_Multi" : "txt_multi_single";

		if (bannerButton != null) {
			// A locked stage cannot be clicked and shows the lock node instead.
			bannerButton.isEnabled = !info.IsLock;
		}
		if (lockIcon != null) {
			lockIcon.SetActive (info.IsLock);
		}
	}

	public void Clear () {
		gameObject.SetActive (false);
		this.stageInfo = null;
		titleLabel.text = string.Empty;
	}
	#endregion

}
