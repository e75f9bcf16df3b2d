/*
 * Extension methods over ItemInfo and List<ItemInfo> that derive equipment values from master data
 * and config parameters: evolve price and level caps, enhancement experience and the level it
 * leads to, battle status with jewel and combo bonuses, equip state, material recommendation and
 * skill level-up weight. Rarity drives most lookups: private dictionaries map a rarity byte either
 * to a config key read through G.configParamHolder or to the per-evolution level caps in
 * ItemEvolveLimitLevel. Status methods build on each other: LevelStatus grows master base stats by
 * a growth row, CurrentLevelStatus applies it at the item's level, and the jewel methods add
 * differences computed against that base status. Inventories, equipment and data holders are read
 * from the globals in G.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;
public static class ItemInfoExtentions
{
	/// <summary>
	/// Rarity to config key for CalcEvolvePrice. Besides the base rarities it also holds each
	/// rarity plus ITEM_RARITY_UNKNOWN as a byte sum, and several rarities share one key. A rarity
	/// missing here makes the indexer throw KeyNotFoundException.
	/// </summary>
	private static Dictionary<byte, uint> ItemEvolveRarityRatioKey = new Dictionary<byte, uint>()
    {
        { Constants.ITEM_RARITY_N, 61623u },
        { Constants.ITEM_RARITY_HN, 61623u },
        { Constants.ITEM_RARITY_R, 61623u },
        { Constants.ITEM_RARITY_SR, 61624u },
        { Constants.ITEM_RARITY_L, 61625u },
        { Constants.ITEM_RARITY_LL, 61626u },
        { Constants.ITEM_RARITY_UNKNOWN, 61627u },
        { (byte)(Constants.ITEM_RARITY_N + Constants.ITEM_RARITY_UNKNOWN), 61623u },
        { (byte)(Constants.ITEM_RARITY_HN + Constants.ITEM_RARITY_UNKNOWN), 61623u },
        { (byte)(Constants.ITEM_RARITY_R + Constants.ITEM_RARITY_UNKNOWN), 61623u },
        { (byte)(Constants.ITEM_RARITY_SR + Constants.ITEM_RARITY_UNKNOWN), 61623u },
        { (byte)(Constants.ITEM_RARITY_L + Constants.ITEM_RARITY_UNKNOWN), 61623u },
        { (byte)(Constants.ITEM_RARITY_LL + Constants.ITEM_RARITY_UNKNOWN), 61623u },
        { (byte)(Constants.ITEM_RARITY_UNKNOWN + Constants.ITEM_RARITY_UNKNOWN), 61623u },
    };

	/// <summary>
	/// Rarity to config key for the enhancement experience ratio of ordinary materials. It holds
	/// only the seven base rarities, with no summed keys.
	/// </summary>
	private static Dictionary<byte, uint> ItemEnhanceExperienceRarityKey = new Dictionary<byte, uint>()
    {
        { Constants.ITEM_RARITY_N, 61602u },
        { Constants.ITEM_RARITY_HN, 61603u },
        { Constants.ITEM_RARITY_R, 61604u },
        { Constants.ITEM_RARITY_SR, 61605u },
        { Constants.ITEM_RARITY_L, 61606u },
        { Constants.ITEM_RARITY_LL, 61607u },
        { Constants.ITEM_RARITY_UNKNOWN, 61608u },
    };

	/// <summary>
	/// Same lookup as ItemEnhanceExperienceRarityKey, but GetExperienceRatio picks it when the
	/// material's master is flagged IsEnhanceMaterial.
	/// </summary>
	private static Dictionary<byte, uint> EnhanceMaterialItemEnhanceExperienceRarityKey = new Dictionary<byte, uint>()
    {
        { Constants.ITEM_RARITY_N, 61609u },
        { Constants.ITEM_RARITY_HN, 61610u },
        { Constants.ITEM_RARITY_R, 61611u },
        { Constants.ITEM_RARITY_SR, 61612u },
        { Constants.ITEM_RARITY_L, 61613u },
        { Constants.ITEM_RARITY_LL, 61614u },
        { Constants.ITEM_RARITY_UNKNOWN, 61615u },
    };

	/// <summary>
	/// Index is the evolution count and the value is the level cap at that evolution, so Count is
	/// the number of evolution stages. For example, R at Evolution 1 caps at 50, and its Count of 2
	/// allows one evolve. Lists with one entry (N, HN, LL, UNKNOWN and the summed rarities) mark
	/// items that do not evolve.
	/// </summary>
	private static Dictionary<byte, List<byte>> ItemEvolveLimitLevel = new Dictionary<byte, List<byte>>()
    {
        {
            Constants.ITEM_RARITY_N,
            new List<byte>() {
                30
            }
        },
        {
            Constants.ITEM_RARITY_HN,
            new List<byte>() {
                30
            }
        },
        {
            Constants.ITEM_RARITY_R,
            new List<byte>() {
                30,
                50
            }
        },
        {
            Constants.ITEM_RARITY_SR,
            new List<byte>() {
                30,
                50,
                70
            }
        },
        {
            Constants.ITEM_RARITY_L,
            new List<byte>() {
                30,
                50,
                70,
                90
            }
        },
        {
            Constants.ITEM_RARITY_LL,
            new List<byte>() {
                90
            }
        },
        {
            Constants.ITEM_RARITY_UNKNOWN,
            new List<byte>() {
                1
            }
        },
        {
            (byte)(Constants.ITEM_RARITY_N + Constants.ITEM_RARITY_UNKNOWN),
            new List<byte>() {
                1
            }
        },
        {
            (byte)(Constants.ITEM_RARITY_HN + Constants.ITEM_RARITY_UNKNOWN),
            new List<byte>() {
                1
            }
        },
        {
            (byte)(Constants.ITEM_RARITY_R + Constants.ITEM_RARITY_UNKNOWN),
            new List<byte>() {
                1
            }
        },
        {
            (byte)(Constants.ITEM_RARITY_SR + Constants.ITEM_RARITY_UNKNOWN),
            new List<byte>() {
                1
            }
        },
        {
            (byte)(Constants.ITEM_RARITY_L + Constants.ITEM_RARITY_UNKNOWN),
            new List<byte>() {
                1
            }
        },
        {
            (byte)(Constants.ITEM_RARITY_LL + Constants.ITEM_RARITY_UNKNOWN),
            new List<byte>() {
                1
            }
        },
        {
            (byte)(Constants.ITEM_RARITY_UNKNOWN + Constants.ITEM_RARITY_UNKNOWN),
            new List<byte>() {
                1
            }
        },
    };

	/// <summary>
	/// Per-class first ID bytes, grouped by equipment slot. The only filter shown merges all four
	/// slots into one list, so the slot grouping does not change its result.
	/// </summary>
	private class EquipItemIds
	{
		public List<byte> weapon;
		public List<byte> body;
		public List<byte> head;
		public List<byte> accessory;
		/// <summary>
		/// The arrays are turned into lists with ToList, which the filter then uses.
		/// </summary>
		public EquipItemIds(byte[] weapon, byte[] body, byte[] head, byte[] accessory)
		{
			this.weapon = weapon.ToList();
			this.body = body.ToList();
			this.head = head.ToList();
			this.accessory = accessory.ToList();
		}
	}

	/// <summary>
	/// Only classes listed here can be filtered. Any other class except ALL makes the indexer
	/// throw.
	/// </summary>
	private static Dictionary<LANRIVEX.Tables.eCLASS, EquipItemIds> equipItemIds = new Dictionary<LANRIVEX.Tables.eCLASS, EquipItemIds>
    {
        {
            LANRIVEX.Tables.eCLASS.KNIGHT, new EquipItemIds(
                new byte[] {0, 1, 2, 3},
                new byte[] {13},
                new byte[] {12},
                new byte[] {18}
                )
        },
        {
            LANRIVEX.Tables.eCLASS.HEALER, new EquipItemIds(
                new byte[] {4, 5, 6, 7},
                new byte[] {15},
                new byte[] {14},
                new byte[] {19}
                )
        },
        {
            LANRIVEX.Tables.eCLASS.HUNTER, new EquipItemIds(
                new byte[] {8, 9, 10, 11},
                new byte[] {17},
                new byte[] {16},
                new byte[] {20}
                )
        },
    };

	/// <summary>
	/// Rarity to config key for the sub-equip multiplier. The raw value is divided by 1000 in
	/// GetSubEquipRatio. Only base rarities are present, so a summed rarity throws.
	/// </summary>
	public static Dictionary<byte, uint> SubEquipRatioKey = new Dictionary<byte, uint>()
    {
        { Constants.ITEM_RARITY_N, 61630u },
        { Constants.ITEM_RARITY_HN, 61631u },
        { Constants.ITEM_RARITY_R, 61632u },
        { Constants.ITEM_RARITY_SR, 61633u },
        { Constants.ITEM_RARITY_L, 61634u },
        { Constants.ITEM_RARITY_LL, 61635u },
        { Constants.ITEM_RARITY_UNKNOWN, 61636u },
    };

	public enum ItemStatusType
	{
		None		= 0,
		MainEquiped = 1,
		SubEquiped  = 2,
		Locked      = 3,
	}
	
	/// <summary>
	/// The two not-found cases give different results: a null list logs an error and returns a new
	/// ItemInfo, while a missing id returns FirstOrDefault's default.
	/// </summary>
	public static ItemInfo GetItemInfoById(this List<ItemInfo> list, ulong id)
	{
		if(list == null)
		{
			TriLogger.LogError("this list is null!");
			return new ItemInfo();
		}
		
		return list.FirstOrDefault(item => item.Id == id);
	}

	/// <summary>
	/// Matches on Id and overwrites only the first match. When no item matches, the list is left
	/// unchanged and nothing is appended.
	/// </summary>
	public static void Replace(this List<ItemInfo> list, ItemInfo info)
	{
		int index = list.FindIndex(item => item.Id == info.Id);
		if (index >= 0)
		{
			list[index] = info;
		}
	}

	/// <summary>
	/// 指定の職業ですぐ装備できるアイテムリストを取得する
	/// </summary>
	/// <returns>The filtered item info list by class code.</returns>
	/// <param name="list">List.</param>
	/// <param name="id">Identifier.</param>
	public static List<ItemInfo> GetFilteredItemInfoListByClassCode(this List<ItemInfo> list, LANRIVEX.Tables.eCLASS classcode)
	{
		// ALL can equip everything, so the list itself is returned without copying. Changes
		// to the result also change the caller's list.
		if (classcode == LANRIVEX.Tables.eCLASS.ALL)
		{
			return list;
		}
                EquipItemIds equiip = equipItemIds[classcode];
		
		// Order and duplicates in ids do not matter, because the filter only checks membership
		// with Any.
		List<byte> ids = new List<byte> ();
                ids.AddRange (equiip.weapon);
                ids.AddRange (equiip.body);
                ids.AddRange (equiip.head);
                ids.AddRange (equiip.accessory);
	
		return GetFilteredItemInfoListByIds (list, ids);
	}

	public static List<ItemInfo> GetFilteredItemInfoListByIds(this List<ItemInfo> list, List<byte> equipmentIds)
	{
		// Keeps items whose first byte of NyIDParser.PcNpcBytesFromID(MasterItemId) is in
		// equipmentIds, and returns a new list. For example, for KNIGHT an item with first byte 13
		// passes through the body entry. An empty id list yields an empty result. The ID is parsed
		// again for every comparison.
		return list.Where (item => 
		                   equipmentIds.Any (id =>
		                                     id == NyIDParser.PcNpcBytesFromID (item.MasterItemId)[0]
		                                     )).ToList ();
	}

	#region 進化関連

	#region 価値

	public static uint CalcEvolvePrice(this ItemInfo info)
	{
		uint price = 0;
		Item itemMaster = info.GetItemMaster();
		G.configParamHolder.Param<uint>(ItemEvolveRarityRatioKey[itemMaster.rarity]);
		// Price is (Evolution + 1) times the rarity's config value times 1000. For example, with a
		// config value of 5, Evolution 0 gives 5000 and Evolution 2 gives 15000.
		price = (uint)((info.Evolution + 1) * G.configParamHolder.Param<uint>(ItemEvolveRarityRatioKey[itemMaster.rarity]) * 1000);

		return price;
	}

	#endregion

	/// <summary>
	/// 現在の進化で最大レベルに到達しているかどうか
	/// </summary>
	/// <returns><c>true</c>, if level max was ised, <c>false</c> otherwise.</returns>
	/// <param name="info">Info.</param>
	public static bool IsLevelMax(this ItemInfo info)
	{
		// Uses >=, so a level above the cap also counts as max. A material caps at 1 and an
		// unknown rarity at 0, so for an unknown rarity every level counts as max.
		return info.Level >= info.GetMaxLevelCurrentEvolve();
	}

	public static bool IsLevelMaxSkill1(this ItemInfo info)
	{
		// The max skill level is the number of rows from SkillLevelUpData. With 5 rows, a Skill1Lv
		// of 5 counts as max.
		LANRIVEX.Tables.Skill skill = new LANRIVEX.Tables.Skill(info.Master.skill1);
		return info.Skill1Lv >= skill.SkillLevelUpData().Count;
	}

	/// <summary>
	/// 現在の進化での最大レベルを取得
	/// </summary>
	/// <returns>The max level on this evolve.</returns>
	/// <param name="info">Info.</param>
	public static byte GetMaxLevelCurrentEvolve(this ItemInfo info)
	{
		// The unknown-rarity check runs before the material check and returns 0. Materials return
		// 1 whatever their table says. Otherwise the cap is indexed by Evolution, which must be
		// below the list's Count; for example, SR at Evolution 2 gives 70.
		Item itemMaster = new Item(info.MasterItemId);
		if(!ItemEvolveLimitLevel.ContainsKey(itemMaster.rarity))
		{
			return 0;
		}
		if (itemMaster.IsMaterial)
		{
			return 1;
		}

		return ItemEvolveLimitLevel[itemMaster.rarity][info.Evolution];
	}

	/// <summary>
	/// 進化する最大回数
	/// 現在の進化での最大レベルを取得する
	/// </summary>
	/// <returns>進化数（ムーン等の進化しないものは0を返す）.</returns>
	/// <param name="info">Info.</param>
	public static int GetMaxEvolveCount(this ItemInfo info)
	{
		// Returns the number of stages, not the number of evolves left: R returns 2 and N returns
		// 1. Materials also return 1.
		Item itemMaster = new Item(info.MasterItemId);
		if(!ItemEvolveLimitLevel.ContainsKey(itemMaster.rarity))
		{
			return 0;
		}
		if (itemMaster.IsMaterial)
		{
			return 1;
		}

		return ItemEvolveLimitLevel[itemMaster.rarity].Count;
	}

	/// <summary>
	/// 最終進化時の最大レベル
	/// </summary>
	/// <returns>The max level max evolve.</returns>
	/// <param name="info">Info.</param>
	public static byte GetMaxLevelFinalEvolve(this ItemInfo info)
	{
		// Takes the last entry of the rarity's list, so L gives 90. There is no material check
		// here, so a material gets its rarity's final cap rather than 1.
		Item itemMaster = new Item(info.MasterItemId);
		if(!ItemEvolveLimitLevel.ContainsKey(itemMaster.rarity))
		{
			return 0;
		}

		return ItemEvolveLimitLevel[itemMaster.rarity][ItemEvolveLimitLevel[itemMaster.rarity].Count - 1];
	}

	/// <summary>
	/// 最終進化かどうかに関わらず、次の進化で最大レベル
	/// 最終進化だった場合は現在の進化で最大レベル
	/// </summary>
	/// <returns>The max level max evolve.</returns>
	/// <param name="info">Info.</param>
	public static byte GetMaxLevelNextEvolve(this ItemInfo info)
	{
		// Logs on every call.
		TriLogger.Log("GetMaxLevelNextEvolve: " + info.ToString ());
		Item itemMaster = new Item(info.MasterItemId);
		if(!ItemEvolveLimitLevel.ContainsKey(itemMaster.rarity))
		{
			return 0;
		}
		// If a next stage exists its cap is returned, otherwise the current one. For example, R at
		// Evolution 0 gives 50, and at Evolution 1 it also gives 50 because the list ends there.
		if((byte)(info.Evolution + 1) < ItemEvolveLimitLevel[itemMaster.rarity].Count)
		{
			return ItemEvolveLimitLevel[itemMaster.rarity][(byte)(info.Evolution + 1)];
		}
		return ItemEvolveLimitLevel[itemMaster.rarity][info.Evolution];
	}

	public static bool CanEvolve(this ItemInfo info)
	{
		// True only when the item is not at its final stage and its level has reached the current
		// cap. For example, SR at Evolution 0 gives true at Level 30 and false at Level 29.
		Item itemMaster = new Item(info.MasterItemId);
		if(!ItemEvolveLimitLevel.ContainsKey(itemMaster.rarity))
		{
			return false;
		}
		return !info.IsEvolveLimit() && !(info.Level < info.GetMaxLevelCurrentEvolve());
	}

	/// <summary>
	/// Single-stage rarities count as non-evolving. An unknown rarity logs a warning and is also
	/// treated as non-evolving.
	/// </summary>
	public static bool IsEvolveNoneItem(this ItemInfo info)
	{
		byte rarity = info.GetItemMaster().rarity;
		if(ItemEvolveLimitLevel.ContainsKey(rarity))
		{
			return ItemEvolveLimitLevel[info.GetItemMaster().rarity].Count <= 1;
        }
        TriLogger.LogWarning(" ---想定外のRarity--- ");
		return true;
	}

	/// <summary>
	/// True at the last stage. For example, SR has Count 3, so Evolution 2 gives 2 + 1 &gt;= 3,
	/// which is true. An unknown rarity logs a warning and returns true, which blocks evolving.
	/// </summary>
	public static bool IsEvolveLimit(this ItemInfo info)
	{
		byte rarity = info.GetItemMaster().rarity;
		if(ItemEvolveLimitLevel.ContainsKey(rarity))
		{
			return (byte)(info.Evolution + 1) >= ItemEvolveLimitLevel[rarity].Count;
		}
		TriLogger.LogWarning(" ---想定外のRarity--- ");
		return true;
	}
	#endregion

	#region 経験値取得
	public static ushort GetExperienceRatio(this ItemInfo info)
	{
		Item itemMaster = new Item(info.MasterItemId);
		// The range check returns 0 before either dictionary is indexed. The rarity comes from a
		// new Item built from MasterItemId, while the table choice uses info.Master.
		if (itemMaster.rarity < Constants.ITEM_RARITY_N || Constants.ITEM_RARITY_UNKNOWN < itemMaster.rarity) { return 0; }
		uint confParamIndex = info.Master.IsEnhanceMaterial ? EnhanceMaterialItemEnhanceExperienceRarityKey[itemMaster.rarity] : ItemEnhanceExperienceRarityKey[itemMaster.rarity];
		return G.configParamHolder.Param<ushort> (confParamIndex);
	}

	/// <summary>
	/// Only the material's ratio and level plus the category bonus between the two masters matter;
	/// the base item contributes only to the category bonus.
	/// </summary>
	public static uint GetExperience(this ItemInfo info, ItemInfo material)
	{
		Item baseMasterItem = new Item(info.MasterItemId);
		Item materialMasterItem = new Item(material.MasterItemId);
		double ratio = material.GetExperienceRatio ();
		double levelBonusRatio = 0.08;
		double level = material.Level;
		double categoryBonus = (double)baseMasterItem.GetCategoryBonus (materialMasterItem);
		// Result is floor(ratio × (1 + 0.08 × level) × categoryBonus). For example, ratio 100,
		// level 5 and bonus 1.5 give (100 + 40) × 1.5 = 210.
		return Utils.Math.Floor((ratio + (ratio * levelBonusRatio * level)) * categoryBonus);
	}
	#endregion

	#region ステータス取得
	/// <summary>
	/// Returns the base status plus the per-jewel effects plus the combo effects. These are the
	/// same parts that CurrentLevelJewelEffect and CurrentLevelJewelSetEffect return on their own.
	/// </summary>
	public static ItemBattleStatus CurrentLevelStatusWithJewelEffect(this ItemInfo info)
	{
		ItemBattleStatus baseStatus = info.CurrentLevelStatus ();
		List<JewelInfo> jewels = info.GetJewelInfoAll ()
                .Where (jewel => (jewel != null))
                .ToList ();
		ItemBattleStatus jewelEffectStatus = info.CurrentLevelJewelEffect (); 

		ItemBattleStatus comboEffectStatus = new ItemBattleStatus ();
		// Each combo bonus is computed against the base status, not against the status with
		// jewels, so the bonuses add up rather than compound.
		var list = G.JewelInventory.Util.GetComboEffects (jewels);
		if (list != null && list.Count > 0)
		{
			list.ForEach (combo =>{
				comboEffectStatus += G.JewelInventory.Util.CalcEffectBonusStatusDiff (baseStatus, (byte)combo.CurrentEffectData.effectType, (ushort)combo.GetComboPower ());
			});
		}

		return baseStatus + jewelEffectStatus + comboEffectStatus;
	}

	/// <summary>
	/// Returns only the bonus difference, not the base status. Null jewel entries are dropped
	/// first.
	/// </summary>
	public static ItemBattleStatus CurrentLevelJewelEffect(this ItemInfo info)
	{
		ItemBattleStatus baseStatus = info.CurrentLevelStatus ();
		List<JewelInfo> jewels = info.GetJewelInfoAll ()
			.Where (jewel => (jewel != null))
			.ToList ();
		ItemBattleStatus jewelEffectStatus = new ItemBattleStatus ();


		jewels.ForEach ( jewel => {
			ItemBattleStatus main = G.JewelInventory.Util.CalcEffectBonusStatusDiff(baseStatus, jewel.Master.type, jewel.GetJewelBonusPower(JewelTypeInfo.eOptionType.Main));
			// A Sub of 0 means the jewel has no sub option, so it contributes an empty status.
			ItemBattleStatus sub = jewel.Sub == 0 ? new ItemBattleStatus() : G.JewelInventory.Util.CalcEffectBonusStatusDiff(baseStatus, jewel.Sub, jewel.GetJewelBonusPower(JewelTypeInfo.eOptionType.Sub));
			jewelEffectStatus += main + sub;
		});
		return jewelEffectStatus;
	}
	/// <summary>
	/// Returns only the combo part, computed against the current-level base status.
	/// </summary>
	public static ItemBattleStatus CurrentLevelJewelSetEffect(this ItemInfo info)
	{
		ItemBattleStatus baseStatus = info.CurrentLevelStatus ();
		List<JewelInfo> jewels = info.GetJewelInfoAll ()
			.Where (jewel => (jewel != null))
			.ToList ();

		ItemBattleStatus comboEffectStatus = new ItemBattleStatus ();
		var list = G.JewelInventory.Util.GetComboEffects (jewels);
		if (list != null && list.Count > 0)
		{
			list.ForEach (combo =>{
				comboEffectStatus += G.JewelInventory.Util.CalcEffectBonusStatusDiff (baseStatus, (byte)combo.CurrentEffectData.effectType, (ushort)combo.GetComboPower ());
			});
		}

		return comboEffectStatus;
	}


	/// <summary>
	/// 現在のレベルのstatus
	/// </summary>
	/// <returns>The level status.</returns>
	/// <param name="info">Info.</param>
	public static ItemBattleStatus CurrentLevelStatus(this ItemInfo info, bool isSub = false)
	{
		// When isSub is true the status is scaled by the sub-equip ratio; for example, a ratio of
		// 0.5 halves every field.
		ItemBattleStatus status =  info.LevelStatus(info.Level);
		return isSub ? status * (double)info.GetSubEquipRatio() : status;
	}

        /// <summary>
        /// Previews the status after adding exp. The level comes from CalcLevelAddExp, so it stops
        /// at the current evolution cap.
        /// </summary>
        public static ItemBattleStatus CalcLevelStatus(this ItemInfo info, uint exp)
	{
		return info.LevelStatus(info.CalcLevelAddExp(exp));
	}

	/// <summary>
	/// 強化後のレベル
	/// </summary>
	/// <returns>The level add exp.</returns>
	/// <param name="info">Info.</param>
	public static byte CalcLevelAddExp(this ItemInfo info, uint exp)
	{
		// Walks up from the current level, subtracting each level's NextExp. For example, Exp 20
		// plus 100 gives 120; with NextExp 50 at level 1 the item reaches level 2 with 70 left,
		// and with NextExp 80 at level 2 it stops there. Exp left over at the cap is not kept.
		uint afterExp = info.Exp + exp;

		Item itemMaster = new Item(info.MasterItemId);
		// The table key is the rarity as a string (rarity, not DisplayRarity). A missing table
		// returns level 0.
		List<ItemExpData> sameRarityList = G.itemExpDataHolder.GetListByKey(itemMaster.rarity.ToString());

	    if (sameRarityList == null) return 0;

		List<ItemExpData> currentLevelList = sameRarityList.Where(item => item.Level >= info.Level).ToList();
		byte afterLevel = info.Level;
		// The bound is the cap of the current evolution, so adding exp never passes it; going
		// higher needs an evolve.
		while(afterLevel < info.GetMaxLevelCurrentEvolve())
		{
			ItemExpData expInfo = currentLevelList.FirstOrDefault (item => item.Level == afterLevel);
			// Exp that reaches NextExp levels up.
			if (afterExp >= expInfo.NextExp)
			{
				afterExp -= expInfo.NextExp;
				afterLevel += 1;
			} 
			else
			{
				break;
			}
		}
		return afterLevel;
	}

	/// <summary>
	/// ExpDataList取得
	/// </summary>
	/// <returns>The next exp data.</returns>
	/// <param name="info">Info.</param>
	public static ItemExpData GetCurrentLevelExpData(this ItemInfo info)
	{
		Item itemMaster = info.GetItemMaster();
		// Keyed by DisplayRarity as a string. Returns null when no row matches the current level.
		List<ItemExpData> sameRarityList = G.itemExpDataHolder.GetListByKey(itemMaster.DisplayRarity.ToString());
		ItemExpData expData = sameRarityList.FirstOrDefault(item => item.Level == info.Level);
		return expData;	
	}
	public static float GetCurrentExpRatio(this ItemInfo info)
	{
		// Clamped to the range 0 to 1, so Exp above the need for the next level still shows as
		// full.
		float ratio = info.Exp / (float)info.GetNeedNextLevelExp();
		return ratio > 1 ? 1 : ratio < 0 ? 0 : ratio;
	}

	/// <summary> サブ装備の場合メインステータスの乗算値 </summary>
	public static float GetSubEquipRatio(this ItemInfo info)
	{
		// For example, a config value of 700 gives 0.7.
		if (info == null) return 0;
		return (float)((float)G.configParamHolder.Param<uint>(SubEquipRatioKey[info.Master.rarity]) / 1000f);
	}

	/// <summary>
	/// 次のExpInfo取得
	/// </summary>
	/// <returns>The next exp info.</returns>
	/// <param name="info">Info.</param>
	public static uint GetNeedNextLevelExp(this ItemInfo info)
	{
		Item itemMaster = info.GetItemMaster();
		List<ItemExpData> sameRarityList = G.itemExpDataHolder.GetListByKey(itemMaster.DisplayRarity.ToString());

		// Returns 0 when the table has no row for the current level.
		ItemExpData expData = sameRarityList.FirstOrDefault(item => item.Level == info.Level);
		if (expData == null) {
			return 0;
		}
		else {
			return expData.NextExp;
		}
	}

	/// <summary>
	/// Uses the growth row for this level and the master's parameter_up_id. If there is no row, the
	/// master's default status is returned.
	/// </summary>
	public static ItemBattleStatus LevelStatus(this ItemInfo info, byte level)
	{
		Item itemMaster = new Item(info.MasterItemId);
		
		ItemParameterData parameterData = G.ItemParameterDataHolder.GetItemParameterData(level, itemMaster.parameter_up_id);
		if(parameterData == null)
		{
			return itemMaster.GetDefaultItemStatus();
		}
		
		// Twelve stats are grown, with the last nine of them cast to ushort. The final eight
		// fields are copied from the master unchanged.
		return new ItemBattleStatus(
                        CalcGrewParameter(itemMaster.hp, parameterData.HpGrowRatio),
                        CalcGrewParameter(itemMaster.atk, parameterData.AtkGrowRatio),
                        CalcGrewParameter(itemMaster.def, parameterData.DefGrowRatio),
                        (ushort)CalcGrewParameter(itemMaster.accuracy, parameterData.AccuraciGrowRatio),
                        (ushort)CalcGrewParameter(itemMaster.evasion, parameterData.EvasionGrowRatio),
                        (ushort)CalcGrewParameter(itemMaster.critical, parameterData.CriticalGrowRatio),
                        (ushort)CalcGrewParameter(itemMaster.technique, parameterData.TechniqueGrowRatio),
                        (ushort)CalcGrewParameter(itemMaster.fire, parameterData.ElementalFireGrowRatio),
                        (ushort)CalcGrewParameter(itemMaster.water, parameterData.ElementalWaterGrowRatio),
                        (ushort)CalcGrewParameter(itemMaster.tree, parameterData.ElementalTreeGrowRatio),
                        (ushort)CalcGrewParameter(itemMaster.light, parameterData.ElementalLightGrowRatio),
                        (ushort)CalcGrewParameter(itemMaster.dark, parameterData.ElementalDarknessGrowRatio),
                        (ushort)itemMaster.bleed,
                        (ushort)itemMaster.poison,
                        (ushort)itemMaster.sleep,
                        (ushort)itemMaster.stun,
                        (ushort)itemMaster.vaporize,
                        (ushort)itemMaster.status_down,
                        (ushort)itemMaster.element_down,
                        (ushort)itemMaster.block_heal
                        );
	}
	#endregion

	#region レベルアップ用計算

	/// <summary>
	/// growRatio is in units of 1/10000. For example, base 200 with ratio 2500 gives 200 + 50 =
	/// 250, and ratio 0 leaves the base value.
	/// </summary>
	public static uint CalcGrewParameter(double baseValue, double growRatio)
	{
		return Utils.Math.Floor(baseValue + (baseValue * growRatio * 0.0001));
	}
	#endregion

	#region 　進化
	/// <summary>
	/// Evolutions 0, 1 and 2 pick evolve_pattern_id_1, _2 and _3. Any other evolution, or a pattern
	/// id of 0, returns null.
	/// </summary>
	public static List<EvolveItemData> GetRequiredEvolveItem(this ItemInfo current)
	{
		Item master = new Item(current.MasterItemId);
		uint patternID = 0;
		// 進化前のみ見ればいい、
		if (current.Evolution == 0)
		{
			patternID = master.evolve_pattern_id_1;
		}
		// 進化前のみ見ればいい、
		if (current.Evolution == 1)
		{
			patternID = master.evolve_pattern_id_2;
		}
		// 進化前のみ見ればいい、
		if (current.Evolution == 2)
		{
			patternID = master.evolve_pattern_id_3;
		}

		if (patternID == 0)
		{
			return null;
		}

		var data = new EvolvePatternData(patternID);

		return data.RequiredItems;
	}
	#endregion

	#region 　各種ステータスチェック
	/// <summary>
	/// Returns info.Master itself. Several methods here instead build a new Item from MasterItemId.
	/// </summary>
	public static Item GetItemMaster(this ItemInfo current)
	{
		return current.Master;
	}

	public static bool IsLocked(this ItemInfo current)
	{
		return false;
	}

	public static bool IsEquiped(this ItemInfo current)
	{
		// An Id of 0 returns false, so such an item never counts as equipped even if 0 appears in
		// an equipment list.
		if( current.Id == 0 )
		{
			return false;
		}

		// True if any character's equipment ItemIds contains this Id, whether main or sub.
		return G.charactersEquipmentInfo.Select(character => character.Equipment.ItemIds).Any(equip => equip.Any(item => item == current.Id));
	}

	public static bool IsMainEquiped(this ItemInfo current)
	{
		if( current.Id == 0 )
		{
			return false;
		}

		// Checks only each character's MainEquipment.
		return G.charactersEquipmentInfo.Select(character => character.MainEquipment).Any(equip => equip.Any(item => item == current.Id));
	}

	public static bool IsSubEquiped(this ItemInfo current)
	{
		// Unlike the two methods above, there is no Id 0 check here.
		var subEquipmentInfos = G.charactersEquipmentInfo.Select (character => character.SubEquipments);
		if(subEquipmentInfos.Count()==0){ return false;}

		return subEquipmentInfos.Any(equip => equip.Any(item => item == current.Id));
	}

	public static bool IsAppearanceEquiped(this ItemInfo current)
	{
		return false;
	}

	public static bool IsRecommendedMaterial(this ItemInfo current, ItemInfo material)
	{
        // A candidate must be another item at level 1 and skill level 1, with no jewels set, not
        // equipped and not locked, and not a skill material. Its display rarity may be at most R,
        // or at most SR if it is an enhance material.
        if (material == null) return false;
		Item m = material.GetItemMaster();
		return current.Id != material.Id &&
				material.Level == 1 &&
                (m.DisplayRarity <= Constants.ITEM_RARITY_R || (m.IsEnhanceMaterial && m.DisplayRarity <= Constants.ITEM_RARITY_SR))&& 
				!m.IsSkillMaterial &&
				material.Skill1Lv == 1 && 
				!material.IsEquiped() && 
				!material.JewelIds.Any(jewel => jewel != 0) && 
				!material.IsLocked();
	}

	public static int GetRecommendedMaterialPriority(this ItemInfo current, ItemInfo material)
	{
        // Lower values come first and 99 means no rule matched. isRare is true for display rarity
        // below SR.
        var priority = 99;
        var isRare = material.Master.DisplayRarity < Constants.ITEM_RARITY_SR;
        var isSameClass = current.Master.GetClassCode() == material.Master.GetMaterialClass();
        var sameFakeType = current.Master.FakeItemType == material.Master.FakeItemType;
        var sameMainCategory = (current.Master.MatchMainCategory(material.Master));
         
       var has1 = (sameFakeType && isRare && !material.Master.IsEnhanceMaterial);
       var has2 = (sameMainCategory && isRare && !material.Master.IsEnhanceMaterial);
       var has3 = (sameFakeType && isRare && material.Master.IsEnhanceMaterial);
       var has4 = (isSameClass && isRare && material.Master.IsEnhanceMaterial);
       var oN = (material.Master.DisplayRarity == Constants.ITEM_RARITY_N);
       var oHN = (material.Master.DisplayRarity == Constants.ITEM_RARITY_HN);
       var oR = (material.Master.DisplayRarity == Constants.ITEM_RARITY_R);

        // Enhance materials (has3, has4) rank ahead of ordinary ones at N and HN. At R only
        // enhance materials get a rank, so an ordinary R material stays at 99. For example, an
        // enhance material with the same FakeItemType at N gives 1, and the same at HN gives 3.
        if (has3 && oN)
        {
            priority = 1;
        }
        else if (has4 && oN)
        {
            priority = 2;
        }
        else if (has3 && oHN)
        {
            priority = 3;
        }
        else if (has4 && oHN)
        {
            priority = 4;
        }
        else if (has1 && oN)
        {
            priority = 5;
        }
        else if (has2 && oN)
        {
            priority = 6;
        }
        else if (has1 && oHN)
        {
            priority = 7;
        }
        else if (has2 && oHN)
        {
            priority = 8;
        }
        else if (has3 && oR)
        {
            priority = 9;
        }
        else if (has4)
        {
            if(oR)
            {
                priority = 10;
            }
        }

        return priority;
	}
	#endregion

	#region jewel
	/// <summary>
	/// 現在のレアリティ
	/// </summary>
	/// <returns>The rarity.</returns>
	/// <param name="current">Current.</param>
	public static byte EvolveRarity(this ItemInfo current)
	{
		// Returns the master's DisplayRarity, which is also the key for skill probability rows.
		return current.GetItemMaster().DisplayRarity;
	}

	/// <summary>
	/// For example, socket 2 reads index 1. A socket past the end of JewelIds, or a stored id of 0,
	/// returns null.
	/// </summary>
	public static JewelInfo GetJewelInfoBySocket(this ItemInfo current, byte jewelSocket)
	{
		// jewelSocketは 1始まりなので 調整
		int jewelIndex = (int)(jewelSocket - 1);
		// 指定のindexが無かった
		ulong jewelInfoId = current.JewelIds.Count <= jewelIndex ? 0 : current.JewelIds.ToArray()[jewelIndex];
		// 指定のindexで外が無い
		if (jewelInfoId == 0)
		{
			return null;
		}

		return G.JewelInventory.Inventory.GetItemInfoById(jewelInfoId);
	}

	/// <summary>
	/// この装備に装着しているjewelInfoを全て取得する
	/// エンチャント石だった場合のみ　ランダム機能抜の　エンチャントインフォから　直接抽出する
	/// </summary>
	/// <returns>The jewel info all.</returns>
	/// <param name="current">Current.</param>
	public static List<JewelInfo> GetJewelInfoAll(this ItemInfo current)
	{
		// Socketed jewels come first in JewelIds order, followed by one entry per MasterJewelIds
		// value built by GetRamdomJewelInfo. Entries can be null, which the status methods filter
		// out.
		List<JewelInfo> jewelList = current.JewelIds.Select (id => G.JewelInventory.Inventory.GetItemInfoById (id)).ToList ();

		foreach (var jewlMasterId in current.MasterJewelIds)
		{
			JewelInfo jewel = G.JewelInventory.Util.GetRamdomJewelInfo (jewlMasterId);
			jewelList.Add (jewel);
		}
		return jewelList;
	}

        /// <summary>
        /// 現在装着している　コンボ効果の一覧を取得 ()
        /// </summary>
        /// <returns>The combo effect info list.</returns>
        /// <param name="info">Info.</param>
        public static List<JewelComboEffectInfo> GetComboEffectInfoList(this ItemInfo info)
        {
                // Combos are computed from every entry that GetJewelInfoAll returns.
                var jewelInfos = info.GetJewelInfoAll ();
                return G.JewelInventory.Util.GetComboEffects (jewelInfos);
        }

	#endregion

	#region 売却

        public static int SellPrice(this ItemInfo current)
	{
		// Delegates to G.ItemUtils.GetItemSellPrice.
		return G.ItemUtils.GetItemSellPrice (current);
	}
	#endregion

	#region 現在のパラメータ取得

        public static uint GetParam(this ItemInfo current, LANRIVEX.Tables.Item.eStatus type)
	{
		// Reads from the plain current-level status, with no jewel bonus and no sub-equip ratio.
		ItemBattleStatus status = current.CurrentLevelStatus ();
		return status.GetStatus (type);
	}
	#endregion

	#region レベルアップ確率計算
	public static int GetEnhancedSkillLevelUpProbabilityWeight(this ItemInfo baseItem , List<ItemInfo> materials)
	{
		// An empty material list gives a weight of 0.
		if(materials.Count == 0){ return 0;}

            // Keeps the probability rows for the base item's display rarity and its current
            // Skill1Lv.
            List<LANRIVEX.Tables.SkillLevelUpProbability> probabilityList = G.skillLevelupProbabilityDataHolder [baseItem.EvolveRarity ()].Where (item => item.PremiseBaseItemSkillLevel == baseItem.Skill1Lv).ToList ();
		Item baseMaster = baseItem.Master;
		int weightSummaryed = 0;

		foreach(ItemInfo material in materials)
		{
            if(material == null) continue;
			// Materials whose rarity has no row are skipped and add nothing.
			if(!probabilityList.Exists(tmp => tmp.PremiseMaterialItemRarity == material.EvolveRarity())) continue; 
            
			int weightEach = probabilityList.First (probability => probability.PremiseMaterialItemRarity == material.EvolveRarity ()).SkillLevelUpWeight;
			Item materialMaster = material.Master;
			
			// The multiplier is 2 when item_type, variation and model_id all match the base, 1 for
			// a skill level-up material, and 0 otherwise.
			int multiplier = 0;
			// 継承が等しい場合
			if(baseMaster.item_type == materialMaster.item_type &&
                baseMaster.variation == materialMaster.variation &&
                baseMaster.model_id == materialMaster.model_id)
			{
				multiplier = 2;
			}
            else if(material.Master.item_type == Constants.ITEM_MAIN_CATEGORY_SKILL_LEVEL_UP_MATERIAL)
			{
				multiplier = 1;
			}
			
			weightSummaryed += weightEach * multiplier;
			// The total is capped at 10000 after each addition. For example, two matching
			// materials at weight 3000 each give 6000 + 6000 = 12000, which is capped to 10000.
			if(weightSummaryed > 10000)
			{
				weightSummaryed = 10000;
			}
		}
		return weightSummaryed;
	}
	#endregion
}
