/*
 * Applies a poison debuff to each target, using the unit from GuardManager for the death check,
 * hit roll, resist check and debuff. The damageAccumulator record stays under the original target.
 * The total is split over the action count into Arg1, and Arg2 holds the matching boss-body share
 * from BossBodyDamage.
 */
using System.Collections.Generic;

namespace Damage
{
	internal class EffectPoison : EffectBase
	{
		public EffectPoison(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
			: base(args, skillParameter, guardManager, targets)
		{ }

		public override void Execute()
		{
			var it = targets.GetEnumerator();

			while (it.MoveNext())
			{
				var npc = it.Current;

				guardManager.DecideGuardian(npc);

				// The result is used for every check below whether or not a guard occurred.
				var target = guardManager.GetGuardian(npc);

				if (target.IsDead())
				{
					damageAccumulator.AddDamage(npc, 254);
				}
				else if (!IsHit(target))
				{
					damageAccumulator.AddDamage(npc, 254);
				}
				else
				{
					_hitOccurred = true;

					if (IsRegist(skillParameter.EffectType, target))
					{
						damageAccumulator.AddDamage(npc, 252);

						ShieldContinue(target, new byte[] { 74 });
					}
					else
					{
						// Poison is computed against the guardian and then scaled by the
						// guardian's species and vector corrections.
						var total = CompatibleMath.Truncate(MagicEffectForPoison(target) * SpeciesCorrection(target) * VectorCorrection(target));

						var count = skillParameter.ActionCount;

						// Example: 1000 over 4 actions gives 250 per tick; an extra turn makes 5
						// ticks without lowering the per-tick value.
						var baseValue = CompatibleMath.Min(CompatibleMath.Max(CompatibleMath.Truncate(total / (double)(count)), 1), 9999999);

						if (IsAdditionalTurn()) { count++; }

						var debuff = new BuffAndDebuffParameter();

						debuff.EffectType  = skillParameter.EffectType;
						debuff.ActionCount = count;
						debuff.Arg1        = baseValue;
						debuff.Arg2        = BossBodyDamage(target, baseValue, true);

						target.AddDebuff(debuff);

						damageAccumulator.AddDamage(npc, skillParameter.EffectType, count);

						ShieldContinue(it.Current, new byte[] { 74 });
					}
				}
			}
		}

		protected uint MagicEffectForPoison(UnitParameter target)
		{
			// Example: Technique 300 with a status bonus of 5 gives a base of 3.5, which is
			// multiplied by the skill's Power and the element and weakness factors, then
			// truncated.
			var basePower = caster.Technique / 100.0d + EffectBase.GetStatusBonus(caster, skillParameter.StatusDamageType, skillParameter.StatusDamagePar) / 10.0d;

			return CompatibleMath.Truncate(basePower * skillParameter.Power * ElementCorrection(target) * WeaknessStatCorrection(target, true) / WeaknessDownCorrection(target));
		}
	}
}
