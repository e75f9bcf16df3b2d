/*
 * Heals each living target by CalcHeal on the caster's Technique and the skill's Power, scaled by
 * the target's HealCorrection and truncated, and logs the result before applying it. A dead target
 * gets a zero record marked 254.
 */
using System.Collections.Generic;

namespace Damage
{
	internal class EffectDirectHeal : EffectBase
	{
		public EffectDirectHeal(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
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

				_hitOccurred = true;

				var power = CompatibleMath.Truncate(CalcHeal(caster.Technique, skillParameter.Power, true) * it.Current.HealCorrection);

				damageInfo.AddDamage(it.Current.LocalNpcId, power, skillParameter.EffectType);

				it.Current.Healed(power);
			}
		}
	}
}
