/*
 * Holds one reported outcome: amount, effect type, turn count and optional presentation options.
 * ToA flattens these into an ArrayList in that order. EffectDamageForUser relies on the options
 * being last and inserts its boss-body damage just before them.
 */
using System.Collections;
using System.Collections.Generic;

namespace Damage
{
/// <summary>
/// ダメージ効果.
/// </summary>
public class EffectDamage
{
private IList<uint[]> options;

/// <summary>
/// コンストラクタ.
/// </summary>
/// <param name="damage">ダメージ量.</param>
/// <param name="effectType">効果.</param>
/// <param name="actionCount">効果回数.</param>
/// <param name="options">演出用オプション.</param>
public EffectDamage(uint damage, byte effectType, byte actionCount, IList<uint[]> options)
    {
    Damage = damage;
    EffectType = effectType;
    ActionCount = actionCount;
    this.options = options;
}

public uint Damage { get; private set; }
public uint EffectType { get; private set; }
public uint ActionCount { get; private set; }


/// <summary>
/// unityの.netクラスに変換.
/// </summary>
public virtual ArrayList ToA()
{
	var r = new ArrayList();
	r.Add(Damage);
	r.Add(EffectType);
	r.Add(ActionCount);
	// Null options become an empty ArrayList, so the list keeps four entries.
	if(this.options == null)
	{
		r.Add (new ArrayList());
	}
	else
	{
		r.Add(this.options);
	}
	return r;
}
}
}
