/*
 * Friend banner scroll list built on the single-prefab list view: it supplies the banner prefab,
 * and each cloned row gets a FriendBannerComponent filled from its Friend.
 */
using UniLinq;
using UnityEngine;
using LANRIVEX.Api;
/// <summary>
/// フレンドバナーのリストを管理する
/// </summary>
public class FriendBannerListComponent : StandardSinglePrefabScrollListView<Friend>
{
	private GameObject friendBannerPrefab;

	public void Initialize(UIGrid grid, UIScrollView scrollview)
	{
		this.Initialize(grid, scrollview, FriendBannerComponent.Prefab);
	}

	public override void OnClonedPrefab(Friend friend, GameObject clone)
	{		
		base.OnClonedPrefab(friend ,clone);
		var bannerComponent = clone.AddComponent<FriendBannerComponent>();
		// The friend mark is set when this FriendCode appears in the model's current friends.
		bannerComponent.SetData(friend, G.FriendModel.CurrentFriends.Value.Any(item => item.FriendCode == friend.FriendCode));
	}
}
