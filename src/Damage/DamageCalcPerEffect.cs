/*
 * Runs one skill parameter of a skill. The constructor fixes the target list: it either copies the
 * main effect's targets or chooses targets from the caster's side and the skill's target type.
 * Execute then dispatches on EffectType to an effect class, which receives the shared args, guard
 * manager and that list. Afterwards the effect's hit, critical and dead flags are copied here, and
 * DamageCalc reads them to decide whether the sub skill runs.
 */
using System.Collections.Generic;

namespace Damage {
	/// <summary>
	/// ダメージ計算。いわゆるスキル１つ分
	/// </summary>
	class DamageCalcPerEffect {

		/// <summary>
		/// コンストラクタ引数
		/// </summary>
		private DamageCalcArgs args;

		/// <summary>
		/// 演算対象のスキルの情報
		/// </summary>
		private SkillParameter skillParameter;

		/// <summary>
		/// ガードに関連する処理を引き受けている
		/// </summary>
		private GuardManager guardManager;

		/// <summary>
		/// ヒットが発生したことがある
		/// </summary>
		private bool _hitOccurred;

		/// <summary>
		/// クリティカルが発生したことがある
		/// </summary>
		private bool _criticalOccurred;

		/// <summary>
		/// 死亡が発生したことがある
		/// </summary>
		private bool _deadOccurred;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="args">コンストラクタ引数</param>
		public DamageCalcPerEffect(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets) {
			this.args = args;
			this.skillParameter = skillParameter;
			this.guardManager = guardManager;
			// The flags start false and only Execute sets them, so reading them before Execute
			// reports no hit, critical or death.
			_hitOccurred = false;
			_criticalOccurred = false;
			_deadOccurred = false;

			// A sub effect aimed at the main targets gets a new List holding the same
			// UnitParameter objects, so the two effects never share one list instance; every other
			// sub type selects targets afresh.
			if (skillParameter.TargetSubType == Consts.TARGET_SUB_TYPE_SAME_MAIN_TARGETS) {
				if (targets != null) {
					Targets = new List<UnitParameter>(targets);
				}
			} else {
				InitializeTargets();
			}
		}

		/// <summary>
		/// スキルの対象（１つ目のエフェクトの値）
		/// </summary>
		public IList<UnitParameter> Targets {
			// Set only inside this class, either by the constructor's copy or by
			// InitializeTargets.
			get;
			private set;
		}

		/// <summary>
		/// ヒットが発生したことが少なくとも一度はあるかどうかのプロパティ
		/// </summary>
		public bool IsHitOccurred {
			get {
				return _hitOccurred;
			}
		}

		/// <summary>
		/// 命中ダメージのうち、どれかがクリティカルダメージになっているかどうか
		/// </summary>
		public bool IsCriticalOccurred {
			// Only a direct damage effect sets this, so it stays false after every other effect
			// type.
			get {
				return _criticalOccurred;
			}
		}

		/// <summary>
		/// 致死ダメージが発生したことが少なくとも一度はあるかどうかのプロパティ
		/// </summary>
		public bool IsDeadOccurred {
			// Like the critical flag, this is set only by a direct damage effect.
			get {
				return _deadOccurred;
			}
		}

		/// <summary>
		/// COPY CONSTRUCTOR ARGS.
		/// </summary>
		/// <value>The caster.</value>
		private UnitParameter caster{ get { return args.caster; } }

		/// <summary>
		/// COPY CONSTRUCTOR ARGS.
		/// </summary>
		/// <value>The unit manager.</value>
		private UnitParameterManager unitManager{ get { return args.unitManager; } }

		/// <summary>
		/// COPY CONSTRUCTOR ARGS.
		/// </summary>
		/// <value>The target local npc identifier.</value>
		private byte targetLocalNpcId{ get { return args.targetLocalNpcId; } }

		/// <summary>
		/// The caster's lane taken from args; only the enemy-side target selectors receive it.
		/// </summary>
		private byte lane{ get { return args.lane; } }

		/// <summary>
		/// コンストラクタで与えられた情報から来るターゲット情報を作成して設定.
		/// </summary>
		private void InitializeTargets() {
			// Starting from an empty list means that branches which select nothing, such as boss
			// to lesser or lesser to boss, leave Targets empty.
			Targets = new List<UnitParameter>();
			// Player casters choose targets by whether the skill is friendly; enemy casters choose
			// by unit type, then by boss or lesser.
			if (caster.IsPlayer()) {
				if (skillParameter.IsFriend()) {
					// Party guard takes the living characters of the lane derived from the
					// caster's LocalNpcId through Util.ToLane, not from args.lane.
					if (skillParameter.IsPartyGuard()) {
						// パーティガードは同レーン固定.
						Targets = unitManager.AliveCharacterLane(Util.ToLane(caster.LocalNpcId));
					} else if (skillParameter.IsRaidGuard()) {
						// Raid guard follows the boss's current direction only on a charge attack
						// turn; on other turns it uses the caster's own lane, the same as party
						// guard.
						if (args.IsChargeAttackTurn) {
							// レイドガードはボスの現在方向.
							Targets = unitManager.AliveCharacterLane(unitManager.BossDirection);
						} else {
							// レイドガードは同レーン固定.
							Targets = unitManager.AliveCharacterLane(Util.ToLane(caster.LocalNpcId));
						}
					} else {
						// PlayerToPlayer ターゲット選択
						Targets = new TargetSelectorForPlayerToPlayer(unitManager, caster, skillParameter).Select();
					}
				} else {
					// For hostile player skills, the chosen target id picks the selector: an id
					// that IsZako accepts goes to the lesser selector, and any other id goes to
					// the boss selector.
					if (unitManager.IsZako(targetLocalNpcId)) {
						// PlayerToLesser ターゲット選択
						Targets = new TargetSelectorForPlayerToLesser(unitManager, caster, skillParameter, targetLocalNpcId).Select();
					} else {
						// PlayerToBoss ターゲット選択
						Targets = new TargetSelectorForPlayerToBoss(unitManager, caster, skillParameter, targetLocalNpcId).Select();
					}
				}
			} else {
				// Every non-player caster is cast to EnemyUnitParameter; a caster of any other
				// type makes this cast throw InvalidCastException.
				EnemyUnitParameter enemyCaster = ((EnemyUnitParameter)caster);
				// A unit-type skill adds the single result of unitManager.Enemy for TargetSubType
				// to the empty list, with no boss or lesser distinction.
				if (skillParameter.isUnit()) {
					// TARGET_TYPE_UNIT
					Targets.Add(unitManager.Enemy(skillParameter.TargetSubType));
				} else {
					// Boss and lesser casters mirror each other: hostile skills go to player
					// selectors, the other enemy kind gets no target, and the caster's own kind
					// gets its own selector.
					if (enemyCaster.IsBoss()) {
						// BossToPlayer
						if (skillParameter.IsEnemy()) {
							// BossToPlayer ターゲット選択
							Targets = new TargetSelectorForBossToPlayer(unitManager, caster, skillParameter, lane).Select();
						} else if (skillParameter.IsZako()) {
							// BossToLesser はターゲット無し
						} else {
							// BossToBoss ターゲット選択
							Targets = new TargetSelectorForBossToBoss(unitManager, caster, skillParameter, lane).Select();
						}
					} else {
						// LesserToPlayer
						if (skillParameter.IsEnemy()) {
							// LesserToPlayer ターゲット選択
							Targets = new TargetSelectorForLesserToPlayer(unitManager, caster, skillParameter, lane).Select();
						} else if (skillParameter.IsBoss()) {
							// LesserToBoss はターゲット無し
						} else {
							// LesserToLesser ターゲット選択
							Targets = new TargetSelectorForLesserToLesser(unitManager, caster, skillParameter, lane).Select();
						}
					}
				}
			}
		}

		/// <summary>
		/// スキル計算実行
		/// </summary>
		public void Execute() {
			EffectBase effectBase = null;
			// Each case builds a new effect over the already fixed Targets and runs it at once, so
			// calling Execute twice runs the effect twice on the same list.
			switch (skillParameter.EffectType) {
			// This is the only case that copies all three flags, so a sub skill conditioned on a
			// critical or a death can fire only after a direct damage main effect.
			case Consts.EFFECT_TYPE_DIRECT_DAMAGE:
				effectBase = new EffectDirectDamage(args, skillParameter, guardManager, Targets);
				effectBase.Execute();
				_hitOccurred = effectBase.IsHitOccurred;
				_criticalOccurred = effectBase.IsCriticalOccurred;
				_deadOccurred = effectBase.IsDeadOccurred;
				break;
			case Consts.EFFECT_TYPE_DIRECT_HEAL:
				effectBase = new EffectDirectHeal(args, skillParameter, guardManager, Targets);
				effectBase.Execute();
				_hitOccurred = effectBase.IsHitOccurred;
				break;
			case Consts.EFFECT_TYPE_BLEED:
				effectBase = new EffectBleed(args, skillParameter, guardManager, Targets);
				effectBase.Execute();
				_hitOccurred = effectBase.IsHitOccurred;
				break;
			case Consts.EFFECT_TYPE_POISON:
				effectBase = new EffectPoison(args, skillParameter, guardManager, Targets);
				effectBase.Execute();
				_hitOccurred = effectBase.IsHitOccurred;
				break;
			case Consts.EFFECT_TYPE_HEAL_OVER_TIME:
				effectBase = new EffectHealOverTime(args, skillParameter, guardManager, Targets);
				effectBase.Execute();
				_hitOccurred = effectBase.IsHitOccurred;
				break;
			case Consts.EFFECT_TYPE_REBIRTH:
				effectBase = new EffectRebirth(args, skillParameter, guardManager, Targets);
				effectBase.Execute();
				_hitOccurred = effectBase.IsHitOccurred;
				break;
			case Consts.EFFECT_TYPE_CONVERSION:
				effectBase = new EffectConversion(args, skillParameter, guardManager, Targets);
				effectBase.Execute();
				_hitOccurred = effectBase.IsHitOccurred;
				break;
			case Consts.EFFECT_TYPE_VAPORIZE:
				effectBase = new EffectVaporize(args, skillParameter, guardManager, Targets);
				effectBase.Execute();
				_hitOccurred = effectBase.IsHitOccurred;
				break;
			case Consts.EFFECT_TYPE_TIREDNESS:
				effectBase = new EffectTiredness(args, skillParameter, guardManager, Targets);
				effectBase.Execute();
				_hitOccurred = effectBase.IsHitOccurred;
				break;
			case Consts.EFFECT_TYPE_TIREDNESS_OF_TIME:
				effectBase = new EffectTirednessOfTime(args, skillParameter, guardManager, Targets);
				effectBase.Execute();
				_hitOccurred = effectBase.IsHitOccurred;
				break;
			default:
				// Codes 70 to 76 inclusive, every shield kind, share EffectShield; no flag is
				// copied, so a hit-conditioned sub skill is skipped after a shield.
				if (skillParameter.EffectType >= Consts.EFFECT_TYPE_SHIELD_PROTECT && skillParameter.EffectType <= Consts.EFFECT_TYPE_SHIELD_STUN) {
					effectBase = new EffectShield(args, skillParameter, guardManager, Targets);
					effectBase.Execute();
				} else if (skillParameter.EffectType == Consts.EFFECT_TYPE_PARTY_GUARD
					|| skillParameter.EffectType == Consts.EFFECT_TYPE_RAID_GUARD) {
					// Party and raid guard share EffectGuard and, like shields, leave all three
					// flags false.
					effectBase = new EffectGuard(args, skillParameter, guardManager, Targets);
					effectBase.Execute();
				} else if (skillParameter.EffectType >= Consts.EFFECT_TYPE_MAX_HP_UP && skillParameter.EffectType <= Consts.EFFECT_TYPE_DARK_UP) {
					// Codes 100 to 113 inclusive go to EffectAttributeBuff, so a code in that
					// range is handled as a buff even without a named constant.
					effectBase = new EffectAttributeBuff(args, skillParameter, guardManager, Targets);
					effectBase.Execute();
					_hitOccurred = effectBase.IsHitOccurred;
				} else if (skillParameter.EffectType >= Consts.EFFECT_TYPE_MAX_HP_DOWN && skillParameter.EffectType <= Consts.EFFECT_TYPE_DARK_DOWN) {
					// Codes 120 to 133 inclusive go to EffectAttributeDebuff in the same way as
					// the buff range.
					effectBase = new EffectAttributeDebuff(args, skillParameter, guardManager, Targets);
					effectBase.Execute();
					_hitOccurred = effectBase.IsHitOccurred;
				} else if (skillParameter.EffectType == Consts.EFFECT_TYPE_TAUNT_ON
					|| skillParameter.EffectType == Consts.EFFECT_TYPE_SLEEP_ON
					|| skillParameter.EffectType == Consts.EFFECT_TYPE_STUN_ON
					|| skillParameter.EffectType == Consts.EFFECT_TYPE_BLOCK_HEAL
					|| skillParameter.EffectType == Consts.EFFECT_TYPE_WEAKNESS_DOWN) {
					// Taunt, sleep, stun, heal block and weakness down are each handled by
					// EffectStatusDebuff.
					effectBase = new EffectStatusDebuff(args, skillParameter, guardManager, Targets);
					effectBase.Execute();
					_hitOccurred = effectBase.IsHitOccurred;
				} else if (
				    skillParameter.EffectType == Consts.EFFECT_TYPE_STATUS_BUFF_OFF
				    || skillParameter.EffectType == Consts.EFFECT_TYPE_ELEMENT_BUFF_OFF
				    || skillParameter.EffectType == Consts.EFFECT_TYPE_HOT_OFF
				    || skillParameter.EffectType == Consts.EFFECT_TYPE_ALL_BUFF_OFF) {
					// Removal of status buffs, element buffs, HOT and all buffs is handled by
					// EffectBuffOff.
					effectBase = new EffectBuffOff(args, skillParameter, guardManager, Targets);
					effectBase.Execute();
					_hitOccurred = effectBase.IsHitOccurred;
				} else if (skillParameter.EffectType == Consts.EFFECT_TYPE_DOT_OFF
				           || skillParameter.EffectType == Consts.EFFECT_TYPE_ABNORMAL_OFF
				           || skillParameter.EffectType == Consts.EFFECT_TYPE_STATUS_DEBUFF_OFF
				           || skillParameter.EffectType == Consts.EFFECT_TYPE_ELEMENT_DEBUFF_OFF
				           || skillParameter.EffectType == Consts.EFFECT_TYPE_ALL_DEBUFF_OFF) {
					// Removal of DOT, abnormal states, status debuffs, element debuffs and all
					// debuffs is handled by EffectDebuffOff.
					effectBase = new EffectDebuffOff(args, skillParameter, guardManager, Targets);
					effectBase.Execute();
					_hitOccurred = effectBase.IsHitOccurred;
				}
				// A type that matches no branch, such as EFFECT_TYPE_NONE or the 251 to 255 result
				// codes, creates no effect and leaves all flags false.
				break;
			}
		}
	}
}
