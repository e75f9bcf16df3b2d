/*
 * Gives each living target a heal-over-time buff whose per-tick value is the total heal split over
 * the skill's action count. An extra turn may then lengthen the buff. The weapon-feature step runs
 * for each target, and for a Lute it heals at once.
 */
using System.Collections.Generic;

using static LANRIVEX.Tables.Item;

namespace Damage
{
	internal class EffectHealOverTime : EffectBase
	{
		public EffectHealOverTime(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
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

				var total = CalcHeal(caster.Technique, skillParameter.Power, true);

				var count = skillParameter.ActionCount;

				// The per-tick value uses the count before any extra turn and is clamped to 1 to
				// 9999999. Example: 900 over 3 actions gives 300 per tick, and an extra turn makes
				// 4 ticks of 300.
				var baseValue = CompatibleMath.Min(CompatibleMath.Max(CompatibleMath.Truncate(total / (double)(count)), 1), 9999999);

				if (IsAdditionalTurn()) { count++; }

				var debuff = new BuffAndDebuffParameter();

				debuff.EffectType  = skillParameter.EffectType;
				debuff.ActionCount = count;
				debuff.Arg1        = baseValue;
				debuff.Arg2        = 0;

				it.Current.AddBuff(debuff);

				damageInfo.AddDamage(it.Current.LocalNpcId, 0, skillParameter.EffectType, 0, count);

				ExecuteWeaponFeature(it.Current);
			}
		}

		protected override void ExecuteWeaponFeatureEffect(UnitParameter target, byte offset)
		{
			switch (args.skill.itemType)
			{
				case eSubCategory.Lute:
				{
					// リュートはマグカン押下時とターン経過時で効果が異なる。
					var cost = args.skill.MasterSkill.Cost;

					// offset selects a config key above a fixed base, and the fetched value is
					// read as a percentage.
					var baseValue = 0x0000E400U + offset;

					var feature = G.configParamHolder.Param<uint>(baseValue, 1) / 100.0d; // 武器特性（仕様リストより要望で増額している武器特性を取得）

					// Example: a config value of 5000 gives 50, and with cost 2 the factor is 1.0,
					// so the heal power stays 50.
					var magnification = CompatibleMath.Truncate(feature * (cost * 0.2 + 0.6));

					var heal = CalcHeal(caster.Technique, (ushort)magnification, false);

					damageInfo.AddDamage(target.LocalNpcId, heal, 30);

					target.Healed(heal);
					break;
				}
			}
		}
	}
}
