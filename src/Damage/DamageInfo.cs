/*
 * Accumulates the results of one resolution step (damage, shields, guards, DoT/HoT entries and a
 * cancel value) and flattens them into a Hashtable with ToH. A caller pushes a Condition, and
 * PushConditionObject creates or finds the LaneCommand bucket for that condition's type: 1 by
 * group, 2 as a per-group stack, 3, 4 and 6 in bossCommands, and 7 by lane. AddDamage, the shield
 * methods and the guard methods then Peek at the top Condition to decide where their data goes, so
 * a condition must be pushed first or Peek throws. PopCondition only removes the Condition; every
 * bucket it registered stays and is emitted by ToH.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Damage
{
	public class DamageInfo
	{
		/// <summary>
		/// Fixed keys in bossCommands; every other key there is a lane number written as a string
		/// by a type 4 push, which BossAttackLanes relies on.
		/// </summary>
		private const string KEY_CHARGE    = "charge";
		private const string KEY_TIER      = "tier";
		private const string KEY_COUNTER   = "counter";

		/// <summary>
		/// Changed only through SetCancel, where the first nonzero value sticks.
		/// </summary>
		public byte Cancel { get; private set; }
		public RelapseResistance ConversionRelapseResistance { get; set; }

		/// <summary>
		/// The top of this stack is the context read by AddDamage, the shield methods and the guard
		/// methods.
		/// </summary>
		private Stack<Condition> conditions;
		private bool _changeDirectionForSkill;
		private bool _changeDirectionForSetting;

		/// <summary>
		/// Type 1 commands keyed by group, with at most one entry per caster and skill pair.
		/// </summary>
		private Dictionary<byte, IList<LaneCommand>> commandsHash;
		/// <summary>
		/// Type 3, 4 and 6 commands; each key keeps the first LaneCommand registered for it.
		/// </summary>
		private Dictionary<string, LaneCommand> bossCommands;
		/// <summary>
		/// Type 2 commands per group; each push adds an entry, and damage goes to the newest one.
		/// </summary>
		private Dictionary<byte, Stack<LaneCommand>> bossCounterCommands;
		private DotAndHots dotAndHots;
		private GuardDamageManager guardDamageManager;
		private Dictionary<byte, IList<ShieldEnd>> shieldEndsHash;
		/// <summary>
		/// Keyed first by ShieldEndCode, then by the effect code passed from the AddShield methods,
		/// holding the raw value arrays.
		/// </summary>
		private Dictionary<byte, Dictionary<byte, IList<uint[]>>> shields;
		/// <summary>
		/// Type 7 commands keyed by lane string; repeated pushes are not merged.
		/// </summary>
		private Dictionary<string, IList<LaneCommand>> zakoCommands;

		public DamageInfo(RelapseResistance conversionRelapseResistance)
		{
			this.conditions = new Stack<Condition>();
			this.commandsHash = new Dictionary<byte, IList<LaneCommand>>();
			this.bossCommands = new Dictionary<string, LaneCommand>();
			this.bossCounterCommands = new Dictionary<byte, Stack<LaneCommand>>();
			this.Cancel = 0;
			this.ConversionRelapseResistance = conversionRelapseResistance;
			this._changeDirectionForSkill = false;
			this._changeDirectionForSetting = false;
			this.dotAndHots = new DotAndHots();
			this.guardDamageManager = new GuardDamageManager();
			this.shieldEndsHash = new Dictionary<byte, IList<ShieldEnd>>();
			this.shields = new Dictionary<byte, Dictionary<byte, IList<uint[]>>>();
			this.zakoCommands = new Dictionary<string, IList<LaneCommand>>();
		}

		public bool IsChangeDirectionForSkill
		{
			get { return this._changeDirectionForSkill; }
		}

		public bool IsChangeDirectionForSetting
		{
			get { return this._changeDirectionForSetting; }
		}

		/// <summary>
		/// Group defaults to 0, which then serves as the commandsHash or bossCounterCommands key
		/// for type 1 and 2 conditions.
		/// </summary>
		public void PushCondition(byte type, byte casterLocalNpcId, UInt16 masterSkillId, byte mainEffectType, byte subEffectType, byte lane, byte group = 0)
		{
			this.PushConditionObject(new Condition(type, casterLocalNpcId, masterSkillId, mainEffectType, subEffectType, lane, group));
		}

		public void PushConditionObject(Condition condition)
		{
			this.conditions.Push(condition);

			// The bucket is registered separately from the stack entry, so popping the condition
			// later leaves the bucket and its damage in place.
			switch (condition.Type)
			{
				// A second push with the same caster and skill in the same group reuses the
				// existing command, so damage from both pushes lands in one entry.
				case 1:
					if (!this.commandsHash.ContainsKey(condition.Group))
					{
						this.commandsHash[condition.Group] = new List<LaneCommand>();
					}
					bool find = false;
					IList<LaneCommand> laneCommands = this.commandsHash[condition.Group];
					foreach (LaneCommand laneCommand in laneCommands)
					{
						if (laneCommand.CasterLocalNpcId == condition.CasterLocalNpcId && laneCommand.MasterSkillId == condition.MasterSkillId)
						{
							find = true;
							break;
						}
					}
					if (!find)
					{
						laneCommands.Add(new LaneCommand(condition.CasterLocalNpcId, condition.MasterSkillId, condition.MainEffectType, condition.SubEffectType));
					}
					break;
				// Only the first charge condition creates the entry; later charge conditions, even
				// from another caster, share it.
				case 3:
					if (!this.bossCommands.ContainsKey(DamageInfo.KEY_CHARGE))
					{
						this.bossCommands[DamageInfo.KEY_CHARGE] = new LaneCommand(condition.CasterLocalNpcId, condition.MasterSkillId, condition.MainEffectType, condition.SubEffectType);
					}
					break;
				// Every counter push adds a new command, so repeated counters in one group pile up
				// and CounterSize counts each of them.
				case 2:
					if (!this.bossCounterCommands.ContainsKey(condition.Group))
					{
						this.bossCounterCommands[condition.Group] = new Stack<LaneCommand>();
					}
					Stack<LaneCommand> stack = this.bossCounterCommands[condition.Group];
					stack.Push(new LaneCommand(condition.CasterLocalNpcId, condition.MasterSkillId, condition.MainEffectType, condition.SubEffectType));
					break;
				// Keyed by the lane as a string, e.g. lane 2 becomes "2"; the first condition for
				// a lane wins.
				case 4:
					if (!this.bossCommands.ContainsKey(condition.Lane.ToString()))
					{
						this.bossCommands[condition.Lane.ToString()] = new LaneCommand(condition.CasterLocalNpcId, condition.MasterSkillId, condition.MainEffectType, condition.SubEffectType);
					}
					break;
				case 6:
					if (!this.bossCommands.ContainsKey(DamageInfo.KEY_TIER))
					{
						this.bossCommands[DamageInfo.KEY_TIER] = new LaneCommand(condition.CasterLocalNpcId, condition.MasterSkillId, condition.MainEffectType, condition.SubEffectType);
					}
					break;
				// Unlike type 1 there is no duplicate check, so each push adds another command for
				// the lane.
				case 7:
					if (!this.zakoCommands.ContainsKey(condition.Lane.ToString()))
					{
						this.zakoCommands.Add(condition.Lane.ToString(), new List<LaneCommand>());
					}
					this.zakoCommands[condition.Lane.ToString()].Add(new LaneCommand(condition.CasterLocalNpcId, condition.MasterSkillId, condition.MainEffectType, condition.SubEffectType));
					break;
			}
		}

		public void PopCondition()
		{
			// Leaves every command registered by the matching push untouched.
			this.conditions.Pop();
		}

		public void ChangeToSub()
		{
			// Sets _main to false on the top condition object itself, without popping it.
			this.conditions.Peek()._main = false;
		}

		public bool IsBossCounter()
		{
			// Stack<T>.Peek throws InvalidOperationException when no condition has been pushed.
			return this.conditions.Peek().Type == 2;
		}

		public void AddDamage(byte targetLocalNpcId, UInt32 damage, byte effectType, UInt32 bossBodyDamage = 0, byte actionCount = 0, IList<uint[]> options = null)
		{
			// The bucket lookups below use indexers, so if the matching push never happened they
			// throw KeyNotFoundException rather than creating the bucket.
			Condition condition = this.conditions.Peek();
			byte lane = condition.Lane;
			string laneString = lane.ToString();
			switch (condition.Type)
			{
				case 1:
				{
					// Only this branch forwards bossBodyDamage (through EffectDamageForUser); the
					// boss and lesser paths drop it.
					this.AddCommand(condition.CasterLocalNpcId, condition.MasterSkillId, targetLocalNpcId, damage, effectType, options, condition.IsMain, bossBodyDamage, actionCount, condition.Group);
					break;
				}
				case 3:
				{
					this.AddBossCommand(condition.CasterLocalNpcId, condition.MasterSkillId, targetLocalNpcId, damage, effectType, actionCount, options, condition.IsMain, bossCommands[DamageInfo.KEY_CHARGE]);
					break;
				}
				case 2:
				{
					// Counter damage goes to the newest counter command in the group, the one
					// pushed last.
					Stack<LaneCommand> stack = bossCounterCommands[condition.Group];
					AddBossCommand(condition.CasterLocalNpcId, condition.MasterSkillId, targetLocalNpcId, damage, effectType, actionCount, options, condition.IsMain, stack.Peek());
					break;
				}
				case 4:
				{
					this.AddBossCommand(condition.CasterLocalNpcId, condition.MasterSkillId, targetLocalNpcId, damage, effectType, actionCount, options, condition.IsMain, bossCommands[laneString]);
					break;
				}
				case 6:
				{
					this.AddBossCommand(condition.CasterLocalNpcId, condition.MasterSkillId, targetLocalNpcId, damage, effectType, actionCount, options, condition.IsMain, bossCommands[DamageInfo.KEY_TIER]);
					break;
				}
				case 7:
				{
					this.AddLesserCommand(condition.CasterLocalNpcId, condition.MasterSkillId, targetLocalNpcId, damage, effectType, actionCount, options, condition.IsMain, laneString);
					break;
				}
				// Type 5 and any other unlisted type can be pushed but throw here.
				default:
					throw new Exception("Invalid Condition Type");
			}
		}

		public void AddShieldRebirth(byte casterLocalNpcId, byte targetLocalNpcId, UInt32 damage, UInt32 maxHp)
		{
			// Code 71 stores caster, target, damage and max HP, in that order.
			this.AddShield(71, new uint[] { casterLocalNpcId, targetLocalNpcId, damage, maxHp });
		}

		public void AddShieldStun(byte casterLocalNpcId, byte effectType, byte actionCount = 0)
		{
			Condition condition = conditions.Peek();
			// The second value is the top condition's caster rather than a parameter; effectType
			// and actionCount are widened to uint.
			this.AddShield(76, new uint[] { casterLocalNpcId, condition.CasterLocalNpcId, effectType, actionCount });
		}

		public void AddShieldCounter(byte casterLocalNpcId, UInt32 damage, UInt32 bossBodyDamage)
		{
			Condition condition = conditions.Peek();
			this.AddShield(72, new uint[] { casterLocalNpcId, condition.CasterLocalNpcId, damage, bossBodyDamage });
		}

		public void AddShieldHeal(byte localNpcId, UInt32 damage)
		{
			// Unlike the four-value records, this one holds only the id and damage.
			this.AddShield(73, new uint[] { localNpcId, damage });
		}

		/// <summary>
		/// Builds both dictionary levels on demand and appends, so repeated calls with the same
		/// code and effect keep every record in call order.
		/// </summary>
		private void AddShield(byte effectType, uint[] values)
		{
			byte shieldEndCode = this.ShieldEndCode();
			if (!this.shields.ContainsKey(shieldEndCode))
			{
				this.shields[shieldEndCode] = new Dictionary<byte, IList<uint[]>>();
			}
			if (!this.shields[shieldEndCode].ContainsKey(effectType))
			{
				this.shields[shieldEndCode][effectType] = new List<uint[]>();
			}
			IList<uint[]> shields = this.shields[shieldEndCode][effectType];
			shields.Add(values);
		}

		/// <summary>
		/// Maps the top condition to the code that keys both shields and shieldEndsHash: type 1
		/// gives its group, 2 gives 165, 3 gives 166, 6 gives 170, and types 4 and 7 give 167 +
		/// lane - 1 (lane 2 gives 168); any other type gives 0.
		/// </summary>
		private byte ShieldEndCode()
		{
			Condition condition = this.conditions.Peek();
			
			switch (condition.Type)
			{
				case 1:
					return condition.Group;
				case 2:
					return 165;
				case 3:
					return 166;
				case 4:
					return (byte)(167 + condition.Lane - 1);
				case 6:
					return 170;
				case 7:
					return (byte)(167 + condition.Lane - 1);
				default:
					return 0;
			}
		}

		public void RegisterShieldEnd(byte targetLocalNpcId, byte effectType)
		{
			// Filed under the same code as the shields recorded under the current condition, so
			// the two tables line up by key.
			byte shieldEndCode = this.ShieldEndCode();
			if (!this.shieldEndsHash.ContainsKey(shieldEndCode))
			{
				this.shieldEndsHash[shieldEndCode] = new List<ShieldEnd>();
			}
			IList<ShieldEnd> shieldEnds = this.shieldEndsHash[shieldEndCode];
			shieldEnds.Add(new ShieldEnd(targetLocalNpcId, effectType));
		}

		public void SetGuardSuccess(byte guardingLocalNpcId, byte guardedLocalNpcId, bool success)
		{
			GuardDamage guardDamage = this.GuardDamage(this.conditions.Peek().CasterLocalNpcId);
			// Guard updates are dropped when RegisterGuard has not yet created a GuardDamage for
			// this caster and key.
			if (guardDamage == null)
			{
				return;
			}
			Condition condition = this.conditions.Peek();
			guardDamage.SetSuccess(guardingLocalNpcId, guardedLocalNpcId, success, condition.IsMain);
		}

		public void SetGuardContinue(byte guardingLocalNpcId, byte guardedLocalNpcId, bool continueValue)
		{
			GuardDamage guardDamage = this.GuardDamage(this.conditions.Peek().CasterLocalNpcId);
			if (guardDamage == null)
			{
				return;
			}
			Condition condition = this.conditions.Peek();
			guardDamage.SetContinue(guardingLocalNpcId, guardedLocalNpcId, continueValue, condition.IsMain);
		}

		public void AddGuard(byte guardingLocalNpcId, UInt32 guardingDamage, byte guardingEffectType, byte guardingActionCount, IList<uint[]> guardingOptions, byte guardedLocalNpcId, UInt32 guardedDamage, byte guardedEffectType, byte guardedActionCount, IList<uint[]> guardedOptions)
		{
			GuardDamage guardDamage = this.GuardDamage(this.conditions.Peek().CasterLocalNpcId);
			if (guardDamage == null)
			{
				return;
			}
			// The main flag of the top condition decides which side of the GuardDamage receives
			// the pair.
			Condition condition = this.conditions.Peek();
			guardDamage.Add(guardingLocalNpcId, guardingDamage, guardingEffectType, guardingActionCount, guardingOptions, guardedLocalNpcId, guardedDamage, guardedEffectType, guardedActionCount, guardedOptions, condition.IsMain);
		}

		/// <summary>
		/// Only this method creates the GuardDamage that AddGuard, SetGuardSuccess and
		/// SetGuardContinue look up, so it must run first under the same condition.
		/// </summary>
		public void RegisterGuard(byte guardingLocalNpcId, byte guardedLocalNpcId)
		{
			Condition condition = this.conditions.Peek();
			GuardDamage guardDamage = this.GuardDamage(condition.CasterLocalNpcId);
			if (guardDamage == null)
			{
				guardDamage = new GuardDamage(condition.CasterLocalNpcId, condition.MasterSkillId);
				this.guardDamageManager.Add(this.GuardDamageKey, condition.CasterLocalNpcId, guardDamage);
			}
			guardDamage.Register(condition.IsMain, guardingLocalNpcId, guardedLocalNpcId);
		}

		/// <summary>
		/// Type 3 gives 3, type 2 gives 4 + lane - 1, and types 4 and 7 give lane - 1; e.g. lane 1
		/// gives 4 under type 2 and 0 under type 4. Types 4 and 7 on the same lane share a key, and
		/// types 1 and 6 throw, so every guard method fails under them.
		/// </summary>
		private byte GuardDamageKey
		{
			get
			{
				Condition condition = this.conditions.Peek();
				byte lane = condition.Lane;

				switch (condition.Type)
				{
					case 3:
					{
						return 3;
					}
					case 2:
					{
						return (byte)(4 + lane - 1);
					}
					case 4:
					{
						return (byte)(0 + lane - 1);
					}
					case 7:
					{
						return (byte)(0 + lane - 1);
					}
					default:
						throw new Exception("invalid condition type");
				}
			}
		}
		private GuardDamage GuardDamage(byte localNpcId)
		{
			return this.guardDamageManager.Get(this.GuardDamageKey, localNpcId);
		}

		public void SetCancel(byte value)
		{
			// Once a nonzero value is set, later calls are ignored; passing 0 leaves the slot
			// open.
			if (this.Cancel != 0)
			{
				return;
			}
			this.Cancel = value;
		}

		public void AddDotAndHot(byte localNpcId, UInt32 damage, byte effectType, UInt32 bossBodyDamage)
		{
			// Does not read the condition stack, so it works with no condition pushed.
			this.dotAndHots.Add(localNpcId, new DotAndHotDamage(damage, effectType, bossBodyDamage));
		}

		/// <summary>
		/// Sums counter commands across all groups, counting each push separately.
		/// </summary>
		public int CounterSize
		{
			get
			{
				int cnt = 0;
				foreach (KeyValuePair<byte, Stack<LaneCommand>> kv in this.bossCounterCommands)
				{
					cnt = cnt + kv.Value.Count;
				}
				return cnt;
			}
		}

		private void AddBossCommand(byte casterLocalNpcId, UInt16 masterSkillId, byte targetLocalNpcId, UInt32 damage, byte effectType, byte actionCount, IList<uint[]> options, bool main, LaneCommand laneCommand)
		{
			laneCommand.Add(main, targetLocalNpcId, new EffectDamage(damage, effectType, actionCount, options));
		}

		public byte BossAttackLaneNum
		{
			get
			{
				// Builds the full lane list on every read just to count it.
				return (byte)this.BossAttackLanes.Count;
			}
		}

		/// <summary>
		/// Every key other than charge and tier is parsed as a byte, which works because only type
		/// 4 pushes add such keys from lane.ToString(); order follows dictionary enumeration.
		/// </summary>
		public IList<byte> BossAttackLanes
		{
			get
			{
				IList<byte> attackLanes = new List<byte>();

				foreach (string key in bossCommands.Keys)
				{
					if (key == DamageInfo.KEY_CHARGE || key == DamageInfo.KEY_TIER)
					{
						continue;
					}
					attackLanes.Add(Byte.Parse(key));
				}

				return attackLanes;
			}
		}

		private void AddLesserCommand(byte casterLocalNpcId, UInt16 masterSkillId, byte targetLocalNpcId, UInt32 damage, byte effectType, byte actionCount, IList<uint[]> options, bool main, string laneString)
		{
			IList<LaneCommand> laneCommands = this.zakoCommands[laneString];
			// Every lane entry matching both caster and skill gets its own EffectDamage, so
			// duplicate pushes of the same pair each receive the damage.
			foreach (LaneCommand laneCommand in laneCommands)
			{
				if (laneCommand.CasterLocalNpcId == casterLocalNpcId && laneCommand.MasterSkillId == masterSkillId)
				{
					laneCommand.Add(main, targetLocalNpcId, new EffectDamage(damage, effectType, actionCount, options));
				}
			}
		}

		/// <summary>
		/// "shield" and "zako" appear only when non-empty, while the other keys are always present,
		/// possibly holding empty tables. "shield" holds the live nested dictionary rather than a
		/// converted copy, so later AddShield calls still show up in it.
		/// </summary>
		public Hashtable ToH()
		{
			Hashtable hash = new Hashtable();
			hash["commands"] = this.ToHashCommands();
			hash["cancel"] = this.Cancel;
			hash["boss"] = this.ToHashBossCommands();
			hash["boss_counter"] = this.ToHashBossCounterCommands();
			hash["dot_and_hot"] = this.dotAndHots.ToHash();
			hash["guard"] = this.guardDamageManager.ToHash();
			hash["shield_end"] = this.ToHashShieldEnds();
			if (this.shields.Count > 0)
			{
				hash["shield"] = this.shields;
			}
			if (this.zakoCommands.Count > 0)
			{
				hash["zako"] = this.ToHashZakoCommands();
			}
			return hash;
		}

		private Hashtable ToHashShieldEnds()
		{
			Hashtable hash = new Hashtable();
			foreach (KeyValuePair<byte, IList<ShieldEnd>> kv in this.shieldEndsHash)
			{
				ArrayList ary = new ArrayList();
				foreach (ShieldEnd shieldEnd in kv.Value)
				{
					ary.Add(shieldEnd.ToA());
				}
				hash[kv.Key] = ary;
			}
			return hash;
		}

		private Hashtable ToHashCommands()
		{
			Hashtable hash = new Hashtable();
			foreach (KeyValuePair<byte, IList<LaneCommand>> kv in this.commandsHash)
			{
				ArrayList ary = new ArrayList();
				foreach (LaneCommand laneCommand in kv.Value)
				{
					ary.Add(laneCommand.ToA());
				}
				hash[kv.Key] = ary;
			}
			return hash;
		}

		private Hashtable ToHashBossCounterCommands()
		{
			Hashtable hash = new Hashtable();
			foreach (KeyValuePair<byte, Stack<LaneCommand>> kv in this.bossCounterCommands)
			{
				ArrayList ary = new ArrayList();
				Stack<LaneCommand> stack = kv.Value;
				// Enumerating a Stack yields the newest item first, so each group's list runs from
				// the last pushed counter back to the first.
				foreach (LaneCommand laneCommand in stack)
				{
					ary.Add(laneCommand.ToA());
				}
				hash[kv.Key] = ary;
			}
			return hash;
		}

		private Hashtable ToHashBossCommands()
		{
			Hashtable hash = new Hashtable();

			// Each key, whether "charge", "tier" or a lane string, maps to a single command array
			// rather than a list.
			foreach (KeyValuePair<string, LaneCommand> kv in this.bossCommands)
			{
				hash[kv.Key] = kv.Value.ToA();
			}

			return hash;
		}

		private Hashtable ToHashZakoCommands()
		{
			Hashtable hash = new Hashtable();
			foreach (KeyValuePair<string, IList<LaneCommand>> kv in this.zakoCommands)
			{
				ArrayList ary = new ArrayList();
				foreach (LaneCommand zakoCommand in kv.Value)
				{
					ary.Add(zakoCommand.ToA());
				}
				hash[kv.Key] = ary;
			}
			return hash;
		}

		/// <summary>
		/// Combines main-target ids from type 1 commands with enemy ids that have a DoT entry
		/// (effect type 10 or 20), then removes duplicates; boss, counter and lesser commands, and
		/// player DoTs, are not included.
		/// </summary>
		public IList<byte> DamagedLocalNpcIds
		{
			get
			{
				List<byte> localNpcIds = new List<byte>();

				foreach (IList<LaneCommand> laneCommands in commandsHash.Values)
				{
					foreach (LaneCommand laneCommand in laneCommands)
					{
						localNpcIds.AddRange(laneCommand.DamagedLocalNpcIds(true));
					}
				}

				foreach (KeyValuePair<byte, IList<DotAndHotDamage>> kv in dotAndHots.enemies)
				{
					foreach (DotAndHotDamage dotAndHotDamage in kv.Value)
					{
						if (dotAndHotDamage.IsDot())
						{
							localNpcIds.Add(kv.Key);
						}
					}
				}

				return localNpcIds.Distinct().ToArray();
			}
		}

		/// <summary>
		/// Returns the main or sub targets of the first command in the group whose caster matches,
		/// ignoring skill id; a missing group or caster yields an empty list.
		/// </summary>
		public IList<byte> TargetLocalNpcIds(byte group, byte localNpcId, bool main)
		{
			List<byte> ids = new List<byte>();
			if (!this.commandsHash.ContainsKey(group))
			{
				return ids;
			}
			IList<LaneCommand> laneCommands = this.commandsHash[group];
			foreach (LaneCommand laneCommand in laneCommands)
			{
				if (laneCommand.CasterLocalNpcId == localNpcId)
				{
					return laneCommand.DamagedLocalNpcIds(main);
				}
			}

			return ids;
		}

		/// <summary>
		/// Covers type 1 commands only; the uint sum wraps on overflow in an unchecked context.
		/// </summary>
		public UInt32 TotalCommandDamage
		{
			get
			{
				uint total = 0;
				foreach (IList<LaneCommand> laneCommands in commandsHash.Values)
				{
					foreach (LaneCommand laneCommand in laneCommands)
					{
						total = total + laneCommand.Damage;
					}
				}
				return total;
			}
		}

		/// <summary>
		/// Same scope as TotalCommandDamage: only type 1 commands contribute.
		/// </summary>
		public UInt32 AdditionalTiredness
		{
			get
			{
				uint total = 0;
				foreach (IList<LaneCommand> laneCommands in commandsHash.Values)
				{
					foreach (LaneCommand laneCommand in laneCommands)
					{
						total = total + laneCommand.AdditionalTiredness;
					}
				}
				return total;
			}
		}

		/// <summary>
		/// The indexer needs the group bucket created by PushConditionObject; the damage goes to
		/// the entry matching both caster and skill.
		/// </summary>
		private void AddCommand(byte casterLocalNpcId, UInt16 masterSkillId, byte targetLocalNpcId, UInt32 damage, byte effectType, IList<uint[]> options, bool main, uint bossBodyDamage, byte actionCount, byte group)
		{
			IList<LaneCommand> laneCommands = commandsHash[group];

			foreach (LaneCommand laneCommand in laneCommands)
			{
				if (laneCommand.CasterLocalNpcId == casterLocalNpcId && laneCommand.MasterSkillId == masterSkillId)
				{
					laneCommand.Add(main, targetLocalNpcId, new EffectDamageForUser(damage, effectType, actionCount, bossBodyDamage, options));
				}
			}
		}
	}
}
