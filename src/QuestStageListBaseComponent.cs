/*
 * A base for difficulty-tabbed stage lists that keeps three parallel lists: the tabs in
 * tabControl, their alert objects and their difficulties, all in AddTab call order. Lookups turn a
 * difficulty into a tab index by that order, and a tab switch turns the index back into a
 * difficulty for OnSelectTab. The reward and norm helpers let subclasses forward clicks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;


public class QuestStageListBaseComponent : GameObjectListComponentBase {

	#region variable
	//controller
	protected UIScrollBannerControl bannerControl;
	protected UITabControl tabControl = new UITabControl();
	private List<GameObject> tabAlertObjects = new List<GameObject>();
	private List<eSTAGE_DIFFICULTY> tabType = new List<eSTAGE_DIFFICULTY>();

	//callback

	public Action<eSTAGE_DIFFICULTY> OnSelectTab;
	public Action<StageData> OnOpenStageReward;
	public Action<QuestListController.StageInfo> OnOpenNorm;
	#endregion

	#region private method

	protected void stageReward(StageData stage) {
		if (OnOpenStageReward != null) {
			OnOpenStageReward (stage);
		}
	}

	protected void openNorm(QuestListController.StageInfo stage) {
		if (OnOpenNorm != null) {
			OnOpenNorm (stage);
		}
	}

	protected void AddTab (eSTAGE_DIFFICULTY difficulty, GameObject tabObj, GameObject tabAlert) {
		tabControl.AddTab (tabObj, onSwtichTab);
		tabAlertObjects.Add (tabAlert);
		tabType.Add (difficulty);
	}

	protected void SetDefaultTab (eSTAGE_DIFFICULTY difficulty) {
		// FindIndex returns -1 for a difficulty that was never added with AddTab.
		int index = tabType.FindIndex ((eSTAGE_DIFFICULTY dif) => dif == difficulty);
		tabControl.SetDefaultTab (index);
	}

	protected void LockTab (eSTAGE_DIFFICULTY difficulty, bool isLock) {
		int index = tabType.FindIndex ((eSTAGE_DIFFICULTY dif) => dif == difficulty);
		tabControl.SetEnable (index, !isLock);
		// A locked tab is disabled and shows its alert object, and unlocking reverses both.
		tabAlertObjects [index].SetActive (isLock);
	}

	private void onSwtichTab(int index) {
		if (OnSelectTab != null) {
			// The index comes from tabControl and matches tabType, because AddTab appends to both
			// together.
			OnSelectTab (tabType [index]);
		}
	}

	#endregion
}
