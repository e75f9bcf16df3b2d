/*
 * Places conversion on at most one target per run. It first refuses when there is no boss body,
 * when args report fainting, on a counter turn, or when an already converted enemy has more turns
 * left than this skill gives. Targets are then tried in order. The first one that is hit and does
 * not resist gets the debuff, the older conversion is lifted, and the shared relapse counter
 * grows.
 */
using System.Collections.Generic;

namespace Damage
{
/// <summary>
/// 変調効果.
/// ガード役ではなく、味方全員に対する複数対象.
/// </summary>
internal class EffectConversion : EffectBase
{
/// <summary>
/// コンストラクタ.
/// </summary>
/// <param name="args">ダメージ計算情報.</param>
/// <param name="skillParameter">スキル情報.</param>
/// <param name="guardManager">ガード管理.</param>
/// <param name="targets">効果対象.</param>
public EffectConversion(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
    : base(args, skillParameter, guardManager, targets)
{
}

public override void Execute()
{
    if (args.unitManager.BossBody == null)
    {
        // With no boss body, the refusal is reported on the requested npc id; the later refusals
        // go to the boss body.
        damageInfo.AddDamage(args.targetLocalNpcId, 0, EffectType.TargetDead, 0, 0);
        return;
    }

    if (isFaint)
    {
        damageInfo.AddDamage(unitManager.BossBody.LocalNpcId, 0, EffectType.TargetDead, 0, 0);
        return;
    }

    if (turnPattern == (byte)TurnPattern.Counter)
    {
        damageInfo.AddDamage(unitManager.BossBody.LocalNpcId, 0, EffectType.BigDamageInvalid, 0, 0);
        return;
    }

    // 上書き判定.
    // 現状、複数人エネミーから強い変調はかからないため、雑に判定.
    var enemy = unitManager.EnemyHasConversion();
    if (enemy != null)
    {
        var d = enemy.SelectDebuffs(new byte[] { EffectType.Conversion }).Peek();
        // An equal or shorter remaining duration lets the new conversion overwrite the old one.
        if (d.ActionCount > skillParameter.ActionCount)
        {
            damageInfo.AddDamage(unitManager.BossBody.LocalNpcId, 0, EffectType.TargetDead, 0, 0);
            return;
        }
    }

    var e = targets.GetEnumerator();
    while (e.MoveNext())
    {
        if (!IsHit(e.Current))
        {
            damageInfo.AddDamage(e.Current.LocalNpcId, 0, EffectType.TargetDead, 0, 0);
            continue;
        }

        _hitOccurred = true;

        if (IsRegist(EffectType.Conversion, e.Current))
        {
            damageInfo.AddDamage(e.Current.LocalNpcId, 0, EffectType.ResisDamage, 0, 0);
            continue;
        }

        // 行動回数の決定.
        byte actionCount = skillParameter.ActionCount;
        if (IsAdditionalTurn())
        {
            actionCount += 1;
        }

        // デバフの設定.
        var p = new BuffAndDebuffParameter();
        p.EffectType = skillParameter.EffectType;
        p.ActionCount = actionCount;
        // Arg1 keeps the caster's npc id on the debuff.
        p.Arg1 = caster.LocalNpcId;
        p.Arg2 = 0;
        e.Current.AddDebuff(p);

        if (enemy != null)
        {
            enemy.RemoveDebuff(EffectType.Conversion);
        }

        damageInfo.AddDamage(e.Current.LocalNpcId, 0, skillParameter.EffectType, 0, actionCount);

        // Raises the counter that RelapseResistanceValue adds to a boss's conversion resistance on
        // later attempts.
        damageInfo.ConversionRelapseResistance.Add();

        // Stops after the first success, so only one unit is converted.
        break;
    }
}
}
}
