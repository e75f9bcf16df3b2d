/*
 * Builds sprite names for icons, labels and rarity backgrounds by putting enum or byte values into
 * fixed name patterns. The static constructor fills three rarity dictionaries once, and the rarity
 * getters read them, returning an empty string for a rarity they do not know instead of throwing.
 * HN rarities share the N background in every table. A duplicate key in any initializer would make
 * Add throw, so the static constructor would fail and the class could not be used.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;

/// Spriteの名称のフォーマットを格納する静的クラス
/// ここのEnum系の名称はGameAsset.scriptから参照すること。
public static class SpriteNameFormat
{
	#region Constants
	/// UIリザルトの合成結果のなかに表示されるレアログのスプライト名
	private const string CompositionResultRarityLogo = "spr_rareLogo_{0}";

	/// Itemのアイコンの背景のテクスチャ名称
	public const string ItemRarityIconNameFormat = "bg_itemIcon_{0}";

	/// Skillエレメント名称
	public const string SkillElementIconNameFormat = "ico_skills_element_{0}";

	/// Skillマーク名称
	public const string SkillMarkIconNameFormat = "ico_skills_mark_{0}";

	/// 宝石の小さいアイコンのスプライトの名前
	public const string SmallJewelIconSpriteNameFormat = "spr_gem_smallIcon_{0}";

	/// 宝石のサイドの小さいアイコンのスプライトの名前
	public const string SmallJewelSideIconSpriteNameFormat = "spr_gem_smallIconSide_{0}";

	/// 闘技場のランクのアイコンスプライトの名称
	public const string ArenaRankIconSpriteNameFormat = "ico_arena_rank_{0}";
	
	/// テキスト職業名
	public const string TxtJobSprite = "txt_job_{0}";
	
	/// エレメントアイコンの小さいアイコンスプライト名称
	public const string SmallElementIconSpriteNameFormat = "ico_small_element_{0}";
	
	/// スキルマーク小さいアイコンスプライト名称
	public const string SmallSkillIconSpriteNameFormat = "ico_skills_small_0_{0}";

	/// 宝石のTierのラベルのスプライトの名前
	public const string JewelTierLabelNameFormat = "txt_gemTitle_{0}";

	/// 装備中の宝石スロットアイコンの名前フォーマット
	/// Skt_[ランク(s,c1...c9,c10...)]_[苔石,土石,銀石,金石]
	public const string JewelSocketIconNameFormat = "Skt_{0}_{1}";
	#endregion
	
	#region static methods

	/// <summary>
	/// DB.tribe_idに関連した部族スプライト名
	/// </summary>
	/// <param name='species'>
	/// DB.tribe_id
	/// </param>
	/// <returns>
	/// スプライト名
	/// </returns>
	public static string GetTribeSpriteName(eSPECIES species)
	{
		// The enum is cast to byte, so the name carries its numeric value: a species whose value
		// is 3 gives "ico_small_tribe_3".
		return "ico_small_tribe_" + (byte)species;
	}
	
	/// <summary>
	/// スキルマーク小さいインフォ名称
	/// </summary>
	public static string GetSmallSkillMarkSpriteName(eMARKCATEGORY mark)
	{
		// Same pattern as the tribe name, using the mark category's numeric value.
		return "ico_small_mark_" + (byte)mark;
	}
	
	/// <summary>
	/// surfixつきのエレメント小さいインフォ名称
	/// </summary>
	public static string GetSmallElementTextSpriteName(eSUBATTRIBUTE subattribute)
	{
		// Despite its name this is the whole pattern; the element word fills its placeholder.
		const string suffix = "txt_paramLabel_small_{0}";
		// A subattribute not listed below leaves this empty, giving "txt_paramLabel_small_"; TREE
		// is spelled "wood" in the sprite name.
		var element = string.Empty;
		switch(subattribute)
		{
			case eSUBATTRIBUTE.FIRE: element = "fire";
					break;
			case eSUBATTRIBUTE.WATER: element = "water";
					break;
			case eSUBATTRIBUTE.TREE: element = "wood";
					break;
			case eSUBATTRIBUTE.LIGHT: element = "light";
					break;
			case eSUBATTRIBUTE.DARK: element = "dark";
					break;
		}
		
		// For example, FIRE gives "txt_paramLabel_small_fire".
		return string.Format(suffix, element);
	}
	#endregion
	
	#region [Rarity]
	/// レアリティに応じた背景のアイコンの名称
	public static Dictionary<byte, string> ItemRarityIconName;

	/// etc系レアリティに応じた背景のアイコンの名称
	private static Dictionary<string, string> etcIconNames;

	/// 宝石レアリティに応じた背景のアイコンの名称
	public static Dictionary<byte, string> JewelRarityIconName;

	/// <summary>
	/// 静的コンストラクタ
	/// </summary>
	static SpriteNameFormat()
	{
		// 背景
		ItemRarityIconName = new Dictionary<byte, string>
		{
        { Constants.ITEM_RARITY_N , string.Format (ItemRarityIconNameFormat, "N")},
        { Constants.ITEM_RARITY_HN, string.Format (ItemRarityIconNameFormat, "N") }, // 进化系N随N处理
        { Constants.ITEM_RARITY_R, string.Format (ItemRarityIconNameFormat, "R") },
        { Constants.ITEM_RARITY_SR, string.Format (ItemRarityIconNameFormat, "SR") },
        { Constants.ITEM_RARITY_L, string.Format (ItemRarityIconNameFormat, "L") },
        { Constants.ITEM_RARITY_LL, string.Format (ItemRarityIconNameFormat, "LL") },
        
        { (byte)(Constants.ITEM_RARITY_N + Constants.ITEM_RARITY_UNKNOWN) , string.Format (ItemRarityIconNameFormat, "N")},
        { (byte)(Constants.ITEM_RARITY_HN + Constants.ITEM_RARITY_UNKNOWN), string.Format (ItemRarityIconNameFormat, "N") }, // 进化系N随N处理
        { (byte)(Constants.ITEM_RARITY_R + Constants.ITEM_RARITY_UNKNOWN), string.Format (ItemRarityIconNameFormat, "R") },
        { (byte)(Constants.ITEM_RARITY_SR + Constants.ITEM_RARITY_UNKNOWN), string.Format (ItemRarityIconNameFormat, "SR") },
        { (byte)(Constants.ITEM_RARITY_L + Constants.ITEM_RARITY_UNKNOWN), string.Format (ItemRarityIconNameFormat, "L") },
        { (byte)(Constants.ITEM_RARITY_LL + Constants.ITEM_RARITY_UNKNOWN), string.Format (ItemRarityIconNameFormat, "LL") }
		};

		// 背景_個数
		etcIconNames = new Dictionary<string, string>
    {
        { "N", string.Format (ItemRarityIconNameFormat, "N") },
        { "HN", string.Format (ItemRarityIconNameFormat, "N") }, // 进化系N随N处理
        { "R", string.Format (ItemRarityIconNameFormat, "R") },
        { "SR", string.Format (ItemRarityIconNameFormat, "SR") },
        { "L", string.Format (ItemRarityIconNameFormat, "L") },
        { "LL", string.Format (ItemRarityIconNameFormat, "LL") }
    };

		// レアリティ
		JewelRarityIconName = new Dictionary<byte, string>
		{
			{ Constants.JEWEL_RARITY_N, string.Format(ItemRarityIconNameFormat, "N") },
			{ Constants.JEWEL_RARITY_HN, string.Format(ItemRarityIconNameFormat, "N") }, // 进化系N随N处理
			{ Constants.JEWEL_RARITY_R, string.Format(ItemRarityIconNameFormat, "R") },
			{ Constants.JEWEL_RARITY_SR, string.Format(ItemRarityIconNameFormat, "SR") },
			{ Constants.JEWEL_RARITY_L, string.Format(ItemRarityIconNameFormat, "L") },
			{ Constants.JEWEL_RARITY_LL, string.Format(ItemRarityIconNameFormat, "LL") }
		};
	}

	/// <summary>
	/// レアリティに応じた背景のアイコン名称
	/// </summary>
	/// <param name="rarity">Rarity.</param>
	public static string GetItemRarityIconName(byte rarity)
	{
		// Keys cover both the plain rarities and each rarity plus ITEM_RARITY_UNKNOWN cast to
		// byte, and both map to the same background; any other value yields an empty string.
		if (!ItemRarityIconName.ContainsKey(rarity))
		{
			return string.Empty;
		}

		return ItemRarityIconName[rarity];
	}

	/// <summary>
	/// etc_item用のレアリティに応じた背景のアイコン名称
	/// </summary>
	/// <param name="rarity">Rarity.</param>
	public static string GetEtcItemRarityIconName(byte rarity)
	{
		// Stacked items use their own STACKED_ITEM_RARITY constants, translated here to the letter
		// keys of etcIconNames. The checks run in order, so if two constants were equal the
		// earlier one would win, and an unmatched rarity yields an empty string.
		if (rarity == Constants.STACKED_ITEM_RARITY_N)
		{
			return etcIconNames["N"];
		}

		if (rarity == Constants.STACKED_ITEM_RARITY_HN)
		{
			return etcIconNames["HN"];
		}

		if (rarity == Constants.STACKED_ITEM_RARITY_R)
		{
			return etcIconNames["R"];
		}

		if (rarity == Constants.STACKED_ITEM_RARITY_SR)
		{
			return etcIconNames["SR"];
		}

		if (rarity == Constants.STACKED_ITEM_RARITY_L)
		{
			return etcIconNames["L"];
		}

		if (rarity == Constants.STACKED_ITEM_RARITY_LL)
		{
			return etcIconNames["LL"];
		}

		return string.Empty;
	}

	/// <summary>
	/// 宝石レアリティに応じた背景のアイコン名称
	/// </summary>
	/// <param name="rarity">宝石のレアリティ (jewel_data.rarity)</param>
	public static string GetJewelRarityIconName(byte rarity)
	{
		// Only the six jewel rarities are keys; unlike the item table, there are no UNKNOWN offset
		// variants here.
		if (!JewelRarityIconName.ContainsKey(rarity))
		{
			return string.Empty;
		}

		return JewelRarityIconName[rarity];
	}
	#endregion

	#region result sprite

	/// <summary>
	/// 合成結果の中で表示名するレアログのスプライト名称
	/// </summary>
	/// <returns>The composition result rarity logo sprite name.</returns>
	/// <param name="realRarity">Real rarity.</param>
	public static string GetCompositionResultRarityLogoSpriteName(byte realRarity)
	{
		// Starts at 0, so any rarity not named below, such as LL or an UNKNOWN offset value, shows
		// the same logo as N.
		byte rarity = 0;
		if (realRarity == Constants.ITEM_RARITY_N || realRarity == Constants.ITEM_RARITY_HN)
		{
			rarity = 0;
		}
		else if (realRarity == Constants.ITEM_RARITY_R)
		{
			rarity = 1;
		}
		else if (realRarity == Constants.ITEM_RARITY_SR)
		{
			rarity = 2;
		}
		else if (realRarity == Constants.ITEM_RARITY_L)
		{
			rarity = 3;
		}

		// For example, SR sets 2 and gives "spr_rareLogo_2".
		return string.Format(CompositionResultRarityLogo, rarity);
	} 
	#endregion result sprite
}
