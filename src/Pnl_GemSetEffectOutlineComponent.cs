/*
 * Dialog outlining a gem set bonus: series name, loot area, activation condition, effect name,
 * icon and one percentage per tier. AddPanel adds the prefab via UIManager and attaches this
 * component. SetupByGameObjectData binds labels, icon, button, collider and tweens by child name,
 * and Awake subscribes the back button to Close. Open stores the effect data, fills the labels
 * through UpdateUI and plays the open tween. Two dictionaries built when the instance is created
 * map series bytes 0 to 11 to localized strings.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;
using UniRx;

public class Pnl_GemSetEffectOutlineComponent : GameObjectListComponentBase
{
	/// <summary> ダイアログのタイトル. </summary>
	private UILabel titleLabel;
	/// <summary> ジェム名. </summary>
	private UILabel jewelNameLabel;
	/// <summary> 発動効果. </summary>
	private UILabel setEffectName;
	/// <summary> 発動条件. </summary>
	private UILabel invocationLabel;
	/// <summary> ジェム産出エリア. </summary>
	private UILabel lootAreaName;
	/// <summary> 閉じるボタン. </summary>
	private UIButton backButton;
	/// <summary> ダイアログ外クリック判定. </summary>
	private Collider collision;
	/// <summary> ジェムアイコン. </summary>
	private UISprite jewelIcon;

	/// <summary> ジェム系統ごとの名前. </summary>
	private Dictionary<byte, string> seriesNameText = new Dictionary<byte, string>(){
		{ 7		, G.stringsParamHolder.Param<string>(2621448u,1) },
		{ 4		, G.stringsParamHolder.Param<string>(2621445u,1) },
		{ 9		, G.stringsParamHolder.Param<string>(2621450u,1) },
		{ 2		, G.stringsParamHolder.Param<string>(2621443u,1) },
		{ 8		, G.stringsParamHolder.Param<string>(2621449u,1) },
		{ 3		, G.stringsParamHolder.Param<string>(2621444u,1) },
		{ 0		, G.stringsParamHolder.Param<string>(2621441u,1) },
		{ 1		, G.stringsParamHolder.Param<string>(2621442u,1) },
		{ 6		, G.stringsParamHolder.Param<string>(2621447u,1) },
		{ 5		, G.stringsParamHolder.Param<string>(2621446u,1) },
		{ 10	, G.stringsParamHolder.Param<string>(2621451u,1) },
		{ 11	, G.stringsParamHolder.Param<string>(2621452u,1) },
	};

	/// <summary> ジェム産出エリアごとの場所 </summary>
	private Dictionary<byte, string> lootAreaText = new Dictionary<byte, string>(){
		{ 7		, G.stringsParamHolder.Param<string>(2621504u,1) },
		{ 4		, G.stringsParamHolder.Param<string>(2621505u,1) },
		{ 9		, G.stringsParamHolder.Param<string>(2621506u,1) },
		{ 2		, G.stringsParamHolder.Param<string>(2621507u,1) },
		{ 8		, G.stringsParamHolder.Param<string>(2621508u,1) },
		{ 3		, G.stringsParamHolder.Param<string>(2621509u,1) },
		{ 0		, G.stringsParamHolder.Param<string>(2621510u,1) },
		{ 1		, G.stringsParamHolder.Param<string>(2621511u,1) },
		{ 6		, G.stringsParamHolder.Param<string>(2621512u,1) },
		{ 5		, G.stringsParamHolder.Param<string>(2621513u,1) },
		{ 10	, G.stringsParamHolder.Param<string>(2621514u,1) },
		{ 11	, G.stringsParamHolder.Param<string>(2621515u,1) },
	};

	/// <summary> ジェムティアごとの表示ラベル. </summary>
	private Dictionary<JewelInfo.JewelTierType , UILabel> tierParamLabels = new Dictionary<JewelInfo.JewelTierType, UILabel>();

	/// <summary> アニメーションデータ. </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	/// <summary> 現在のボーナス情報. </summary>
	private JewelComboEffectData currentComboEffectData;

	public static string PrefabPath = "UI/Common/Component/pre_Pnl_GemSetEffectOutline";

	public static Pnl_GemSetEffectOutlineComponent AddPanel(UIManager uimanager)
	{
		var PanelNum = uimanager.addPanel(PrefabPath);
		return uimanager.getTransform(PanelNum).gameObject.AddComponent<Pnl_GemSetEffectOutlineComponent>();
	}
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData( obj );
		switch( obj.name )
		{
			case "text0": this.titleLabel = obj.GetComponent<UILabel>(); break;
			case "text1": this.jewelNameLabel = obj.GetComponent<UILabel>(); break;
			case "text2": this.setEffectName = obj.GetComponent<UILabel>(); break;
			case "text3": this.invocationLabel = obj.GetComponent<UILabel>(); break;
			case "text4": this.lootAreaName = obj.GetComponent<UILabel>(); break;
			// Labels bind in descending tier order: text5 is Tier5 and text9 is Tier1.
			case "text5": this.tierParamLabels.Add( JewelInfo.JewelTierType.Tier5, obj.GetComponent<UILabel>() ); break;
			case "text6": this.tierParamLabels.Add( JewelInfo.JewelTierType.Tier4, obj.GetComponent<UILabel>() ); break;
			case "text7": this.tierParamLabels.Add( JewelInfo.JewelTierType.Tier3, obj.GetComponent<UILabel>() ); break;
			case "text8": this.tierParamLabels.Add( JewelInfo.JewelTierType.Tier2, obj.GetComponent<UILabel>() ); break;
			case "text9": this.tierParamLabels.Add( JewelInfo.JewelTierType.Tier1, obj.GetComponent<UILabel>() ); break;
			case "icon0": this.jewelIcon = obj.GetComponent<UISprite>(); break;
			case "button0": this.backButton = obj.GetComponent<UIButton>(); break;
			case "collision": this.collision = obj.GetComponent<Collider>(); break; // ダイアログ外クリック検知
			case "tween0": this.animations.Add(eAnimationType.Open, obj.GetComponent<Art_UIPlayTweens>()); break;
			case "tween1": this.animations.Add(eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>()); break;
		}
	}
	protected override void Awake()
	{
		base.Awake();
		// Clicking back plays the close tween, and AddTo disposes the subscription when this
		// component is destroyed.
		this.backButton.ClickAsObservable()
			.Subscribe(_ =>
			{
				this.Close();
			})
			.AddTo( this );
	}

	/// <summary>
	/// ダイアログを表示する.
	/// </summary>
	public void Open(JewelComboEffectData effectData)
	{
		// The data is kept in a field, then passed to UpdateUI, which fills every label before the
		// open tween plays.
		this.currentComboEffectData = effectData;
		this.UpdateUI( this.currentComboEffectData );
		this.animations[eAnimationType.Open].Play();
	}

	/// <summary>
	/// ダイアログを閉じる.
	/// </summary>
	public void Close()
	{
		this.animations[eAnimationType.Close].Play();
	}

	/// <summary> ジェムセットの名前やジェム名などを更新する </summary>
	private void UpdateUI(JewelComboEffectData effectData)
	{
		foreach( var tierParam in this.tierParamLabels)
		{
			// effectPower is indexed by the tier enum's integer value, so each label shows that
			// tier's entry with a percent sign; for example, 15 gives "15%".
			tierParam.Value.text = effectData.effectPower[(int)tierParam.Key] +"%";
		}
		// series must be a key in both dictionaries, that is, 0 to 11; any other value makes the
		// indexer throw KeyNotFoundException.
		this.jewelNameLabel.text = this.seriesNameText[effectData.series];
		this.lootAreaName.text = this.lootAreaText[effectData.series];
		// The condition and effect texts come from the effect data itself rather than from this
		// component's dictionaries.
		this.invocationLabel.text = effectData.NeedCountText();
		this.setEffectName.text = effectData.EffectTypeText();
		// The sprite name combines a fixed 1 with the series; for example, series 4 gives
		// "Skt_1_4".
		this.jewelIcon.spriteName = string.Format( "Skt_{0}_{1}", 1 , effectData.series );
	}

	private enum eAnimationType
	{
		/// <summary> ダイアログオープン. </summary>
		Open,
		/// <summary> ダイアログクローズ. </summary>
		Close,
	}
}
