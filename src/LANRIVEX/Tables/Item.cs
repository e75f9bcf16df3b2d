/*
 * Describes one equipment or material row, read column by column from the shared item table. Its
 * category, model and variation come from the bytes of its own id. The category byte drives most
 * helpers: it maps to a class (knight, healer, hunter) and, by its position in eSubCategory, to
 * weapon, armor or accessory. For enhancement materials, FakeItemType puts the model byte in its
 * place. Other methods compare two items for enhancement bonus and skill-up eligibility, pick the
 * strongest element and build battle status objects from the raw values.
 */
using LANRIVEX.Tables;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// 装備アイテムのデータテーブル
	/// </summary>
	public class Item
	{
		public Item(){}

	    /// <summary>
	    /// For enhancement materials the model byte takes the category's place; every other item
	    /// just uses subCategory. For example, an EnhanceMaterial (23) with model_id 0 is treated
	    /// as a Sword (0) in class, main category and bonus checks.
	    /// </summary>
	    public byte FakeItemType
	    {
	        get { return subCategory == (byte)Item.eSubCategory.EnhanceMaterial 
	                    ? model_id 
	                    : subCategory; }
	    }
	    /// <summary>
	    /// カテゴリ名
	    /// </summary>
	    public enum eMainCategory
	    {
	        None = 0,
	        Weapon = 1,
	        Armor = 2,
	        Accessory = 3,
	        Material = 4,
	        Instant = 5,
	    };
		/// <summary>
		/// 武器種類
		/// </summary>
		public enum eSubCategory : byte
		{
			/// <summary>
			/// Numeric order matters because SubCategoryToMainCategory classifies by value ranges,
			/// so inserting or moving members changes categories as well as which id bytes map to
			/// which member.
			/// </summary>
			Sword = 0,
			GreatSword,
			GreatShield,
			TwinShield,
			Staff,
			Pole,
			Book,
			Lute,
			Bow,
			Lance,
			Axe,
			TwinSword,
			KnightHead,
			KnightBody,
			HealerHead,
			HealerBody,
			HunterHead,
			HunterBody,
			Necklace,
			Earrings,
			Ring,
			Hair,
			Face,
			EnhanceMaterial,
			SkillUpMaterial,
			EvolveMaterial,
			FreeStackItem,
			KakinStackItem,
				
			/// <summary>
			/// These are aliases, not new values: the range Sword (0) to HunterBody (17) covers
			/// weapons and armor only.
			/// </summary>
			GachaUsingStart=Sword,
			GachaUsingEnd=HunterBody,
		};
		/// <summary>
		/// パラメータ
		/// </summary>
		public enum eStatus : byte
		{
			/// <summary>
			/// Numbering starts at 1, so 0 matches no status.
			/// </summary>
			HP = 1,
			Attack,
			Defense,
			Accuracy,
			Evasion,
			Technique,
			EmptyStatus,
			Critical,
			Fire,
			Water,
			Tree,
			Light,
			Dark,
			Blood,
			Poison,
			Sleep,
			Stun,
			StatusDown,
			ElementDown,
			Vaporize,
			BlockHeal,
		};
		
		public uint item_id;
		public string name_str_id;
		public byte DisplayRarity { get; private set; }
		public byte rarity;
		public byte item_type;
		public int cost;
		public ushort hp;
		public ushort atk;
		public ushort def;
		public ushort accuracy;
		public ushort evasion;
		public ushort critical;
		public ushort technique;
		public bool IsMaterial { get; private set; }
        public bool IsSkillMaterial { get; private set; }
        public bool IsEnhanceMaterial { get; private set; }
        public bool IsSaleOnlyMaterial { get; private set; }
		public byte evolve_pattern_id_1;
		public byte evolve_pattern_id_2;
		public byte evolve_pattern_id_3;
		public byte evolve_pattern_id_4;
		public byte parameter_up_id;
		public ushort skill1;
		public ushort fire;
		public ushort water;
		public ushort tree;
		public ushort light;
		public ushort dark;
		public byte bleed;
		public byte poison;
		public byte sleep;
		public byte stun;
		public byte vaporize;
		public byte status_down;
		public byte element_down;
		public byte block_heal;
		
		public byte subCategory;
		public byte model_id;
		public byte variation;

	    public Item(uint itemid)
	    {
	        // Column 0 holds the id itself, so reading starts at 1. Each column++ moves to the
	        // next field, so the order of these statements must match the table's column order.
	        int column = 1;
	        item_id = itemid;
	        name_str_id = G.itemParamHolder.Param<string>(itemid, column++);
	        rarity = G.itemParamHolder.Param<byte>(itemid, column++);
	        item_type = G.itemParamHolder.Param<byte>(itemid, column++);
	        cost = G.itemParamHolder.Param<int>(itemid, column++);
	        hp = G.itemParamHolder.Param<ushort>(itemid, column++);
	        atk = G.itemParamHolder.Param<ushort>(itemid, column++);
	        def = G.itemParamHolder.Param<ushort>(itemid, column++);
	        accuracy = G.itemParamHolder.Param<ushort>(itemid, column++);
	        evasion = G.itemParamHolder.Param<ushort>(itemid, column++);
	        critical = G.itemParamHolder.Param<ushort>(itemid, column++);
	        technique = G.itemParamHolder.Param<ushort>(itemid, column++);
	        evolve_pattern_id_1 = G.itemParamHolder.Param<byte>(itemid, column++);
	        evolve_pattern_id_2 = G.itemParamHolder.Param<byte>(itemid, column++);
	        evolve_pattern_id_3 = G.itemParamHolder.Param<byte>(itemid, column++);
	        evolve_pattern_id_4 = G.itemParamHolder.Param<byte>(itemid, column++);
	        parameter_up_id = G.itemParamHolder.Param<byte>(itemid, column++);
	        skill1 = G.itemParamHolder.Param<ushort>(itemid, column++);
	        fire = G.itemParamHolder.Param<ushort>(itemid, column++);
	        water = G.itemParamHolder.Param<ushort>(itemid, column++);
	        tree = G.itemParamHolder.Param<ushort>(itemid, column++);
	        light = G.itemParamHolder.Param<ushort>(itemid, column++);
	        dark = G.itemParamHolder.Param<ushort>(itemid, column++);
	        bleed = G.itemParamHolder.Param<byte>(itemid, column++);
	        poison = G.itemParamHolder.Param<byte>(itemid, column++);
	        sleep = G.itemParamHolder.Param<byte>(itemid, column++);
	        stun = G.itemParamHolder.Param<byte>(itemid, column++);
	        vaporize = G.itemParamHolder.Param<byte>(itemid, column++);
	        status_down = G.itemParamHolder.Param<byte>(itemid, column++);
	        element_down = G.itemParamHolder.Param<byte>(itemid, column++);
	        block_heal = G.itemParamHolder.Param<byte>(itemid, column++);

	        // Category, model and variation come from the first three bytes of the id, not from
	        // the table row.
	        byte[] multiData = NyIDParser.PcNpcBytesFromID(item_id);
            subCategory = multiData[0];
            model_id = multiData[1];
	        variation = multiData[2];

	        // Rarities above ITEM_RARITY_UNKNOWN are shown shifted down by it, so that constant
	        // plus 2 displays as 2. Values at or below it are shown unchanged.
	        var position = (int)rarity - Constants.ITEM_RARITY_UNKNOWN;
	        DisplayRarity = rarity <= Constants.ITEM_RARITY_UNKNOWN ? rarity : (byte)position;
	        //特殊なアイテム
		        IsMaterial = (item_type != (byte)Item.eMainCategory.None);
	            // Any nonzero item_type counts as a material. The three specific flags each test
	            // one constant, so an item can be a material without matching any of them.
	            IsSkillMaterial = item_type == Constants.ITEM_MAIN_CATEGORY_SKILL_LEVEL_UP_MATERIAL;
	            IsEnhanceMaterial = item_type == Constants.ITEM_MAIN_CATEGORY_ENHANCEMENT_MATERIAL;
	        IsSaleOnlyMaterial = item_type == Constants.ITEM_MAIN_CATEGORY_SALE_MATERIAL;
	    }

		/// <summary>
		/// ログ表示用
		/// </summary>
		public override string ToString()
		{
			string str = string.Empty;
			str += "item_id:" + item_id + ",";
			str += "name_str_id:" + name_str_id + ",";
			str += "rarity:" + rarity + ",";
			str += "hp:" + hp + ",";
			str += "atk:" + atk + ",";
			str += "def:" + def + ",";
			str += "accuracy:" + accuracy + ",";
			str += "evasion:" + evasion + ",";
			str += "critical:" + critical + ",";
			str += "technique:" + technique + ",";
			str += "evolve_pattern_id_1:" + evolve_pattern_id_1 + ",";
			str += "evolve_pattern_id_2:" + evolve_pattern_id_2 + ",";
			str += "evolve_pattern_id_3:" + evolve_pattern_id_3 + ",";
			str += "evolve_pattern_id_4:" + evolve_pattern_id_4 + ",";
			str += "parameter_up_id:" + parameter_up_id + ",";
			str += "skill1:" + skill1 + ",";
			str += "fire:" + fire + ",";
			str += "water:" + water + ",";
			str += "tree:" + tree + ",";
			str += "light:" + light + ",";
			str += "dark:" + dark + ",";
			str += "bleed:" + bleed + ",";
			str += "poison:" + poison + ",";
			str += "sleep:" + sleep + ",";
			str += "stun:" + stun + ",";
			str += "vaporize:" + vaporize + ",";
			str += "status_down:" + status_down + ",";
			str += "element_down:" + element_down + ",";
			str += "block_heal:" + block_heal;
			return str;
		}

        /// <summary>
        /// ユーザーデータ.
        /// </summary>
        /// <returns>装備のデータ</returns>
        public ItemBattleStatus GetCorrectedItemByLevel(int playerLevel)
        {           
            // Widens the byte ailment values to ushort and hp, atk and def to uint. Values go in
            // the order ItemBattleStatus takes them: base stats, then five elements, then
            // ailments.
            return new ItemBattleStatus((uint)hp, (uint)atk, (uint)def, accuracy, evasion, critical, technique,
                fire, water, tree, light, dark,
                (ushort)bleed, (ushort)poison, (ushort)sleep, (ushort)stun, (ushort)vaporize,
                (ushort)status_down, (ushort)element_down, (ushort)block_heal);
        }

        /// <summary>
        /// レベル補正の無い装備ステータス
        /// </summary>
        public ItemBattleStatus GetDefaultItemStatus()
        {
            // Built from the values exactly as read from the table.
            return new ItemBattleStatus((uint)hp, (uint)atk, (uint)def, accuracy, evasion, critical, technique,
                fire, water, tree, light, dark,
                (ushort)bleed, (ushort)poison, (ushort)sleep, (ushort)stun, (ushort)vaporize,
                (ushort)status_down, (ushort)element_down, (ushort)block_heal);
        }

        /// <summary>
        /// 装備できるクラス (装備種別から)
        /// </summary>
        public eCLASS GetClassCode()
        {
            return SubCategoryToClassCode(subCategory);
        }

        /// <summary>
        /// 素材が対応するクラス: 強化素材は対応する装備種別 (FakeItemType) のクラス
        /// </summary>
        public eCLASS GetMaterialClass()
        {
            return SubCategoryToClassCode(FakeItemType);
        }

        /// <summary>
        /// 武器, 防具, アクセサリの区分が同じか
        /// </summary>
        public bool MatchMainCategory(Item other)
        {
            // Both sides use FakeItemType, so an enhancement material is compared by its model
            // byte. Two items that both fall outside 0–20 also match, since each gives None.
            return SubCategoryToMainCategory(FakeItemType) == SubCategoryToMainCategory(other.FakeItemType);
        }

        /// <summary>
        /// 強化素材の経験値倍率: 同じ種別なら1.5倍
        /// </summary>
        public float GetCategoryBonus(Item material)
        {
            // A Sword (0) given an enhancement material with model_id 0 gets 1.5; any pairing with
            // different values gets 1.0.
            return FakeItemType == material.FakeItemType ? 1.5f : 1.0f;
        }

        /// <summary>
        /// 素材がこの装備のスキルを上げうるか: 同じ継承 (種別, バリエーション, モデル) か、スキル上げ素材
        /// </summary>
        public bool CanLevelUpSkillMaterial(Item material)
        {
            // The first test compares item_type, variation and model_id but not subCategory.
            // Failing that, any material whose item_type is the skill-up constant qualifies.
            return (item_type == material.item_type && variation == material.variation && model_id == material.model_id)
                || material.item_type == Constants.ITEM_MAIN_CATEGORY_SKILL_LEVEL_UP_MATERIAL;
        }

        /// <summary>
        /// アイテムのアイコン
        /// </summary>
        public UnityEngine.Texture GetItemTexture()
        {
            return G.dataloadManager.LoadAsItemIcon(item_id);
        }

        /// <summary>
        /// 武器は1, 防具は2, アクセサリは3 (eMainCategory の値)
        /// </summary>
        public byte GetMainCategory()
        {
            // Uses subCategory directly, unlike MatchMainCategory, so an enhancement material (23)
            // gives 0 (None) here.
            return (byte)SubCategoryToMainCategory(subCategory);
        }

        public bool IsHeadArmor()
        {
            return subCategory == (byte)eSubCategory.KnightHead || subCategory == (byte)eSubCategory.HealerHead || subCategory == (byte)eSubCategory.HunterHead;
        }

        public bool IsBodyArmor()
        {
            return subCategory == (byte)eSubCategory.KnightBody || subCategory == (byte)eSubCategory.HealerBody || subCategory == (byte)eSubCategory.HunterBody;
        }

        static eCLASS SubCategoryToClassCode(byte type)
        {
            // Each class gets four weapons, its head and body armor and one accessory: necklace
            // for knight, earrings for healer, ring for hunter. Hair, face, materials and any byte
            // outside the enum give NONE.
            switch ((eSubCategory)type)
            {
                case eSubCategory.Sword: case eSubCategory.GreatSword: case eSubCategory.GreatShield: case eSubCategory.TwinShield:
                case eSubCategory.KnightHead: case eSubCategory.KnightBody: case eSubCategory.Necklace:
                    return eCLASS.KNIGHT;
                case eSubCategory.Staff: case eSubCategory.Pole: case eSubCategory.Book: case eSubCategory.Lute:
                case eSubCategory.HealerHead: case eSubCategory.HealerBody: case eSubCategory.Earrings:
                    return eCLASS.HEALER;
                case eSubCategory.Bow: case eSubCategory.Lance: case eSubCategory.Axe: case eSubCategory.TwinSword:
                case eSubCategory.HunterHead: case eSubCategory.HunterBody: case eSubCategory.Ring:
                    return eCLASS.HUNTER;
            }
            return eCLASS.NONE;
        }

        static eMainCategory SubCategoryToMainCategory(byte type)
        {
            // Ranges follow enum order: 0–11 weapon, 12–17 armor, 18–20 accessory, 21 and above
            // none.
            if (type <= (byte)eSubCategory.TwinSword) return eMainCategory.Weapon;
            if (type <= (byte)eSubCategory.HunterBody) return eMainCategory.Armor;
            if (type <= (byte)eSubCategory.Ring) return eMainCategory.Accessory;
            return eMainCategory.None;
        }

        /// <summary>
        /// 属性ステータスが一番高いものを取得する.
        /// 同じステータスなら、firstの属性.
        /// </summary>
        public eSUBATTRIBUTE GetHighestElement()
        {
            // Strict greater-than keeps the earlier element on a tie, in the order fire, water,
            // tree, light, dark, and all zeros give FIRE. Fire 10, water 20 and tree 20 give
            // WATER.
            var element = eSUBATTRIBUTE.FIRE;
            var highestValue = fire;

            if (water > highestValue)
            {
                element = eSUBATTRIBUTE.WATER;
                highestValue = water;
            }
            if (tree > highestValue)
            {
                element = eSUBATTRIBUTE.TREE;
                highestValue = tree;
            }
            if (light > highestValue)
            {
                element = eSUBATTRIBUTE.LIGHT;
                highestValue = light;
            }
            if (dark > highestValue)
            {
                element = eSUBATTRIBUTE.DARK;
                highestValue = dark;
            }
            return element;
        }
	}
}
