/*
 * Runs one skill use as a main effect plus an optional sub effect, and both share the args and one
 * GuardManager. Execute initialises the guard manager, runs the main effect, switches the result
 * record and guard manager to their sub phase, then runs the sub effect and the tiredness update.
 */
namespace Damage {
	/// <summary>
	/// スキル1回分のダメージ計算
	/// </summary>
	class DamageCalc {

		/// <summary>
		/// コンストラクタ引数
		/// </summary>
		private DamageCalcArgs args;

		private DamageCalcPerEffect skill1CalcUnit;

		/// <summary>
		/// ガードに関連する処理を引き受けている
		/// </summary>
		private GuardManager guardManager;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="args">コンストラクタ引数</param>
		public DamageCalc(DamageCalcArgs args) {
			this.args = args;
			guardManager = new GuardManager ();

			// Because this is built in the constructor, the main effect's targets are chosen when
			// DamageCalc is created, before Execute initialises the guard manager.
			skill1CalcUnit = new DamageCalcPerEffect (args, args.skill.Skill1Parameter, guardManager, null);
		}

		/// <summary>
		/// ダメージ計算実行.
		/// </summary>
		public void Execute() {

			guardManager.Initialize(args.unitManager);

			ExecuteMain();

			args.damageInfo.ChangeToSub ();
			guardManager.ChangeToSub ();
			ExecuteSub ();

			UpdateTiredness();
		}

		/// <summary>
		/// メインスキルの処理.
		/// </summary>
		private void ExecuteMain() {
			skill1CalcUnit.Execute ();
		}

		/// <summary>
		/// サブスキルの処理.
		/// </summary>
		private void ExecuteSub() {
			// Any condition other than hit, critical or dead, including SUB_EFFECT_CONDITION_NONE,
			// falls through and always runs the sub effect.
			switch (args.skill.MasterSkill.SubEffectCondition) {
			case Consts.SUB_EFFECT_CONDITION_HIT:
				if (!skill1CalcUnit.IsHitOccurred) {
					return;
				}
				break;
			case Consts.SUB_EFFECT_CONDITION_CRITICAL:
				if (!skill1CalcUnit.IsCriticalOccurred) {
					return;
				}
				break;
			case Consts.SUB_EFFECT_CONDITION_DEAD:
				if (!skill1CalcUnit.IsDeadOccurred) {
					return;
				}
				break;
			}
			// Passing the main targets lets a SAME_MAIN_TARGETS sub effect reach the same units
			// the main effect chose.
			DamageCalcPerEffect skill2CalcUnit = new DamageCalcPerEffect (args, args.skill.Skill2Parameter, guardManager, skill1CalcUnit.Targets);
			skill2CalcUnit.Execute ();
		}

		/// <summary>
		/// [怒り度.md]
		/// </summary>
		private void UpdateTiredness() {
		}
	}
}
