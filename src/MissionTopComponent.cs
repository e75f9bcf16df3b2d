/*
 * Builds the mission top screen from named child objects, then fills it through Setup: tab toggles
 * with alert badges, one message panel per mission type, a navigator sprite, the accept-filter
 * label and a scrolling grid of banners. SetupByGameObjectData must have run for every named
 * object before Open, Close or Setup, because they index dictionaries and fields filled there. Tab
 * clicks are only forwarded to the public actions, and the screen changes tab only when
 * SwitchMissionTab or Setup is called. Banner objects are kept in a pool and reused on each
 * refresh, and the generator makes new ones only when the pool runs short.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using Object = UnityEngine.Object;

public class MissionTopComponent : GameObjectListComponentBase
{
	/// <summary>
	/// Supplies new banner instances when UpdateBanner needs more than the pool holds, so it must
	/// be set through SetGenerator before the first refresh that grows the list.
	/// </summary>
	public interface IBannerGenerator
	{
		MissionBannerComponent Generate();
	}


	//======================================================================================================================
	private class MissionTab
	{
		public class AlertItem
		{
			public GameObject root;
			public UILabel countLabel;
		}

		public UIToggle toggle;
		public AlertItem alert = new AlertItem();

		public void SetSelected(bool isSelected) { toggle.Set(isSelected); }

		public void SetAlertActive(bool isActive) { alert.root.SetActive(isActive); }
	}


	/// <summary>
	/// Wraps one message panel. text0 is required but text1 is optional, so SetMessage skips the
	/// time text when a panel has no time label.
	/// </summary>
	private class MessageItems
	{
		public GameObject rootObject;
		public UILabel infoLabel;
		public UILabel timeLabel;

		public MessageItems(Art_GameObjectList objList)
		{
			rootObject = objList.gameObject;
			infoLabel = objList.FindByName("text0").GetComponent<UILabel>();
			var timeObject = objList.FindByName("text1");
			if(timeObject != null) timeLabel = timeObject.GetComponent<UILabel>();
		}

		public void SetMessage(string message, string timeText)
		{
			infoLabel.text = message;
			if(timeLabel != null) timeLabel.text = timeText;
		}
	}


	private GameObject collisionObject;
	/// <summary>
	/// Filled by AttachTabMenu with one entry per mission type, and UpdateMissionBadge and
	/// SwitchMissionTab index it directly.
	/// </summary>
	private Dictionary<LANRIVEX.Tables.Mission.eTYPE, MissionTab> misstionTab = new Dictionary<LANRIVEX.Tables.Mission.eTYPE, MissionTab>();
	private MissionTopComponent.IBannerGenerator bannerGenerator;
	/// <summary>
	/// Pool of banner instances. UpdateBanner reuses them in order and only ever appends, so the
	/// pool never shrinks.
	/// </summary>
	private readonly List<MissionBannerComponent> banners = new List<MissionBannerComponent>();

	private UISprite characterSprite;

	private UIGrid bannerRootGrid;
	private UIScrollView bannerScrollView;

	// タブボタン
	public System.Action OnClickEventTab;
	public System.Action OnClickMissionTab;
	public System.Action OnClickDailyTab;

	private void onClickEventTab()
	{
		if(OnClickEventTab != null)
		{
			OnClickEventTab();
		}
	}
	private void onClickMissionTab()
	{
		if(OnClickMissionTab != null)
		{
			OnClickMissionTab();
		}
	}
	private void onClickDailyTab()
	{
		if(OnClickDailyTab != null)
		{
			OnClickDailyTab();
		}
	}

	// 達成済みデータを非表示にするボタン
	public System.Action OnClickAcceptFilter;
	private UISprite acceptFilterText;
	private void onClickAcceptFilter()
	{
		if(OnClickAcceptFilter != null)
		{
			OnClickAcceptFilter();
		}
	}

	enum eANIMATION
	{
		OPEN,
		CLOSE,
	}
	private readonly Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	enum eUISTATUS
	{
		NONE,
		STANDBY,
		OPENING,
		OPENED,
		CLOSING,
		CLOSED,
	}
	/// <summary>
	/// Moves to OPENING or CLOSING when an animation starts, and to OPENED or CLOSED from that
	/// animation's completion callback.
	/// </summary>
	private eUISTATUS uiStatus = eUISTATUS.NONE;

	/// <summary>
	/// Keyed by the mission type a panel belongs to, and UpdateMessage shows only the entry for the
	/// active type.
	/// </summary>
	private readonly Dictionary<LANRIVEX.Tables.Mission.eTYPE, MessageItems> messageItems = new Dictionary<LANRIVEX.Tables.Mission.eTYPE, MessageItems>();


	//------------------------------------------------------------------
	// オブジェクト関連付け
	//------------------------------------------------------------------
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		// Called once per named child. The switch picks out the objects this screen needs and
		// ignores the rest, and each dictionary Add throws if the same name appears twice.
		base.SetupByGameObjectData(obj);

		switch(obj.name)
		{
			case "node0":
				collisionObject = obj.obj;
				break;

			case "icon0":
				characterSprite = obj.obj.GetComponent<UISprite>();
				break;

			case "grid0":
				bannerRootGrid = obj.obj.GetComponent<UIGrid>();
				GameObjectExtensions.DestroyAllChildren(bannerRootGrid.gameObject);	// プレハブ上はログインボーナスのuiが登録されているため削除しておく
				bannerRootGrid.hideInactive = true;
				// The scroll view is taken from the grid's parent, so the grid must sit directly
				// under a UIScrollView.
				bannerScrollView = obj.obj.transform.parent.gameObject.GetComponent<UIScrollView>();
				break;

			case "list0":
				AttachTabMenu(obj.obj.GetComponent<Art_GameObjectList>());
				break;

			case "list1":
				messageItems.Add(LANRIVEX.Tables.Mission.eTYPE.DAILY, new MessageItems(obj.obj.GetComponent<Art_GameObjectList>()));
				break;

			case "list2":
				messageItems.Add(LANRIVEX.Tables.Mission.eTYPE.NORMAL, new MessageItems(obj.obj.GetComponent<Art_GameObjectList>()));
				break;

			case "list3":
				messageItems.Add(LANRIVEX.Tables.Mission.eTYPE.EVENT, new MessageItems(obj.obj.GetComponent<Art_GameObjectList>()));
				break;
				
			case "button0":
				UIButton acceptFilterButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(acceptFilterButton.onClick, onClickAcceptFilter );
				break;
				
			case "icon1":
				acceptFilterText = obj.obj.GetComponent<UISprite>();
				break;

			case "tween0":
				anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;

			case "tween1":
				anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
				
			default:
				break;
		}
		//switch end
	}

	private void AttachTabMenu(Art_GameObjectList objList)
	{
		// タブコールバック追加
		// tab display,  tab onClick
		Dictionary<LANRIVEX.Tables.Mission.eTYPE, EventDelegate.Callback> tabContainer = new Dictionary<LANRIVEX.Tables.Mission.eTYPE, EventDelegate.Callback>{
			{ LANRIVEX.Tables.Mission.eTYPE.EVENT, onClickEventTab },
			{ LANRIVEX.Tables.Mission.eTYPE.NORMAL, onClickMissionTab },
			{ LANRIVEX.Tables.Mission.eTYPE.DAILY, onClickDailyTab }
		};

		// The counter pairs each dictionary entry, in enumeration order, with the buttonN, nodeN
		// and textN objects of the same index, so the list needs button0 to button2, node0 to
		// node2 and text0 to text2.
		int index = 0;
		foreach(var item in tabContainer)
		{
			UIButton button = objList.FindByName("button" + index).GetComponent<UIButton>();
			EventDelegate.Add(button.onClick, item.Value);

			MissionTab tab = new MissionTab();
			tab.toggle = button.gameObject.GetComponent<UIToggle>();
			tab.alert.root = objList.FindByName("node" + index);
			tab.alert.countLabel = objList.FindByName("text" + index).GetComponent<UILabel>();
			// The badge always reads "!", because UpdateMissionBadge only shows or hides it and
			// never writes a count.
			tab.alert.countLabel.text = "!";
			misstionTab.Add(item.Key, tab);
			index++;
		}
	}

	public void SetGenerator(MissionTopComponent.IBannerGenerator generator)
	{
		bannerGenerator = generator;
	}

	public void Open()
	{
		collisionObject.SetActive(true);
		uiStatus = eUISTATUS.OPENING;
		// The completion callback is replaced on every call, so only the latest Open sets OPENED.
		anim[eANIMATION.OPEN].OnAnimationComplete = () => {
			uiStatus = eUISTATUS.OPENED;
		};
		anim[eANIMATION.OPEN].Play();
	}
	/// <summary>
	/// True only after the open tween reports completion, not as soon as Open is called.
	/// </summary>
	public bool IsOpend { get { return (uiStatus == eUISTATUS.OPENED); } }

	public void Close()
	{
		collisionObject.SetActive(false);
		uiStatus = eUISTATUS.CLOSING;
		anim[eANIMATION.CLOSE].OnAnimationComplete = () => {
			uiStatus = eUISTATUS.CLOSED;
		};
		anim[eANIMATION.CLOSE].Play();
	}
	public bool IsClosed { get { return (uiStatus == eUISTATUS.CLOSED); } }

	public void Setup(
		LANRIVEX.Tables.Mission.eTYPE activeType,
		Dictionary<LANRIVEX.Tables.Mission.eTYPE, int> tabBadges,
		MissionTopController.eFILTER filter,
		List<LANRIVEX.Api.ActiveMasterMission> dataList
	){
		// Badges are applied before the tab switch. SwitchMissionTab already calls UpdateMessage,
		// so the final UpdateMessage repeats that step after the banners are built.
		SetupNavigator();
		UpdateMissionBadge(tabBadges);
		SwitchMissionTab(activeType);
		UpdateAcceptFilter(filter);
		UpdateBanner(dataList);
		UpdateMessage(activeType);

	}

	public void RefreshBadgeAndList(
		Dictionary<LANRIVEX.Tables.Mission.eTYPE, int> tabBadges,
		List<LANRIVEX.Api.ActiveMasterMission> dataList
	){
		UpdateMissionBadge(tabBadges);
		UpdateBanner(dataList);
	}

	/// <summary>
	/// Shows a tab's alert when its count is non-zero. tabBadges must hold a key for every tab, or
	/// the indexer throws KeyNotFoundException. Example: {EVENT:0, NORMAL:3, DAILY:0} shows only
	/// the NORMAL alert.
	/// </summary>
	public void UpdateMissionBadge(Dictionary<LANRIVEX.Tables.Mission.eTYPE, int> tabBadges)
	{
		foreach(var value in misstionTab)
		{
			value.Value.SetAlertActive((tabBadges[value.Key] != 0));
		}
	}

	public void SwitchMissionTab(LANRIVEX.Tables.Mission.eTYPE activeType)
	{
		// Only turns the chosen toggle on, and the other toggles are not changed here.
		misstionTab[activeType].SetSelected(true);
		UpdateMessage(activeType);
	}

	public void UpdateAcceptFilter(MissionTopController.eFILTER filter)
	{
		// Any filter other than UNACHIEVED or RECEIVED leaves the current sprite unchanged.
		if (filter == MissionTopController.eFILTER.UNACHIEVED)
		{
			acceptFilterText.spriteName	= "txt_missionChangeView_notClear";
		}
		else if (filter == MissionTopController.eFILTER.RECEIVED)
		{
			acceptFilterText.spriteName	= "txt_missionChangeView_clear";
		}
	}

	private void SetupNavigator()
	{
		if (LANRIVEX.Tables.Mission.IsCassNavigation()) 
		{
			characterSprite.spriteName = "spr_missionCharacter_1";
		}
		else
		{
			characterSprite.spriteName = "spr_missionCharacter_0";
		}
	}
	private void UpdateMessage(LANRIVEX.Tables.Mission.eTYPE type)
	{
		// 画面の切替
		foreach(var item in messageItems)
		{
			// Activates exactly the panel keyed by type and hides all the others.
			item.Value.rootObject.SetActive(item.Key == type);
		}

		// テキスト反映
		string message = string.Empty;
		string time = string.Empty;
		// Only DAILY fills the time text. The other types pass an empty string, and an unlisted
		// type leaves both texts empty.
		switch (type)
		{
			case LANRIVEX.Tables.Mission.eTYPE.NORMAL:
				message = G.stringsParamHolder.Param<string>(
					393421,
					1
				);    // おすすめのクエストなのだ
				break;

			case LANRIVEX.Tables.Mission.eTYPE.DAILY:
				message = G.stringsParamHolder.Param<string>(
					393417,
					1
				);  // 0時を越えるとクエストリストが更新されます
				time = TimeUntilMidnightToText();
				break;

			case LANRIVEX.Tables.Mission.eTYPE.EVENT:
				message = G.stringsParamHolder.Param<string>(
					393420,
					1
				);     // イベントた
				break;

			default:
				break;
		}

		// Throws KeyNotFoundException if no panel was registered for type, which happens when
		// list1 to list3 are not all present.
		messageItems[type].SetMessage(message, time);
	}

	/// <summary>
	/// Formats the remaining time until the next 00:00 of the game clock as hours and minutes,
	/// dropping the seconds. Example: at 21:35:20 the next midnight is 2:24:40 away, so the text is
	/// "02:24".
	/// </summary>
	private string TimeUntilMidnightToText()
	{
		var nowDateTime = G.gameDateTime.Now;

		DateTime tommorrowDateTime = nowDateTime.AddDays(1);
		DateTime midnight = new DateTime(tommorrowDateTime.Year, tommorrowDateTime.Month, tommorrowDateTime.Day, 0, 0, 0);

		var ts = midnight - G.gameDateTime.Now;
		return string.Format("{0:d2}:{1:d2}", ts.Hours, ts.Minutes);
	}

	public void UpdateBanner(List<LANRIVEX.Api.ActiveMasterMission> dataList)
	{ 
		// Every pooled banner is reset first, so any banner this list leaves unfilled stays in its
		// reset state.
		foreach(var banner in banners)
		{
			banner.Reset();
		}

		int bannerCount = banners.Count;
		int refreshIndex = 0;
		for(int i =0; i < dataList.Count; i++)
		{
			var data = dataList[i];
			// Hidden entries use up no banner, so data indices and pool indices can drift apart.
			// Example: with 3 pooled banners and 5 entries where entry 2 is hidden, entries 0, 1
			// and 3 refill the pool and entry 4 generates a fourth banner.
			if (data.IsHide)
			{
				continue;
			}

			if(refreshIndex < bannerCount)
			{
				banners[refreshIndex].Setup(data);
				refreshIndex++;
			}
			else
			{
				var banner = bannerGenerator.Generate();
				banner.Setup(data);
				banner.gameObject.layer = bannerRootGrid.gameObject.layer;	// 親のレイヤーを設定
				banner.transform.SetParentAndReset(bannerRootGrid.transform);
				banners.Add(banner);
			}
		}
		//for end

		// GridComponent.csのIsActiveChild()でtransform.localPositionを参照しているので、localPositionをリセットしてはいけない。
		// バナーが削除されずに追加されるようになったので、reposition()を2回必要としなくなったがここで明示的にコールバックを削除しておく。
		bannerRootGrid.onReposition = null;
		bannerRootGrid.hideInactive = true;	// 非表示のオブジェクトは配置しない
		bannerRootGrid.enabled	= true;
		bannerRootGrid.Reposition();		// 配置を更新

		// ビューをリセット
		bannerScrollView.SetDragAmount(0,0,true);
		// Runs after Reposition so the scroll position is recalculated against the new layout,
		// with the drag amount already set back to the start.
		bannerScrollView.ResetPosition();
	}

	/// <summary>
	/// Applies the lock to every banner currently in the pool, including banners that were only
	/// reset in the last refresh.
	/// </summary>
	public void SetLockRewardGetButton(bool isLock) {
		foreach(var banner in banners)
		{
			banner.SetRewardButtonLock(isLock);		// ロック
		}
	}
}
