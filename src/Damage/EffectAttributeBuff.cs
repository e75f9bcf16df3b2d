/*
 * Applies the skill's buff to each target directly, with no guard, hit or resist roll. Dead
 * targets are only reported as TargetDead. Living ones get a buff lasting ActionCount turns, plus
 * one when IsAdditionalTurn succeeds, with strength from CalcBuffAndDebuff without vector
 * correction. The final turn count is reported to damageInfo.
 */
using System.Collections.Generic;

namespace Damage
{
/// <summary>
/// バフ付与効果.
/// </summary>
internal class EffectAttributeBuff : EffectBase
{
public EffectAttributeBuff(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
    : base(args, skillParameter, guardManager, targets)
{
}
public override void Execute()
{
    var e = targets.GetEnumerator();
    while (e.MoveNext())
    {
        if (e.Current.IsDead())
        {
            damageInfo.AddDamage(e.Current.LocalNpcId, 0, EffectType.TargetDead, 0, 0);
            continue;
        }

        _hitOccurred = true;

        // 行動回数の決定.
        var actionCount = skillParameter.ActionCount;
        if (IsAdditionalTurn())
        {
            actionCount += 1;
        }

        // バフの設定.
        var b = new BuffAndDebuffParameter();
        b.EffectType = skillParameter.EffectType;
        b.ActionCount = actionCount;
        b.Arg1 = CalcBuffAndDebuff(e.Current, false);

        // 回復割合.
        if (b.EffectType == EffectType.Regeneration)
        {
            // Regeneration keeps its heal per turn in Arg2, scaled by the target's heal
            // correction. Example: Arg1 300 with correction 1.2 gives 360.
            b.Arg2 = CompatibleMath.Truncate(b.Arg1 * e.Current.HealCorrection);
        }
        else
        {
            b.Arg2 = 0;
        }

        e.Current.AddBuff(b);

        damageInfo.AddDamage(e.Current.LocalNpcId, 0, skillParameter.EffectType, 0, actionCount);
    }
}
}
}
