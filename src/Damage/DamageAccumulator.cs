/*
 * Records effect entries for units into a DamageInfo. For each entry it asks the GuardManager
 * whether a guard redirected it, and it receives guard decisions back through the IGuardListener
 * callback.
 */
using System.Collections.Generic;

namespace Damage {
	/// <summary>
	/// ガード処理を割合ごとに集計するための機能
	/// </summary>
	class DamageAccumulator : IGuardListener {

		/// <summary>
		/// 集計の記録先
		/// </summary>
		private DamageInfo damageInfo;

		/// <summary>
		/// ガードの発生状況を問い合わせるインスタンス. ガード発動時にこのインスタンスへ通知される
		/// </summary>
		private GuardManager guardManager;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DamageAccumulator(DamageInfo damageInfo, GuardManager guardManager) {
			this.damageInfo = damageInfo;
			this.guardManager = guardManager;
			// Registering in the constructor means guard decisions reach guardianDecided from the
			// moment this object exists.
			guardManager.SetGuardListener(this);
		}

		/// <summary>
		/// ダメージを計上する
		/// </summary>
		public void AddDamage(UnitParameter origin, byte effectType, byte actionCount = 0, IList<uint[]> options = null) {
			// A guarded unit's entry is stored as a guard under the guardian's id, with the
			// original unit passed as the guarded id; otherwise it is stored as damage under the
			// unit itself.
			if (guardManager.IsGuardOccurred (origin)) {
				UnitParameter guardian = guardManager.GetGuardian (origin);
				damageInfo.AddGuard(guardian.LocalNpcId, 0, effectType, actionCount, options, origin.LocalNpcId, 0, 0, 0, null);
			} else {
				damageInfo.AddDamage (origin.LocalNpcId, 0, effectType, 0, actionCount, options);
			}
		}

		/// <summary>
		/// ガードが発動して、誰が誰を守るか通知される.
		/// DamageInfoに登録する.
		/// </summary>
		/// <param name="guardian"></param>
		/// <param name="guarded"></param>
		public void guardianDecided(byte guardian, byte guarded)
		{
			damageInfo.RegisterGuard (guardian, guarded);
		}
	}
}
