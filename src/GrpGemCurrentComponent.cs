/*
 * Shows the details of one equipped jewel: name, icon, rank sprite, main and sub effects, and
 * set-effect text looked up by the jewel's series. UpdateUI first toggles all of these parts
 * through ShowJewelInfo. Passing null therefore blanks the panel and returns early, while a jewel
 * fills every part. Awake must run before UpdateUI, because it creates the two effect views that
 * UpdateUI and ShowJewelInfo use.
 */
using UnityEngine;
using UniRx;


/// <summary>
/// 装備しているジュエルの詳細表示
/// </summary>
public class GrpGemCurrentComponent : GameObjectListComponentBase
{
	public static string PrefabPath = "UI/Common/Component/pre_Grp_gemCurrent";

	/// <summary>
	/// 現在表示中のジュエル情報
	/// </summary>
	public JewelInfo	CurrentJewelInfo { get; private set; }

	/* ビュー */
	/// <summary>
	/// ジュエル名
	/// </summary>
	private	UILabel	jewelName;
	/// <summary>
	/// メインの効果
	/// </summary>
	private	UILabel	mainEffectParam;
	/// <summary>
	/// メインの効果アイコン
	/// </summary>
	private	UISprite	mainEffectIcon;
	/// <summary>
	/// サブの効果
	/// </summary>
	private	UILabel	subEffectParam;
	/// <summary>
	/// サブの効果アイコン
	/// </summary>
	private	UISprite	subEffectIcon;
	/// <summary>
	/// ジュエルの特性テキスト
	/// </summary>
	private	UILabel	setEffectName;
	/// <summary>
	/// ジュエルの特性詳細
	/// </summary>
	private	UILabel	setEffectDetail;
	/// <summary>
	/// ジュエルのアイコン
	/// </summary>
	private	JewelIconComponent	jewelIcon;
	/// <summary>
	/// ジュエルのランク
	/// </summary>
	private	UISprite	rankIcon;

	/// <summary>
	/// Created in Awake on the parents of the effect icons; each one pairs an icon with its
	/// parameter label.
	/// </summary>
	private JewelEffectViewComponent	mainEffectView;
	private	JewelEffectViewComponent	subEffectView;

	/// <summary>
	/// 特性の表示
	/// </summary>
	private	UISprite	setEffectTextSprite;

	/// <summary>
	/// 発動条件の表示
	/// </summary>
	private	UISprite	invocationTextSprite;

	/// <summary>
	/// 生成
	/// </summary>
	public static GrpGemCurrentComponent InstantiateComponent(GameObject parent)
	{
		// Loads the prefab from Resources, adds a copy as a child of parent, and attaches this
		// component to that copy.
		var prefab = Resources.Load(PrefabPath) as GameObject;
		return NGUITools.AddChild(parent, prefab).AddComponent<GrpGemCurrentComponent>();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "text0":
			this.jewelName		= obj.GetComponent<UILabel>();
			break;
		case "text1":
			this.mainEffectParam	= obj.GetComponent<UILabel>();
			break;
		case "text2":
			this.subEffectParam	= obj.GetComponent<UILabel>();
			break;
		case "text3":
			this.setEffectName		= obj.GetComponent<UILabel>();
			break;
		case "text4":
			this.setEffectDetail	= obj.GetComponent<UILabel>();
			break;

		case "icon0":
			this.rankIcon		= obj.GetComponent<UISprite>();
			break;
		case "icon1":
			this.mainEffectIcon	= obj.GetComponent<UISprite>();
			break;
		case "icon2":
			this.subEffectIcon	= obj.GetComponent<UISprite>();
			break;
		case "icon3":
			this.setEffectTextSprite	= obj.GetComponent<UISprite>();
			break;
		case "icon4":
			this.invocationTextSprite	= obj.GetComponent<UISprite>();
			break;

		case "node0":
			this.jewelIcon			= JewelIconComponent.InstantiateComponent(obj.obj, false);
			break;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		this.mainEffectView		= this.mainEffectIcon.transform.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		this.mainEffectView.Initialize(mainEffectIcon, mainEffectParam);

		this.subEffectView		= this.subEffectIcon.transform.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		this.subEffectView.Initialize(subEffectIcon, subEffectParam);
	}

	/// <summary>
	/// ビューをモデル情報から更新
	/// </summary>
	public void UpdateUI(JewelInfo jewel)
	{
		// ジュエルの有無でUIの表示を切り替える
		this.ShowJewelInfo(jewel != null);
		if (jewel == null)
		{
			return;
		}

		this.jewelName.text		= jewel.Master.name;
		this.jewelIcon.Initialize(jewel);

		// The rank sprite name is txt_gemTitle_ followed by the tier, so tier 2 gives
		// txt_gemTitle_2.
		this.rankIcon.spriteName	= string.Format("txt_gemTitle_{0}", jewel.GetJewelTier());

		// The set effect is looked up by the master's series. The name label shows its effect-type
		// text and the detail label shows its needed-count text.
		var combo = G.JewelInventory.Util.GetComboEffectData(jewel.Master.series);
		this.setEffectName.text = combo.EffectTypeText();
		this.setEffectDetail.text = combo.NeedCountText();

		this.mainEffectView.SetJewel(jewel, JewelTypeInfo.eOptionType.Main);
		this.subEffectView.SetJewel(jewel, JewelTypeInfo.eOptionType.Sub);

		return;
	}


	/// <summary>
	/// ジュエル情報の表示の有無を切り替える
	/// </summary>
	public void ShowJewelInfo(bool isShow)
	{
		this.jewelName.gameObject.SetActive(isShow);
		this.mainEffectParam.gameObject.SetActive(isShow);
		this.subEffectParam.gameObject.SetActive(isShow);
		this.setEffectName.gameObject.SetActive(isShow);
		this.setEffectDetail.gameObject.SetActive(isShow);
		this.rankIcon.gameObject.SetActive(isShow);
		this.mainEffectIcon.gameObject.SetActive(isShow);
		this.subEffectIcon.gameObject.SetActive(isShow);
		this.jewelIcon.gameObject.SetActive(isShow);

		// Hiding also empties both effect views and deactivates the sub view. Showing leaves the
		// views unchanged, and UpdateUI refills them with SetJewel.
		if (!isShow)
		{
			mainEffectView.ShowEmpty();
		}

		if (!isShow)
		{
			subEffectView.ShowEmpty();
		}

		if (!isShow)
		{
			subEffectView.SetActive(false);
		}

		this.setEffectTextSprite.gameObject.SetActive(isShow);
		this.invocationTextSprite.gameObject.SetActive(isShow);
	}
}
