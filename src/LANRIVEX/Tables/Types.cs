/*
 * Byte-sized codes for skill-table fields: class, effect, mark and skill categories, species,
 * element, stage type and difficulty, targeting, and tip placement. Where values are implicit they
 * count from 0 in declaration order, so inserting a member shifts every later value. The effect,
 * stage type, target pattern and target type enums set their numbers by hand instead.
 */
namespace LANRIVEX.Tables{
	public enum eBREAK_CONDITION : byte {
		NONE,
		WEAK_ELEMENT,
	}

	public enum eCLASS : byte {
		NONE,
		KNIGHT,
		HEALER,
		HUNTER,
		ALL,
	}

	/// <summary>
	/// Effect codes are grouped by hand: shields at 0x46-0x4C, stat raises at 0x64-0x71 and stat
	/// lowers at 0x78-0x85. Each lower is its raise plus 0x14; for example, ATK_UP 0x65 pairs with
	/// ATK_DOWN 0x79.
	/// </summary>
	public enum eEFFECTTYPE : byte {
		NONE,
		DIRECT_DAMAGE = 0x01,
		TWIN_SWORD = 0x06,
		BLEED = 0x0A,
		POISON = 0x14,
		DIRECT_HEAL = 0x1E,
		HEAL_OVER_TIME = 0x28,
		REBIRTH = 0x32,
		COMBO_GAIN = 0x33,
		DOT_OFF = 0x34,
		ABNORMAL_OFF = 0x35,
		STATUS_DEBUFF_OFF = 0x36,
		ELEMENT_DEBUFF_OFF = 0x37,
		ERASURE = 0x38,
		SUMMON = 0x39,
		ALL_DEBUFF_OFF = 0x3A,
		TAUNT_ON = 0x3C,
		CONVERSION = 0x3D,
		SLEEP_ON = 0x3E,
		STUN_ON = 0x3F,
		VAPORIZE = 0x40,
		TIREDNESS = 0x41,
		STATUS_BUFF_OFF = 0x42,
		ELEMENT_BUFF_OFF = 0x43,
		HOT_OFF = 0x44,
		TIREDNESS_DEBUFF = 0x45,
		SHIELD_PERFECT = 0x46,
		SHIELD_REBIRTH = 0x47,
		SHIELD_COUNTER = 0x48,
		SHIELD_HEAL = 0x49,
		SHIELD_DOT = 0x4A,
		SHIELD_ABNORMAL = 0x4B,
		SHIELD_STUN = 0x4C,
		GUARD = 0x50,
		RAIDGUARD = 0x51,
		MAX_HP_UP = 0x64,
		ATK_UP = 0x65,
		DEF_UP = 0x66,
		ACCURACY_UP = 0x67,
		EVASION_UP = 0x68,
		CRITICAL_UP = 0x69,
		CRITICAL_DAMAGE_PROBABILITY_UP = 0x6A,
		TECHNIQUE_UP = 0x6B,
		TECHNIQUE_ACCURACY_UP = 0x6C,
		FIRE_UP = 0x6D,
		WATER_UP = 0x6E,
		TREE_UP = 0x6F,
		LIGHT_UP = 0x70,
		DARK_UP = 0x71,
		MAX_HP_DOWN = 0x78,
		ATK_DOWN = 0x79,
		DEF_DOWN = 0x7A,
		ACCURACY_DOWN = 0x7B,
		EVASION_DOWN = 0x7C,
		CRITICAL_DOWN = 0x7D,
		CRITICAL_DAMAGE_PROBABILITY_DOWN = 0x7E,
		TECHNIQUE_DOWN = 0x7F,
		TECHNIQUE_ACCURACY_DOWN = 0x80,
		FIRE_DOWN = 0x81,
		WATER_DOWN = 0x82,
		TREE_DOWN = 0x83,
		LIGHT_DOWN = 0x84,
		DARK_DOWN = 0x85,
		BLOCK_HEAL = 0x8C,
		WEAKNESS_DOWN = 0x8D,
		ALL_BUFF_OFF = 0x8E,
		RUSHBOAR_ANGER = 0x96,
		/// <summary>
		/// Effects the client names but the skill table never sends, numbered in the unused codes
		/// 0xA0-0xE5. The runs take the values after them: CHA_ATTACKUP + 0..8, CHA_ATTACKDOWN and
		/// CHA_DEFDOWN + 0..4, CHA_DEFUP + 0..8, and the two element runs + 0..4 (fire to dark).
		/// </summary>
		CHA_KAIHUKUHANGEN = 0xA0,
		CHA_KAIHUKUPWUP = 0xA1,
		AVO_FUSI = 0xA2,
		CHA_WAZASEAL = 0xA3,
		CHA_SKILLNONE = 0xA4,
		CHA_ATTACKUP = 0xA8,
		CHA_ATTACKUPSPECIAL = 0xB1,
		CHA_ATTACKDOWN = 0xB2,
		CHA_DEFUP = 0xB8,
		CHA_DEFDOWN = 0xC2,
		CBT_SENSEI = 0xC8,
		CBT_KOUKOU = 0xC9,
		CBT_GOMAKASIDAMAGE = 0xCA,
		CBT_GOMAKASISKILL = 0xCB,
		CHA_KNOCKOUTDAMAGEUP = 0xCC,
		CBT_DOKUSATUWAZA = 0xCD,
		FIRE_DAMAGE_UP = 0xD0,
		FIRE_HEAL_OVER_TIME_UP = 0xD8,
		BOARD_DOWN = 0xE0,
		BOARD_UP = 0xE1,
		GIMMICK_OFF = 0xE2,
		STATUS_CHANGE_ATK_PARTY = 0xE3,
		STATUS_CHANGE_DEF_PARTY = 0xE4,
		ONLY_CRITICAL_ATTACK = 0xE5,
		MULTI_DAMAGE = 0xF8,
		STUN_OR_SLEEP = 0xF9,
		RESISTANCE = 0xFC,
		/// <summary>
		/// CRITICAL, MISS and INVALID follow RESISTANCE as 0xFD, 0xFE and 0xFF. INVALID is the
		/// largest byte, so any member added after it fails to compile.
		/// </summary>
		CRITICAL,
		MISS,
		INVALID,
	}

	public enum eMARKCATEGORY : byte {
		NONE,
		SLASH,
		SPEAR,
		SMASH,
		HEAL,
		GUARD,
		ABNORMAL,
		BUFF,
		DEBUFF,
		SHIELD,
		NULL,
		SLASH_SPECIAL,
		SPEAR_SPECIAL,
		SMASH_SPECIAL,
		REBIRTH,
		VAPORIZE,
		ATK_BUFF,
		RESET,
		DOT,
	}

	public enum eSKILLCATEGORY : byte {
		TEST,
		KNIGHT,
		HEALER,
		HUNTER,
		KNIGHT_TEC,
		HEALER_TEC,
		HUNTER_TEC,
		/// <summary>
		/// ENEMY jumps to 0x0A, leaving 7-9 unnamed; BOSS through COMBO then count on as 11 to 15.
		/// </summary>
		ENEMY = 0x0A,
		BOSS,
		BOSS_CHARGE,
		BOSS_COUNTER,
		BOSS_TIER,
		COMBO,
	}

	public enum eSPECIES : byte {
		NONE,
		INSECT,
		PLANT,
		DRAGON,
		BEAST,
		HUMAN,
		INANIMATE,
		AQUATIC,
	}

	/// <summary>
	/// Declaration order differs from value order: ZAKO_RAID (0x07) is listed before ZAKO (0x01),
	/// and 0x07 equals ZAKO | RAID_ONLY. Values 2-5 and 8-10 have no name.
	/// </summary>
	public enum eSTAGETYPE : byte {
		NONE,
		ZAKO_RAID = 0x07,
		ZAKO = 0x01,
		RAID_ONLY = 0x06,
		TUTORIAL = 0x0B,
		TRAINING = 0x0C,
	}

	public enum eSTAGE_DIFFICULTY : byte {
		EASY,
		NORMAL,
		HARD,
	}

	public enum eSTATUSDAMAGETYPE : byte {
		NONE,
		MAX_HP,
		ATK,
		DEF,
		ACCURACY,
		EVASION,
		CRITICAL,
		TECHNIQUE,
		TECHNIQUE_ACCURACY,
	}

	public enum eSUBATTRIBUTE : byte {
		NONE,
		FIRE,
		WATER,
		TREE,
		LIGHT,
		DARK,
	}

	public enum eSUBEFFECTCONDITION : byte {
		NONE,
		HIT,
		CRITICAL,
		DEAD,
	}

	/// <summary>
	/// This enum is int-backed, unlike its neighbours, and its values work as bits. CENTER is 1,
	/// LEFT 2 and RIGHT 4, so CENTER_RIGHT 5 is 1|4. NOMOVE_ALL 15 adds bit 8, RANDOM 17 is CENTER
	/// plus bit 16, and ALL_RANDOM 31 is NOMOVE_ALL plus bit 16.
	/// </summary>
	public enum eTARGETPATTERN {
		NONE = 0,
		CENTER = 1,
		LEFT = 2,
		CENTER_LEFT = 3,
		RIGHT = 4,
		CENTER_RIGHT = 5,
		LEFT_RIGHT = 6,
		ALL = 7,
		NOMOVE_ALL = 15,
		RANDOM = 17,
		ALL_RANDOM = 31,
	}

	/// <summary>
	/// These are plain codes, not bits. ENEMY_CENTER_LEFT is 6 here, while CENTER_LEFT is 3 in
	/// eTARGETPATTERN, so a cast between the two gives the wrong member.
	/// </summary>
	public enum eTARGETTYPE : byte {
		NONE = 0x00,
		FRIEND_PARTY = 0x01,
		FRIEND_RAID = 0x2,
		ENEMY_PARTY = 0x03,
		ENEMY_RAID = 0x04,
		UNIT = 0x05,
		ENEMY_CENTER_LEFT = 0x06,
		ENEMY_CENTER_RIGHT = 0x07,
		ENEMY_LEFT_RIGHT = 0x08,
		ENEMY_LEFT = 0x09,
		ENEMY_RIGHT = 0x0a,
	}

	public enum eTIPSPHASE : byte {
		NONE,
		TURN_START,
		TARGET_SELECT,
		COMMAND_INPUT,
		CUTIN,
	}

	public enum eTIPSPOSITION : byte {
		NONE,
		TOP,
		CENTER,
		BOTTOM,
	}

}
