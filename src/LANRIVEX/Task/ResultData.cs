/*
 * Turns a battle reward response into a result-screen model: gold, exp, stamina, level before and
 * after, item lists, mission progress and newly opened stages. The public constructor first runs
 * the private reward constructor. That constructor fills every list, picks a highlight item
 * through GetPickupItem when G.itemParamHolder is set, and leaves empty mission lists for the
 * public constructor to replace. GetPickupItem ranks candidates by ePRIORITY, where a smaller
 * value wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
public class ResultExp
{
	public byte m_level = 0;
	public uint m_exp = 0;
	/// <summary>
	/// Each key must hold a boxed long; unboxing any other numeric type throws InvalidCastException
	/// before the narrowing cast.
	/// </summary>
	public ResultExp(System.Collections.IDictionary data){
		m_level = (byte)(long)data["level"];
		m_exp = (uint)(long)data["exp"];
	}

	public ResultExp(LevelAndExp data){
		m_level = (byte)data.Level;
		m_exp = (uint)data.Exp;
	}
}

public class ResultData 
{
	//最も価値の高いアイテムの取得
	public class Pickup
	{
		/// <summary>
		/// After any Set, exactly one of these three fields is non-null; all three null means
		/// nothing was picked.
		/// </summary>
		public ItemInfo equip;		//装備アイテム
		public StackedItemInfo stack;//エボリュワークス
		public JewelInfo jewel;		//ジュエル
		
		public Pickup()
		{
		}

		public void Set(ItemInfo info)
		{
			equip = info;
			stack = null;
			jewel = null;
		}

		public void Set(StackedItemInfo info)
		{
			equip = null;
			stack = info;
			jewel = null;
		}

		public void Set(JewelInfo info)
		{
			equip = null;
			stack = null;
			jewel = info;
		}

		public bool IsEqual(ItemInfo info)
		{
			if (equip == null || info == null) return false;
			return (equip == info);
		}

		public bool IsEqual(StackedItemInfo info)
		{
			if (stack == null || info == null) return false;
			return (stack == info);
		}

		public bool IsEqual(JewelInfo info)
		{
			if (jewel == null || info == null) return false;
			return (jewel == info);
		}

		public bool IsExist()
		{
			return (equip != null || stack != null || jewel != null);
		}
	}
	
	public class NewOpenDatas
	{
		public List<StageData> m_newOpenStages { get; private set; }
		public List<byte> m_newOpenAreas { get; private set; }
		public Dictionary<byte, List<eSTAGE_DIFFICULTY>> m_newOpenDifficulty { get; private set; }
		
		/// <summary>
		/// The later two queries both work from the stage list returned by the first, so these
		/// calls must run in this order.
		/// </summary>
		public NewOpenDatas(bool isCleardNormalStage)
		{
			m_newOpenStages = G.UserInfo.GetNewOpenStagesFromNowClearMission(isCleardNormalStage);
			m_newOpenAreas = G.UserInfo.GetNewOpenAreaIds(m_newOpenStages);
			m_newOpenDifficulty = G.UserInfo.GetNewOpenDifficulty(m_newOpenStages);
		}
	}
	
	/// <summary>
	/// A lower value is a better pick. GetPickupItem replaces its candidate only on a strictly
	/// smaller value, apart from the equal-rank rule for stacked items.
	/// </summary>
	private enum ePRIORITY : byte
	{
		HIGHEST		= 0,
		STONE		= 1,
		S4_WEAPON	= 2,
		S4_ARMOR	= 3,
		S3_WEAPON	= 4,
		S3_ARMOR	= 5,
		S4_EVOLVE	= 6,
		S3_EVOLVE	= 7,
		S2_EVOLVE	= 8,
		S4_ENHANCE	= 9,
		S3_ENHANCE	= 10,
		S2_ENHANCE	= 11,
		JEWEL		= 12,
		GOLD		= 13,
		LOWEST		= 255,
	};

	public uint m_gold;
	public uint m_exp;
	public bool m_first;
	public bool m_win;
	public ushort m_stamina;
	public ResultExp m_before;
	public ResultExp m_after;
	public List<ItemInfo> m_items;
	public List<StackedItemInfo> m_stackeditems;
	public List<StackedItemInfo> m_monoliths;
	public List<JewelInfo> m_gems;
	public List<ItemInfo> m_breakItems;
	public List<StackedItemInfo> m_breakStackedItems;
	public Pickup pickup { get; private set; }
	
	public List<LANRIVEX.Api.ActiveMasterMission> m_normMissions;

	public List<LANRIVEX.Api.AbstractItem> m_normRewardItems;

	public NewOpenDatas m_newOpenData { get; private set; }

	//ステージクリア時
	public ResultData(ushort stageId, BattleResultResponseData response, bool isWin) : this(stageId, response.Reward)
	{
		// Runs after the private constructor, so the mission lists set below replace the empty
		// ones created there.
		m_win = isWin;
		this.m_normMissions = ConvertToActiveMasterMissions(response.MissionProgresses, response.MissionRewards);
		this.m_normRewardItems = GetNormRewardItems(response.MissionRewards);
	}

	private ResultData(ushort stageId, Reward reward)
	{
		m_gold = (uint)reward.Gold;
		m_exp = (uint)reward.Exp;
		m_first = reward.First;
		m_stamina = (ushort)reward.Stamina;
		m_before = new ResultExp(reward.Before);
		m_after = new ResultExp(reward.After);
		this.m_items = reward.Items.Select(item => new ItemInfo(item)).ToList();
		this.m_stackeditems = reward.StackedItems.Select(stackedItem => new StackedItemInfo(stackedItem)).ToList();
		this.m_monoliths = reward.Monolith.Select(stackedItem => new StackedItemInfo(stackedItem)).ToList();
		this.m_gems = reward.Gem.Select(jewel => new JewelInfo(jewel)).ToList();
		// Without breaking data both break lists are still created empty, so later Count checks
		// and loops need no null test.
		if (reward.Breaking != null)
		{
			this.m_breakItems = reward.Breaking.Items.Select(item => new ItemInfo(item)).ToList();
			this.m_breakStackedItems = reward.Breaking.StackedItems.Select(stackedItem => new StackedItemInfo(stackedItem)).ToList();
		}
		else
		{
			this.m_breakItems = new List<ItemInfo>();
			this.m_breakStackedItems = new List<StackedItemInfo>();
		}

		// Without G.itemParamHolder no ranking is done, and pickup is an empty Pickup whose
		// IsExist returns false.
		if (G.itemParamHolder != null)
		{
			pickup = GetPickupItem(this);
		}
		else
		{
			pickup = new Pickup();
		}
				
		this.m_normMissions = new List<ActiveMasterMission>();
		this.m_normRewardItems = new List<AbstractItem>();

		StageData stage = StageData.Get(stageId);
		AreaData area = AreaData.Get(stage.area_id);
		m_newOpenData = new NewOpenDatas(area.areaCategory == AreaData.eCATEGORY.NORMAL);
	}
	
	/// <summary>
	/// Debug dump of gold, the first-clear flag and the six item lists; exp, stamina and missions
	/// are left out.
	/// </summary>
	public override string ToString()
	{
		string s = "[ResultData:";
		s += "gold:"+m_gold+",";
		s += "first:"+m_first+",";
		s += "items:[";
		foreach(var item in m_items){
			s += item.ToString()+",";
		}
		s += "],";
		s += "stacked_items:[";
		foreach(var stack in m_stackeditems){
			s += stack.ToString()+",";
		}
		s += "],";
		s += "monolith:[";
		foreach(var stack in m_monoliths){
			s += stack.ToString()+",";
		}
		s += "],";
		s += "gem:[";
		foreach(var jewel in m_gems){
			s += jewel.ToString()+",";
		}
		s += "],";
		s += "breakitems:[";
		foreach(var item in m_breakItems){
			s += item.ToString()+",";
		}
		s += "],";
		s += "break_stacked_items:[";
		foreach(var stack in m_breakStackedItems){
			s += stack.ToString()+",";
		}
		
		s += "]]";
		return s;
	}
	
	//達成済み通常ミッションがあるかどうか
	public bool IsExistClearNorm {
		get {
			// True when at least one mission in the merged list has CLEARED status; false for an
			// empty list.
			return this.m_normMissions.Exists(item => item.Status == ActiveMasterMission.eSTATUS.CLEARED);
		}
	}	
	
	/// <summary>
	/// Returns the Master of the first cleared mission whose reward is the free stone item, or null
	/// when none matches.
	/// </summary>
	public static LANRIVEX.Tables.Mission FindFreeStoneGettingMission(List<LANRIVEX.Api.ActiveMasterMission> normMissions)
	{
		foreach(var m in normMissions) {
			if ((m.Status == ActiveMasterMission.eSTATUS.CLEARED)
				&& (m.Master.reward_item_id == EtcItemData.Stone.IdForFree))
			{
				return m.Master;
			}
		}
		return null;
	}
	//戦利品
	public bool ExistRewardItem()
	{
		// Checks the stacked, equipment and both break lists; monoliths and gems are not counted.
		return (m_stackeditems.Count != 0 || m_items.Count != 0 || m_breakItems.Count != 0 || m_breakStackedItems.Count != 0);
	}
	
	private static Pickup GetPickupItem(ResultData result)
	{
		// Scans equipment, then break equipment, then stacked items, then break stacked items.
		// Between equipment of equal rank, the earlier item stays.
		var pickItem = new Pickup();
		var priority = ePRIORITY.LOWEST;
		
		//コモン＆レア＆武器防具の場合は通常アイテムの高速取得対象
		foreach(var item in result.m_items)
		{
			ePRIORITY setPriority = PickupPriorityForEquipmentItem(item);
			if (setPriority < priority)
			{
				pickItem.Set(item);
				priority = setPriority;
			}
		}
		foreach(var item in result.m_breakItems)
		{
			ePRIORITY setPriority = PickupPriorityForEquipmentItem(item);
			if (setPriority < priority)
			{
				pickItem.Set(item);
				priority = setPriority;
			}
		}

		foreach(var item in result.m_stackeditems)
		{
			ePRIORITY setPriority = PickupPriorityForStackedItem(item);
			if (setPriority < priority)
			{
				pickItem.Set(item);
				priority = setPriority;
			}
			// After a strict win above, this only compares the item with itself. On a tie, a stack
			// with a larger Count replaces the current one, and this includes LOWEST. Example:
			// with only unranked stacks of counts 3 and 7, the 3 is taken first because stack is
			// null, then the 7 replaces it.
			if (priority == setPriority)
			{
				//ゴールドの場合はいちばん個数が多いモノに、高速取得アイコンを表示する
				if (pickItem.stack == null || pickItem.stack.Count < item.Count)
				{
					pickItem.Set(item);
				}
			}
		}
		foreach(var item in result.m_breakStackedItems)
		{
			ePRIORITY setPriority = PickupPriorityForStackedItem(item);
			if (setPriority < priority)
			{
				pickItem.Set(item);
				priority = setPriority;
			}
			// Same equal-rank rule as above, so a break stack replaces a normal stack of the same
			// rank when its Count is larger.
			if (priority == setPriority)
			{
				//ゴールドの場合はいちばん個数が多いモノに、高速取得アイコンを表示する
				if (pickItem.stack == null || pickItem.stack.Count < item.Count)
				{
					pickItem.Set(item);
				}
			}
		}
		//アイテムがなかったらジュエル
		if (priority > ePRIORITY.JEWEL) 
		{
			// Runs only when the best rank so far is GOLD or LOWEST. The first gem then replaces
			// that pick, so a gem beats gold. With no gems, the earlier pick stays.
			foreach(var jewel in result.m_gems)
			{
				pickItem.Set(jewel);
				priority = ePRIORITY.JEWEL;
				break;
			}
		}

		return pickItem;
	}

	private static ePRIORITY PickupPriorityForStackedItem(StackedItemInfo item)
	{
		//ステージが解放されるレアリティのモノから順番に取ってくる
		if (item.MasterStackedItemId == EtcItemData.Stone.IdForFree)
		{
			return ePRIORITY.STONE;
		}
		if (item.MasterStackedItemId == EtcItemData.Gold.ItemId)
		{
			return ePRIORITY.GOLD;
		}

		// Free stone and gold are matched by id first. Other items are ranked by the rarity in
		// their EtcItemData master, and rarities other than L, SR and R fall to LOWEST.
		var master = EtcItemData.Get(item.MasterStackedItemId);
		if (master.rarity == Constants.STACKED_ITEM_RARITY_L)
		{
			return ePRIORITY.S4_EVOLVE;
		}
		if (master.rarity == Constants.STACKED_ITEM_RARITY_SR)
		{
			return ePRIORITY.S3_EVOLVE;			
		}
		if (master.rarity == Constants.STACKED_ITEM_RARITY_R)
		{
			return ePRIORITY.S2_EVOLVE;			
		}
		return ePRIORITY.LOWEST;
	}

	private static ePRIORITY PickupPriorityForEquipmentItem(ItemInfo item)
	{
		// Rank depends on the evolved rarity and the master's main category. Categories 1 and 2
		// rank only L and SR, category 4 also ranks R, and everything else is LOWEST.
		var rarity = item.EvolveRarity();
		if (item.Master.GetMainCategory() == 1)
		{
			if (rarity == Constants.ITEM_RARITY_L)
			{
				return ePRIORITY.S4_WEAPON;
			}
			if (rarity == Constants.ITEM_RARITY_SR)
			{
				return ePRIORITY.S3_WEAPON;
			}
		}
		else if (item.Master.GetMainCategory() == 2)			
		{
			if (rarity == Constants.ITEM_RARITY_L)
			{
				return ePRIORITY.S4_ARMOR;
			}
			if (rarity == Constants.ITEM_RARITY_SR)
			{
				return ePRIORITY.S3_ARMOR;
			}
		}
		else if (item.Master.GetMainCategory() == 4)		
		{
			if (rarity == Constants.ITEM_RARITY_L)
			{
				return ePRIORITY.S4_ENHANCE;
			}
			if (rarity == Constants.ITEM_RARITY_SR)
			{
				return ePRIORITY.S3_ENHANCE;
			}
			if (rarity == Constants.ITEM_RARITY_R)
			{
				return ePRIORITY.S2_ENHANCE;
			}
		}

		return ePRIORITY.LOWEST;
	}

	public static List<LANRIVEX.Api.ActiveMasterMission> ConvertToActiveMasterMissions(List<LANRIVEX.Api.ActiveMasterMission> progressMissions, List<LANRIVEX.Api.MissionReward> justAttainmentMissions)
	{
		// A new list, so the caller's progress list keeps its own length.
		List<LANRIVEX.Api.ActiveMasterMission> result = new List<LANRIVEX.Api.ActiveMasterMission>();

		if (progressMissions != null)
		{
			result.AddRange(progressMissions);
		}

		if (justAttainmentMissions != null)
		{
			foreach(var just in justAttainmentMissions)
			{
				// Each just-attained reward marks the first mission with the same Id as not yet
				// received; rewards without a matching mission are skipped.
				var mission = result.Find(p => p.Id == just.MissionId);
				if (mission != null)
				{
					mission.RewardReceived = false;
				}
			}
		}
		return result;
	}

	public static List<LANRIVEX.Api.AbstractItem> GetNormRewardItems(List<LANRIVEX.Api.MissionReward> justAttainmentMissions)
	{
		// One entry per just-attained reward, in input order, duplicates kept; null input gives an
		// empty list.
		List<AbstractItem> result = new List<AbstractItem>();
		if (justAttainmentMissions != null)
		{
			foreach(var just in justAttainmentMissions)
			{
				result.Add(just.AbstractItem);
			}
		}
		return result;
	}
}
}
