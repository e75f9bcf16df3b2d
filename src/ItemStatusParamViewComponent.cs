/*
 * Shows one item status value, chosen by paramType or as total battle power when isTotalPower is
 * set, on labels and sprites bound by child name. SetData(ItemInfo) shows the value including
 * jewel effects and a "+n" bonus over the base level value. ShowDiffCompare instead compares two
 * ItemBattleStatus values, either as an up/down arrow with the absolute change or as a signed
 * "(±n)" text. Both paths always update paramLabel; upDownLabel and diffTypeSprite are used
 * without null checks in ShowDiffCompare, while diffLabel is optional throughout.
 */
using System;

using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;
using System.Linq;
using Ns = ItemInfoExtentions;

/// <summary>
/// アイテムのステータスを表示するためのコンポーネント
/// </summary>
public class ItemStatusParamViewComponent : GameObjectListComponentBase
{
	#region Type

	/// <summary>
	/// UpDown shows an arrow sprite with the absolute change on upDownLabel; Diff shows a signed
	/// number on diffLabel.
	/// </summary>
	public enum ViewType
	{
		UpDown,
		Diff,
	}

	#endregion

	#region SerializeField

	/// <summary>
	/// Serialized default; Initialize can change it at runtime, and every comparison and SetData
	/// call reads it.
	/// </summary>
	[SerializeField]
	private Item.eStatus paramType;

	/// <summary>
	/// When set, SetData shows TotalBattlePower instead of the paramType value, though the bonus on
	/// upDownLabel still uses paramType.
	/// </summary>
	[SerializeField]
	private bool isTotalPower;

	/// <summary>
	/// パラメータのアイコン
	/// </summary>
	[SerializeField]
	public UISprite paramIconSprite;

	/// <summary>
	/// 上下関係、+-関係のアイコン
	/// </summary>
	[SerializeField]
	private UISprite diffTypeSprite;

	/// <summary>
	/// 数値ラベル
	/// </summary>
	[SerializeField]
	private UILabel paramLabel;

	/// <summary>
	/// 上下の数値ラベル
	/// </summary>
	[SerializeField]
	private UILabel upDownLabel;

	/// <summary>
	/// 差分の数値ラベル
	/// </summary>
	[SerializeField]
	private UILabel diffLabel;

	#endregion

	#region implemented abstract members of GameObjectListComponentBase

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			case "icon0":
				paramIconSprite = obj.obj.GetComponent<UISprite>();
				break;
			case "icon1":
				diffTypeSprite = obj.obj.GetComponent<UISprite>();
				break;
			case "text0":
				paramLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "text1":
				upDownLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "text2":
				diffLabel = obj.obj.GetComponent<UILabel>();
				break;
			default:
				break;
		}
	}

	#endregion

	/// <summary>
	/// 表示するパラメータのタイプを変更する
	/// </summary>
	/// <param name="paramType"></param>
	public void Initialize(Item.eStatus paramType)
	{
		this.paramType = paramType;
	}
	
	/// <summary>
	/// Sets which widgets belong to the chosen mode, and then the mode method also hides those
	/// widgets when the change is 0.
	/// </summary>
	public void ShowDiffCompare(ItemBattleStatus before, ItemBattleStatus after, ViewType type)
	{
		if (diffLabel != null)
		{
			diffLabel.gameObject.SetActive(type == ViewType.Diff);
		}

		upDownLabel.gameObject.SetActive(type == ViewType.UpDown);
		diffTypeSprite.gameObject.SetActive(type == ViewType.UpDown);

		switch (type) {
			case ViewType.UpDown:
				ShowUpDownCompare(paramType, before, after);
				break;

			case ViewType.Diff:
				ShowDiffCompare(paramType, before, after);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// 変化前後の比較表示（上下で表す）
	/// </summary>
	/// <param name="paramType"></param>
	/// <param name="before"></param>
	/// <param name="after"></param>
	private void ShowUpDownCompare(Item.eStatus paramType, ItemBattleStatus before, ItemBattleStatus after)
	{
		long beforeValue = before.GetStatus(paramType);
		long afterValue = after.GetStatus(paramType);
		// Example: before 80, after 95 gives diff 15, so paramLabel shows "95", upDownLabel shows
		// "15" with the up icon and the STATUS_PLUS colour.
		var diff = afterValue - beforeValue;

		paramLabel.text = afterValue.ToString();

		// diffは、前後の比較で算出する。
		upDownLabel.text = Mathf.Abs(diff).ToString();


		// 色とか判定
		string colorName = diff <= 0 ? "STATUS_MINUS" : "STATUS_PLUS";

		// The colour comes from the named entry in G.ArtParams.OtherColor; a drop or no change
		// both use STATUS_MINUS.
		var color = G.ArtParams.OtherColor
			.FirstOrDefault(item => {
				return item.name == colorName;
				})
				.color;

		diffTypeSprite.spriteName = diff <= 0 ? "ico_status_down" : "ico_status_up";


		// At 0 the arrow and number are hidden, so the down icon chosen for diff <= 0 only shows
		// on a real drop.
		upDownLabel.gameObject.SetActive(diff != 0);
		upDownLabel.color = color;

		diffTypeSprite.gameObject.SetActive(diff != 0);
		diffTypeSprite.color = color;
	}

	/// <summary>
	/// 変化前後の比較表示（差分で表す）
	/// </summary>
	/// <param name="paramType"></param>
	/// <param name="before"></param>
	/// <param name="after"></param>
	private void ShowDiffCompare(Item.eStatus paramType, ItemBattleStatus before, ItemBattleStatus after)
	{
		long beforeValue = before.GetStatus(paramType);
		long afterValue = after.GetStatus(paramType);
		var diff = afterValue - beforeValue;

		paramLabel.text = afterValue.ToString();

		// diffは、前後の比較で算出する。
		string text = diff <= 0 ? "-" : "+";

		if (diffLabel != null)
		{
			// Example: before 130, after 100 gives "(-30)"; before 100, after 130 gives "(+30)".
			diffLabel.text = string.Format("({0}{1})", text, Mathf.Abs(diff));
			diffLabel.gameObject.SetActive(diff != 0);
		}
	}

	/// <summary>
	/// アイテムの現在のステータスを表示（全国共通キャンペーンも含む）
	/// </summary>
	/// <param name="itemInfo"></param>
	public void SetData(ItemInfo itemInfo)
	{
		if (itemInfo == null)
		{
			Debug.LogError("itemInfo is null");
		}

		// The base status without jewel effects is the reference, so diffStatus is the jewel bonus
		// shown on upDownLabel.
		var beforeStatus = ItemInfoExtentions.CurrentLevelStatus(itemInfo, false);
		var afterStatus = ItemInfoExtentions.CurrentLevelStatusWithJewelEffect(itemInfo);
		var diffStatus = afterStatus - beforeStatus;

		SetData(afterStatus, diffStatus);
	}

	public void SetData(ItemBattleStatus baseStatus, ItemBattleStatus diffStatus)
	{
		// 差分の表示は消しておく
		if (diffLabel != null)
		{
			diffLabel.gameObject.SetActive(false);
		}

		// 新しい値をセット。全国共通キャンペーンのエフェクトはここでセットする
		paramLabel.text = (isTotalPower) ? (baseStatus.TotalBattlePower).ToString() : baseStatus.GetStatus(paramType).ToString();
		// Refreshes the label's NGUI layout right after the text change.
		paramLabel.UpdateNGUIText(); // 何でか、こうしないと更新されん

		// 差分を計算。
		// 全国共通キャンペーンの差分
		if (upDownLabel != null)
		{
			// この段階では、ベースとなるアイテムステータスとの差が欲しいので、引き算で取得する
			uint diff = diffStatus.GetStatus(paramType);
			// The number is right-aligned in six characters, so a bonus of 25 shows as "(+
			// 25)".
			const string diffFormat = "({0}{1,6})";

			// The diff is unsigned, so only a positive bonus is shown; a zero bonus clears the
			// label.
			upDownLabel.text = (diff > 0) ? string.Format(diffFormat, "+", diff) : string.Empty;
			upDownLabel.UpdateNGUIText();
		}
	}
}
