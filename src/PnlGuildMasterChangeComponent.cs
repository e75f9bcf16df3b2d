/// <summary>
/// Panel listing guild members in a scrolling banner list, with an information line and a close
/// button that forwards to PushClose. Per-child setup caches the label, grid, scroll view, open and
/// close tweens and collider, and sets the title text. The scroll is created after setup, so
/// SetController and UpdateMemberList work only once that has happened.
/// </summary>
public class PnlGuildMasterChangeComponent : GameObjectListComponentBase
{
	private GuildFriendBigBannerScrollComponent scroll;
	private UILabel information;

	/// <summary> 閉じるボタンが押された場合に発火する </summary>
	public System.Action PushClose;

	private UIButton closeButton;

	private UIGrid grid;
	private UIScrollView scrollView;



	/// <summary>
	/// アニメーション種別
	/// </summary>
	public enum eAnimationType : byte
	{
		/// <summary>開く</summary>
		OPEN,
		/// <summary>閉じる</summary>
		CLOSE,
	}
	/// <summary>
	/// アニメーション格納ディクショナリ
	/// </summary>
	private System.Collections.Generic.Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new System.Collections.Generic.Dictionary<eAnimationType, Art_UIPlayTweens>();
	private UnityEngine.BoxCollider collision;


	protected override void Awake()
	{
		base.Awake();
	}


	/// <summary>
	/// ゲームオブジェクトの初期化
	/// </summary>
	/// <param name="obj"></param>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
		case "text0":
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(394248);
			break;
		case "text1":
			this.information = obj.obj.GetComponent<UILabel>();
			break;


		case "button0":
			this.closeButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(this.closeButton.onClick, this.OnPushClose);
			break;
		case "scrollview":
			this.scrollView = obj.obj.GetComponent<UIScrollView>();
			break;
		case "grid":
			this.grid = obj.obj.GetComponent<UIGrid>();
			break;
		case "tween0":
			this.Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			this.Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "collision":
			this.collision = obj.obj.GetComponent<UnityEngine.BoxCollider>();
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		// Initialize uses the grid and scroll view, which are assigned only by the per-child setup
		// that precedes this hook.
		this.scroll = this.gameObject.AddComponent<GuildFriendBigBannerScrollComponent>();
		this.scroll.Initialize(this.grid, this.scrollView);
	}

	private void OnPushClose()
	{
		if (null != this.PushClose)
		{
			this.PushClose();
		}
	}

	public void SetController(GuildUIController controller, GuildFriendBigBannerScrollComponent.eMode mode)
	{
		this.scroll.SetController(controller, mode);
	}

	public void UpdateMemberList(System.Collections.Generic.List<LANRIVEX.Api.Friend> friends, System.Action OnComplete)
	{
		// The callback is stored before the update starts so the scroll has it when the list is
		// built, and each call replaces the previous one.
		this.scroll.OnComplete = OnComplete;
		this.scroll.UpdateObjectList(friends);
	}

	/// <summary>
	/// Without a registered tween for the type, nothing happens and action is never called. Opening
	/// enables the collider object first. Closing disables it only in the completion callback, so
	/// it stays active through the whole close animation, and action runs after that.
	/// </summary>
	public void PlayTween(eAnimationType type, System.Action action = null)
	{
		if (!this.Tweens.ContainsKey(type))
		{
			return;
		}

		if (type == eAnimationType.OPEN)
		{
			this.collision.gameObject.SetActive(true);
		}
		Art_UIPlayTweensExtensions.Play(this.Tweens[type], () =>
		{
			if (type == eAnimationType.CLOSE)
			{
				this.collision.gameObject.SetActive(false);
			}

			if (null != action)
			{
				action();
			}
		});
	}

	public void SetInformation(string info)
	{
		this.information.text = info;
	}
}
