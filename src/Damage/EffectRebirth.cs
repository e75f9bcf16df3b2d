/*
 * Revives every target without any death or hit check. It heals by CalcHeal on the caster's
 * Technique and the skill's Power, raised to at least 1, and logs marker 50 with the target's
 * MaxHp before applying the heal.
 */
using System.Collections.Generic;

namespace Damage
{
	internal class EffectRebirth : EffectBase
	{
		public EffectRebirth(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
			: base(args, skillParameter, guardManager, targets)
		{ }

		public override void Execute()
		{
			var it = targets.GetEnumerator();

			while (it.MoveNext())
			{
				_hitOccurred = true;

				uint power = CalcHeal(caster.Technique, skillParameter.Power, true);

				if (power <= 0) { power = 1; }

				damageInfo.AddDamage(it.Current.LocalNpcId, power, 50, it.Current.MaxHp);

				it.Current.Healed(power);
			}
		}
	}
}
