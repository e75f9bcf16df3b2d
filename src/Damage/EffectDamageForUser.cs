using System.Collections;
using System.Collections.Generic;

namespace Damage
{
  /// <summary>
  /// ボス体力同期用ダメージ効果.
  /// ダメージ効果に、ボス体力同期ダメージを合体したもの.
  /// </summary>
  public class EffectDamageForUser : EffectDamage
{
private uint bossBodyDamage;

/// <summary>
/// コンストラクタ.
/// </summary>
/// <param name="damage">ダメージ量.</param>
/// <param name="effectType">効果.</param>
/// <param name="actionCount">効果回数.</param>
/// <param name="bossBodyDamage">ボス本体への同期ダメージ量.</param>
public EffectDamageForUser(uint damage, byte effectType, byte actionCount, uint bossBodyDamage, IList<uint[]> options)
    : base(damage, effectType, actionCount, options)
{
    this.bossBodyDamage = bossBodyDamage;
}


/// <summary>
/// unityの.netクラスに変換
/// </summary>
public override ArrayList ToA()
{
	var r = base.ToA();
	// The boss body damage goes in before the options, so options stay last: damage, type, count,
	// bossDamage, options.
	r.Insert(r.Count -1, bossBodyDamage);
	return r;
}
}
}
