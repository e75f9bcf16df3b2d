/*
 * Shared groundwork for skill effects. A subclass is built from the calculation arguments, skill,
 * guard manager and targets; Execute is then called, and the hit flag is read back through
 * IsHitOccurred. The constructor wraps args.damageInfo in a fresh DamageAccumulator, so every
 * effect reports into the DamageInfo carried by args. The protected helpers are the formulas
 * subclasses combine: hit and resist rolls on CompatibleRandom, heal, buff and damage amounts, the
 * chain of damage corrections, shield upkeep, and damage with guard cleanup.
 */
using System.Collections.Generic;

namespace Damage
{
using UnityEngine;

/// <summary>
/// 効果.
/// </summary>
internal abstract class EffectBase
{
// 盾が解除される効果タイプ.
static readonly byte[] SHIELD_EFFECT_TYPES = { 70, 72, 73, 76 };

// 撤退反撃時に盾が解除される効果タイプ.
static readonly byte[] SHIELD_EFFECT_TYPES_FOR_BOSS_COUNTER = { 70, 73 };

protected DamageCalcArgs args;
protected SkillParameter skillParameter;
protected GuardManager guardManager;
protected DamageAccumulator damageAccumulator;
protected IList<UnitParameter> targets;
/// <summary>
/// Subclasses set this once any target passes their checks.
/// </summary>
protected bool _hitOccurred;
protected bool _criticalOccurred;
protected bool _deadOccurred;

/// <summary>
/// コンストラクタ.
/// </summary>
/// <param name="args">ダメージ計算情報.</param>
/// <param name="skillParameter">スキル情報.</param>
/// <param name="guardManager">ガード管理.</param>
/// <param name="targets">効果対象.</param>
public EffectBase(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
{
this.args = args;
this.skillParameter = skillParameter;
this.guardManager = guardManager;
// Each effect gets its own accumulator, but it writes into the shared args.damageInfo.
this.damageAccumulator = new DamageAccumulator(args.damageInfo, guardManager);
this.targets = targets;
}

/// <summary>
/// 効果の実行.
/// </summary>
public abstract void Execute();

#region プロパティ.

/// <summary>
/// ヒットしたかどうか.
/// </summary>
public bool IsHitOccurred { get { return _hitOccurred; } }

/// <summary>
/// 会心が発動したかどうか.
/// </summary>
public bool IsCriticalOccurred { get { return _criticalOccurred; } }

/// <summary>
/// 攻撃対象が絶命したかどうか.
/// </summary>
public bool IsDeadOccurred { get { return _deadOccurred; } }

/// <summary>
/// 使用者.
/// </summary>
protected UnitParameter caster { get { return args.caster; } }

/// <summary>
/// ユニット管理.
/// </summary>
protected UnitParameterManager unitManager { get { return args.unitManager; } }

/// <summary>
/// 蘇生対象のローカルNPCID.
/// </summary>
protected byte targetLocalNpcId { get { return args.targetLocalNpcId; } }

/// <summary>
/// 攻撃レーン.
/// </summary>
protected byte lane { get { return args.lane; } }

/// <summary>
/// ダメージ情報.
/// </summary>
protected DamageInfo damageInfo { get { return args.damageInfo; } }

/// <summary>
/// 戦闘不能かどうか.
/// </summary>
protected bool isFaint { get { return args.IsFaint; } }

/// <summary>
/// ターンパターン.
/// </summary>
protected byte turnPattern { get { return args.turnPattern; } }

/// <summary>
/// チャージ攻撃のターンかどうか.
/// </summary>
protected bool isChargeAttackTurn { get { return args.IsChargeAttackTurn; } }

#endregion

/// <summary>
/// 武器の種類からスキル効果追加
/// </summary>
/// <param name="target">効果対象.</param>
protected void ExecuteWeaponFeature(UnitParameter target)
{
// Skill level ranges mapped to a weapon category, checked in order: 0–2 Magic, 3–6 Sword, 7–9 Gun,
// 10–255 Battle.
var skillLevelWeapons = new List<byte[]>
{
	new byte[] { 0,  2,  LevelSkillType.Magic },
	new byte[] { 3,  6,  LevelSkillType.Sword },
	new byte[] { 7,  9,  LevelSkillType.Gun },
	new byte[] { 10, 255, LevelSkillType.Battle },
};

// Enemy casters get no weapon feature.
if (caster.IsEnemy())
{
	return;
}

byte weaponId = 0;
foreach (var skillLevelWeapon in skillLevelWeapons)
{
	if (skillLevelWeapon[0] <= args.skill.skillLevel && args.skill.skillLevel <= skillLevelWeapon[1])
	{
		weaponId = skillLevelWeapon[2];
		break;
	}
}

// The base ExecuteWeaponFeatureEffect does nothing, so the extra effect exists only where a
// subclass overrides it.
ExecuteWeaponFeatureEffect(target, weaponId);
}

/// <summary>
/// 武器の種類からスキル効果追加
/// </summary>
/// <param name="target">効果対象</param>
/// <param name="offset"> 0:魔法系　1:刀剣系　2:光銃系　3:格闘系</param>
protected virtual void ExecuteWeaponFeatureEffect(UnitParameter target, byte offset)
{
}


#region 計算.

/// <summary>
/// 回復値の算出.
/// </summary>
/// <param name="technique">テクニック.</param>
/// <param name="power">威力.</param>
protected uint CalcHeal(ushort technique, ushort power, bool isStatusBonus = true)
{
// Example: technique 200 gives 200×1.5/100+0.5 = 3.5. A status bonus of 2.0 adds 0.3, and power 50
// yields Truncate(3.8×50) = 190.
double techPointsResult = (technique * 1.5) / 100 + 0.5;

if (isStatusBonus)
	techPointsResult += GetStatusBonus(caster, skillParameter.StatusDamageType, skillParameter.StatusDamagePar) * 15 / 100;

var result = CompatibleMath.Truncate(techPointsResult * power);

return result;
}

/// <summary>
/// バフデバフの値の算出.
/// </summary>
/// <param name="target">効果対象.</param>
/// <param name="isVectorCorrection">ベクトル補正をするかどうか</param>
protected uint CalcBuffAndDebuff(UnitParameter target, bool isVectorCorrection)
{
// The status bonus adds 6 percent, scaled by the vector correction only when asked, on top of a
// 0.75 base. Example: bonus 2.0 without vector gives 0.87. Technique 500 adds 3.0, and power 100
// gives Truncate(3.87×100) = 387.
var result = GetStatusBonus(caster, skillParameter.StatusDamageType, skillParameter.StatusDamagePar) *6 /100 * (isVectorCorrection ? VectorCorrection(target) : 1) + 0.75;
var result1 = (caster.Technique * 0.6 / 100 + result)*skillParameter.Power;

return CompatibleMath.Truncate(result1);
}

/// <summary>
/// 貢献値取得
/// </summary>
/// <param name="caster">使用者</param>
/// <param name="statusDamageType">参照するステータスの種類</param>
/// <param name="statusDamagePar">貢献割合</param>
/// <returns>貢献値</returns>
protected static double GetStatusBonus(UnitParameter caster, byte statusDamageType, ushort statusDamagePar)
{
float statBonus = 0;
switch (statusDamageType)
{
case 1: statBonus = caster.MaxHp / 100f; break;
case 2: statBonus = caster.Atk / 100f; break;
case 3: statBonus = caster.Def / 100f; break;
case 4: statBonus = caster.Accuracy / 10f; break;
case 5: statBonus = caster.Evasion / 10f; break;
case 6: statBonus = caster.Critical / 10f; break;
case 7: statBonus = caster.Technique / 10f; break;
// Any status damage type outside 1 to 7 gives no status bonus.
default: return 0;
}

// The stat share is scaled by the contribution percentage and rounded to one decimal. Example: Atk
// 250, type 2, par 80 gives 2.5×0.8 = 2.0.
statBonus *= statusDamagePar / 100f;

return Mathf.Round(statBonus * 10) / 10;
}

/// <summary>
/// 魔法の貢献値補正値取得
/// </summary>
/// <param name="technique">テクニックの値</param>
/// <returns>補正値取得</returns>
protected static double MagicBonusEffect(ushort technique)
{
// Technique is turned into a fraction clamped to 0.01..0.5. Examples: 3000 gives 0.3 and 8000
// gives 0.5.
double d = CompatibleMath.Min(CompatibleMath.Max(technique / 10000d, 0.01d), 0.5d);
return d;
}

/// <summary>
/// ヒットするかどうか.
/// </summary>
/// <param name="target">攻撃対象.</param>
/// <returns>ヒットするならtrue.</returns>
protected bool IsHit(UnitParameter target)
{
double a = caster.Accuracy;
double b = target.Evasion;
// Every 4 points of accuracy over evasion add one percent, and skill accuracy shifts the chance by
// its distance from 100. Example: accuracy 120, evasion 80 and skill accuracy 100 give d = 1.1,
// which is clamped to 0.25..2.0 before the roll.
var c = (a-b) / 4d;
var d = (1 + ((c * 0.01) + (((skillParameter.Accuracy) - 100) / 100.0)));
var r = CompatibleRandom.rand() < CompatibleMath.Min(CompatibleMath.Max(d, 0.25), 2.0);
return r;
}

/// <summary>
/// 効果レジストがあるかどうか.
/// </summary>
/// <param name="effectType">効果タイプ.</param>
/// <param name="target">対象.</param>
/// <returns>レジストがあるならtrue.</returns>
protected bool IsRegist(byte effectType, UnitParameter target)
{
// Only the listed types read a resistance stat; any other type starts at 0 and gets only the
// shield and relapse corrections.
double characteristic = 0;
if (effectType == EffectType.Bleed)
characteristic = target.Bleed;
else if (effectType == EffectType.Poison)
characteristic = target.Poison;
else if (effectType == EffectType.Conversion)
characteristic = target.Conversion;
else if (effectType == EffectType.Vaporize)
characteristic = target.Vaporize;
else if (effectType == EffectType.Tiredness)
characteristic = target.Tiredness;
else if (effectType == EffectType.TirednessOfTime)
characteristic = target.TirednessOfTime;
else if (effectType == EffectType.Taunt)
characteristic = target.Taunt;
else if (effectType == EffectType.Sleep)
characteristic = target.Sleep;
else if (effectType == EffectType.Stun)
characteristic = target.Stun;
else if (effectType == EffectType.BlockHeal)
characteristic = target.BlockHeal;
else if (effectType == EffectType.WeaknessDown)
characteristic = target.WeaknessDown;
else if (120 <= effectType && effectType <= 127)
characteristic = target.StatusDown;
else if (129 <= effectType && effectType <= 133)
characteristic = target.ElementDown;

characteristic += ResistanceShieldCorrection(effectType, target) + RelapseResistanceValue(effectType, target);
// Example: poison resistance 30, shield power 10 and relapse 5 give 45, so the effect is resisted
// when rand() is below 0.45. The sum is clamped to 1..99 first.
characteristic = CompatibleMath.Min(CompatibleMath.Max(characteristic, 1), 99);
return (CompatibleRandom.rand() < characteristic / 100d);
}

/// <summary>
/// 抵抗値増加スキルによる抵抗値補正.
/// </summary>
/// <param name="effectType">効果タイプ.</param>
/// <param name="target">攻撃対象.</param>
/// <returns>抵抗値補正.</returns>
private double ResistanceShieldCorrection(byte effectType, UnitParameter target)
{
// Bleed and poison are raised by a DoT-resist shield. The types from Taunt to Tiredness and the
// three listed after them are raised by an abnormal-resist shield. Other types get no shield
// bonus.
if (effectType == EffectType.Bleed || effectType == EffectType.Poison)
{
	if (target.HasShieldDot())
	{
		return target.Power(EffectType.ResistAbnormalBuffDot);
	}
}
else if ((EffectType.Taunt <= effectType && effectType <= EffectType.Tiredness)
		|| effectType == EffectType.TirednessOfTime
		|| effectType == EffectType.BlockHeal
		|| effectType == EffectType.WeaknessDown
		)
{
	if (target.HasShieldAbnormal())
	{
		return target.Power(EffectType.ResistAbnormalBuffAbnormal);
	}
}

return 0;
}

/// <summary>
/// 再付与耐性による抵抗値補正.
/// </summary>
/// <param name="effectType">効果タイプ.</param>
/// <param name="target">攻撃対象.</param>
/// <returns>再付与耐性による抵抗値補正.</returns>
private double RelapseResistanceValue(byte effectType, UnitParameter target)
{
// Conversion uses one shared counter on damageInfo, which EffectConversion raises, and only for
// boss enemies; everyone else gets 0. All other types read the target's own relapse manager.
if (effectType == EffectType.Conversion)
{
	// 変調は特殊.
	if (target.IsEnemy())
	{
		var e = ((UnitParameter)target) as EnemyUnitParameter;
		if (e.IsBoss())
		{
			return damageInfo.ConversionRelapseResistance.Value;
		}
	}
	return 0;
}

return target.RelapseResistanceManager.Get(effectType);
}

/// <summary>
/// 追加行動が発動するかまたは、起動しているか.
/// </summary>
/// <returns>追加行動がするならtrue.</returns>
protected bool IsAdditionalTurn()
{
// AdditionalActionProbability is a percentage. Example: 25 passes when rand() is below 0.25.
return CompatibleRandom.rand() < skillParameter.AdditionalActionProbability / 100d;
}

/// <summary>
/// トータルのダメージ量.
/// </summary>
/// <param name="target">攻撃対象.</param>
/// <returns>トータルのダメージ量.</returns>
protected uint TotalDamage(UnitParameter target)
{
double actionDamage;

var bonusValueResult = GetStatusBonus(caster, skillParameter.StatusDamageType, skillParameter.StatusDamagePar);

if (skillParameter.IsMagic())
{
	// The caster's elemental lead is worth 12 per point and floored at 1, so a weaker caster still
	// gets a positive term.
	var elementValue = ((double)caster.ElementValue(skillParameter.Element) - (double)target.ElementValue(skillParameter.Element)) * 12; // 魔法属性補正.
	if (elementValue < 1)
	{
		elementValue = 1;
	}

	actionDamage = (caster.Atk*0.5 + elementValue) * (skillParameter.Power/100d * (1 + 2 * bonusValueResult /100)) * ElementCorrection(target)
		+ bonusValueResult * 100;
}
else
{
	// Physical example: Atk 400, power 150, bonus 0, element correction 1 and Def 90 give 200×1.5
	// − 30 = 270.
	actionDamage = (caster.Atk * 0.5) * (skillParameter.Power/100d * (1 + 2 * bonusValueResult/100 )) * ElementCorrection(target) + bonusValueResult * 100 - (target.Def / 3d); // 物理.
}

// The floor of 1 applies before the corrections below, and WeaknessStatCorrection can still bring
// the total to 0.
if (actionDamage <= 1)
{
	actionDamage = 1;
}

// Weakness-down divides while the other corrections multiply, and the product is truncated to a
// whole amount.
return CompatibleMath.Truncate(actionDamage
										* SpeciesCorrection(target) / WeaknessDownCorrection(target)
										* WeaknessStatCorrection(target)
										* WeaknessMarkCategoryCorrection(target)
										* VectorCorrection(target));
}

/// <summary>
/// ベクトル補正.
/// </summary>
/// <param name="target">攻撃対象.</param>
protected double VectorCorrection(UnitParameter target)
{
// Players, zako enemies and skills without a vector get no vector correction.
if (target.IsPlayer())
{
	return 1;
}

var zakoTarget = target as EnemyUnitParameter;
if (zakoTarget.IsZako())
{
	return 1;
}

if (!skillParameter.IsVector())
	return 1;

// Boss facing and attack lane pick the bit 1, 2 or 4, which is tested against the skill's Vector
// mask. Any facing other than Right, Back or Left leaves 0, which gives no correction.
byte direction = 0;
switch ((byte)args.unitManager.BossDirection)
{
case (byte)Direction.Right:
	switch ((byte)args.lane)
	{
	case (byte)Lane.Left: direction = 1; break;
	case (byte)Lane.Right: direction = 4; break;
	case (byte)Lane.Center: direction = 2; break;
	}
	break;
case (byte)Direction.Back:
	switch ((byte)args.lane)
	{
	case (byte)Lane.Left: direction = 2; break;
	case (byte)Lane.Right: direction = 1; break;
	case (byte)Lane.Center: direction = 4; break;
	}
	break;
case (byte)Direction.Left:
	switch ((byte)args.lane)
	{
	case (byte)Lane.Left: direction = 4; break;
	case (byte)Lane.Right: direction = 2; break;
	case (byte)Lane.Center: direction = 1; break;
	}
	break;
}

if ((skillParameter.Vector & direction) <= 0)
	return 1;

// Example: VectorRatio 200 and tolerance 25 give 2×0.75 = 1.5. The clamp to 1..4 means this
// correction never lowers damage.
return CompatibleMath.Min(CompatibleMath.Max(skillParameter.VectorRatio / 100d * (1 - target.VectorTolerance / 100d), 1), 4);
}

/// <summary>
/// ボス本体のダメージの算出.
/// </summary>
/// <param name="target">効果対象.</param>
/// <param name="damage">ダメージ量.</param>
/// <param name="checkTarget">対象が直接指定されているかを確認するかどうか.</param>
/// <returns>ボス本体が受けるダメージ量.</returns>
protected uint BossBodyDamage(UnitParameter target, uint damage, bool checkTarget = true)
{
	// Damage carries over to the boss body only from a non-zako enemy that is the directly
	// targeted npc; checkTarget false drops the npc check.
	if (target.IsPlayer())
	{
		return 0;
	}

var zakoTarget = target as EnemyUnitParameter;

	if (zakoTarget.IsZako())
	{
			return 0;
	}

	if (checkTarget && target.LocalNpcId != targetLocalNpcId)
	{
			return 0;
	}

	// Damage is capped at remaining HP before syncing. Example: damage 5000, Hp 3000 and
	// DamageSyncRatio 50 give 1500.
	damage = CompatibleMath.Min(damage, target.Hp);

	return CompatibleMath.Truncate(damage * (zakoTarget.DamageSyncRatio / 100d));
}

/// <summary>
/// マーク分類補正.
/// </summary>
/// <param name="target">対象.</param>
private double WeaknessMarkCategoryCorrection(UnitParameter target)
{
if (caster.IsEnemy())
{
	return 1;
}

if (!skillParameter.IsDirectDamage())
{
	return 1;
}

if (target.IsPlayer())
	{
			return 1;
		}

	var zakoTarget = target as EnemyUnitParameter;

// The enemy's damage scale for the skill's mark category selects a config entry offset from
// DamageScaleBase, read as a percentage.
return G.configParamHolder.Param<uint>(ConfigId.DamageScaleBase + (byte)zakoTarget.DamageScale.getDamageScale(skillParameter.MarkCategoryForCorrection)) / 100.0;
}

/// <summary>
/// 大ダメージを受け付けないかどうか.
/// </summary>
/// <param name="target">対象.</param>
protected bool IsInvalidMarkCategory(UnitParameter target)
{
if (target.IsPlayer())
{
	return false;
}

var zakoTarget = target as EnemyUnitParameter;

// Uses the same damage-scale lookup as the mark correction. EffectBleed reports an INVALID scale
// as BigDamageInvalid.
return (byte)eDAMAGESCALE.INVALID == (byte)zakoTarget.DamageScale.getDamageScale(skillParameter.MarkCategoryForCorrection);
}

/// <summary>
/// 弱点ステータス補正.
/// </summary>
protected double WeaknessStatCorrection(UnitParameter target, bool check = true)
{
// With check false, the caster, target and skill gates are skipped and the enemy's weakness stat
// is used directly.
if (check)
{
	if (caster.IsEnemy())
	{
		return 1;
	}

	if (target.IsPlayer())
	{
		return 1;
	}

	if (!skillParameter.IsWeaknessStatCorrection())
	{
		return 1;
	}
}

var zakoTarget = target as EnemyUnitParameter;
	switch (zakoTarget.WeaknessStat)
	{
	case WeaknessStatConstants.SP_WEAK_REDUCE:
		return 0;
	case WeaknessStatConstants.DOUBLE_REDUCE:
		return 0.25;
	case WeaknessStatConstants.WEAK_REDUCE:
		return 0.5;
	case WeaknessStatConstants.ONE_TIME_REDUCE:
		return 0.75;
	case WeaknessStatConstants.NORMAL:
		return 1;
	case WeaknessStatConstants.GOOD:
		return 1.5;
	}
	// A weakness stat not listed above falls back to 0.5.
	return 0.5;
}

/// <summary>
/// 種族補正.
/// </summary>
protected double SpeciesCorrection(UnitParameter target)
{
if(target == null)
{
	return 1;
}

if (target.IsPlayer())
{
	return 1;
}

if (!skillParameter.IsSpeciesCorrection())
{
	return 1;
}

var speciesTarget = target as EnemyUnitParameter;
if ((byte)skillParameter.Speceis != (byte)speciesTarget.Species)
{
	return 1;
}

// Only an enemy whose species matches a species-corrected skill gets 1.5.
return 1.5;
}

/// <summary>
/// 弱体補正.
/// </summary>
protected double WeaknessDownCorrection(UnitParameter target)
{
return target.getCalclatedWeaknessDown();
}

/// <summary>
/// 属性補正.
/// </summary>
protected double ElementCorrection(UnitParameter target)
{
if (!skillParameter.IsElementCorrection())
{
	return 1;
}

// 自分と相手の属性.
var cazElement = caster.ElementValue(skillParameter.Element) + 100;
// Both element values are offset by 100, so zero stats give a ratio of 1. Example: caster 50
// against target 0 gives 1.5.
var tgtElement = target.ElementValue(skillParameter.Element) + 100;

// 属性能力比.
var r = (double)cazElement / tgtElement;

// 敵特攻値補正.
if (target.IsEnemy())
{
	var o = target as EnemyUnitParameter;
	// When the enemy's element is strong against the skill element, the ratio is halved.
	if (Element.IsStrong(skillParameter.Element, o.Element))
	{
		r *= 0.5;
	}
}

// 一時定数.
var max = 1.5;
var min = 0.5;

// 負けイベ用補正.
if (caster.IsEnemy())
{
	// Enemy casters use the wider range 0.1..3.0.
	max = 3.0;
	min = 0.1;
}

// 有利属性補正.
if (target.IsEnemy())
{
	var o = target as EnemyUnitParameter;
	if (Element.IsWeak(skillParameter.Element, o.Element))
	{
		// A weak enemy element sets the range to 1.5..4.0. It is checked after the enemy-caster
		// widening, so it takes precedence.
		max = 4.0;
		min = 1.5;
	}
}

return CompatibleMath.Min(CompatibleMath.Max(r, min), max);
}

/// <summary>
/// シールド継続処理.
/// </summary>
/// <param name="target">シールド持ちのキャラ.</param>
/// <param name="effectTypes">指定していないなら、攻撃によってシールド削除される効果タイプ.</param>
protected void ShieldContinue(UnitParameter target, byte[] effectTypes = null)
{
	if (target == null)
	{
		return;
	}

	if (effectTypes == null)
	{
		effectTypes = SHIELD_EFFECT_TYPES;

		if (damageInfo.IsBossCounter())
		{
			effectTypes = SHIELD_EFFECT_TYPES_FOR_BOSS_COUNTER;
		}
	}

	var stck = target.SelectBuffs(effectTypes);

	foreach (var ite in stck)
	{
		// Arg2 works as a keep chance in percent: with Arg2 60 the buff is removed when rand()
		// exceeds 0.6, and the shield end is registered for the target.
		if (CompatibleRandom.rand() > ite.Arg2 / 100d)
		{
			target.RemoveBuff(ite.EffectType, ite.ActionCount, ite.Arg1, ite.Arg2);
				damageInfo.RegisterShieldEnd(target.LocalNpcId, ite.EffectType);
		}
	}
}

/// <summary>
/// ダメージ処理.
/// </summary>
protected void Damaged(UnitParameter target, uint damage)
{
// An already dead target is skipped, so guard cleanup runs only on the hit that kills.
if (target.IsDead())
	return;

target.Damaged(damage);
if (target.IsDead())
{
	DisableGuarding(target);
}
}

/// <summary>
/// ガード状態の解除.
/// </summary>
protected void DisableGuarding(UnitParameter target)
{
if (target.IsEnemy())
{
	return;
}

var t = target as PlayerUnitParameter;
if (!t.IsGuarding)
{
	return;
}

// A fallen guarding player is removed from every player's guardian list before its own guarding
// flag is cleared.
var players = unitManager.Players;
foreach (var p in players)
{
	p.RemoveGuardian(target.LocalNpcId);
}

t.DisableGuarding();
}

#endregion
}
}
