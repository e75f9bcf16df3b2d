using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using LANRIVEX.Api;

/// <summary>
/// Friend request panel with two tabs: requests received (approve or reject) and requests sent
/// (withdraw one or all), and the friend count against its limit.
/// </summary>
public class ManageFriendRequestPanelComponent : GameObjectListComponentBase
{
	public FriendRequestTabViewComponent ApprovalTabView;
	public FriendRequestTabViewComponent ApplyingTabView;
	public UILabel CurrentFriendCount;
	public UILabel LimitFriendCount;

	private enum AnimationType
	{
		Open,
		Close
	}

	private enum TabType
	{
		Approval,
		Applying
	}

	private Dictionary<AnimationType, Art_UIPlayTweens> animations = new Dictionary<AnimationType, Art_UIPlayTweens>();
	private ReactiveProperty<TabType> currentTab = new ReactiveProperty<TabType>();

	public static string PrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Pnl_Friend_Request";
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "list0":
				var tabList = obj.GetComponent<Art_GameObjectList>();
				tabList.FindByName("button0").GetComponent<UIToggle>().ActiveAsObservable().Subscribe(_ =>
				{
					currentTab.Value = TabType.Approval;
				}).AddTo(this);
				tabList.FindByName("button1").GetComponent<UIToggle>().ActiveAsObservable().Subscribe(_ =>
				{
					currentTab.Value = TabType.Applying;
				}).AddTo(this);
				break;
			case "list1":
				ApprovalTabView = obj.obj.AddComponent<FriendRequestTabViewComponent>();
				ApprovalTabView.Initialize(new List<OperationFriendBannerListUIComponent.ButtonType>
				{
					OperationFriendBannerListUIComponent.ButtonType.ApprovalButton,
					OperationFriendBannerListUIComponent.ButtonType.RejectButton,
				});
				break;
			case "list2":
				ApplyingTabView = obj.obj.AddComponent<FriendRequestTabViewComponent>();
				ApplyingTabView.Initialize(new List<OperationFriendBannerListUIComponent.ButtonType>
				{
					OperationFriendBannerListUIComponent.ButtonType.WithdrawButton,
				});
				break;
			case "text0":
				CurrentFriendCount = obj.GetComponent<UILabel>();
				break;
			case "text1":
				LimitFriendCount = obj.GetComponent<UILabel>();
				break;
			case "tween0":
				animations.Add(AnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				animations.Add(AnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "button0":
				obj.GetComponent<UIButton>().ClickAsObservable().Subscribe(_ =>
				{
					Close();
				}).AddTo(this);
				break;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		currentTab.Subscribe(state =>
		{
			if (ApprovalTabView != null)
			{
				ApprovalTabView.gameObject.SetActive(state == TabType.Approval);
			}
			if (ApplyingTabView != null)
			{
				ApplyingTabView.gameObject.SetActive(state == TabType.Applying);
			}
		}).AddTo(this);
	}

	public void Open()
	{
		if (animations.ContainsKey(AnimationType.Open))
		{
			animations[AnimationType.Open].Play();
		}
	}

	public void Close()
	{
		if (animations.ContainsKey(AnimationType.Close))
		{
			animations[AnimationType.Close].Play();
		}
	}
}

/// <summary>
/// One tab of the friend request panel: the banner list, the withdraw-all button and the request
/// count.
/// </summary>
public class FriendRequestTabViewComponent : GameObjectListComponentBase
{
	public OperationFriendBannerListUIComponent FriendBannerList;
	public UIButton AllWithdrawButton;

	private UIGrid grid;
	private UIScrollView scrollview;
	private UILabel countLabel;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "scrollview":
				scrollview = obj.GetComponent<UIScrollView>();
				break;
			case "grid":
				grid = obj.GetComponent<UIGrid>();
				break;
			case "text0":
				countLabel = obj.GetComponent<UILabel>();
				break;
			case "button0":
				AllWithdrawButton = obj.GetComponent<UIButton>();
				break;
		}
	}

	public void Initialize(List<OperationFriendBannerListUIComponent.ButtonType> buttons)
	{
		FriendBannerList = gameObject.AddComponent<OperationFriendBannerListUIComponent>();
		FriendBannerList.Initialize(grid, scrollview, buttons);
	}

	/// <summary>
	/// Shows the requests; the withdraw-all button is on only while there is one to withdraw.
	/// </summary>
	public void Show(List<Friend> friends)
	{
		countLabel.text = friends.Count.ToString();
		AllWithdrawButton.isEnabled = friends.Count > 0;
		FriendBannerList.UpdateObjectList(friends);
	}

	/// <summary>
	/// The requests a fetch answered. The fetch has set the model's list first, whose subscription
	/// shows them (Show), so the rows are not built again here.
	/// </summary>
	public void SetData(List<Friend> friends)
	{
		countLabel.text = friends.Count.ToString();
	}
}
