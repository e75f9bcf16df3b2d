/*
 * Sell-confirmation dialog for gems. AddPanel adds the prefab through UIManager and attaches this
 * component. SetupByGameObjectData binds labels, buttons, the grid and two tweens by child name.
 * Awake wires the close button and builds ten reusable icons in the grid. Open fills the count
 * message, sale total, current gold and capped resulting gold, shows up to ten icons and plays the
 * open tween. SellButton is public and is not subscribed here.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;
using UniRx;
using System.Linq;

public class Pnl_GemSellComponent : GameObjectListComponentBase
{
	/// <summary> 売却ボタン. </summary>
	public UIButton SellButton;
	/// <summary> 閉じるボタン. </summary>
	public UIButton CloseButton;
	/// <summary> 注意メッセージラベル. </summary>
	private UILabel informationMessage;
	/// <summary> 売却ジェム合計金額表示ラベル. </summary>
	private UILabel sellPrice;
	/// <summary> 現在の所持金表示ラベル. </summary>
	private UILabel beforeGold;
	/// <summary> 合計所持金表示ラベル. </summary>
	private UILabel afterGold;
	/// <summary> 売却ジェムグリッド. </summary>
	private UIGrid uigrid;

	/// <summary> アニメーションデータ. </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	/// <summary> ジェムアイコンリスト. </summary>
	private List<JewelIconComponent> iconList = new List<JewelIconComponent>();

	/// <summary> 現在選択中のジェム. </summary>
	private List<JewelInfo> currentJewels = new List<JewelInfo>();

	public static string PrefabPath = "UI/Common/Component/pre_Pnl_GemSell";

	public static Pnl_GemSellComponent AddPanel(UIManager uimanager)
	{
		var PanelNum = uimanager.addPanel(PrefabPath);
		return uimanager.getTransform(PanelNum).gameObject.AddComponent<Pnl_GemSellComponent>();
	}
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData( obj );
		switch( obj.name )
		{
			case "text1": this.informationMessage = obj.GetComponent<UILabel>(); break;
			case "text2": this.sellPrice = obj.GetComponent<UILabel>(); break;
			case "text3": this.beforeGold = obj.GetComponent<UILabel>(); break;
			case "text4": this.afterGold = obj.GetComponent<UILabel>(); break;
			case "button0": this.CloseButton = obj.GetComponent<UIButton>(); break;
			case "button1": this.SellButton = obj.GetComponent<UIButton>(); break;
			case "grid": this.uigrid = obj.GetComponent<UIGrid>(); break;
			case "collision": break;
			case "tween0": this.animations.Add(eAnimationType.Open, obj.GetComponent<Art_UIPlayTweens>()); break;
			case "tween1": this.animations.Add(eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>()); break;
		}
	}
	protected override void Awake()
	{
		// CloseButton and uigrid used below are assigned in SetupByGameObjectData, so they must
		// already be bound when this runs.
		base.Awake();
		CloseButton.ClickAsObservable()
			.Subscribe(_ =>{ this.Close(); })
			.AddTo( this );

		// グリッドのリストを削除 // MEMO: 生成物にprefabのデータを持っているのでこの削除をしないと見た目が崩れる
		uigrid.gameObject.DestroyAllChildren();
		// ジェムのアイコン生成
		var jewel = JewelIconComponent.JewelIconPrefab;
		// Exactly ten icons are pooled, and OpenConfirmDialog reuses them on every Open.
		for( int i = 0 ; i < 10 ; i++ )
		{
			this.iconList.Add( JewelIconComponent.InstantiateComponent( uigrid.gameObject, true ) );
		}
		// リストを再構築
		uigrid.DelayReposition();
	}
	public void Open(List<JewelInfo> jewels, uint currentGold)
	{
		this.currentJewels = jewels;
		// The message is the jewel count followed by a localized string; for example, 3 jewels
		// gives "3" followed by that text.
		this.informationMessage.text = jewels.Count +G.stringsParamHolder.Param<string>(394328u,1);
		var value = 0u;
		// Sale prices are summed as uint; for example, prices 100, 250 and 50 give a value of 400.
		foreach( var price in jewels.Select(jewel => jewel.SellPrice()))
		{
			value += price;
		}
		this.beforeGold.text = currentGold.ToString();
		var after = currentGold + value;
		// The shown result is capped. With currentGold 900, value 400 and a cap of 1000, after is
		// 1300 and 1000 is displayed.
		this.afterGold.text = after <= Constants.STACKED_ITEM_MAXIMUM_GOLD ? after.ToString() : Constants.STACKED_ITEM_MAXIMUM_GOLD.ToString();
		this.sellPrice.text = value.ToString();
		OpenConfirmDialog();
	}
	private void OpenConfirmDialog()
	{
		for( int i = 0 ; i < 10 ; i++ )
		{
			// With 4 jewels, icons 0 to 3 are initialized and icons 4 to 9 are hidden. Jewels past
			// the tenth get no icon, and currentJewels is only indexed for active slots.
			var isActive = i < this.currentJewels.Count;
			this.iconList[i].gameObject.SetActive( isActive );
			if( isActive )
			{
				this.iconList[i].Initialize( this.currentJewels[i] );
			}
		}
		this.animations[eAnimationType.Open].Play();
	}

	public void Close()
	{
		this.animations[eAnimationType.Close].Play();
	}

	public enum eAnimationType
	{
		/// <summary> 開く. </summary>
		Open,
		/// <summary> 閉じる. </summary>
		Close,
	}
}
