/*
 * Applies a status debuff that stores the caster id and the skill's Power. It acts on the unit
 * from GuardManager but logs under the original target. ShieldContinue with 75 follows a resist or
 * an attempted debuff, but not a miss.
 */
using System.Collections.Generic;

namespace Damage
{
	internal class EffectStatusDebuff : EffectBase
	{
		public EffectStatusDebuff(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets) :
			base(args, skillParameter, guardManager, targets)
		{ }

		public override void Execute()
		{
			var it = targets.GetEnumerator();

			while (it.MoveNext())
			{
				var npc = it.Current;

				guardManager.DecideGuardian(npc);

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

						ShieldContinue(it.Current, new byte[] { 75 });
					}
					else
					{
						var count = skillParameter.ActionCount;

						if (IsAdditionalTurn()) { count++; }

						var debuff = new BuffAndDebuffParameter();

						debuff.EffectType  = skillParameter.EffectType;
						debuff.ActionCount = count;
						debuff.Arg1        = caster.LocalNpcId;
						debuff.Arg2        = skillParameter.Power;

						if (target.AddDebuff(debuff))
						{
							damageAccumulator.AddDamage(npc, skillParameter.EffectType, count);

							// This runs only when AddDebuff accepts the debuff, so a rejected
							// debuff does not add to relapse resistance.
							target.RelapseResistanceManager.Add(skillParameter.EffectType);

							// Sleep and stun also end the unit's guarding.
							if (skillParameter.IsSleep() || skillParameter.IsStun())
							{
								DisableGuarding(target);
							}
						}
						else
						{
							damageAccumulator.AddDamage(npc, 254);
						}

						ShieldContinue(it.Current, new byte[] { 75 });
					}
				}
			}
		}
	}
}
