/// <summary>
/// Guild search panel with a name input, two popup filters that each have an icon, a search button
/// and a scrolling list of guild summaries. Setup caches the named children and wires close and
/// search to forward to PushClose and PushSearch. Each popup change updates that popup's icon.
/// After setup the list scroll is built from the grid and scroll view. The owner reads the filters
/// with GetGuildName, GetInitiation and GetRecruitment, then fills the list with UpdateGuildList or
/// empties it with CleanupGuildList.
/// </summary>
public class PnlGuildSearchComponent : GameObjectListComponentBase
{
	private GuildBannerScrollComponent scroll;
	private UILabel guildName;
	private UILabel searchMessage;

	/// <summary> 閉じるボタンが押された場合に発火する </summary>
	public System.Action PushClose;

	private UIButton closeButton;

	public System.Action PushSearch;

	private UIButton searchButton;

	private UISprite initiationIcon;
	private UISprite recruitmentIcon;

	public System.Action ChangeInitiation;

	private UIPopupList initiationPopup;
	public System.Action ChangeRecruitment;

	private UIPopupList recruitmentPopup;
	private UIInput guildNameInput;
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
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(328694);
			break;
		case "text1":
			this.guildName = obj.obj.GetComponent<UILabel>();
			break;
		case "text2":
			this.searchMessage = obj.obj.GetComponent<UILabel>();
			break;

		case "button0":
			this.closeButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(this.closeButton.onClick, this.OnPushClose);
			break;
		case "button1":
			this.initiationPopup = obj.obj.GetComponent<UIPopupList>();
			EventDelegate.Add(this.initiationPopup.onChange, this.OnChangeInitiation);
			break;
		case "button2":
			this.recruitmentPopup = obj.obj.GetComponent<UIPopupList>();
			EventDelegate.Add(this.recruitmentPopup.onChange, this.OnChangeRecruitment);
			break;
		case "button3":
			this.searchButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(this.searchButton.onClick, this.OnPushSearch);
			break;
		case "button4":
			this.guildNameInput = obj.obj.GetComponent<UIInput>();
			break;
		case "icon0":
			this.initiationIcon = obj.obj.GetComponent<UISprite>();
			break;
		case "icon1":
			this.recruitmentIcon = obj.obj.GetComponent<UISprite>();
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
		this.scroll = this.gameObject.AddComponent<GuildBannerScrollComponent>();
		this.scroll.Initialize(this.grid, this.scrollView);
	}

	private void OnPushClose()
	{
		if (null != this.PushClose)
		{
			this.PushClose();
		}
	}

	/// <summary>
	/// Maps the popup's selected text to a key via GetInitiation, then looks that key up in the
	/// shared icon table. Any key missing from the table falls back to "txt_sort_17".
	/// </summary>
	private void OnChangeInitiation()
	{
		if (PnlGuildInfoComponent.initiationIcons.ContainsKey(this.GetInitiation()))
		{
			this.initiationIcon.spriteName = PnlGuildInfoComponent.initiationIcons[this.GetInitiation()];
		}
		else
		{
			this.initiationIcon.spriteName = "txt_sort_17";
		}
	}

	/// <summary>
	/// Same lookup as OnChangeInitiation, using the recruitment popup and tables.
	/// </summary>
	private void OnChangeRecruitment()
	{
		if (PnlGuildInfoComponent.recruitmentIcons.ContainsKey(this.GetRecruitment()))
		{
			this.recruitmentIcon.spriteName = PnlGuildInfoComponent.recruitmentIcons[this.GetRecruitment()];
		}
		else
		{
			this.recruitmentIcon.spriteName = "txt_sort_17";
		}
	}

	private void OnPushSearch()
	{
		if (null != this.PushSearch)
		{
			this.PushSearch();
		}
	}

	public void SetController(GuildUIController controller)
	{
		this.scroll.SetController(controller);
	}

	/// <summary>
	/// namelimit caps the number of characters, defaultname is the placeholder, and the label is
	/// held to one line. Each call adds one more submit handler.
	/// </summary>
	public void SetupGuildNameInput(int namelimit, string defaultname)
	{
		this.guildNameInput.defaultText = defaultname;
		this.guildNameInput.onReturnKey = UIInput.OnReturnKey.Default;
		this.guildNameInput.label.maxLineCount = 1;
		this.guildNameInput.characterLimit = namelimit;

		EventDelegate.Add(this.guildNameInput.onSubmit, () =>
		{
			// The submitted text from UIInput.current is copied into both the label and the input
			// value, so GetGuildName returns it.
			this.guildNameInput.label.text = UIInput.current.value;
			this.guildNameInput.value = UIInput.current.value;
		});
	}

	public void CleanupGuildList()
	{
		this.scroll.CleanupChild();
	}

	public void UpdateGuildList(System.Collections.Generic.List<LANRIVEX.Api.GuildSummary> guildSummaries, System.Action OnComplete)
	{
		// The callback is set before the update so the scroll has it when the list is built, and a
		// later call replaces it.
		this.scroll.OnComplete = OnComplete;
		this.scroll.UpdateObjectList(guildSummaries);
	}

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
		// Completion first disables the collider after a close, then runs action.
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

	public string GetGuildName()
	{
		return this.guildNameInput.value;
	}

	public int GetInitiation()
	{
		// Reverse lookup from the popup's displayed text to its key. The first matching entry in
		// enumeration order wins, so if the entry with key 3 holds the selected text, 3 is
		// returned. No match returns -1.
		if (UniLinq.Enumerable.Any(PnlGuildInfoComponent.initiationLabels, tmp => tmp.Value == this.initiationPopup.value) == false)
		{
			// 見つからない場合はどれでもいいことにしてしまう
			return -1;
		}
		return UniLinq.Enumerable.First(PnlGuildInfoComponent.initiationLabels, tmp => tmp.Value == this.initiationPopup.value).Key;
	}

	public int GetRecruitment()
	{
		// Same reverse lookup as GetInitiation, over the recruitment labels.
		if (UniLinq.Enumerable.Any(PnlGuildInfoComponent.recruitmentLabels, tmp => tmp.Value == this.recruitmentPopup.value) == false)
		{
			// 見つからない場合はどれでもいいことにしてしまう
			return -1;
		}
		return UniLinq.Enumerable.First(PnlGuildInfoComponent.recruitmentLabels, tmp => tmp.Value == this.recruitmentPopup.value).Key;
	}

	public void SetSearchMessage(string message)
	{
		this.searchMessage.text = message;
	}
}
