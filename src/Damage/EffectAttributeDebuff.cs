/*
 * Tries to put the skill's status ailment on each target through its guardian. guardManager
 * decides who stands in, and the dead, hit and resist checks, the debuff and its vector-corrected
 * strength all use that guardian. Results are recorded against the original target. A missed roll
 * is reported as TargetDead and a resisted one as ResisDamage. The duration gains one turn when
 * IsAdditionalTurn succeeds.
 */
using System.Collections.Generic;

namespace Damage
{
/// <summary>
/// 状態異常付与効果.
/// </summary>
internal class EffectAttributeDebuff : EffectBase
{
public EffectAttributeDebuff(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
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

        if (!IsHit(guardian))
        {
            damageAccumulator.AddDamage(target, EffectType.TargetDead, 0);
            continue;
        }

        _hitOccurred = true;

        // Resistance is rolled only after a hit, so a resisted attempt still counts as a hit.
        if (IsRegist(skillParameter.EffectType, guardian))
        {
            damageAccumulator.AddDamage(target, EffectType.ResisDamage, 0);
            continue;
        }

        // 行動回数の決定.
        var actionCount = skillParameter.ActionCount;
        if (IsAdditionalTurn())
        {
            actionCount += 1;
        }

        // デバフの設定.
        var d = new BuffAndDebuffParameter();
        d.EffectType = skillParameter.EffectType;
        d.ActionCount = actionCount;
        d.Arg1 = CalcBuffAndDebuff(guardian, true);
        d.Arg2 = 0;
        guardian.AddDebuff(d);

        damageAccumulator.AddDamage(target, skillParameter.EffectType, actionCount);
    }
}
}
}
