/*
 * Connects a friend-list screen to the reactive lists held in G.FriendModel. It covers the main
 * list view, a search panel with name and friend-code tabs, and a panel for incoming and outgoing
 * requests. Initialize must run before Open: it creates both panels and subscribes to the three
 * ReactiveProperty lists, and AddTo ties each subscription to a view component. Open refreshes the
 * approval, applying and current lists one after another through nested callbacks and only then
 * shows the node. Button handlers pass search, request, accept, reject and withdraw actions to
 * G.FriendModel and report results in modal dialogs.
 */
using LANRIVEX;
using LANRIVEX.Task;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using LANRIVEX.Api;
using UniLinq;

public class FriendListController : ICompanyUIController {
	GameObject nodeObject;
	/// <summary>
	/// Created in the constructor; the panels this controller adds through it are found by index,
	/// and OnClean releases them.
	/// </summary>
	UIManager uimanager;
	public FriendListComponent FriendListView;
	SearchFriendPanelComponent searchFriendPanel;
	SearchFriendCodeTabViewComponent searchFriendCodePanel;
	ManageFriendRequestPanelComponent manageFriendRequestPanel;

	public FriendListController ()
	{
		uimanager = new UIManager ();
	}

	/// <summary>
	/// These three properties return the model's ReactiveProperty objects themselves, so assigning
	/// Value through them notifies every subscriber registered in Initialize.
	/// </summary>
	ReactiveProperty<List<Friend>> currentFriendList {
		get {
			return G.FriendModel.CurrentFriends;
		}
	}

	ReactiveProperty<List<Friend>> approvalFriendList {
		get {
			return G.FriendModel.ApprovalFriends;
		}
	}

	ReactiveProperty<List<Friend>> applyingFriendList {
		get {
			return G.FriendModel.ApplyingFriends;
		}
	}

	public void Initialize (GameObject node)
	{
		nodeObject = node;

		FriendListView = nodeObject.AddComponent<FriendListComponent> ();

		// addPanel returns an index, and getTransform uses it to reach the panel's object; the
		// component is attached there.
		var searchNameIndex = this.uimanager.addPanel (SearchFriendPanelComponent.PrefabPath);
		this.searchFriendPanel = this.uimanager.getTransform (searchNameIndex).gameObject.AddComponent<SearchFriendPanelComponent> ();

		// Order matters: the tab setup reads searchFriendPanel, and manageFriendRequestPanel is
		// created only in InitializeManageFriendRequestUI. A UniRx ReactiveProperty emits its
		// current value on Subscribe, so the subscription below can write to that panel at once.
		InitializeSearchNameTabView ();
		InitializeSearchFriendCodeTabView ();
		InitializeManageFriendRequestUI ();

		// A null list is skipped, leaving the view and both count labels unchanged.
		this.currentFriendList.Subscribe (list => {
			if (list != null) {
				FriendListView.UpdateFriendList (list);
			}
			if (list != null) {
				manageFriendRequestPanel.CurrentFriendCount.text = list.Count.ToString ();
                searchFriendPanel.CurrentFriendCount.text = list.Count.ToString ();
			}
		}).AddTo (FriendListView);

		searchFriendPanel.SearchFriendCodeView.CoppyMyFriendCodeButton.ClickAsObservable ().Subscribe (_ => {
			UniClipboard.SetText (G.UserInfo.FriendCode);
		}).AddTo (searchFriendPanel);

		// Both limit labels show Constants.FRIENDSHIP_MAXIMUM, the same cap OnApprovalBannerButton
		// checks before accepting.
		searchFriendPanel.LimitFriendCount.text = Constants.FRIENDSHIP_MAXIMUM.ToString();
		manageFriendRequestPanel.LimitFriendCount.text = Constants.FRIENDSHIP_MAXIMUM.ToString();
	}

	private void InitializeSearchNameTabView ()
	{
		searchFriendPanel.SearchNameTabView.SearchButton.ClickAsObservable ().Subscribe (_ => {
			// Null or empty input shows an OK dialog instead of calling the model.
			if (string.IsNullOrEmpty (searchFriendPanel.SearchNameTabView.SearchNameInput.value)) {
				CommonUITask.ShowOkDialog (G.stringsParamHolder.Param<string> (66248u, 1));
			}else{
				G.FriendModel.SearchFriendsByName (searchFriendPanel.SearchNameTabView.SearchNameInput.value, 
					(List<Friend> friends) => {
						UpdateSearchResult (searchFriendPanel.SearchNameTabView, friends);
					});
			}
		}).AddTo (searchFriendPanel.SearchNameTabView);

		searchFriendPanel.SearchNameTabView.OnFriendRequest = OnSendFriendRequestButton;

		//更新されたらスクロールビューを再描画
		this.applyingFriendList.Subscribe (list => {
				// The redraw waits until a search has stored a result list; passing the applying
				// list lets banners reflect requests already sent.
				if (list != null && searchFriendPanel.SearchNameTabView.SearchedFriendList != null) {
					searchFriendPanel.SearchNameTabView.UpdateUI (searchFriendPanel.SearchNameTabView.SearchedFriendList, list);
				}
		}).AddTo (searchFriendPanel.SearchNameTabView);
	}

	private void InitializeSearchFriendCodeTabView()
	{
		searchFriendPanel.SearchFriendCodeView.SearchButton.ClickAsObservable ().Subscribe (_ => {
			if (string.IsNullOrEmpty (searchFriendPanel.SearchFriendCodeView.SearchNameInput.value)) {
				CommonUITask.ShowOkDialog (G.stringsParamHolder.Param<string> (66249u, 1));
			} else {
				G.FriendModel.SearchFriendsByFriendCode (searchFriendPanel.SearchFriendCodeView.SearchNameInput.value,
					(List<Friend> friends) => {
						UpdateSearchResult (searchFriendPanel.SearchFriendCodeView, friends);
					});
			}
		}).AddTo (searchFriendPanel.SearchFriendCodeView);

		// The friend-code tab sends with no completion callback, the same as
		// OnSendFriendRequestButton does for the name tab.
		searchFriendPanel.SearchFriendCodeView.OnFriendRequest = (Friend friend) => {
			SendFriendRequest (friend, null);
		};

		//更新されたらスクロールビューを再描画
		this.applyingFriendList.Subscribe (list => {
				if (list != null && searchFriendPanel.SearchFriendCodeView.SearchedFriendList != null) {
					searchFriendPanel.SearchFriendCodeView.UpdateUI (searchFriendPanel.SearchFriendCodeView.SearchedFriendList, list);
				}
		}).AddTo (searchFriendPanel.SearchNameTabView);
	}

	private void InitializeManageFriendRequestUI ()
	{
		var manageFriendRequestIndex = this.uimanager.addPanel(ManageFriendRequestPanelComponent.PrefabPath);
		this.manageFriendRequestPanel = this.uimanager.getTransform (manageFriendRequestIndex).gameObject.AddComponent<ManageFriendRequestPanelComponent>();

		// Banner buttons report a ButtonType and a Friend; each handler acts only on the types it
		// checks.
		manageFriendRequestPanel.ApprovalTabView.FriendBannerList.OnBannerButton = OnApprovalBannerButton;
		manageFriendRequestPanel.ApplyingTabView.FriendBannerList.OnBannerButton = OnApplyingBannerButton;

		manageFriendRequestPanel.ApplyingTabView.AllWithdrawButton.ClickAsObservable ().Subscribe (_ => {
			OnAllWithdrawButton();
		}).AddTo (manageFriendRequestPanel.ApplyingTabView);

		FriendListView.OpenSearchFriendButton.ClickAsObservable ().Subscribe ( _ => {
			searchFriendPanel.Open();
		}).AddTo (FriendListView);

		FriendListView.OpenManageFriendRequestButton.ClickAsObservable ().Subscribe (_ => {
			manageFriendRequestPanel.Open();
		}).AddTo (FriendListView);

		approvalFriendList.Subscribe (list => {
			// Alpha is 0 for a null or empty list and 1 otherwise, so three pending approvals make
			// the icon visible.
			FriendListView.ApprovalAlertIcon.alpha = (list == null || list.Count <= 0) ? 0f : 1f;

			if (list != null) {
				manageFriendRequestPanel.ApprovalTabView.Show (list);
			}
		}).AddTo (FriendListView);

		applyingFriendList.Subscribe (list => {
			if(list != null && manageFriendRequestPanel.ApplyingTabView != null) {
				manageFriendRequestPanel.ApplyingTabView.Show (list);
			}
		}).AddTo (FriendListView);
	}

	private void UpdateSearchResult (SearchFriendBannerListComponent searchFriendList, List<Friend> friends) {
		// Drops the user's own entry by comparing friend codes.
		List<Friend> removeCurrentUser = friends.Where(friend => friend.FriendCode != G.UserInfo.FriendCode).ToList();

		// Both dialogs are only notices; UpdateUI still runs afterwards. With six results the
		// second dialog appears and all six are still listed.
		if (removeCurrentUser.Count == 0) {
			CommonUITask.ShowOkDialog (G.stringsParamHolder.Param<string> (393927u, 1));
		}else if( 5 < removeCurrentUser.Count) {
			CommonUITask.ShowOkDialog (G.stringsParamHolder.Param<string> (393926u, 1));
		}

		searchFriendList.UpdateUI (removeCurrentUser, G.FriendModel.ApplyingFriends.Value);
	}

	public void Open ()
	{
		// The loading UI is hidden only in the innermost callback, and only when nodeObject is
		// set.
		var loadingUI = LoadingUITask.Show ();
		// Each request starts in the previous one's callback, so approval, applying and current
		// lists load in that order.
		G.FriendModel.UpdateApprovalFriends ((List<Friend> approval) => {
			if (manageFriendRequestPanel != null) {
				manageFriendRequestPanel.ApprovalTabView.SetData (approval);
			}
			G.FriendModel.UpdateApplyingFriends ((List<Friend> applying) => {
				if (manageFriendRequestPanel != null) {
					manageFriendRequestPanel.ApplyingTabView.SetData (applying);
				}
				G.FriendModel.UpdateCurrentFriends ((List<Friend> friends) => {
					OnCompleteFriendList (friends);
					if (nodeObject != null) {
						nodeObject.SetActive (true);
						LoadingUITask.Hide (loadingUI);
					}
				});
			});
		});
	}

	public void Close ()
	{
		// Only hides the node; the subscriptions made in Initialize stay alive.
		nodeObject.SetActive (false);
	}

	/// <summary>
	/// たまにSetActivetrue時にUpdate処理を入れないと、create直後の表示更新ができない時があるので、
	/// 呼び出しているが、このタイミングで何かすると二重読み込みなどが発生するので、
	/// 空処理にしている。
	/// </summary>
	public void UpdateUI ()
	{

	}

	/// <summary>
	/// 友達リストが取得できたら、更新し、表示させる
	/// </summary>
	/// <param name="friends">Friends.</param>
	public void OnCompleteFriendList (List<Friend> friends)
	{
		// Assigning Value also fires the Initialize subscription, which refreshes the view and
		// both count labels.
		currentFriendList.Value = friends;
		FriendListView.UpdateFriendList (friends);
	}

	public void OnClean ()
	{
		// Releases the panels added through uimanager in Initialize.
		this.uimanager.cleanUp ();
	}

	/// <summary>
	/// スクロールビューで表示している友達のリクエスト申請ボタンが押された時の処理。
	/// </summary>
	/// <param name="friend">Friend.</param>
	void OnSendFriendRequestButton (Friend friend) {
		SendFriendRequest (friend, null);
	}

	public void OnApplyingBannerButton (OperationFriendBannerListUIComponent.ButtonType type, Friend friend) {
		// Only the withdraw button is handled; other button types do nothing.
		if(type == OperationFriendBannerListUIComponent.ButtonType.WithdrawButton) {
			G.FriendModel.CancelFriendRequest(friend.FriendCode, () => {
                CommonModalWindowData data = new CommonModalWindowData();
                data.text = G.stringsParamHolder.Param<string>(393920u, 1);
                CommonUITask.OpenModalDialog(data);
            });
		}
	}

	public void OnApprovalBannerButton (OperationFriendBannerListUIComponent.ButtonType type, Friend friend) {
		if (type == OperationFriendBannerListUIComponent.ButtonType.ApprovalButton) {
			// Acceptance is allowed only while the current count is below the maximum. Once the
			// count reaches Constants.FRIENDSHIP_MAXIMUM, a refusal dialog is shown and no request
			// is sent.
			if (currentFriendList.Value.Count < Constants.FRIENDSHIP_MAXIMUM) {
				SendFriendAccept (friend, () => {
                    CommonModalWindowData data = new CommonModalWindowData();
                    data.text = G.stringsParamHolder.Param<string>(393917u, 1);
                    CommonUITask.OpenModalDialog(data);
                });
			} else {
                CommonModalWindowData data = new CommonModalWindowData();
                data.text = G.stringsParamHolder.Param<string>(393918u, 1);
                CommonUITask.OpenModalDialog(data);
            }
		} else if(type == OperationFriendBannerListUIComponent.ButtonType.RejectButton) {
			// The dialog opens in the model's completion callback, so it appears only after the
			// reject call finishes.
			G.FriendModel.RejectFriendRequest (friend.FriendCode, () => {
                CommonModalWindowData data = new CommonModalWindowData();
                data.text = G.stringsParamHolder.Param<string>(393919u, 1);
                CommonUITask.OpenModalDialog(data);
            });
		}
	}

	/// <summary>
	/// すべてお願いを取り消す時のポップアップダイアログ表示、OK時は送っている申請を取り消す処理
	/// </summary>
	void OnAllWithdrawButton () {
		// The actual cancellation waits for the dialog's OK button; back only closes the dialog.
		var messageData = new CommonModalWindowData ();

		//申請中にリクエスト取り消す処理
		messageData.text = G.stringsParamHolder.Param<string> (393921u, 1);

		messageData.SetButton(
			new CommonModalWindowData.ButtonSetting (
				CommonModalWindowData.eBUTTONCAPTION.back, 
				() => {
					CommonUITask.CloseModalDialog ();
				}
			),
			new CommonModalWindowData.ButtonSetting (
				CommonModalWindowData.eBUTTONCAPTION.ok, 
				() => {
					// Friend codes are read from the applying list when OK is pressed and sent in
					// one call.
					G.FriendModel.CancelFriendRequest (
						applyingFriendList.Value.Select (friend => friend.FriendCode).ToList(),
						() => {
							CommonUITask.CloseModalDialog();
						});
				}
			)
		);

		CommonUITask.OpenModalDialog(messageData);
	}

	/// <summary>
	/// スクロールビューで表示している友達のリクエスト申請処理
	/// </summary>
	/// <param name="friend">Friend.</param>
	/// <param name="onComplete">On complete.</param>
	void SendFriendRequest (Friend friend, Action onComplete) {
		// A thin wrapper over the model call; onComplete is passed through unchanged, and callers
		// here pass null.
		G.FriendModel.SendFriendRequest (friend, onComplete);
	}

	/// <summary>
	/// スクロールビューで表示している友達のお願いを承認処理
	/// </summary>
	/// <param name="friend">Friend.</param>
	/// <param name="onComplete">On complete.</param>
	void SendFriendAccept (Friend friend, Action onComplete) {
		// Called from OnApprovalBannerButton only after the friend-count check, so the cap is
		// enforced before this point.
		G.FriendModel.SendFriendAccept (friend, onComplete);
	}
}
