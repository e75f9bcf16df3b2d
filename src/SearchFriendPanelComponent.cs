/*
 * Runs the friend search panel. It has a name tab and an ID tab, each backed by a view component
 * added during setup, plus open and close tweens and friend count labels. Each tab toggle writes
 * currentTab, and a subscription made in Awake activates only the matching view. Open and Close
 * just play the tweens, if they exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class SearchFriendPanelComponent : GameObjectListComponentBase
{
	private UIButton closeButton;
	public SearchNameTabViewComponent SearchNameTabView;
	public SearchFriendCodeTabViewComponent SearchFriendCodeView;
	public UILabel CurrentFriendCount;
	public UILabel LimitFriendCount;

	public enum AnimationType
	{
		Open,
		Close
	}

	public enum TabType
	{
		SearchId,
		SearchName
	}

	/// <summary>
	/// Filled during setup; Add throws if the same child name appears twice.
	/// </summary>
	private Dictionary<AnimationType, Art_UIPlayTweens> animations = new Dictionary<AnimationType, Art_UIPlayTweens>();
	private Dictionary<TabType, UIToggle> tabs = new Dictionary<TabType, UIToggle>();
	private ReactiveProperty<TabType> currentTab = new ReactiveProperty<TabType> ();

	public static string PrefabPath {
		get {
			return "UI/Common/Component/pre_Pnl_Friend_Search";
		}
	}
		
	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch (obj.name) {
		case "list0":
			tabs.Add (TabType.SearchName, obj.GetComponent<Art_GameObjectList> ().FindByName ("button0").GetComponent<UIToggle> ());
			tabs.Add (TabType.SearchId, obj.GetComponent<Art_GameObjectList> ().FindByName ("button1").GetComponent<UIToggle> ());
			// Any emission sets the tab, whatever value is emitted.
			tabs[TabType.SearchId].ActiveAsObservable ().Subscribe (_ => {
				currentTab.Value = TabType.SearchId;
			}).AddTo (this);
			tabs[TabType.SearchName].ActiveAsObservable ().Subscribe (_ => {
				currentTab.Value = TabType.SearchName;
			}).AddTo (this);

			break;

		case "list1":
			SearchNameTabView = obj.obj.AddComponent<SearchNameTabViewComponent>();

			break;

		case "list2":
			SearchFriendCodeView = obj.obj.AddComponent<SearchFriendCodeTabViewComponent>();

			break;

		case "text0":
			CurrentFriendCount = obj.GetComponent<UILabel>();

			break;

		case "text1":
			LimitFriendCount = obj.GetComponent<UILabel>();

			break;

		case "tween0":
			animations.Add (AnimationType.Open, obj.GetComponent<Art_UIPlayTweens> ());

			break;

		case "tween1":
			animations.Add (AnimationType.Close, obj.GetComponent<Art_UIPlayTweens> ());

			break;

		case "button0":
			closeButton = obj.GetComponent<UIButton>();
			// Closing only plays the close tween and does not deactivate the panel here.
			closeButton.ClickAsObservable().Subscribe(_ => {
				Close();
			}).AddTo(this);

			break;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		// Null checks cover views not yet added. The property starts as SearchId, the first enum
		// value, so the subscription first shows the ID view; the next assignment then switches to
		// the name view.
		currentTab.Subscribe (state => {
			if (SearchNameTabView != null) {
				SearchNameTabView.gameObject.SetActive (state == TabType.SearchName);
			}
			if (SearchFriendCodeView != null) {
				SearchFriendCodeView.gameObject.SetActive (state == TabType.SearchId);
			}
		}).AddTo (this);
		currentTab.Value = TabType.SearchName;
	}

	public void Open ()
	{
		// Does nothing when no open tween was bound.
		if(animations.ContainsKey(AnimationType.Open))
		{
			animations[AnimationType.Open].Play();
		}
	}

	public void Close ()
	{
		if(animations.ContainsKey(AnimationType.Close))
		{
			animations[AnimationType.Close].Play();
		}
	}
}
