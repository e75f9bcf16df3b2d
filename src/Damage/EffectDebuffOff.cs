/*
 * Strips debuffs directly from each living target, with no guard or hit roll, in the same way as
 * EffectBuffOff. At least one debuff is removed, and more while extra rolls pass, capped by
 * ActionCount and the number of debuffs found.
 */
using System.Collections;
using System.Collections.Generic;

namespace Damage
{
/// <summary>
/// デバフ解除.
/// </summary>
internal class EffectDebuffOff : EffectBase
{
public EffectDebuffOff(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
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

        var q = e.Current.SelectDebuffs(skillParameter.TargetEffectTypes());
        if (q.Count <= 0)
        {
            // When no debuff of the target types is found, a result with effect type 0 is
            // recorded.
            damageInfo.AddDamage(e.Current.LocalNpcId, 0, 0, 0, 0);
            continue;
        }

        // 行動回数.
        var actionCount = CompatibleMath.Min(skillParameter.ActionCount, (byte)q.Count);

        // 追加行動を決定.
        byte i = 1;
        while (i < actionCount)
        {
            if (CompatibleRandom.rand() < skillParameter.AdditionalActionProbability / 100d)
            {
                i++;
                continue;
            }
            break;
        }

        // Popping leaves the i debuffs that are removed below and reported as [turns, type] pairs
        // for the animation.
        for (int j = q.Count - i; j > 0; j--)
        {
            q.Pop();
        }

        // 演出用パラメータ.
        IList<uint[]> animationOptions = new List<uint[]>();

        var e2 = q.GetEnumerator();
        while (e2.MoveNext())
        {
            e.Current.RemoveDebuff(e2.Current.EffectType , e2.Current.ActionCount, e2.Current.Arg1, e2.Current.Arg2);
            animationOptions.Add(new uint[] { (uint)e2.Current.ActionCount,  (uint)e2.Current.EffectType});
        }

        damageInfo.AddDamage(e.Current.LocalNpcId, 0, skillParameter.EffectType, 0, 0, animationOptions);
    }
}
}
}
