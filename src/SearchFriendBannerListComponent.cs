using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniLinq;
using LANRIVEX.Api;

/// <summary>
/// Result list shared by the friend search tabs: one friend banner per player found, each with a
/// request button that is off for players already friends or already asked.
/// </summary>
public class SearchFriendBannerListComponent : GameObjectListComponentBase
{
	public Action<Friend> OnFriendRequest;

	public List<Friend> SearchedFriendList { get; private set; }

	private UIGrid grid;
	private UIScrollView scrollview;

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
		}
	}

	/// <summary>
	/// Rebuilds the rows from the searched players; applyingFriends are the requests already sent.
	/// </summary>
	public void UpdateUI(List<Friend> searchedFriends, List<Friend> applyingFriends)
	{
		SearchedFriendList = searchedFriends;
		grid.gameObject.DestroyAllChildren();

		var prefab = FriendBannerComponent.Prefab;
		foreach (var friend in searchedFriends)
		{
			var banner = NGUITools.AddChild(grid.gameObject, prefab).AddComponent<FriendBannerComponent>();
			bool isFriend = G.FriendModel.IsFriend(friend);
			banner.SetData(friend, isFriend);

			var requestButton = banner.CurrentGameObjectList.FindByName("button1").GetComponent<UIButton>();
			requestButton.isEnabled = !isFriend && !applyingFriends.Any(applying => applying.FriendCode == friend.FriendCode);
			var target = friend;
			requestButton.ClickAsObservable().Subscribe(_ =>
			{
				if (OnFriendRequest != null)
				{
					OnFriendRequest(target);
				}
			}).AddTo(banner);
		}

		scrollview.ResetPosition();
		UIGridExtensions.DelayReposition(grid);
	}
}
