/*
 * Lists quest areas as a scrollable grid of banner components and raises callbacks when a tab or
 * an area is tapped. Setup picks the heading sprite for the mode, selects the main scenario tab,
 * locks or unlocks the event tab, and then fills the grid through SwitchTab. Banners are kept in a
 * pool that only grows: UpdateBanner reuses them by index, creates missing ones from a prefab that
 * is loaded once, and hides the surplus with Clear. Open and Close only play the stored tweens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestAreaSelectComponent : GameObjectListComponentBase
{
	public enum eMODE
	{
		FREEPLAY,
		ROOMCREATE,
		ROOMSEARCH
	}

	private enum eANIMATION
	{
		OPEN,
		CLOSE
	}

	private const string bannerPrefabName = "UI/Common/Component/pre_Grp_areaBanner";

	private UISprite playStyleSprite;

	private UIButton mainScenarioTab;

	private UIButton eventTab;

	private UIGrid bannerRootGrid;

	private UIScrollView bannerScrollView;

	private GameObject eventLockIcon;

	private UILabel eventLockLabel;

	/// <summary>
	/// The three public actions are invoked only when non-null, so leaving one unset makes the
	/// matching tap do nothing.
	/// </summary>
	public Action OnNormalTab;

	public Action OnEventTab;

	public Action<QuestListController.AreaInfo> OnSelectedArea;

	private Dictionary<QuestAreaSelectComponent.eANIMATION, Art_UIPlayTweens> anim = new Dictionary<QuestAreaSelectComponent.eANIMATION, Art_UIPlayTweens>();

	private GameObject bannerPrefab;

	/// <summary>
	/// After an update, index i holds the banner shown for activeAreaList[i]. Entries past the list
	/// count are hidden, not removed.
	/// </summary>
	private List<QuestAreaBannerComponent> banners = new List<QuestAreaBannerComponent>();

	private void clickNormalTab()
	{
		if (this.OnNormalTab != null)
		{
			this.OnNormalTab();
		}
	}

	private void clickEventTab()
	{
		if (this.OnEventTab != null)
		{
			this.OnEventTab();
		}
	}

	private void clickSelectedArea(QuestListController.AreaInfo info)
	{
		if (this.OnSelectedArea != null)
		{
			this.OnSelectedArea(info);
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		string name;
		if ((name = obj.name) != null)
		{
			switch (name)
			{
			case "icon0":
				this.playStyleSprite = obj.obj.GetComponent<UISprite>();
				break;
			case "button0":
				this.mainScenarioTab = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(this.mainScenarioTab.onClick, new EventDelegate.Callback(this.clickNormalTab));
				break;
			case "button1":
				this.eventTab = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(this.eventTab.onClick, new EventDelegate.Callback(this.clickEventTab));
				break;
			case "grid0":
				this.bannerRootGrid = obj.obj.GetComponent<UIGrid>();
				// Removes whatever children the grid starts with, so it holds only banners made by
				// Generate.
				this.bannerRootGrid.gameObject.DestroyAllChildren();
				break;
			case "grid1":
				UnityEngine.Object.Destroy(obj.obj);
				break;
			case "tween0":
				this.anim.Add(QuestAreaSelectComponent.eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				this.anim.Add(QuestAreaSelectComponent.eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "unlock0":
				this.eventLockIcon = obj.obj;
				// unlock0 must carry an Art_GameObjectList with a text0 label; the label is looked
				// up once, here.
				this.eventLockLabel = this.eventLockIcon.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>();
				break;
			case "scrollview":
				this.bannerScrollView = obj.obj.GetComponent<UIScrollView>();
				break;
			}
		}
	}

	/// <summary>
	/// Loads the prefab from Resources on the first call only and reuses the cached reference
	/// afterwards. The banner component is added to each new instance rather than expected on the
	/// prefab.
	/// </summary>
	private QuestAreaBannerComponent Generate()
	{
		if (this.bannerPrefab == null)
		{
			this.bannerPrefab = (UnityEngine.Resources.Load("UI/Common/Component/pre_Grp_areaBanner") as GameObject);
		}
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.bannerPrefab);
		return gameObject.AddComponent<QuestAreaBannerComponent>();
	}

	public void Setup(QuestAreaSelectComponent.eMODE mode, List<QuestListController.AreaInfo> activeAreaList)
	{
		// A mode outside the three cases leaves the sprite name unchanged.
		switch (mode)
		{
		case QuestAreaSelectComponent.eMODE.FREEPLAY:
			this.playStyleSprite.spriteName = "txt_freePlay";
			break;
		case QuestAreaSelectComponent.eMODE.ROOMCREATE:
			this.playStyleSprite.spriteName = "txt_big_roomCreate";
			break;
		case QuestAreaSelectComponent.eMODE.ROOMSEARCH:
			this.playStyleSprite.spriteName = "txt_big_joinRoomList";
			break;
		}
		// The main scenario tab's toggle is switched on every time, whatever tab was selected
		// before.
		this.mainScenarioTab.GetComponent<UIToggle>().value = true;
		this.UnlockEventTab(G.RestrictionFeature.IsUnlockStageSelectFeature);
		this.SwitchTab(activeAreaList);
	}

	public void Open(Action onTweenEnd)
	{
		this.anim[QuestAreaSelectComponent.eANIMATION.OPEN].Play(onTweenEnd);
	}

	public void Close(Action onTweenEnd)
	{
		this.anim[QuestAreaSelectComponent.eANIMATION.CLOSE].Play(onTweenEnd);
	}

	public void SwitchTab(List<QuestListController.AreaInfo> activeAreaList)
	{
		// The banners change only after the coroutine's first end-of-frame wait, not during this
		// call.
		base.StartCoroutine(this.UpdateBanner(activeAreaList));
	}

	private void UnlockEventTab(bool isUnlock)
	{
		this.eventLockIcon.SetActive(!isUnlock);
		// Disabling the collider stops taps from reaching the event tab while the lock icon is
		// visible. The label text is set in both states.
		this.eventTab.GetComponent<Collider>().enabled = isUnlock;
		this.eventLockLabel.text = G.stringsParamHolder.Param<string>(3276853u, 1);
	}

	private IEnumerator UpdateBanner(List<QuestListController.AreaInfo> activeAreaList)
	{
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < activeAreaList.Count; i++)
		{
			QuestAreaBannerComponent component;
			// Example: with 5 pooled banners and 3 areas, indices 0-2 are reused and 3-4 are
			// cleared below. With 2 banners and 4 areas, 0-1 are reused and 2-3 are created,
			// parented under the grid and hooked to clickSelectedArea.
			if (i < this.banners.Count)
			{
				component = this.banners[i];
			}
			else
			{
				component = this.Generate();
				component.transform.SetParentAndReset(this.bannerRootGrid.transform);
				component.OnClick = new Action<QuestListController.AreaInfo>(this.clickSelectedArea);
				this.banners.Add(component);
			}
			component.Setup(activeAreaList[i]);
		}
		if (activeAreaList.Count < this.banners.Count)
		{
			for (int j = activeAreaList.Count; j < this.banners.Count; j++)
			{
				this.banners[j].Clear();
			}
		}
		// The scroll view is reset and the grid enabled first. Reposition then runs one frame
		// later, after the banners set up or hidden in this pass have existed for a frame.
		this.bannerScrollView.ResetPosition();
		this.bannerRootGrid.enabled = true;
		yield return new WaitForEndOfFrame();
		this.bannerRootGrid.Reposition();
	}
}
