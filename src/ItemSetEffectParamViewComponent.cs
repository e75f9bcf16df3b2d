/*
 * Shows one jewel set effect as a type icon, a percentage and a new-effect marker, all filled by
 * SetData.
 */
using UnityEngine;

/// <summary>
/// ジュエルセットエフェクトの効果を表すビュー
/// </summary>
public class ItemSetEffectParamViewComponent: GameObjectListComponentBase
{

	/// <summary>
	/// エフェクトの効果タイプを表すアイコン
	/// </summary>
	private UISprite	effectTypeIcon;

	/// <summary>
	/// 効果量を表す数値
	/// </summary>
	private UILabel	effectParam;

	/// <summary>
	/// 新規アイコン
	/// </summary>
	private	UISprite	newEffectIcon;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "text0":
			this.effectParam = obj.GetComponent<UILabel>();
			break;
		case "icon0":
			this.effectTypeIcon = obj.GetComponent<UISprite>();
			break;

		case "icon1":
			this.newEffectIcon = obj.GetComponent<UISprite>();
			break;
		}
	}

	/// <summary>
	/// Passing true deactivates the whole GameObject; passing false activates it.
	/// </summary>
	public void Hide(bool isHide)
	{
		this.gameObject.SetActive(!isHide);
	}

	/// <summary>
	/// データの更新
	/// </summary>
	/// <param name="effectData">エフェクトデータ.</param>
	/// <param name="isNew">新規の効果か.</param>
	public void SetData(JewelComboEffectInfo effectData, bool isNew)
	{
		newEffectIcon.gameObject.SetActive(isNew);
		// The power gets a percent sign, so a combo power of 15 shows as 15%.
		this.effectParam.text     = effectData.GetComboPower() + "%";
		// The effect type is cast to byte and mapped to a bonus category, and that category's byte
		// value completes the sprite name after txt_setInformation_.
		this.effectTypeIcon.spriteName = string.Format("txt_setInformation_{0}", (byte)G.JewelInventory.Util.MatchComboBonusCategory((byte)effectData.CurrentEffectData.effectType));
	}
}
