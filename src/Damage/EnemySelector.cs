/*
 * Picks enemy targets: enemies matching targetLocalNpcId go into reserves, and all the others form
 * the population the base Selector draws from. Option keys 8, 9 and 10 filter by reach lane, boss
 * or lesser enemy, and targetability; any other key falls back to the base filter. Each filter
 * casts its units to EnemyUnitParameter.
 */
using System.Collections.Generic;

namespace Damage
{
	internal class EnemySelector : Selector
	{
		private IList<UnitParameter> enemies;

		private byte targetLocalNpcId;

		private byte bossDirection;

		public EnemySelector(byte maxHit, IDictionary<byte, object> options, IList<UnitParameter> enemies, byte targetLocalNpcId, byte bossDirection) :
			base(maxHit, options)
		{
			this.enemies          = enemies;
			this.targetLocalNpcId = targetLocalNpcId;
			this.bossDirection    = bossDirection;
		}

		/// <summary>
		/// Every enemy whose id differs from targetLocalNpcId.
		/// </summary>
		public override List<UnitParameter> Population()
		{
			List<UnitParameter> targets = new List<UnitParameter>();

			var it = enemies.GetEnumerator();

			while (it.MoveNext())
			{
				if (it.Current.LocalNpcId != targetLocalNpcId)
				{
					targets.Add(it.Current);
				}
			}

			return targets;
		}

		/// <summary>
		/// Moves the enemies with the target id into reserves, then narrows them with every option
		/// in turn unless key 14 is present. When reserves is empty, the filtering is skipped.
		/// </summary>
		public override void InitializeReserves()
		{
			var it = enemies.GetEnumerator();

			while (it.MoveNext())
			{
				if (it.Current.LocalNpcId == targetLocalNpcId)
				{
					reserves.Add(it.Current);
				}
			}

			if (reserves.Count <= 0) { return; }

			if (!Options.ContainsKey(14)) // リーダースキル発動時MethodIdを使って絞込処理が走るのを防ぐ。
			{
				var it2 = Options.GetEnumerator();

				while (it2.MoveNext())
				{
					// Options apply in the dictionary's enumeration order, and each one narrows
					// the result of the one before.
					reserves = Filter(reserves, it2.Current.Key, it2.Current.Value);
				}
			}
		}

		private List<UnitParameter> ReachLane(List<UnitParameter> targets, byte lane)
		{
			List<UnitParameter> list = new List<UnitParameter>();

			var it = targets.GetEnumerator();

			while (it.MoveNext())
			{
				var npc = it.Current as EnemyUnitParameter;

				// Reach is decided by the requested lane, the enemy's reach lane and
				// bossDirection.
				if (Util.Targetable(lane, npc.ReachLane, bossDirection))
				{
					list.Add(npc);
				}
			}

			return list;
		}

		private List<UnitParameter> Boss(List<UnitParameter> targets)
		{
			List<UnitParameter> list = new List<UnitParameter>();

			var it = targets.GetEnumerator();

			while (it.MoveNext())
			{
				var npc = it.Current as EnemyUnitParameter;

				if (npc.IsBoss())
				{
					list.Add(npc);
				}
			}

			return list;
		}

		private List<UnitParameter> Lesser(List<UnitParameter> targets)
		{
			List<UnitParameter> list = new List<UnitParameter>();

			var it = targets.GetEnumerator();

			while (it.MoveNext())
			{
				var npc = it.Current as EnemyUnitParameter;

				if (npc.IsZako())
				{
					list.Add(npc);
				}
			}

			return list;
		}

		private List<UnitParameter> Targetable(List<UnitParameter> targets, bool value)
		{
			List<UnitParameter> list = new List<UnitParameter>();

			var it = targets.GetEnumerator();

			while (it.MoveNext())
			{
				var npc = it.Current as EnemyUnitParameter;

				// Keeps units whose targetability equals value, so false keeps only the
				// untargetable units.
				if (npc.IsTargetable() == value)
				{
					list.Add(npc);
				}
			}

			return list;
		}

		protected override List<UnitParameter> Filter(List<UnitParameter> targets, byte key, object value)
		{
			switch (key)
			{
				case 8:  return ReachLane(targets, (byte)value);
				// With true, only bosses are kept; with false, only units for which IsZako is
				// true.
				case 9:  return ((bool)value) ? Boss(targets) : Lesser(targets);
				case 10: return Targetable(targets, (bool)value);
			}

			return base.Filter(targets, key, value);
		}
	}
}
