/*
 * Acts only on the boss body and ignores the target list; it returns at once if there is no boss
 * body. A landed, unresisted hit logs the skill's Power cast to a byte as its count but adds no
 * debuff. Both resisted and landed outcomes run ShieldContinue with 75.
 */
using System.Collections.Generic;

namespace Damage
{
	internal class EffectTiredness : EffectBase
	{
		public EffectTiredness(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets) :
			base(args, skillParameter, guardManager, targets)
		{ }

		public override void Execute()
		{
			var target = unitManager.BossBody;

			if (target == null) { return; }

			if (target.IsDead())
			{
				damageInfo.AddDamage(target.LocalNpcId, 0, 254);
				return;
			}

			if (!IsHit(target))
			{
				damageInfo.AddDamage(target.LocalNpcId, 0, 254);
				return;
			}

			_hitOccurred = true;

			if (IsRegist(skillParameter.EffectType, target))
			{
				damageInfo.AddDamage(target.LocalNpcId, 0, 252);

				ShieldContinue(target, new byte[] { 75 });
			}
			else
			{
				damageInfo.AddDamage(target.LocalNpcId, 0, skillParameter.EffectType, 0, (byte)skillParameter.Power);

				ShieldContinue(target, new byte[] { 75 });
			}
		}
	}
}
