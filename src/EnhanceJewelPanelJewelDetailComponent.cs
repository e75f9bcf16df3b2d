/*
 * Fills the jewel part of the enhancement confirmation. For one jewel it shows the name, icon and
 * tier, plus the main and sub effects at the current level and at one level higher. Awake attaches
 * a JewelEffectViewComponent to the parent of each of the four effect labels and gives it its icon
 * and label. UpdateUI then derives the next-level JewelInfo and passes both infos to those views.
 * The named children must therefore be bound before Awake, and UpdateUI must be called after
 * Awake.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// ジュエル強化パネルの内、ジュエル情報の
/// ビューコンポーネント
/// </summary>
public class EnhanceJewelPanelJewelDetailComponent : GameObjectListComponentBase
{
	////ビュー
	/// <summary>
	/// ジュエルの名前
	/// </summary>
	private	UILabel	jewelName;
	/// <summary>
	/// 強化の成功率
	/// </summary>
	private	UILabel	enhanceProbability;
	/// <summary>
	/// 強化前のメイン効果量
	/// </summary>
	private	UILabel	beforeMainEffectParam;
	/// <summary>
	/// 強化前のサブ効果量
	/// </summary>
	private	UILabel	beforeSubEffectParam;
	/// <summary>
	/// 強化後のメイン効果量
	/// </summary>
	private	UILabel	afterMainEffectParam;
	/// <summary>
	/// 強化後のサブ効果量
	/// </summary>
	private	UILabel	afterSubEffectParam;
	/// <summary>
	/// 現在の段階のアイコン
	/// </summary>
	private	UISprite	currentTierSprite;
	/// <summary>
	/// 強化前の段階のアイコン
	/// </summary>
	private	UISprite	beforeTierSprite;
	/// <summary>
	/// 強化後の段階のアイコン
	/// </summary>
	private	UISprite	afterTierSprite;
	/// <summary>
	/// 強化前のメインアイコン
	/// </summary>
	private UISprite	beforeMainEffectIcon;
	/// <summary>
	/// 強化前のサブアイコン
	/// </summary>
	private UISprite	beforeSubEffectIcon;
	/// <summary>
	/// 強化後のメインアイコン
	/// </summary>
	private UISprite	afterMainEffectIcon;
	/// <summary>
	/// 強化後のサブアイコン
	/// </summary>
	private UISprite	afterSubEffectIcon;
	/// <summary>
	/// ジュエルのアイコン
	/// </summary>
	private	JewelIconComponent	jewelIcon;
	/// <summary>
	/// Set by UpdateUI: the jewel passed in, and a copy one level higher built from its id, master
	/// id and sub.
	/// </summary>
	private JewelInfo	beforeJewelInfo;
	private	JewelInfo	afterJewelInfo;

	/// <summary>
	/// Created in Awake on the parents of the effect labels; each one pairs one effect icon with
	/// one parameter label.
	/// </summary>
	private JewelEffectViewComponent	beforeMainEffectView;
	private JewelEffectViewComponent	beforeSubEffectView;
	private JewelEffectViewComponent	afterMainEffectView;
	private JewelEffectViewComponent	afterSubEffectView;

	/// <summary>
	/// Node that holds the success rate; UpdateUI always hides it.
	/// </summary>
	private	GameObject	probabilityNode;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "text0":
			this.jewelName	= obj.GetComponent<UILabel>();
			break;
		case "text1":
			this.enhanceProbability	= obj.GetComponent<UILabel>();
			break;
		case "text2":
			this.beforeMainEffectParam = obj.GetComponent<UILabel>();
			break;
		case "text3":
			this.beforeSubEffectParam = obj.GetComponent<UILabel>();
			break;
		case "text4":
			this.afterMainEffectParam	= obj.GetComponent<UILabel>();
			break;
		case "text5":
			this.afterSubEffectParam	= obj.GetComponent<UILabel>();
			break;

		case "icon0":
			this.currentTierSprite		= obj.GetComponent<UISprite>();
			break;
		case "icon1":
			this.beforeTierSprite		= obj.GetComponent<UISprite>();
			break;
		case "icon2":
			this.afterTierSprite		= obj.GetComponent<UISprite>();
			break;

		case "icon3":
			this.beforeMainEffectIcon			= obj.GetComponent<UISprite>();
			break;
		case "icon4":
			this.beforeSubEffectIcon			= obj.GetComponent<UISprite>();
			break;
		case "icon5":
			this.afterMainEffectIcon			= obj.GetComponent<UISprite>();
			break;
		case "icon6":
			this.afterSubEffectIcon			= obj.GetComponent<UISprite>();
			break;

		case "node0":
			// The icon component is created inside node0 instead of being read from it.
			this.jewelIcon = JewelIconComponent.InstantiateComponent(obj.obj, false);
			break;

		case "node1":
			this.probabilityNode = obj.obj;
			break;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Each view lives on its label's parent, so every label must already be bound by
		// SetupByGameObjectData, or this throws.
		this.beforeMainEffectView = this.beforeMainEffectParam.transform.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		this.beforeSubEffectView = this.beforeSubEffectParam.transform.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		this.afterMainEffectView = this.afterMainEffectParam.transform.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		this.afterSubEffectView = this.afterSubEffectParam.transform.parent.gameObject.AddComponent<JewelEffectViewComponent>();

		this.beforeMainEffectView.Initialize(this.beforeMainEffectIcon, this.beforeMainEffectParam);
		this.beforeSubEffectView.Initialize(this.beforeSubEffectIcon, this.beforeSubEffectParam);
		this.afterMainEffectView.Initialize(this.afterMainEffectIcon, this.afterMainEffectParam);
		this.afterSubEffectView.Initialize(this.afterSubEffectIcon, this.afterSubEffectParam);
	}

	/// <summary>
	/// ビューをモデル情報から更新
	/// </summary>
	public void UpdateUI(JewelInfo jewel)
	{
		this.beforeJewelInfo		= jewel;
		this.jewelName.text = jewel.Master.name;
		this.jewelIcon.Initialize(this.beforeJewelInfo);

		// 強化後のジュエルデータを作成
		this.afterJewelInfo		= new JewelInfo(this.beforeJewelInfo.Id, this.beforeJewelInfo.MasterJewelId, (byte)(this.beforeJewelInfo.Level + 1), this.beforeJewelInfo.Sub);

		// エフェクト効果量のパネルを更新
		this.beforeMainEffectView.SetJewel(this.beforeJewelInfo, JewelTypeInfo.eOptionType.Main);
		this.beforeSubEffectView.SetJewel(this.beforeJewelInfo, JewelTypeInfo.eOptionType.Sub);
		this.afterMainEffectView.SetJewel(this.afterJewelInfo, JewelTypeInfo.eOptionType.Main);
		this.afterSubEffectView.SetJewel(this.afterJewelInfo, JewelTypeInfo.eOptionType.Sub);

		// 段階の更新
		this.currentTierSprite.spriteName	= string.Format("txt_gemTitle_{0}"	, this.beforeJewelInfo.GetJewelTier());
		this.beforeTierSprite.spriteName	= string.Format("txt_gemTitle_{0}"	, this.beforeJewelInfo.GetJewelTier());
		this.afterTierSprite.spriteName		= string.Format("txt_gemTitle_{0}"	, this.afterJewelInfo.GetJewelTier());

		// 成功率は非表示
		this.probabilityNode.SetActive(false);
		return;
	}
}
