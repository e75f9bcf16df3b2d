/*
 * Inflicts bleeding through each target's guardian, checking in order: death, a damage scale that
 * refuses the effect, the hit roll and resistance. Each outcome is recorded against the original
 * target. On success, the guardian's total damage is split over the skill's turns and stored as a
 * debuff with its boss-body share.
 */
using System.Collections.Generic;

namespace Damage
{
/// <summary>
/// 出血効果.
/// </summary>
internal class EffectBleed : EffectBase
{
public EffectBleed(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
    : base(args, skillParameter, guardManager, targets)
{
}
public override void Execute()
{
    var e = targets.GetEnumerator();
    while (e.MoveNext())
    {
        var target = e.Current;

        // ガードを決定.
        guardManager.DecideGuardian(target);
        var guardian = guardManager.GetGuardian(target);

        if (guardian.IsDead())
        {
            damageAccumulator.AddDamage(target, EffectType.TargetDead, 0);
            continue;
        }

        // 大ダメージを受け付けていないかどうか.
        if (IsInvalidMarkCategory(guardian))
        {
            damageAccumulator.AddDamage(target, EffectType.BigDamageInvalid, 0);
            continue;
        }

        if (!IsHit(guardian))
        {
            damageAccumulator.AddDamage(target, EffectType.TargetDead, 0);
            continue;
        }

        _hitOccurred = true;

        if (IsRegist(skillParameter.EffectType, guardian))
        {
            damageAccumulator.AddDamage(target, EffectType.ResisDamage, 0);
            // Both resisted and landed bleeds give the original target's DoT-resist shield a
            // chance to wear off.
            ShieldContinue(e.Current, new byte[] { EffectType.ResistAbnormalBuffDot });
            continue;
        }

        uint totalActionCount = skillParameter.ActionCount;
        // Per-turn damage divides by the base ActionCount, even when a turn is added below, and is
        // clamped to 1..9999999. Example: 3000 total over 3 turns gives 1000 per turn.
        uint bleeddamage = CompatibleMath.Min(CompatibleMath.Max(CompatibleMath.Truncate(TotalDamage(guardian) / (double)totalActionCount), 1u), 9999999u);

        // 行動回数の決定.
        byte actionCount = skillParameter.ActionCount;
        if (IsAdditionalTurn())
        {
            actionCount += 1;
        }

        // デバフの設定.
        var d = new BuffAndDebuffParameter();
        d.EffectType = skillParameter.EffectType;
        d.ActionCount = actionCount;
        d.Arg1 = bleeddamage;
        // Arg2 keeps the share synced to the boss body. It is 0 for players, zako enemies and npcs
        // other than the directly targeted one.
        d.Arg2 = BossBodyDamage(guardian, bleeddamage);

        guardian.AddDebuff(d);

        damageAccumulator.AddDamage(target, skillParameter.EffectType, actionCount);
        ShieldContinue(e.Current, new byte[] { EffectType.ResistAbnormalBuffDot });
    }
}
}
}
