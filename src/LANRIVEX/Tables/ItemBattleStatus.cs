/*
 * Holds an equipment item's battle stats as public fields and provides arithmetic over them. Sum,
 * difference and scaling by a ratio each build a new instance field by field and leave both
 * operands unchanged. GetStatus maps an Item.eStatus value to one field, and TotalBattlePower adds
 * the seven base stats. The three large stats are uint and the rest are ushort, and that choice
 * decides where each field wraps.
 */
namespace LANRIVEX.Tables
{
	/// <summary>
	/// 装備アイテムのバトルステータス
	/// </summary>
	public class ItemBattleStatus
	{
		public uint hp;
		public uint atk;
		public uint def;
		public ushort accuracy;
		public ushort evasion;
		public ushort critical;
		public ushort technique;
		public ushort element_fire;
		public ushort element_water;
		public ushort element_tree;
		public ushort element_light;
		public ushort element_dark;
		public ushort bleed;
		public ushort poison;
		public ushort sleep;
		public ushort stun;
		public ushort vaporize;
		public ushort status_down;
		public ushort element_down;
		public ushort block_heal;

		/// <summary>
		/// Returns a fresh all-zero instance on every read, so a caller that changes the fields of
		/// one result does not affect later reads.
		/// </summary>
		public static ItemBattleStatus zero
		{
			get { return new ItemBattleStatus(); }
		}

		public ItemBattleStatus(){}

		public ItemBattleStatus(uint hp, uint atk, uint def, ushort accuracy, ushort evasion, ushort critical, ushort technique,
			ushort fire, ushort water, ushort tree, ushort light, ushort dark,
			ushort bleed, ushort poison, ushort sleep, ushort stun, ushort vaporize,
			ushort status_down, ushort element_down, ushort block_heal)
		{
			this.hp = hp;
			this.atk = atk;
			this.def = def;
			this.accuracy = accuracy;
			this.evasion = evasion;
			this.critical = critical;
			this.technique = technique;
			this.element_fire = fire;
			this.element_water = water;
			this.element_tree = tree;
			this.element_light = light;
			this.element_dark = dark;
			this.bleed = bleed;
			this.poison = poison;
			this.sleep = sleep;
			this.stun = stun;
			this.vaporize = vaporize;
			this.status_down = status_down;
			this.element_down = element_down;
			this.block_heal = block_heal;
		}

		/// <summary>
		/// 戦闘力: 基本7ステータスの合計
		/// </summary>
		public uint TotalBattlePower
		{
			// The ushort fields widen to uint before adding, so the sum wraps only past the uint
			// range. Element and ailment fields are not included. For example, hp 100, atk 20, def
			// 10 and 5 for each of the four ushort base stats give 150.
			get { return hp + atk + def + accuracy + evasion + critical + technique; }
		}

		public uint GetStatus(Item.eStatus type)
		{
			switch (type)
			{
				case Item.eStatus.HP:			return hp;
				case Item.eStatus.Attack:		return atk;
				case Item.eStatus.Defense:		return def;
				case Item.eStatus.Accuracy:		return accuracy;
				case Item.eStatus.Evasion:		return evasion;
				case Item.eStatus.Technique:	return technique;
				case Item.eStatus.Critical:		return critical;
				case Item.eStatus.Fire:			return element_fire;
				case Item.eStatus.Water:		return element_water;
				case Item.eStatus.Tree:			return element_tree;
				case Item.eStatus.Light:		return element_light;
				case Item.eStatus.Dark:			return element_dark;
				case Item.eStatus.Blood:		return bleed;
				case Item.eStatus.Poison:		return poison;
				case Item.eStatus.Sleep:		return sleep;
				case Item.eStatus.Stun:			return stun;
				case Item.eStatus.StatusDown:	return status_down;
				case Item.eStatus.ElementDown:	return element_down;
				case Item.eStatus.Vaporize:		return vaporize;
				case Item.eStatus.BlockHeal:	return block_heal;
			}
			// Any eStatus value without a case above yields 0 rather than an error.
			return 0;
		}

		public static ItemBattleStatus operator +(ItemBattleStatus a, ItemBattleStatus b)
		{
			// The ushort sums are computed as int and cast back, so in the default unchecked
			// context a total above 65535 wraps: 65000 + 1000 gives 464. The uint fields wrap in
			// the same way past the uint range.
			return new ItemBattleStatus(a.hp + b.hp, a.atk + b.atk, a.def + b.def,
				(ushort)(a.accuracy + b.accuracy), (ushort)(a.evasion + b.evasion), (ushort)(a.critical + b.critical), (ushort)(a.technique + b.technique),
				(ushort)(a.element_fire + b.element_fire), (ushort)(a.element_water + b.element_water), (ushort)(a.element_tree + b.element_tree),
				(ushort)(a.element_light + b.element_light), (ushort)(a.element_dark + b.element_dark),
				(ushort)(a.bleed + b.bleed), (ushort)(a.poison + b.poison), (ushort)(a.sleep + b.sleep), (ushort)(a.stun + b.stun), (ushort)(a.vaporize + b.vaporize),
				(ushort)(a.status_down + b.status_down), (ushort)(a.element_down + b.element_down), (ushort)(a.block_heal + b.block_heal));
		}

		public static ItemBattleStatus operator -(ItemBattleStatus a, ItemBattleStatus b)
		{
			// Subtraction wraps when b is larger than a. For hp, 10 − 20 gives 4294967286 as a
			// uint; for a ushort field, 3 − 5 gives 65534.
			return new ItemBattleStatus(a.hp - b.hp, a.atk - b.atk, a.def - b.def,
				(ushort)(a.accuracy - b.accuracy), (ushort)(a.evasion - b.evasion), (ushort)(a.critical - b.critical), (ushort)(a.technique - b.technique),
				(ushort)(a.element_fire - b.element_fire), (ushort)(a.element_water - b.element_water), (ushort)(a.element_tree - b.element_tree),
				(ushort)(a.element_light - b.element_light), (ushort)(a.element_dark - b.element_dark),
				(ushort)(a.bleed - b.bleed), (ushort)(a.poison - b.poison), (ushort)(a.sleep - b.sleep), (ushort)(a.stun - b.stun), (ushort)(a.vaporize - b.vaporize),
				(ushort)(a.status_down - b.status_down), (ushort)(a.element_down - b.element_down), (ushort)(a.block_heal - b.block_heal));
		}

		public static ItemBattleStatus operator *(ItemBattleStatus a, double ratio)
		{
			// Each field is multiplied as a double and the cast truncates toward zero, so atk 15
			// with ratio 0.5 gives 7 and evasion 3 with ratio 0.9 gives 2.
			return new ItemBattleStatus((uint)(a.hp * ratio), (uint)(a.atk * ratio), (uint)(a.def * ratio),
				(ushort)(a.accuracy * ratio), (ushort)(a.evasion * ratio), (ushort)(a.critical * ratio), (ushort)(a.technique * ratio),
				(ushort)(a.element_fire * ratio), (ushort)(a.element_water * ratio), (ushort)(a.element_tree * ratio),
				(ushort)(a.element_light * ratio), (ushort)(a.element_dark * ratio),
				(ushort)(a.bleed * ratio), (ushort)(a.poison * ratio), (ushort)(a.sleep * ratio), (ushort)(a.stun * ratio), (ushort)(a.vaporize * ratio),
				(ushort)(a.status_down * ratio), (ushort)(a.element_down * ratio), (ushort)(a.block_heal * ratio));
		}
	}
}
