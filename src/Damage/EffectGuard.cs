/*
 * Puts the casting player into guarding mode with this skill's parameters, then registers the
 * caster as guardian on each living target and logs a zero record with the skill's effect type.
 * The caster and the targets are cast to PlayerUnitParameter.
 */
using System.Collections.Generic;

namespace Damage
{
	internal class EffectGuard : EffectBase
	{
		public EffectGuard(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
			: base(args, skillParameter, guardManager, targets)
		{ }

		public override void Execute()
		{
			var player = (PlayerUnitParameter)caster;

			player.EnableGuarding(skillParameter);

			var it = targets.GetEnumerator();

			while (it.MoveNext())
			{
				if (it.Current.IsDead())
				{
					damageInfo.AddDamage(it.Current.LocalNpcId, 0, 254);
					continue;
				}

				damageInfo.AddDamage(it.Current.LocalNpcId, 0, skillParameter.EffectType);

				((PlayerUnitParameter)it.Current).AddGuardian(caster.LocalNpcId);
			}
		}
	}
}
