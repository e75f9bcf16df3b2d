/*
 * Dialog showing an item's details and its stats including gem effects. AddPanel adds the prefab
 * via UIManager and attaches this component. SetupByGameObjectData binds child views by name: one
 * DefaultAndDiffView per status from nested lists, an element graph from five nodes, and an item
 * detail view with its change button, detail button and detail icon hidden. Open combines the
 * item's current-level status with its gem and gem-set effects, then updates the item detail,
 * graph and status labels and plays the open tween. The close button plays the close tween.
 */
using System.Collections.Generic;
using LANRIVEX;
using UnityEngine;
using LANRIVEX.Tables;
using UniRx;
using System;

/// <summary> ジェムセット効果詳細. ダイアログに表示 </summary>
public class Pnl_GemSetEffectDetailComponent : GameObjectListComponentBase
{
	/// <summary> 閉じるボタン. </summary>
	private UIButton closeButton;
	/// <summary> プレイヤー所持アイテム情報. </summary>
	private ItemJewelDetailComponent itemJewelDetail;
	/// <summary> 属性相性表示. </summary>
	private ElementGraphComponent elementGraph;

	/// <summary> アニメーションデータ. </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	/// <summary> ジェムセット効果数値. </summary>
	private Dictionary<Item.eStatus, DefaultAndDiffView> paramViews = new Dictionary<Item.eStatus, DefaultAndDiffView>();

	/// <summary> 詳細が表示されているアイテム情報 </summary>
	public ItemInfo CurrentItemInfo { get; private set; }

	public static string PrefabPath = "UI/Common/Component/pre_Pnl_GemSetEffectDetail";

	public static Pnl_GemSetEffectDetailComponent AddPanel(UIManager uimanager)
	{
		var PanelNum = uimanager.addPanel(PrefabPath);
		return uimanager.getTransform(PanelNum).gameObject.AddComponent<Pnl_GemSetEffectDetailComponent>();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		Art_GameObjectList paramList, combilityList, combilityAllList;
		switch( obj.name )
		{
			case "list0": // 基本ステータス
				paramList = obj.GetComponent<Art_GameObjectList>();
				// Each status is bound to one child list by position. Each child list must provide
				// text0 and text1 labels for AddParamView.
				AddParamView( Item.eStatus.HP, paramList.FindByName( "list0" ).GetComponent<Art_GameObjectList>() );
				AddParamView( Item.eStatus.Attack, paramList.FindByName( "list1" ).GetComponent<Art_GameObjectList>() );
				AddParamView( Item.eStatus.Defense, paramList.FindByName( "list2" ).GetComponent<Art_GameObjectList>() );
				AddParamView( Item.eStatus.Accuracy, paramList.FindByName( "list3" ).GetComponent<Art_GameObjectList>() );
				AddParamView( Item.eStatus.Evasion, paramList.FindByName( "list4" ).GetComponent<Art_GameObjectList>() );
				AddParamView( Item.eStatus.Critical, paramList.FindByName( "list5" ).GetComponent<Art_GameObjectList>() );
				AddParamView( Item.eStatus.Technique, paramList.FindByName( "list6" ).GetComponent<Art_GameObjectList>() );
				break;
			case "list1":// 適性補正と属性相性
				combilityAllList = obj.GetComponent<Art_GameObjectList>();
				// list5 of this list holds the graph nodes, while list0 to list4 become the
				// per-element status views below.
				combilityList = combilityAllList.FindByName( "list5" ).GetComponent<Art_GameObjectList>();
				// The graph component is added at runtime and initialized with the five node
				// transforms in order.
				this.elementGraph = combilityList.gameObject.AddComponent<ElementGraphComponent>();
				this.elementGraph.Initialize
				(
					combilityList.FindByName("node0").transform,
					combilityList.FindByName("node1").transform,
					combilityList.FindByName("node2").transform,
					combilityList.FindByName("node3").transform,
					combilityList.FindByName("node4").transform
				);
				AddParamView( Item.eStatus.Fire, combilityAllList.FindByName( "list0" ).GetComponent<Art_GameObjectList>() );
				AddParamView( Item.eStatus.Water, combilityAllList.FindByName( "list1" ).GetComponent<Art_GameObjectList>() );
				AddParamView( Item.eStatus.Tree, combilityAllList.FindByName( "list2" ).GetComponent<Art_GameObjectList>() );
				AddParamView( Item.eStatus.Light, combilityAllList.FindByName( "list3" ).GetComponent<Art_GameObjectList>() );
				AddParamView( Item.eStatus.Dark, combilityAllList.FindByName( "list4" ).GetComponent<Art_GameObjectList>() );
				break;
			case "text0": break; // 注意文章
			case "button0": this.closeButton = obj.GetComponent<UIButton>(); break;
			case "node0": // アイテムの情報
				itemJewelDetail = ItemJewelDetailComponent.Instantiate( obj.obj );
				itemJewelDetail.Initialize( ItemJewelDetailComponent.eUIType.ItemInfo);
				// The embedded item set view's change button, detail button and detail icon are
				// hidden in this dialog.
				itemJewelDetail.itemSetComponent.changeButton.gameObject.SetActive( false );
				itemJewelDetail.itemSetComponent.detailButton.gameObject.SetActive( false );
				itemJewelDetail.itemSetComponent.detailIcon.gameObject.SetActive( false );
				break;
			case "collision": break;
			case "tween0": this.animations.Add(eAnimationType.Open , obj.GetComponent<Art_UIPlayTweens>()); break;
			case "tween1": this.animations.Add(eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>()); break;
		}
	}
	private void AddParamView(Item.eStatus type, Art_GameObjectList ol)
	{
		// text0 and text1 become the total and bonus labels. Registering the same status twice
		// would make Dictionary.Add throw.
		this.paramViews.Add( type , new DefaultAndDiffView( ol.FindByName("text0").GetComponent<UILabel>() , ol.FindByName("text1").GetComponent<UILabel>()));
	}

	private void UpdateParamViews(ItemBattleStatus current , ItemBattleStatus diff)
	{
		foreach( var param in this.paramViews)
		{
			// The bonus text is empty when the bonus is zero or negative; for example, a total of
			// 120 with a bonus of 20 shows "120" and "( +20)".
			param.Value.UpdateUI( current.GetStatus( param.Key).ToString() , diff.GetStatus( param.Key ) <= 0 ? string.Empty : "( +" + diff.GetStatus(param.Key) + ")");
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Clicks play the close tween; AddTo disposes the subscription when this component is
		// destroyed.
		this.closeButton.ClickAsObservable()
			.Subscribe(_ =>{ this.Close(); })
			.AddTo( this );
	}

	/// <summary>
	///ダイアログを表示する.
	/// </summary>
	/// <param name="itemInfo">表示するアイテム情報</param>
	public void Open(ItemInfo itemInfo)
	{
		this.CurrentItemInfo = itemInfo;
		this.itemJewelDetail.UpdateUI( itemInfo );
		// The base values come from CurrentLevelStatus(false), while gem and gem-set effects are
		// summed separately as the bonus.
		var statas = itemInfo.CurrentLevelStatus(false);
		var jewelStatas = itemInfo.CurrentLevelJewelEffect() + itemInfo.CurrentLevelJewelSetEffect();
		this.elementGraph.UpdateView( statas , jewelStatas );
		// The labels get base plus bonus as the total and the bonus as the difference, while the
		// graph receives base and bonus separately.
		this.UpdateParamViews( statas + jewelStatas , jewelStatas);
		this.animations[eAnimationType.Open].Play();
	}

	/// <summary>
	/// ダイアログを閉じる.
	/// </summary>
	public void Close()
	{
		this.animations[eAnimationType.Close].Play();
	}

	public enum eAnimationType
	{
		/// <summary> ダイアログオープン. </summary>
		Open,
		/// <summary> ダイアログクローズ. </summary>
		Close,
	}
}
