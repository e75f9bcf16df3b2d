/*
 * Adds a timed debuff to each living target that is hit and not resisted, storing the skill's
 * Power in Arg1 and using the action count, which may gain one extra turn. There is no guardian
 * redirection. The success record is written whatever AddDebuff returns.
 */
using System.Collections.Generic;

namespace Damage
{
	internal class EffectTirednessOfTime : EffectBase
	{
		public EffectTirednessOfTime(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets) :
			base(args, skillParameter, guardManager, targets)
		{ }

		public override void Execute()
		{
			var it = targets.GetEnumerator();

			while (it.MoveNext())
			{
				if (it.Current.IsDead())
				{
					damageInfo.AddDamage(it.Current.LocalNpcId, 0, 254);
				}
				else if (!IsHit(it.Current))
				{
					damageInfo.AddDamage(it.Current.LocalNpcId, 0, 254);
				}
				else
				{
					_hitOccurred = true;

					if (IsRegist(skillParameter.EffectType, it.Current))
					{
						damageInfo.AddDamage(it.Current.LocalNpcId, 0, 252);

						ShieldContinue(it.Current, new byte[] { 75 });
					}
					else
					{
						var count = skillParameter.ActionCount;

						if (IsAdditionalTurn()) { count++; }

						var debuff = new BuffAndDebuffParameter();

						debuff.EffectType  = skillParameter.EffectType;
						debuff.ActionCount = count;
						debuff.Arg1        = skillParameter.Power;
						debuff.Arg2        = 0;

						it.Current.AddDebuff(debuff);

						damageInfo.AddDamage(it.Current.LocalNpcId, 0, skillParameter.EffectType, skillParameter.Power, count);

						ShieldContinue(it.Current, new byte[] { 75 });
					}
				}
			}
		}
	}
}
