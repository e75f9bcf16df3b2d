/*
 * Tries to add the skill's shield buff to each living target, with no roll. Success logs the
 * effect type with the action count, a refusal from AddBuff logs 251, and a dead target logs 254.
 */
using System.Collections.Generic;

namespace Damage
{
	internal class EffectShield : EffectBase
	{
		public EffectShield(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
			: base(args, skillParameter, guardManager, targets)
		{ }

		public override void Execute()
		{
			var it = targets.GetEnumerator();

			while (it.MoveNext())
			{
				if (it.Current.IsDead())
				{
					damageInfo.AddDamage(it.Current.LocalNpcId, 0, 254);
					continue;
				}

				if (it.Current.AddBuff(skillParameter.ShieldBuff))
				{
					damageInfo.AddDamage(it.Current.LocalNpcId, 0, skillParameter.EffectType, 0, skillParameter.ActionCount);
				}
				else
				{
					damageInfo.AddDamage(it.Current.LocalNpcId, 0, 251);
				}
			}
		}
	}
}
