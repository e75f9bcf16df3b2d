/// <summary>
/// Shows friends as a banner list with an information message above it. Setup caches the grid,
/// message label and scroll view by child name. Awake builds the banner list from them and sets the
/// message text, and UpdateList hands each new friend list to it.
/// </summary>
public class TeamHistoryListComponent : GameObjectListComponentBase
{
	private UIGrid uigrid;
	private UIScrollView scrollView;

	private UILabel infomationMessage;

	private FriendBannerListComponent bannerList;

	/// <summary>
	/// ゲームオブジェクトの初期化
	/// </summary>
	/// <param name="obj"></param>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
		case "grid":
			this.uigrid = obj.GetComponent<UIGrid>();
			break;
		case "text0":
			this.infomationMessage = obj.GetComponent<UILabel>();
			break;
		case "scrollview":
			this.scrollView = obj.GetComponent<UIScrollView>();
			break;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// The grid, scroll view and label used here are assigned only in SetupByGameObjectData, so
		// that setup must be complete once base.Awake returns.
		this.bannerList = this.gameObject.AddComponent<FriendBannerListComponent>();
		this.bannerList.Initialize(this.uigrid, this.scrollView);

		this.infomationMessage.text = G.stringsParamHolder.Param<string>(394217, 1);
	}

	/// <summary>
	/// フレンドリストの更新
	/// </summary>
	/// <param name="friends"></param>
	public void UpdateList(System.Collections.Generic.List<LANRIVEX.Api.Friend> friends)
	{
		this.bannerList.UpdateObjectList(friends);
	}
}
