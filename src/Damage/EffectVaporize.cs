/*
 * Consumes debuffs 10 and 20 on each target that is hit and turns their remaining ticks into
 * immediate damage. When a boss body exists, a matching share goes to it. A target holding neither
 * debuff logs 254, and _hitOccurred is not set for it.
 */
using System.Collections.Generic;

namespace Damage
{
	internal class EffectVaporize : EffectBase
	{
		public EffectVaporize(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets) :
			base(args, skillParameter, guardManager, targets)
		{ }

		public override void Execute()
		{
			var boss = unitManager.BossBody as EnemyUnitParameter;

			var it = targets.GetEnumerator();

			while (it.MoveNext())
			{
				if (it.Current.IsDead())
				{
					damageInfo.AddDamage(it.Current.LocalNpcId, 0, 254);
					continue;
				}

				if (!IsHit(it.Current))
				{
					damageInfo.AddDamage(it.Current.LocalNpcId, 0, 254);
					continue;
				}

				var debuffs = it.Current.SelectDebuffs(new byte[] { 10, 20 });

				if (debuffs.Count <= 0)
				{
					damageInfo.AddDamage(it.Current.LocalNpcId, 0, 254);
					continue;
				}

				_hitOccurred = true;

				if (IsRegist(skillParameter.EffectType, it.Current))
				{
					damageInfo.AddDamage(it.Current.LocalNpcId, 0, 252);

					ShieldContinue(it.Current, new byte[] { 75 });
				}
				else
				{
					// At most min(ActionCount, number of debuffs) can be consumed. The first is
					// guaranteed, and each further one needs a roll under
					// AdditionalActionProbability, stopping at the first failure.
					var count = CompatibleMath.Min(skillParameter.ActionCount, (byte)debuffs.Count);

					byte additionalTurn = 1;

					while (additionalTurn < count)
					{
						if (CompatibleRandom.rand() < skillParameter.AdditionalActionProbability / 100.0d)
						{
							additionalTurn++;
						}
						else
						{
							break;
						}
					}

					// Pops the surplus entries so that exactly additionalTurn debuffs are left to
					// consume. Example: with 4 debuffs and additionalTurn 2, two are popped.
					for (byte i = (byte)(debuffs.Count - additionalTurn); i > 0; i--)
					{
						debuffs.Pop();
					}

					IList<uint[]> releaseStatusList = new List<uint[]>();

					double totalCurrentHp = 0;
					double totalBossHp    = 0;

					foreach (var debuff in debuffs)
					{
						// Example: Arg1 100 with 3 ticks left and Power 150 gives 450 before the
						// weakness factor. The boss share uses Arg2 the same way.
						totalCurrentHp += debuff.Arg1 * debuff.ActionCount * skillParameter.Power / 100.0d * WeaknessStatCorrection(it.Current, true);

						if (boss != null)
						{
							totalBossHp += debuff.Arg2 * debuff.ActionCount * skillParameter.Power / 100.0d * WeaknessStatCorrection(boss, true);
						}

						it.Current.RemoveDebuff(debuff.EffectType, debuff.ActionCount, debuff.Arg1, debuff.Arg2);

						// Each consumed debuff is reported as a pair of its remaining count and
						// its effect type.
						releaseStatusList.Add(new uint[] { debuff.ActionCount, debuff.EffectType });
					}

					var raw_damage       = CompatibleMath.Truncate(totalCurrentHp);
					var boss_body_damage = CompatibleMath.Truncate(totalBossHp);

					Damaged(it.Current, raw_damage);

					if (boss != null)
					{
						boss.Damaged(boss_body_damage);
					}

					damageInfo.AddDamage(it.Current.LocalNpcId, raw_damage, skillParameter.EffectType, boss_body_damage, 0, releaseStatusList);

					ShieldContinue(it.Current, new byte[] { 75 });
				}
			}
		}
	}
}
