/*
 * Chooses player units as skill targets for the shared Selector flow. Select first calls
 * InitializeReserves, which gathers the units that must be hit: players whose ids are listed under
 * FILTER_KEY_RESERVES, the caster, and stunned players when stun priority is on. Those reserves
 * are then narrowed by every option. Population returns the other players, the option filters
 * narrow them, and Select appends the reserves last. PlayerUnitParameter adds the class code, lane
 * and guard state that these filters read.
 */
using System;
using System.Collections.Generic;

namespace Damage
{
	/// <summary>
	/// Player向けのTargetSelelctor
	/// Priorityは下記
	/// 2. FilterKey.RetCode
	/// 3. FilterKey.Death
	/// 4. FilterKey.LocalNpcId
	/// 5. FilterKey.Lane
	/// 6. FilterKey.ClassCode
	/// 7. FilterKey.Guarding
	/// 8. FilterKey.Exclude
	/// 9. FilterKey.ReachLane
	/// 10. FilterKey.Boss
	/// 11. FilterKey.Targetable
	/// </summary>
	internal class PlayerSelector : Selector
	{
		/// <summary>
		/// Full player list from the caller; both reserve gathering and Population read it, and
		/// nothing here modifies it.
		/// </summary>
		IList<UnitParameter> players;
		/// <summary>
		/// Always added to the reserve ids, so the caster becomes a reserve before filtering
		/// whenever it is among the players.
		/// </summary>
		private byte casterLocalNpcId;
	
		public PlayerSelector(byte maxHit, IDictionary<byte, object> options, IList<UnitParameter> players, byte casterLocalNpcId)
			: base(maxHit, options)
		{
			this.players = players;
			this.casterLocalNpcId = casterLocalNpcId;
		}

		/// <summary>
		///  自身/wave参戦時にplayersが自身を含まず、reservesに自身が入っているケースがあるので
		///  重複してしまわないように、reservesのlocalNpcIdと一致するものは除外する。
		/// </summary>
		/// <returns></returns>
		override public List<UnitParameter> Population()
		{
			// Relies on InitializeReserves having run first, which Select ensures; e.g. players 1,
			// 2, 3 with reserve 2 give a population of 1 and 3.
			List<UnitParameter> population = new List<UnitParameter>();
			// Compared by LocalNpcId, not by reference, so a different object with a reserved id
			// is also left out.
			List<byte> reserveLocalNpcIds = ReserveLocalNpcIds();

			foreach(var player in players)
			{
				if (!reserveLocalNpcIds.Contains(player.LocalNpcId))
				{
					population.Add(player);
				}
			}

			return population;
		}

		/// <summary>
		/// reserveのLocalNpcId一覧を取得する
		/// </summary>
		/// <returns></returns>
		private List<byte> ReserveLocalNpcIds()
		{
			List<byte> localNpcIds = new List<byte>();
			foreach(var reserve in reserves)
			{
				localNpcIds.Add(reserve.LocalNpcId);
			}

			return localNpcIds;
		}
		
		override public void InitializeReserves()
		{
			// When present, the reserves option must hold a List<byte> or the cast throws; that
			// same list object gets the caster id appended next, so the caller's list grows on
			// each call.
			var targetLocalNpcIds = Options.ContainsKey(FILTER_KEY_RESERVES)
				? (List<byte>)Options[FILTER_KEY_RESERVES]
				: new List<byte>();

			targetLocalNpcIds.Add(this.casterLocalNpcId);
			
			// Because of the else-if, a player that is both listed and stunned is added once in
			// this pass.
			foreach(var player in players)
			{
				if (targetLocalNpcIds.Contains(player.LocalNpcId))
				{
					this.reserves.Add(player);
				}
				else if (this.priorStun && player.IsStun())
				{
					this.reserves.Add(player);
				}
			}

			// With no reserves, the option filters are skipped and the empty list stays.
			if (reserves.Count <= 0)
			{
				return;
			}
			
			// Every option passes through Filter, including keys no filter handles (reserve list,
			// stun), which fall through unchanged; a Lane or ClassCode option can therefore drop a
			// listed reserve, even the caster.
			foreach (var pair in this.Options)
			{
				// reservesの対象を絞っても問題なし
				this.reserves = Filter(this.reserves, pair.Key, pair.Value);
			}
		}

		/// <summary>
		/// Every target must be a PlayerUnitParameter or the cast throws InvalidCastException; Lane
		/// and Guarding have the same need, while Exclude reads only LocalNpcId.
		/// </summary>
		private List<UnitParameter> ClassCode(List<UnitParameter> targets, byte classCode)
		{
			var selecteds = new List<UnitParameter>();
			foreach(var target in targets)
			{
				var player = (PlayerUnitParameter)target;
				if (player.ClassCode == classCode)
				{
					selecteds.Add(target);
				}
			}
			
			return selecteds;
		}

		/// <summary>
		/// Matches against the lane each player derives from its LocalNpcId.
		/// </summary>
		private List<UnitParameter> Lane(List<UnitParameter> targets, byte lane)
		{
			var selecteds = new List<UnitParameter>();
			foreach(var target in targets)
			{
				var player = (PlayerUnitParameter)target;
				if (player.Lane == lane)
				{
					selecteds.Add(target);
				}
			}
			
			return selecteds;
		}

		private List<UnitParameter> Guarding(List<UnitParameter> targets, bool value)
		{
			var selecteds = new List<UnitParameter>();
			foreach(var target in targets)
			{
				var player = (PlayerUnitParameter)target;
				// A value of true keeps only guarding players; false keeps only the non-guarding
				// ones.
				if (player.IsGuarding == value)
				{
					selecteds.Add(target);
				}
			}
			
			return selecteds;
		}

		/// <summary>
		/// Drops every target with this LocalNpcId and keeps the others in order.
		/// </summary>
		private List<UnitParameter> Exclude(List<UnitParameter> targets, byte value)
		{
			var selecteds = new List<UnitParameter>();
			foreach(var target in targets)
			{
				if (target.LocalNpcId != value)
				{
					selecteds.Add(target);
				}
			}
			
			return selecteds;
		}

		/// <summary>
		/// Values are unboxed by exact type: lane, class code and exclude need a boxed byte and
		/// guarding a boxed bool; a boxed int throws InvalidCastException.
		/// </summary>
		override protected List<UnitParameter> Filter(List<UnitParameter> targets, byte key, object value)
		{
			switch(key)
			{
			case FILTER_KEY_LANE:
				return Lane(targets, (byte)value);
			case FILTER_KEY_CLASS_CODE:
				return ClassCode(targets, (byte)value);
			case FILTER_KEY_GUARDING:
				return Guarding(targets, (bool)value);
			case FILTER_KEY_EXCLUDE:
				return Exclude(targets, (byte)value);
			default:
				// Alive, dead and LocalNpcId keys go to the base; keys nobody handles return the
				// list unchanged.
				return base.Filter(targets, key, value);
			}
		}
	}

	internal class PlayerUnitParameter : UnitParameter
	{
		/// <summary>
		/// Changes only through EnableGuarding and DisableGuarding; IsGuarding reads it.
		/// </summary>
		private bool _guarding;
		public PlayerUnitParameter(byte localNpcId, uint hp, AttributeInfo attributeInfo, IList<BuffAndDebuffParameter> buffs, IList<BuffAndDebuffParameter> debuffs, RelapseResistanceManager relapseResistanceManager, byte classCode)
			: base(localNpcId, hp, attributeInfo, buffs, debuffs, relapseResistanceManager)
		{
			this.Guardians = new List<byte>();
			this._guarding = false;
			
			this.ClassCode = classCode;
		}
		
		public byte ClassCode { get; private set; }

		public IList<byte> Guardians { get; set; }

		public bool IsGuarding { get { return this._guarding; }}
		
		public SkillParameter GuardSkillParameter { get; private set;}

		public void EnableGuarding(SkillParameter skillParameter)
		{
			this._guarding = true;
			// Each EnableGuarding starts an empty guardian list, discarding guardians added
			// earlier.
			this.Guardians = new List<byte>();
			this.GuardSkillParameter = skillParameter;
		}

		/// <summary>
		/// Guardians is kept here; only the next EnableGuarding clears it.
		/// </summary>
		public void DisableGuarding()
		{
			this._guarding = false;
			this.GuardSkillParameter = null;
		}

		public void AddGuardian(byte localNpcId)
		{
			this.Guardians.Add(localNpcId);
		}

		public void RemoveGuardian(byte localNpcId)
		{
			this.Guardians.Remove(localNpcId);
		}

		/// <summary>
		/// ランダムな守護者を返す
		/// </summary>
		/// <returns></returns>
		public byte RandomGuardian()
		{
			// The index comes from CompatibleRandom.rand with the guardian count; with no
			// guardians there is nothing to return, so call this only after AddGuardian.
			return this.Guardians[CompatibleRandom.rand(this.Guardians.Count)];
		}

		public byte Lane
		{
			get
			{
				// Derived from LocalNpcId through Util.ToLane on every read rather than stored.
				return Util.ToLane(LocalNpcId);
			}
		}
	}
}
