/*
 * Strips buffs from each target's guardian after the dead and hit checks, and records results
 * against the original target. When the guardian has no buff of the skill's target types, an empty
 * result is recorded. The turn count and type of each removed buff go into animation options.
 */
using System.Collections.Generic;

namespace Damage
{
/// <summary>
/// バフ解除.
/// </summary>
internal class EffectBuffOff : EffectBase
{
public EffectBuffOff(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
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

        var q = guardian.SelectBuffs(skillParameter.TargetEffectTypes());
        if (q.Count <= 0)
        {
            damageAccumulator.AddDamage(target, 0, 0);
            continue;
        }

        // 行動回数.
        var actionCount = CompatibleMath.Min(skillParameter.ActionCount, (byte)q.Count);

        // 追加行動を決定.
        byte i = 1;
        // At least one buff is removed. Each passed AdditionalActionProbability roll adds one
        // more, up to the smaller of ActionCount and the buffs found. Example: 5 buffs,
        // ActionCount 3, first roll passes and second fails gives i = 2.
        while (i < actionCount)
        {
            if (CompatibleRandom.rand() < skillParameter.AdditionalActionProbability / 100d)
            {
                i++;
                continue;
            }
            break;
        }

        // Popping Count − i entries leaves exactly i buffs in q, and those are the ones removed.
        // With 5 buffs and i = 2, three are popped.
        for (int j = q.Count - i; j > 0; j--)
        {
            q.Pop();
        }

        // 演出用パラメータ.
        IList<uint[]> animationOptions = new List<uint[]>();

        var e2 = q.GetEnumerator();
        while (e2.MoveNext())
        {
            guardian.RemoveBuff(e2.Current.EffectType , e2.Current.ActionCount, e2.Current.Arg1, e2.Current.Arg2);
            animationOptions.Add(new uint[] { (uint)e2.Current.ActionCount,  (uint)e2.Current.EffectType});
        }

        damageAccumulator.AddDamage(target, skillParameter.EffectType, 0, animationOptions);
    }
}
}
}
