/*
 * Holds one over-time entry that is fixed after construction and flattens it to a three-item list
 * of damage, effect type and boss body damage.
 */
using System;
using System.Collections;

namespace Damage
{
	public class DotAndHotDamage
	{
		public UInt32 Damage { get; private set; }
		public byte EffectType { get; private set; }
		public UInt32 BossBodyDamage { get; private set; }

		public DotAndHotDamage(UInt32 damage, byte effectType, UInt32 bossBodyDamage)
		{
			this.Damage = damage;
			this.EffectType = effectType;
			this.BossBodyDamage = bossBodyDamage;
		}

		public ArrayList ToA()
		{
			ArrayList results = new ArrayList();
			results.Add(this.Damage);
			results.Add(this.EffectType);
			results.Add(this.BossBodyDamage);
			return results;
		}

		public bool IsDot()
		{
			// Only effect types 10 and 20 count as DoT; DamageInfo uses this to pick the enemies
			// they hit.
			return this.EffectType == 10 || this.EffectType == 20;
		}
	}
}
