/*
 * Resolves a direct-damage skill against each target in turn and writes every outcome into
 * damageInfo. When GuardManager reports a guard on a player target, the hit is redirected to that
 * player's guardian. Each landed hit is rolled, may be raised by a critical, is reduced by shield
 * protection and clamped, then applied to the unit and mirrored onto the boss body through
 * BossBodyDamage. A guarded hit is split into the guardian's share and the protected player's
 * share, and each share has its own reductions. After every target is done, a second pass runs the
 * shield reactions and ShieldContinue for the units that were gathered.
 */
using System.Collections.Generic;


namespace Damage
{
	internal class EffectDirectDamage : EffectBase
	{
		public EffectDirectDamage(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
			: base(args, skillParameter, guardManager, targets)
		{ }

		public override void Execute()
		{
			// Gathers every original target and every guardian and guarded pair, so the shield
			// pass after the loop can visit them once all damage has been applied.
			var manager = new ContinuanceDecisionUnitParameterManager();

			var it = targets.GetEnumerator();

			while (it.MoveNext())
			{
				var target = it.Current;
				// The original target is registered before any redirection, so the protected
				// player still gets its shield pass when the guardian takes the hit.
				manager.AddTarget(it.Current);

				var guarded = false;
				PlayerUnitParameter guarded_player = null;

				if (target.IsPlayer())
				{
					var player = (PlayerUnitParameter)target;

					// DecideGuardian has to run before IsGuardOccurred and GetGuardian for this
					// player. After a guard, target holds the guardian and guarded_player holds
					// the protected unit.
					guardManager.DecideGuardian(player);

					if (guardManager.IsGuardOccurred(player))
					{
						guarded_player = player;
						target         = guardManager.GetGuardian(player);
						guarded        = true;

						manager.AddGuardianAndGuarded(target, guarded_player);
					}
				}

				// A target that fails this check gets a zero record marked 255 and no hit roll; a
				// guarded one is recorded through AddGuard with both ids.
				if (IsInvalidMarkCategory(target))
				{
					if (guarded)
					{
						damageInfo.AddGuard(target.LocalNpcId, 0, 255, 0, null, guarded_player.LocalNpcId, 0, 0, 0, null);
					}
					else
					{
						damageInfo.AddDamage(target.LocalNpcId, 0, 255);
					}
					continue;
				}

				var totalDamage = TotalDamage(target);

				if (!IsHit(target))
				{
					if (guarded)
					{
						damageInfo.AddGuard(target.LocalNpcId, 0, 254, 0, null, guarded_player.LocalNpcId, 0, 0, 0, null);
					}
					else
					{
						damageInfo.AddDamage(target.LocalNpcId, 0, 254);
					}
					continue;
				}

				_hitOccurred = true;

				// Example: a total of 1234.7 truncates to 1234, the roll gives between about 1172
				// and 1296, and the clamp keeps the result within 1 to 9999999.
				double damage = CompatibleMath.Truncate(totalDamage);

				damage *= CompatibleRandom.rand(0.95d, 1.05d);

				damage = CompatibleMath.Min(CompatibleMath.Max(damage, 1), 9999999.0d);

				byte effect_type = 1;
				var critical     = false;

				if (guarded == true)
				{
					// On a guarded hit the critical flag comes from a second IsHit roll rather
					// than IsCritical, and its negation is reported as guard success.
					critical = !IsHit(target); // 識別用クリティカル

					damageInfo.SetGuardSuccess(target.LocalNpcId, guarded_player.LocalNpcId, !critical);
				}
				else
				{
					critical = IsCritical(target);
				}

				if (critical)
				{
					damage *= CriticalCorrection();

					effect_type = 253;

					_criticalOccurred = true;
				}

				var shieldProtect = new List<uint[]>();

				if (target.HasShieldProtect())
				{
					// The multiplier lies between 0 and 0.99, so protection always removes at
					// least 1% of the damage.
					damage *= ShieldProtectCorrection(target);

					shieldProtect.Add(new uint[] { 0, 70 });
				}

				var raw_damage = CompatibleMath.Truncate(damage);

				// The value is clamped again after the multipliers, so a large critical or a
				// strong reduction still ends up within 1 to 9999999.
				raw_damage = CompatibleMath.Min(CompatibleMath.Max(raw_damage, 1u), 9999999u);

				var damageValue = BossBodyDamage(target, raw_damage, true);

				var bossBody = unitManager.BossBody as EnemyUnitParameter;

				if (bossBody != null) { bossBody.Damaged(damageValue); }

				if (!guarded)
				{
					damageInfo.AddDamage(target.LocalNpcId, raw_damage, effect_type, damageValue, 0, shieldProtect);

					Damaged(target, raw_damage);

					target.RemoveDebuff(62);

					if (target.IsDead()) { _deadOccurred = true; } // 死亡判定のある「かばう」

					continue;
				}

				// This line is only reached on a guard, so target is the guardian returned by
				// GuardManager.
				var guardian = (PlayerUnitParameter)target;

				// On a non-critical guard the guardian's own share is reduced by the guard skill's
				// Power percentage; a critical leaves that share at full.
				if (!critical)
				{
					raw_damage = CompatibleMath.Truncate(raw_damage * getDamageReduction(guardian));
				}

				// The protected player's share is taken from the untruncated damage, not from
				// raw_damage. Example: damage 1000 with DamageRatio 30 gives 700.
				var guard_damage = CompatibleMath.Truncate(damage * getGuardReduction(guardian));

				var shield_protect = new List<uint[]>();

				if (guarded_player.HasShieldProtect())
				{
					guard_damage = CompatibleMath.Truncate(guard_damage * ShieldProtectCorrection(guarded_player));
					shield_protect.Add(new uint[] { 0, 70 });
				}

				var vector = getVectorReduction(guardian);

				// The vector reduction applies to both shares, and each share is floored at 1;
				// only guard_damage keeps the upper clamp.
				raw_damage   = CompatibleMath.Max(CompatibleMath.Truncate(raw_damage * vector), 1u);
				guard_damage = CompatibleMath.Min(CompatibleMath.Max(CompatibleMath.Truncate(guard_damage * vector), 1u), 9999999u);

				// When a player guards itself, all of the damage goes on the guardian record, and
				// the guarded share is zeroed and never applied.
				if (target == guarded_player)
				{
					guard_damage = 0;
				}

				damageInfo.AddGuard(target.LocalNpcId, raw_damage, effect_type, 0, shieldProtect, guarded_player.LocalNpcId, guard_damage, effect_type, 0, shield_protect);

				Damaged(target, raw_damage);

				if (target != guarded_player)
				{
					Damaged(guarded_player, guard_damage);
				}

				target.RemoveDebuff(62);

				guarded_player.RemoveDebuff(62);

				if (target.IsDead() || guarded_player.IsDead())
				{
					_deadOccurred = true;
				}
			}

			// シールド発動・アタックカウンター・スタン・ヒール・フェニックスの翼
			var shieldUnits = manager.ShieldUnitParameters();

			// For each gathered unit, ExecuteShield runs with caster as the attacker, and
			// ShieldContinue follows it.
			var it2 = shieldUnits.GetEnumerator();

			while (it2.MoveNext())
			{
				ExecuteShield(it2.Current, caster);

				// キャスト完了時に消えるシールドがこの場所で消えるのは仕様
				ShieldContinue(it2.Current);
			}
		}

		/// <summary>
		/// Turns the guard skill's Power percentage into a multiplier floored at 0, so values above
		/// 100 never give negative damage. Example: Power 40 gives 0.6.
		/// </summary>
		private double getDamageReduction(PlayerUnitParameter guardian)
		{
			var minimziedDamage  = 0.0d;
			var powerRatio       = guardian.GuardSkillParameter.Power;
			var reducedDamage    = 1.0d - powerRatio / 100.0d;
			var lastReducedDamge = CompatibleMath.Max(minimziedDamage, reducedDamage);
			return lastReducedDamge;
		}

		/// <summary>
		/// Works the same way for VectorRatio: 25 gives 0.75, and 150 gives 0.
		/// </summary>
		private double getVectorReduction(PlayerUnitParameter guardian)
		{
			var minimziedDamage  = 0.0d;
			var vector           = guardian.GuardSkillParameter.VectorRatio;
			var reducedDamage    = 1.0d - vector / 100.0d;
			var lastReducedDamge = CompatibleMath.Max(minimziedDamage, reducedDamage);
			return lastReducedDamge;
		}

		private double getGuardReduction(PlayerUnitParameter guardian)
		{
			var minimziedDamage  = 0.0d;
			var damageRatio      = guardian.GuardSkillParameter.DamageRatio;
			var reducedDamage    = 1.0d - damageRatio / 100.0d;
			var lastReducedDamge = CompatibleMath.Max(minimziedDamage, reducedDamage);
			return lastReducedDamge;
		}

		/// <summary>
		/// Turns buff 70's power into a multiplier clamped to 0 to 0.99. Example: power 30 gives
		/// 0.7, and power 0 gives 1.0, which is clamped to 0.99.
		/// </summary>
		private double ShieldProtectCorrection(UnitParameter target)
		{
			double value = 1.0d - target.Power(70) / 100.0d;

			value = CompatibleMath.Min(CompatibleMath.Max(value, 0.0d), 0.99d);

			return value;
		}

		/// <summary>
		/// target is the shielded unit and caster is the attacker. Heal and rebirth are tried even
		/// when counter and stun are skipped.
		/// </summary>
		private void ExecuteShield(UnitParameter target, UnitParameter caster)
		{
			if (!damageInfo.IsBossCounter()) // ヒールもダメージもない呪王の黒い瞳からの攻撃ではカウンターは反応しない
			{
				ShieldCounter(target, caster);
				ShieldStun(target, caster);
			}

			ShieldHeal(target);
			ShieldRebirth(target); // トリガー毎回消失
		}

		/// <summary>
		/// クリティカル判定を行います
		/// </summary>
		/// <returns>クリティカルとみなされるならtrue</returns>
		private bool IsCritical(UnitParameter target)
		{
			// Skills that are not direct damage never score a critical.
			if (!skillParameter.IsDirectDamage()) { return false; }

			// Example: caster Critical 60 against target Critical 20 gives 10.0, which adds 0.1;
			// with CriticalRatio 100 the chance is 0.11, kept between 0.01 and 0.99.
			var lack_point = ((double)caster.Critical - (double)target.Critical) / 4.0d;

			if (lack_point < 0.0d)
			{
				lack_point = 0.0d;
			}

			// Cuts the value to one decimal place, so 3.27 becomes 3.2.
			lack_point = CompatibleMath.Truncate(lack_point * 10.0d) / 10.0d;

			var ratio = (lack_point * 0.01d) + 0.01d + (skillParameter.CriticalRatio - 100.0d) / 100.0d;

			ratio = CompatibleMath.Min(CompatibleMath.Max(ratio, 0.01d), 0.99d);

			return CompatibleRandom.rand() < ratio;
		}

		private double CriticalCorrection()
		{
			// Example: CriticalDamageProbability 150 with CriticalDamageRatio 100 gives 1.5. The
			// result stays between 1.01 and 4.0.
			var value = caster.CriticalDamageProbability / 100.0d * (skillParameter.CriticalDamageRatio / 100.0d);
			value = CompatibleMath.Min(CompatibleMath.Max(value, 1.01d), 4.0d);

			return value;
		}

		/// <summary>
		/// As ExecuteShield calls it, caster is the shielded unit that holds buff 72 and target is
		/// the attacker that receives the counter.
		/// </summary>
		private void ShieldCounter(UnitParameter caster, UnitParameter target)
		{
			if (target           == null)   { return; }
			if (caster.IsDead())            { return; }
			if (target.IsDead())            { return; }
			if (!caster.HasShieldCounter()) { return; }

			var counter = caster.SelectBuffs(new byte[] { 72 }).Peek(); //attack_couter

			// Example: Atk 500 against Def 200 with Arg1 50 gives (500 - 100) * 0.5 = 200 before
			// the weakness factors. A negative result is clamped to 1.
			double damage = (caster.Atk - target.Def / 2.0d) * (counter.Arg1 / 100.0d) * WeaknessStatCorrection(target, false) / WeaknessDownCorrection(target);

			var raw_damage = CompatibleMath.Min(CompatibleMath.Max(CompatibleMath.Truncate(damage), 1), 9999999);

			Damaged(target, raw_damage); // ダメージ計算はすべて計算してからダメージ適用の順序になっていないのでここで適用

			var boss_body_damage = BossBodyDamage(target, raw_damage, false);

			var boss_body = unitManager.BossBody as EnemyUnitParameter;
			if (boss_body != null) { boss_body.Damaged(boss_body_damage); }

			damageInfo.AddShieldCounter(caster.LocalNpcId, raw_damage, boss_body_damage);
		}

		/// <summary>
		/// Uses the same argument roles as ShieldCounter. A resist logs 252, a rejected AddDebuff
		/// logs 254, and success logs 63 with the count taken from buff 76's power.
		/// </summary>
		private void ShieldStun(UnitParameter caster, UnitParameter target)
		{
			if (target           == null)   { return; }
			if (caster.IsDead())            { return; }
			if (target.IsDead())            { return; }
			if (!caster.HasShieldStun())    { return; }

			if (IsRegist(63, target))
			{
				damageInfo.AddShieldStun(caster.LocalNpcId, 252, 0);
			}
			else
			{
				var count = (byte)caster.Power(76);

				var debuff = new BuffAndDebuffParameter();

				debuff.EffectType  = 63; //stun
				debuff.ActionCount = count;
				debuff.Arg1        = caster.LocalNpcId;
				debuff.Arg2        = 0;

				if (target.AddDebuff(debuff))
				{
					damageInfo.AddShieldStun(caster.LocalNpcId, 63, count);
				}
				else
				{
					damageInfo.AddShieldStun(caster.LocalNpcId, 254, 0);
				}
			}
		}

		private void ShieldHeal(UnitParameter target)
		{
			if (target           == null)   { return; }
			if (target.IsDead())            { return; }
			if (!target.HasShieldHeal())    { return; }

			// The heal uses the shielded unit's own Technique and buff 73's power, scaled by its
			// HealCorrection.
			var raw_heal = CompatibleMath.Truncate(CalcHeal(target.Technique, (ushort)target.Power(73), false) * target.HealCorrection);

			target.Healed(raw_heal);

			damageInfo.AddShieldHeal(target.LocalNpcId, raw_heal);
		}

		/// <summary>
		/// Only a dead unit holding a rebirth shield is revived. The record is written before
		/// Healed runs, and buff 71 is removed afterwards.
		/// </summary>
		private void ShieldRebirth(UnitParameter target)
		{
			if (target           == null)    { return; }
			if (target.IsAlive())            { return; }
			if (!target.HasShieldRebirth())  { return; }

			var raw_heal = CalcHeal(target.Technique, (ushort)target.Power(71), false);

			damageInfo.AddShieldRebirth(target.LocalNpcId, target.LocalNpcId, raw_heal, target.MaxHp);

			target.Healed(raw_heal);

			target.RemoveBuff(71); // 魂の翼除去
		}
	}
}
