/*
 * Drives the friend list frame. Setup binds the count labels, scroll view, grid, alert icon,
 * buttons and sort popup by child name. Awake then configures sorting and writes the friend limit,
 * so popuplist, icon1, grid and text1 must all be bound before Awake. UpdateFriendList rebuilds
 * the grid one frame later: it removes the old banners, adds one banner per friend, resets the
 * scroll position, schedules a delayed reposition and shows the count.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UniLinq;
using LANRIVEX.Api;
/// <summary>
/// フレンドリストの大枠部分の処理を司る
/// </summary>
public class FriendListComponent : GameObjectListComponentBase
{
	private GameObject friendBannerPrefab;

	private UILabel currentFriendCount;
	private UILabel limitFriendCount;
	private UIGrid grid;

	public UISprite ApprovalAlertIcon;

	private UISprite sortOrderNameSprite;
	private FriendListSortButtonComponent friendlistSortButton;
	public UIPopupList sortPopupListButton;

	public UIButton OpenSearchFriendButton { get;private set;}
	public UIButton OpenManageFriendRequestButton { get; private set; }

	private UIScrollView scrollview;
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch ( obj.name )
		{
			case "text0":
				this.currentFriendCount = obj.GetComponent<UILabel>();
				break;

			case "text1":
				this.limitFriendCount = obj.GetComponent<UILabel>();
				break;

			case "scrollview":
				this.scrollview = obj.GetComponent<UIScrollView>();
				break;

			case "grid":
				this.grid = obj.GetComponent<UIGrid>();
				break;

			case "icon0":
				this.ApprovalAlertIcon = obj.GetComponent<UISprite>();
				break;

			case "icon1":
				this.sortOrderNameSprite = obj.GetComponent<UISprite>();
				break;

			case "button0":
				this.OpenManageFriendRequestButton = obj.GetComponent<UIButton>();
				break;

			case "button1":
				this.OpenSearchFriendButton = obj.GetComponent<UIButton>();
				break;

			case "popuplist":
				this.sortPopupListButton = obj.GetComponent<UIPopupList>(); ;
				// The sort component is added to the popup's own object, and it stays unconfigured
				// until Awake calls Initialize on it.
				friendlistSortButton = this.sortPopupListButton.gameObject.AddComponent<FriendListSortButtonComponent>();
				break;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		this.friendBannerPrefab = FriendBannerComponent.Prefab;


		//ソートオーダーを使えるようにしておく
		this.friendlistSortButton.Initialize(this.sortOrderNameSprite, this.sortPopupListButton,this.grid);
		this.limitFriendCount.text = Constants.FRIENDSHIP_MAXIMUM.ToString();
	}

    public void UpdateFriendList( List<Friend> friends )
	{
		// TimerFrame(1) followed by FirstOrDefault runs the rebuild once, on the next Update
		// frame. AddTo cancels it if this component is destroyed first. The friends list is read
		// at that later frame, so changes made to it in between are shown.
		Observable.TimerFrame(1, FrameCountType.Update).FirstOrDefault().Subscribe(_ =>
		 {
			 //子オブジェクトを一度削除
			 this.grid.gameObject.DestroyAllChildren();

			 //リストを表示
			 foreach (var friend in friends)
			 {
				 var friendBannerObject = NGUITools.AddChild(this.grid.gameObject, this.friendBannerPrefab);
				 var FriendBannerObjects = friendBannerObject.AddComponent<FriendBannerComponent>();
				 // The friend mark is true when the friend code appears in the model's current
				 // friends.
				 FriendBannerObjects.SetData(friend, G.FriendModel.CurrentFriends.Value.Any(item => item.FriendCode == friend.FriendCode));
			 }

			 this.scrollview.ResetPosition(); //リストを戻す
			 UIGridExtensions.DelayReposition(grid);	//grid更新→ドラッグ可能とバナー描画を同時実行するとエラーが出る為、1フレーム遅らせる

			 //プレイヤーの情報を更新
			 this.currentFriendCount.text = friends.Count.ToString();
		 }).AddTo(this);
	}
}
