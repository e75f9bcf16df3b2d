/// <summary>
/// Panel showing another guild: a banner with its details and a scrolling list of its members.
/// Setup caches named children and wires the close, join-request and join-cancel buttons to
/// handlers that forward to the matching public action when one is set. The member scroll is built
/// from the cached grid and scroll view once setup ends. SetGuildInfo fills the banner and the
/// list.
/// </summary>
public class PnlGuildOtherGuildComponent : GameObjectListComponentBase
{
	private UIGrid grid;
	private UIScrollView scrollView;
	private GuildFriendBannerScrollComponent scroll;
	private UILabel titleLabel;

	/// <summary> 閉じるボタンが押された場合に発火する </summary>
	public System.Action PushClose;

	private UIButton closeButton;

	public System.Action PushJoinApplyRequest;

	private UIButton joinRequestButton;


	public System.Action PushJoinCancel;

	private UIButton joinCancelButton;

	private UnityEngine.GameObject bannerNode;
	private GrpGuildBannerComponent bannerComponent;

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
		case "scrollview":
			this.scrollView = obj.obj.GetComponent<UIScrollView>();
			break;
		case "grid":
			this.grid = obj.obj.GetComponent<UIGrid>();
			break;
		case "text0":
			this.titleLabel = obj.obj.GetComponent<UILabel>();
			break;

		case "button0":
			this.closeButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(this.closeButton.onClick, this.OnPushClose);
			break;
			
			
		case "button1":
			this.joinRequestButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(this.joinRequestButton.onClick, this.OnPushJoinRequest);
			break;
		case "list0":
			// "list0" is emptied before the banner prefab is instantiated, so the new banner is
			// its only child. SetParentAndReset places it under that node, and the added component
			// has its detail view turned off.
			obj.obj.DestroyAllChildren();
			UnityEngine.GameObject prefab = UnityEngine.Resources.Load("UI/Common/Component/pre_Grp_guild_banner") as UnityEngine.GameObject;
			UnityEngine.GameObject node = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(prefab);
			node.transform.SetParentAndReset(obj.obj.transform);
			this.bannerComponent = node.AddComponent<GrpGuildBannerComponent>();
			this.bannerComponent.SetDisableDetail();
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
		case "button2":
			this.joinCancelButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(this.joinCancelButton.onClick, this.OnPushJoinCancel);
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		this.scroll = this.gameObject.AddComponent<GuildFriendBannerScrollComponent>();
		this.scroll.Initialize(this.grid, this.scrollView);
	}

	private void OnPushClose()
	{
		if (null != this.PushClose)
		{
			this.PushClose();
		}
	}

	private void OnPushJoinRequest()
	{
		if (null != this.PushJoinApplyRequest)
		{
			this.PushJoinApplyRequest();
		}
	}

	private void OnPushJoinCancel()
	{
		if (null != this.PushJoinCancel)
		{
			this.PushJoinCancel();
		}
	}

	public void SetController(GuildUIController controller)
	{
		this.scroll.SetController(controller);
	}

	/// <summary>
	/// Returns without calling action when the type has no tween. The collider object is enabled
	/// before opening and disabled only once the close tween completes, just before action runs.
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

	/// <summary>
	/// guild must be non-null, because its Members are read. The banner and scroll must exist, so
	/// setup and initialization must have run.
	/// </summary>
	public void SetGuildInfo(LANRIVEX.Api.Guild guild)
	{
		this.bannerComponent.SetGuildInfo(guild);
		this.scroll.UpdateObjectList(guild.Members);
	}

	/// <summary>
	/// true shows only the cancel button and false only the request button, so exactly one of the
	/// two is visible after any call.
	/// </summary>
	public void SetCancelButton(bool isRequest)
	{
		if (isRequest)
		{
			this.joinRequestButton.gameObject.SetActive(false);
			this.joinCancelButton.gameObject.SetActive(true);
		}
		else
		{
			this.joinRequestButton.gameObject.SetActive(true);
			this.joinCancelButton.gameObject.SetActive(false);
		}
	}
}
