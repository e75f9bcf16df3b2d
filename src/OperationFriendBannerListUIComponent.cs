using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using LANRIVEX.Api;

/// <summary>
/// Friend banners with operation buttons (approve, reject, withdraw); a tap reports the button and
/// the friend of its row through OnBannerButton.
/// </summary>
public class OperationFriendBannerListUIComponent : StandardSinglePrefabScrollListView<Friend>
{
	public enum ButtonType
	{
		ApprovalButton,
		RejectButton,
		WithdrawButton,
	}

	/// <summary>
	/// Button nodes of a banner, by type.
	/// </summary>
	private static readonly Dictionary<ButtonType, string> buttonNames = new Dictionary<ButtonType, string>()
	{
		{ ButtonType.ApprovalButton, "button1" },
		{ ButtonType.RejectButton, "button2" },
		{ ButtonType.WithdrawButton, "button3" },
	};

	public Action<ButtonType, Friend> OnBannerButton;

	private List<ButtonType> activeButtons;

	/// <summary>
	/// Only the given buttons show on each row.
	/// </summary>
	public void Initialize(UIGrid grid, UIScrollView scrollview, List<ButtonType> buttons)
	{
		activeButtons = buttons;
		this.Initialize(grid, scrollview, FriendBannerComponent.Prefab);
	}

	public override void OnClonedPrefab(Friend friend, GameObject clone)
	{
		base.OnClonedPrefab(friend, clone);
		var banner = clone.AddComponent<FriendBannerComponent>();
		banner.SetData(friend, G.FriendModel.IsFriend(friend));

		foreach (var pair in buttonNames)
		{
			var buttonObject = banner.CurrentGameObjectList.FindByName(pair.Value);
			buttonObject.SetActive(activeButtons.Contains(pair.Key));
			var type = pair.Key;
			buttonObject.GetComponent<UIButton>().ClickAsObservable().Subscribe(_ =>
			{
				if (OnBannerButton != null)
				{
					OnBannerButton(type, friend);
				}
			}).AddTo(banner);
		}
	}
}
