/*
 * Shows one jewel bonus as a category sprite plus a "+value" label, looking up the bonus by the
 * jewel's master type for the main option or by its sub value otherwise. Widgets come from the
 * inspector or from Initialize, and each is null-checked before use.
 */
using UnityEngine;


public class JewelEffectViewComponent : MonoBehaviour
{
	/// <summary>
	/// {0:D2} pads the category number to two digits, so category 3 names txt_param_one_03.
	/// </summary>
	const string spriteFormat = "txt_param_one_{0:D2}";


	[SerializeField] UISprite bonusCategorySprite;
	[SerializeField] UILabel bonusValueLabel;



	public void Initialize(UISprite categorySprite, UILabel valueLabel) {
		this.bonusCategorySprite	= categorySprite;
		this.bonusValueLabel		= valueLabel;
	}

	// データをセットする
	public void SetJewel(JewelInfo jewel, JewelTypeInfo.eOptionType optionType)
	{
		// データがない場合
		if (jewel == null)
		{
			this.ShowEmpty();
			return;
		}


		// 表示するアイテムをセットする
		var util = G.JewelInventory.Util;

		byte techID = optionType == JewelTypeInfo.eOptionType.Main
			? jewel.Master.type
			: jewel.Sub;

		var bonusCategory = util.MatchBonusCategory(techID);

		// A key with no bonus category hides the whole object.
		this.gameObject.SetActive(bonusCategory != JewelUtil.BonusCategory.None);
		if (bonusCategory != JewelUtil.BonusCategory.None)
		{
			if (this.bonusCategorySprite != null) {
				this.bonusCategorySprite.spriteName = string.Format(JewelEffectViewComponent.spriteFormat, (int)bonusCategory);
			}

			if (this.bonusValueLabel != null) {
				// Percentage-type keys add "%", e.g. "+5%".
				this.bonusValueLabel.text
					= "+"
					+ jewel.GetJewelBonusPower(optionType)
					+ ((util.MatchJewelValueType(techID) == JewelUtil.BonusValueType.Per)
						? "%" : string.Empty);
			}
		}
	} 

	public void ShowEmpty()
	{
		if (this.bonusCategorySprite != null) {
			bonusCategorySprite.spriteName = string.Empty;
		}

		if (this.bonusValueLabel != null) {
			bonusValueLabel.text = "-";
		}
	}

	public void SetActive(bool flag) {
		this.gameObject.SetActive(flag);
	}
}
