namespace Damage {
	/// <summary>
	/// DamageCalc コンストラクタ引数
	/// </summary>
	class DamageCalcArgs {

		/// <summary>
		/// 攻撃を行ったユニット
		/// </summary>
		public UnitParameter caster;

		/// <summary>
		/// スキル情報(SPスキル等)
		/// </summary>
		public Skill skill;

		/// <summary>
		/// 盤面上のユニットの管理
		/// </summary>
		public UnitParameterManager unitManager;

		/// <summary>
		/// 指定したスキルチェーン対象NPCのLocalNpcId
		/// </summary>
		public byte targetLocalNpcId;

		/// <summary>
		/// caster の現在のレーン
		/// </summary>
		public byte lane;

		/// <summary>
		/// 計算結果の記録先
		/// </summary>
		public DamageInfo damageInfo;

		/// <summary>
		/// 気絶状態かどうか
		/// </summary>
		private bool _faint;

		/// <summary>
		/// [名称未設定 その他÷ルール仕様_バラ書き.md] 敵専用　ターン開始時のレーン移動
		/// </summary>
		public byte turnPattern;

		/// <summary>
		/// チャージ攻撃ターンかどうか
		/// </summary>
		private bool _chargeAttackTurn;

		/// <summary>
		/// The faint flag and the charge-turn flag are fixed at construction and can only be read
		/// through IsFaint and IsChargeAttackTurn. lane is the caster's lane and feeds enemy target
		/// selection.
		/// </summary>
		public DamageCalcArgs(UnitParameter caster, Skill skill, UnitParameterManager unitManager, byte targetLocalNpcId, byte lane, DamageInfo damageInfo, bool faint, byte turnPattern, bool chargeAttackTurn) {
			this.caster = caster;
			this.skill = skill;
			this.unitManager = unitManager;
			this.targetLocalNpcId = targetLocalNpcId;
			this.lane = lane;
			this.damageInfo = damageInfo;
			_faint = faint;
			this.turnPattern = turnPattern;
			_chargeAttackTurn = chargeAttackTurn;
		}

		/// <summary>
		/// 気絶状態かどうか
		/// </summary>
		public bool IsFaint {
			get {
				return _faint;
			}
		}

		/// <summary>
		/// チャージ攻撃ターンかどうか
		/// </summary>
		public bool IsChargeAttackTurn {
			get {
				return _chargeAttackTurn;
			}
		}
	}
}
