/*
 * Fills one friend banner from a Friend record. SetupByGameObjectData binds the labels, icons,
 * button and the two login-state groups by child name, and it instantiates a face icon under
 * node0. SetData writes the level, name, total power, friend mark and face, and it shows either an
 * online view or a last-login view. Clicking the banner sends the current friend to the company
 * task as an open-profile message. If SetupByGameObjectList has not marked the component
 * initialized, SetData binds the child objects itself first.
 */
using System;
using UnityEngine;
using UniRx;
using UniLinq;
using LANRIVEX.Api;

/// <summary>
/// フレンドバナーの表示を司る
/// </summary>
public class FriendBannerComponent : GameObjectListComponentBase, IFriendComponent
{
	private UILabel levelLabel;
	private UILabel nameLabel;
	private UILabel totalpowerLabel;
	private UIButton bannerButton;

	private UISprite friendIcon;		
	private UISprite arenaIcon;

	private GameObject onlineNode, lastLoginNode;
	private UILabel latestLoggedInAtLabel;
	private UILabel nowChannelLabel;


	public static string PrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Grp_friend_banner";
		}

	}

	/// <summary>
	/// The new modifier hides the base Prefab member, and every access calls Resources.Load again.
	/// </summary>
	public static new GameObject Prefab
	{
		get
		{
			return Resources.Load(PrefabPath) as GameObject;
		}

	}

	public UIButton FriendProfileButton
	{
		get
		{
			return this.bannerButton;
		}
	}

	//外部から情報の更新を行う場合はSetDataを使う
	public LANRIVEX.Api.Friend currentFriend;
	/// <summary>
	/// Read through IFriendComponent by the friend list sort comparer.
	/// </summary>
	public Friend CurrentFriend
	{
		get { return currentFriend; }
	}
	/// <summary>
	/// Set only by SetupByGameObjectList; SetData checks it to decide whether it must bind the
	/// child objects itself.
	/// </summary>
	private bool isInitialized = false;
	private FaceIconComponent faceComponent;


	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "node0":
				var value = UnityEngine.Object.Instantiate<GameObject>(FaceIconComponent.GetPrefab());
				value.transform.SetParentAndReset(obj.obj.transform);
				faceComponent = value.AddComponent<FaceIconComponent>();
				// Under a hidden tab neither the banner nor its icon wakes, so the icon's sprites are bound here.
				faceComponent.SetupByGameObjectList(value.GetComponent<Art_GameObjectList>());
				break;
			case "text0":
				levelLabel = obj.GetComponent<UILabel>();
				break;
			case "text1":
				this.nameLabel = obj.GetComponent<UILabel>();
				break;
			case "text2":
				this.totalpowerLabel = obj.GetComponent<UILabel>();
				break;
			case "icon0":
				this.friendIcon = obj.GetComponent<UISprite>(); 
				break;
			case "icon1":
				this.arenaIcon = obj.GetComponent<UISprite>();
				break;
			case "button0":
				this.bannerButton = obj.GetComponent<UIButton>();
				break;
			case "list0":
				// list0 is the last-login group and list1 is the online group, and each holds its
				// own text0 label, which is found by name inside that group.
				lastLoginNode = obj.obj;
				var tempList = lastLoginNode.GetComponent<Art_GameObjectList>();
				latestLoggedInAtLabel = tempList.FindByName("text0").GetComponent<UILabel>();
				break;
			case "list1":
				onlineNode = obj.obj;
				var tempList2 = onlineNode.GetComponent<Art_GameObjectList>();
				nowChannelLabel = tempList2.FindByName("text0").GetComponent<UILabel>();
				break;
		}
	}

	/// <summary>
	/// bannerButton must already be bound by setup at this point. The subscription ends with this
	/// component through AddTo, and it sends currentFriend as it is at click time, so a later
	/// SetData changes which friend is opened.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		//押下伝播元
		this.bannerButton.ClickAsObservable().Subscribe(_ =>
		 {
			 G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.CompanyTask, CompanyTask.MessageId_OpenFriendProfileUI, this.currentFriend);
		 }
		).AddTo(this);
	}

	public override void SetupByGameObjectList(Art_GameObjectList objList)
	{
		base.SetupByGameObjectList(objList);
		this.isInitialized = true;
	}

	/// <summary>
	/// 外部から必要なデータをうけとり、反映する
	/// </summary>
	public void SetData(LANRIVEX.Api.Friend friend, bool isFriend)
	{
		this.currentFriend = friend;
		if (!this.isInitialized)
			SetupGameObjectList();
		
		this.levelLabel.text = this.currentFriend.Level.ToString();
		this.nameLabel.text = this.currentFriend.Name;
		this.totalpowerLabel.text = this.currentFriend.TotalPower.ToString();

		// LatestLoggedInAt is a Unix time, converted to a DateTime before the age is measured.
		UpdateLoggedInUI(DateTimeExtensions.UnixTimeToDateTime(friend.LatestLoggedInAt));
		UpdateRankedUI(this.currentFriend.ArenaRank);

		// The friend mark shows only when the caller reports the record as an existing friend.
		this.friendIcon.gameObject.SetActive(isFriend);

		this.faceComponent.UpdateIcon((uint)friend.Leader.HairCode, (uint)friend.Leader.FaceCode);
	}

	private void UpdateLoggedInUI(DateTime loggedInTime)
	{
		TimeSpan span = DateTime.Now - loggedInTime;
		// Online requires both a login under 10 minutes ago and a chat channel. For example, 9.5
		// minutes ago with a channel shows that channel, while 9.5 minutes ago without one falls
		// through to the last-login label.
		var isOnline = span.TotalMinutes < 10 && currentFriend.ChatChannelNullable != null;
		this.onlineNode.SetActive(isOnline);
		this.lastLoginNode.SetActive(!isOnline);

		if (isOnline)
		{
			this.nowChannelLabel.text = this.currentFriend.ChatChannel.ToString();
		}
		else
		{
			//ラベルを出力
			if (span.TotalHours < 1)
			{
				// Under one hour shows whole minutes, so 45.7 minutes shows 45 followed by string
				// parameter 66573.
				latestLoggedInAtLabel.text = Math.Floor(span.TotalMinutes) + G.stringsParamHolder.Param<string>(66573u, 1);
			}
			else if (span.TotalDays < 1)
			{
				// From one hour to under one day shows whole hours, so 5.9 hours shows 5.
				latestLoggedInAtLabel.text = Math.Floor(span.TotalHours) + G.stringsParamHolder.Param<string>(66574u, 1);
			}
			else if (span.TotalDays < 3)
			{
				// From one day to under three days shows whole days, so 2.9 days shows 2; three
				// days or more shows a fixed string with no number.
				latestLoggedInAtLabel.text = Math.Floor(span.TotalDays) + G.stringsParamHolder.Param<string>(66575u, 1);
			}
			else
			{
				latestLoggedInAtLabel.text = G.stringsParamHolder.Param<string>(66576u, 1);
			}
		}
	}

	private void UpdateRankedUI(int id)
	{
	}
}
