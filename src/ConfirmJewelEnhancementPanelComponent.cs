/*
 * Drives the confirmation panel shown before a jewel is enhanced. It binds named prefab children
 * to labels, buttons, a gauge sprite and nine tween players, and shows cost, gold before and
 * after, and the jewel's before/after detail through an embedded
 * EnhanceJewelPanelJewelDetailComponent. CurrentState is the shared switch: every change
 * re-evaluates the buttons, and a return to Ready empties the gauge. Callers use AddPanel, then
 * Open, then PlayLevelUp or PlayFailed, which chain tweens and then set the state back to Ready.
 * Close only disables the back collider and plays the closing tween.
 */
using System.Collections.Generic;
using System;

using UniRx;
using UnityEngine;

/// <summary>
/// ジュエルの強化を本当に実行していいかの
/// 確認パネルのビューコンポーネント
/// </summary>
public class ConfirmJewelEnhancementPanelComponent : GameObjectListComponentBase
{
	/* 定数 */
	public enum eAnimationType
	{
		/// <summary>
		/// Each value is a key into the animations dictionary, registered from the children tween0
		/// through tween8; playing a type whose child was never bound throws KeyNotFoundException.
		/// </summary>
		Open,
		Close,
		LevelUpStart,
		LevelUpStop,
		FailedStart,
		FailedStop,
		SuccessGaugeUp,
		FailedGaugeUp,
		ResetGaugeUp,
	}

	/// <summary>
	/// Buttons are enabled and result playback is accepted only in Ready; Animate blocks both until
	/// a sequence ends.
	/// </summary>
	public enum ePanelState
	{
		/// <summary>
		/// 準備完了（待機中）
		/// </summary>
		Ready,

		/// <summary>
		/// アニメーション中
		/// </summary>
		Animate,

		/// <summary>
		/// リザルト中
		/// </summary>
		Result
	}

	public static string PrefabPath = "UI/Common/Component/pre_Pnl_GemPowerUp";


	/* フィールド */
	/// <summary>
	/// 使用するボタン
	/// </summary>
	public UIButton	EnhanceButton;
	public UIButton	CloseButton;

	/// <summary>
	/// パネルの状態
	/// </summary>
	public ReactiveProperty<ePanelState>	CurrentState = new ReactiveProperty<ePanelState>(ePanelState.Ready);

	/// <summary>
	/// 現在表示中のジュエル情報
	/// </summary>
	public JewelInfo	CurrentJewelInfo { get; private set; }

	/* Viewパーツ */
	/// <summary>
	/// 必要資金のテキスト
	/// </summary>
	private	UILabel	needCostText;
	/// <summary>
	/// 強化前の資金のテキスト
	/// </summary>
	private	UILabel	beforeGoldText;
	/// <summary>
	/// 強化後の資金のテキスト
	/// </summary>
	private	UILabel	afterGoldText;
	/// <summary>
	/// 資金が足りない場合に表示されるメッセージ
	/// </summary>
	private	UILabel	notEnoughMessage;

	/// <summary>
	/// ジュエルのアイコン等
	/// </summary>
	private	EnhanceJewelPanelJewelDetailComponent	jewelDetail;

	/// <summary>
	/// 成長度を表すスプライト
	/// </summary>
	private	UISprite	enhanceGauge;

	/// <summary>
	/// びりびりエフェクト
	/// </summary>
	private	GameObject	enhanceBiribiri;

	/// <summary>
	/// 背景への判定オブジェクト
	/// </summary>
	private	Collider	backCollider;

	/// <summary>
	/// ビューで使用するアニメーション一覧
	/// </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens>	animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	/// <summary>
	/// 生成処理
	/// </summary>
	public static ConfirmJewelEnhancementPanelComponent AddPanel(UIManager uimanager)
	{
		// addPanel returns an id, and the transform registered under that id supplies the
		// GameObject that gets this component.
		var panelUID = uimanager.addPanel(PrefabPath);
		return uimanager.getTransform(panelUID).gameObject.AddComponent<ConfirmJewelEnhancementPanelComponent>();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "list0":
			this.jewelDetail = obj.obj.AddComponent<EnhanceJewelPanelJewelDetailComponent>();
			break;

		case "text1":
			this.notEnoughMessage = obj.GetComponent<UILabel>();
			break;
		case "text2":
			this.needCostText = obj.GetComponent<UILabel>();
			break;
		case "text3":
			this.beforeGoldText = obj.GetComponent<UILabel>();
			break;
		case "text4":
			this.afterGoldText = obj.GetComponent<UILabel>();
			break;
		case "button0":
			this.CloseButton = obj.GetComponent<UIButton>();
			break;
		case "button1":
			this.EnhanceButton = obj.GetComponent<UIButton>();
			break;

		case "collision":
			this.backCollider = obj.GetComponent<Collider>();
			break;

		// Dictionary.Add throws if the same tween name arrives twice, because the key already
		// exists.
		case "tween0":
			this.animations.Add(eAnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			this.animations.Add(eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween2":
			this.animations.Add(eAnimationType.LevelUpStart, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween3":
			this.animations.Add(eAnimationType.LevelUpStop, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween4":
			this.animations.Add(eAnimationType.FailedStart, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween5":
			this.animations.Add(eAnimationType.FailedStop, obj.GetComponent<Art_UIPlayTweens>());
			break;

		case "tween6":
			this.animations.Add(eAnimationType.SuccessGaugeUp, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween7":
			this.animations.Add(eAnimationType.FailedGaugeUp, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween8":
			this.animations.Add(eAnimationType.ResetGaugeUp, obj.GetComponent<Art_UIPlayTweens>());
			break;

		case "icon0":
			this.enhanceGauge = obj.GetComponent<UISprite>();
			break;

		case "node0":
			this.enhanceBiribiri = obj.obj;
			break;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// CloseButton and backCollider must be bound by this point, or these calls throw
		// NullReferenceException.
		this.CloseButton.ClickAsObservable()
			.Subscribe(_ => {
				this.Close();
			})
			.AddTo(this);

		// ReactiveProperty pushes its current value on subscribe, so this runs at once with Ready:
		// the enhance button is disabled because no jewel is set yet, and the gauge is emptied.
		this.CurrentState
			.Subscribe( state => {
				UpdateButtonEnable();

				// 待機中の状態にそろえる
				if(state == ePanelState.Ready)
				{
					enhanceGauge.fillAmount = 0.0f;
					return;
				}
			})
			.AddTo(this);

		this.backCollider.gameObject.SetActive(false);
		return;
	}

	/// <summary>
	/// 表示開始
	/// </summary>
	public void Open(JewelInfo jewel, uint currentGold)
	{
		// UpdateUI runs first so that CurrentJewelInfo is already set when the state change
		// re-evaluates the buttons.
		this.UpdateUI(jewel, currentGold);
		this.CurrentState.Value = ePanelState.Ready;

		this.backCollider.gameObject.SetActive(true);
		this.animations[eAnimationType.Open].Play();
	}

	/// <summary>
	/// ViewをModelの情報から更新
	/// </summary>
	public void UpdateUI(JewelInfo jewel, uint currentGold)
	{
		// 情報の更新
		this.CurrentJewelInfo = jewel;

		// ジュエル情報の更新
		this.jewelDetail.UpdateUI(jewel);

		// 資金情報の更新
		uint cost = G.JewelInventory.Util.EnhanceModel.CalcJewelEnhancePrice(this.CurrentJewelInfo);
		this.needCostText.text = cost.ToString();

		this.beforeGoldText.text = currentGold.ToString();
		// The comparison is strict: with 500 gold and a cost of 500, the message shows and the
		// after-gold label reads 0 in red.
		var isEnough = (currentGold > cost);
		this.notEnoughMessage.gameObject.SetActive(!isEnough);

		// The subtraction runs only when gold exceeds cost, so the uint never wraps. For example,
		// 800 gold and a cost of 300 show 500 in white.
		this.afterGoldText.text = (isEnough == false ? "0" : (currentGold - cost).ToString());
		this.afterGoldText.color = (isEnough == false ? UnityEngine.Color.red : UnityEngine.Color.white);

		this.UpdateButtonEnable();
		return;
	}

	/// <summary>
	/// ボタンの有効無効の更新
	/// </summary>
	private void UpdateButtonEnable()
	{
		uint cost = this.CurrentJewelInfo == null ? 0 : G.JewelInventory.Util.EnhanceModel.CalcJewelEnhancePrice(this.CurrentJewelInfo);
		// Enablement reads G.UserInfo.gold, not the currentGold that UpdateUI displays, so the
		// button and the labels follow separate sources.
		var isEnough = (G.UserInfo.gold > cost);

		var isReady = (this.CurrentState.Value == ePanelState.Ready);
		// Enhance needs Ready, enough gold and a jewel; Close needs only Ready, so both are
		// disabled while a result plays.
		this.EnhanceButton.isEnabled = (isReady && (isEnough == true) && (this.CurrentJewelInfo != null));
		this.CloseButton.isEnabled = isReady;
	}

	/// <summary>
	/// 閉じる処理
	/// </summary>
	public void Close()
	{
		this.backCollider.gameObject.SetActive(false);
		this.animations[eAnimationType.Close].Play();
	}

	/// <summary>
	/// レベルアップ演出の再生
	/// </summary>
	public void PlayLevelUp(JewelInfo jewel, uint currentGold)
	{
		this.PlayResultAnimation(jewel, currentGold, true);
	}

	/// <summary>
	/// 失敗演出の再生
	/// </summary>
	public void PlayFailed(JewelInfo jewel, uint currentGold)
	{
		this.PlayResultAnimation(jewel, currentGold, false);
	}

	private void PlayResultAnimation (JewelInfo jewel, uint currentGold, bool isSuccess)
	{
		// A call that arrives while a sequence is running is dropped, so sequences never overlap.
		if (this.CurrentState.Value != ePanelState.Ready)
		{
			return;
		}

		this.UpdateUI (jewel, currentGold);
		this.CurrentState.Value = ePanelState.Animate;

		// 演出待機時間
		var waitAnimationTime = TimeSpan.FromSeconds(0.7);

		// Both branches run the same chain with different tweens: gauge-up, then start, then a 0.7
		// second wait, then stop, whose completion calls OnAnimationComplete.
		if (isSuccess == true)
		{
			this.animations [eAnimationType.SuccessGaugeUp].Play (
				() => {
					this.animations [eAnimationType.LevelUpStart].Play (
						() => {
							// The timer is bound to this component, so destroying the component
							// during the wait cancels the stop tween.
							Observable
							.Timer (waitAnimationTime)
							.Subscribe (_ => {
								this.animations [eAnimationType.LevelUpStop].Play (this.OnAnimationComplete);
							})
							.AddTo (this);
						}
					);
				}
			);
		}
		else
		{
			this.animations [eAnimationType.FailedGaugeUp].Play (
				() => {
					this.animations [eAnimationType.FailedStart].Play (
						() => {
							Observable
							.Timer (waitAnimationTime)
							.Subscribe (_ => {
								this.animations [eAnimationType.FailedStop].Play (this.OnAnimationComplete);
							})
							.AddTo (this);
						}
					);
				}
			);
		}
	}

	/// <summary>
	/// Setting Ready re-enables the buttons and resets the gauge fill to 0 through the subscription
	/// made in Awake.
	/// </summary>
	private void OnAnimationComplete ()
	{
		this.CurrentState.Value = ePanelState.Ready;
	}
}
