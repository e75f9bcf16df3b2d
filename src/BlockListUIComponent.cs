/*
 * Shows the blocked users as a grid of friend banners and lets each of them be unblocked. Setup
 * picks the scroll view, grid and count label out of the panel's named objects. UpdateBlockingUser
 * clears the grid and adds one banner per user from the model. It wires each banner's second
 * button to the unblock request and passes UpdateBlockingUser as that request's callback, so the
 * list can be rebuilt after an unblock.
 */
using System;
using UnityEngine;
using UniRx;
using LANRIVEX.Api;

/// <summary>
/// Block list tab: one banner per blocked user with a button that lifts the block.
/// </summary>
public class BlockListUIComponent : GameObjectListComponentBase
{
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
		}
	}

	/// <summary>
	/// Rebuilds the rows from G.BlockListModel.BlockingUsers.
	/// </summary>
	public void UpdateBlockingUser()
	{
		var users = G.BlockListModel.BlockingUsers.Value;
		grid.gameObject.DestroyAllChildren();

		var prefab = FriendBannerComponent.Prefab;
		foreach (var user in users)
		{
			var banner = NGUITools.AddChild(grid.gameObject, prefab).AddComponent<FriendBannerComponent>();
			banner.SetData(user, G.FriendModel.IsFriend(user));

			var friendCode = user.FriendCode;
			banner.CurrentGameObjectList.FindByName("button1").GetComponent<UIButton>().ClickAsObservable().Subscribe(_ =>
			{
				G.BlockListModel.UserUnBlockUser(friendCode, UpdateBlockingUser);
			}).AddTo(banner);
		}

		countLabel.text = users.Count.ToString();
		scrollview.ResetPosition();
		UIGridExtensions.DelayReposition(grid);
	}
}
