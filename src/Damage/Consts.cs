namespace Damage {
	/// <summary>
	/// ダメージ計算に必要な定数を定義するクラス.
	/// 見易さのために属性ごとにbyte,float,short,enum型に分類して記述する.
	/// </summary>
	public class Consts {
		//==============================================================
		// byte
		//==============================================================

		/// <summary>
		/// 0.属性相性によるリア型のダメージ補正なし
		/// </summary>
		public const byte VECTOR_NONE = 0;

		/// <summary>
		/// 1.リア折による加算補正の説明<br/>
		/// 属性相性による効果範囲がリア型のときに、対象が様子見状態だった場合の加算補正値は、弱点は正値・無効は負値
		/// </summary>
		public const byte VECTOR_CENTER = 1;

		/// <summary>
		/// 説明は<see cref="VECTOR_CENTER"/>参照.
		/// </summary>
		public const byte VECTOR_RIGHT = 2;

		/// <summary>
		/// 説明は<see cref="VECTOR_CENTER"/>参照.
		/// </summary>
		public const byte VECTOR_LEFT = 4;

		/// <summary>
		/// 3.<see cref="VECTOR_CENTER"/><see cref="VECTOR_RIGHT"/><see cref="VECTOR_LEFT"/>いずれかを指定したときの,
		/// 属性相性による効果範囲がリア型のときに、対象が様子見状態だった場合の加算補正値の最小値を説明.
		/// </summary>
		public const double VECTOR_CORRECTION_MIN = 1.0;  // 3.1 数値仕様書とDB_定数用定義資料から

		/// <summary>
		/// 説明は<see cref="VECTOR_CORRECTION_MIN"/>参照.
		/// </summary>
		public const double VECTOR_CORRECTION_MAX = 4.0;


		/// <summary>
		/// 0.エネミー・プレイヤー共通種族-指定なし
		/// </summary>
		public const byte SPECIES_NONE = 0;

		/// <summary>
		/// 1.エネミー・プレイヤー共通種族-昆虫
		/// </summary>
		public const byte SPECIES_INSECT = 1;

		/// <summary>
		/// 説明は<see cref="SPECIES_INSECT"/>参照.
		/// </summary>
		public const byte SPECIES_PLANT = 2;

		/// <summary>
		/// 説明は<see cref="SPECIES_INSECT"/>参照.
		/// </summary>
		public const byte SPECIES_DRAGON = 3;

		/// <summary>
		/// 説明は<see cref="SPECIES_INSECT"/>参照.
		/// </summary>
		public const byte SPECIES_BEAST = 4;

		/// <summary>
		/// 説明は<see cref="SPECIES_INSECT"/>参照.
		/// </summary>
		public const byte SPECIES_HUMAN = 5;

		/// <summary>
		/// 説明は<see cref="SPECIES_INSECT"/>参照.
		/// </summary>
		public const byte SPECIES_INANIMATE = 6;

		/// <summary>
		/// 説明は<see cref="SPECIES_INSECT"/>参照.
		/// </summary>
		public const byte SPECIES_AQUATIC = 7;

		/// <summary>
		/// 0の場合はぬけがある、そのIDを持ったNPCが盤面上に存在しない場合もある。
		/// </summary>
		public const byte LOCAL_NPC_ID_INVALID = 0;

		/// <summary>
		/// プレイヤーが存在する場合のLOCAL_NPC_ID_PLAYER_MIN以上LOCAL_NPC_ID_PLAYER_MAX以下、
		/// それ以外の場合はLOCAL_NPC_ID_INVALIDとする。
		/// </summary>
		public const byte LOCAL_NPC_ID_PLAYER_MIN = 1;

		/// <summary>
		/// プレイヤーが存在する場合のLOCAL_NPC_ID_PLAYER_MIN以上LOCAL_NPC_ID_PLAYER_MAX以下、
		/// それ以外の場合はLOCAL_NPC_ID_INVALIDとする。
		/// </summary>
		public const byte LOCAL_NPC_ID_PLAYER_MAX = 9;

		/// <summary>
		/// 1レーンごとのプレイヤー最大値プレイヤー人数上限値3名。
		/// </summary>
		public const byte LOCAL_NPC_ID_PLAYER_MAX_PER_LANE = 3;

		/// <summary>
		/// ボスのみ100とする。
		/// </summary>
		public const byte LOCAL_NPC_ID_BOSS = 100;

		/// <summary>
		/// 0.ボスの方向回転はスキルチェーンの場合無し
		/// </summary>
		public const byte TURN_PATTERN_NOT_TURN_WITHOUT_SKILL = 0;

		/// <summary>
		/// 1.ボスの方向回転は方向転換が行われない
		/// </summary>
		public const byte TURN_PATTERN_NOT_TURN = 1;

		/// <summary>
		/// 2.ボスの方向転換は、1レーン左に転換
		/// </summary>
		public const byte TURN_PATTERN_LEFT = 2;

		/// <summary>
		/// 3.ボスの方向転換は、1レーン右に転換
		/// </summary>
		public const byte TURN_PATTERN_RIGHT = 3;

		/// <summary>
		/// 4.ボスの方向転換は、3パターンランダム
		/// </summary>
		public const byte TURN_PATTERN_RANDOM = 4;

		/// <summary>
		/// コンボ補正率の最大値 6
		/// </summary>
		public const byte COMBO_GAIN_MAX = 6;

		/// <summary>
		/// 0. 再発抵抗値の最小 デフォルトも0
		/// </summary>
		public const byte RELAPSE_RESISTANCE_MIN = 0;

		/// <summary>
		/// 200. 再発抵抗値最大
		/// </summary>
		public const byte RELAPSE_RESISTANCE_MAX = 200;

		/// <summary>
		/// 50. 1ターンごとの再発抵抗値増加
		/// </summary>
		public const byte RELAPSE_RESISTANCE_INCREMENT_PER_TURN = 50;

		/// <summary>
		/// 40. 1ターンごとの再発抵抗値減少
		/// </summary>
		public const byte RELAPSE_RESISTANCE_DECREMENT_PER_TURN = 40;




		//==============================================================
		// float
		//==============================================================

		/// <summary>
		/// 守護被弾ダメージ補正値の最小<br/>
		/// シールドが発動して、通常被弾ダメージが0%から99%軽減される。
		/// <see cref="SHIELD_PROTECT_CORRECTOIN_MAX"/>とセット
		/// </summary>
		public const double SHIELD_PROTECT_CORRECTOIN_MIN = 0.0; // 5.2.4.3の表6から

		/// <summary>
		/// 説明は<see cref="SHIELD_PROTECT_CORRECTOIN_MIN"/>の通り.
		/// </summary>
		public const double SHIELD_PROTECT_CORRECTOIN_MAX = 0.99;


		/// <summary>
		/// クリティカル発生確率補正の最小.
		/// <see cref="CRITICAL_PROBABILITY_MAX"/>に確率は収まるようなロジックになっているのでこれより小さくなることはない
		/// </summary>
		public const double CRITICAL_PROBABILITY_MIN = 0.01;

		/// <summary>
		/// クリティカル発生確率補正の最大.
		/// </summary>
		public const double CRITICAL_PROBABILITY_MAX = 0.99;


		/// <summary>
		/// クリティカルによる与ダメージ補正の最小
		/// </summary>
		public const double CRITICAL_CORRECTION_MIN = 1.01;

		/// <summary>
		/// クリティカルによる被ダメージ補正の最大
		/// 定数仕様書から変更
		/// </summary>
		public const double CRITICAL_CORRECTION_MAX  = 4.00;


		/// <summary>
		/// 弱点攻撃発動時ダメージ補正の最小.
		/// マークの系統ごとの弱点補正<see cref="WEAKNESS_MARK_CATEGORY_CORRECTION_MAX"/>と掛け合わせたもの.
		/// </summary>
		public const double WEAKNESS_MARK_CATEGORY_CORRECTION_MIN = 1.0;

		/// <summary>
		/// 弱点攻撃発動時ダメージ補正の最大.
		/// </summary>
		public const double WEAKNESS_MARK_CATEGORY_CORRECTION_MAX = 1.20;


		/// <summary>
		/// 命中/回避発生確率の最小
		/// </summary>
		public const double ACCURACY_PROBABILITY_MIN = 0.25;

		/// <summary>
		/// 命中/回避発生確率の最大
		/// </summary>
		public const double ACCURACY_PROBABILITY_MAX = 2.00;

		/// <summary>
		/// 必中等付加効果発動時、上記Min/Maxを発生確率幅とした時の、特技命中率の上昇幅の最小<br/>
		/// 基本発動率端数の最小
		/// </summary>
		public const double MAGIC_ACCURACY_PROBABILITY_BONUS_MIN = 0.01;

		/// <summary>
		/// 基本発動率端数の最大
		/// </summary>
		public const double MAGIC_ACCURACY_PROBABILITY_BONUS_MAX = 0.99;

		/// <summary>
		/// 必中/特技/技巧による必中計算の最小<br/>
		/// </summary>
		public const double MAGIC_ACCURACY_PROBABILITY_MIN = 0.01;

		/// <summary>
		/// 必中/特技/技巧による必中計算の最大<br/>
		/// </summary>
		public const double MAGIC_ACCURACY_PROBABILITY_MAX = 1.0;


		/// <summary>
		/// [11 4.3.3ダメージ変動.md] 状態異常効果耐性の最小
		/// </summary>
		public const double RESISTANT_MIN = 1.0;

		/// <summary>
		/// [11 4.3.3ダメージ変動.md] 状態異常効果耐性の最大
		/// </summary>
		public const double RESISTANT_MAX = 99.0;

		/// <summary>
		/// MAGIC_BONUSが指定するスキル付加効果効果量の最小（下限値）
		/// [11 4.3.3ダメージ変動.md]でいう0.01
		/// </summary>
		public const double MAGIC_BONUS_EFFECT_MIN = 0.01;

		/// <summary>
		/// MAGIC_BONUSが指定するスキル付加効果効果量の最大（上限値）
		/// [11 4.3.3ダメージ変動.md]でいう0.5
		/// </summary>
		public const double MAGIC_BONUS_EFFECT_MAX = 0.50;

		/// <summary>
		/// ADDITIONAL_TURNが指定するスキル付加効果効果量の最小（下限値）
		/// [11 4.3.3ダメージ変動.md]でいう0.01
		/// </summary>
		public const double ADDITIONAL_TURN_BONUS_MIN = 0.01;

		/// <summary>
		/// ADDITIONAL_TURNが指定するスキル付加効果効果量の最大（上限値）
		/// [11 4.3.3ダメージ変動.md]でいう0.5
		/// </summary>
		public const double ADDITIONAL_TURN_BONUS_MAX = 0.50;

		/// <summary>
		/// 1. ダメージ最小
		/// </summary>
		public const uint DAMAGE_MIN = 1;

		/// <summary>
		/// 9999999. ダメージ最大
		/// </summary>
		public const uint DAMAGE_MAX = 9999999;

		/// <summary>
		/// 14.1最低ダメージ量と直接攻撃基本値1.0によるダメージ最低保証
		/// </summary>
		public const uint DIRECT_DAMAGE_BASE_MIN = 1;


		/// <summary>
		/// 15.1 ダメージ変動の最小は0.95。
		/// </summary>
		public const double DAMAGE_FLUCTUATION_MIN = 0.95;

		/// <summary>
		/// 15.1 ダメージ変動の最大は1.05。
		/// </summary>
		public const double DAMAGE_FLUCTUATION_MAX = 1.05;

		/// <summary>
		/// [プレイヤー、エネミー共通仕様_基本] 疲労値は実数を定義しているのにこの定数は整数値になっている疲労値最大100.
		/// </summary>
		public const byte TIREDNESS_MAX = 100;

		/// <summary>
		/// [名称未設定 ダメージ計算仕様_項目と注釈] 重み腐らせ性能状態による弱点攻撃ダメージ補正値の減少.<br/>
		/// 0.5が下限<br/>
		/// 1.0が100%<br/>
		/// 0.8が80%<br/>
		/// 0.5が50% <br/>
		/// （-√, 1x=100%, 1/√2x=50%, 1/2x=25%, 1/2√2x=12.5%, 1/4x=0%）
		/// </summary>
		public const double WEAKNESS_DOWN_MIN = 0.5;

		/// <summary>
		/// 最低の属性補正
		/// </summary>
		public const double ELEMENT_CORRECTION_MIN = 0.5;

		/// <summary>
		/// 最高の属性補正
		/// </summary>
		public const double ELEMENT_CORRECTION_MAX = 1.5;


		/// <summary>
		/// 種族相性による属性補正の最小
		/// </summary>
		public const double ELEMENT_CORRECTION_MONSTER_MIN = 0.1;

		/// <summary>
		/// 種族相性による属性補正の最大
		/// </summary>
		public const double ELEMENT_CORRECTION_MONSTER_MAX = 3.0;

		/// <summary>
		/// 属性相性の属性補正有利の最小
		/// </summary>
		public const double ELEMENT_CORRECTION_STRONG_MIN = 1.5;

		/// <summary>
		/// 属性相性の属性補正有利の最大
		/// </summary>
		public const double ELEMENT_CORRECTION_STRONG_MAX = 4;

		/// <summary>
		/// マルチヒットの属性相性の属性補正有利の最小
		/// </summary>
		public const double MULTI_HIT_ELEMENT_CORRECTION_MIN = 1;

		/// <summary>
		/// マルチヒットの属性相性の属性補正有利の最大
		/// </summary>
		public const double MULTI_HIT_ELEMENT_CORRECTION_MAX = 4;


		/// <summary>
		/// 0. 未指定
		/// </summary>
		public const byte LANE_NONE = 0;

		/// <summary>
		/// 1.中央
		/// </summary>
		public const byte LANE_CENTER = 1;

		/// <summary>
		/// 説明は<see cref="LANE_CENTER"/>参照.
		/// </summary>
		public const byte LANE_LEFT = 2;

		/// <summary>
		/// 説明は<see cref="LANE_CENTER"/>参照.
		/// </summary>
		public const byte LANE_RIGHT = 3;

		/// <summary>
		/// 説明は<see cref="LANE_CENTER"/>参照.
		/// </summary>
		public const byte LANE_WHOLE = 4;

		/// <summary>
		/// 説明は<see cref="LANE_CENTER"/>参照.
		/// </summary>
		public const byte LANE_CENTER_LEFT = 5;

		/// <summary>
		/// 説明は<see cref="LANE_CENTER"/>参照.
		/// </summary>
		public const byte LANE_CENTER_RIGHT = 6;

		/// <summary>
		/// 説明は<see cref="LANE_CENTER"/>参照.
		/// </summary>
		public const byte LANE_LEFT_RIGHT = 7;


		//==============================================================
		// float
		//==============================================================

		/// <summary>
		/// 無効の最小(それ以下はない)
		/// </summary>
		public const float INVALID_MIN = 0.0f;

		/// <summary>
		/// 弱点攻撃で最小の無効
		/// </summary>
		public const float INVALID_BASE = 0.25f;

		/// <summary>
		/// 同属性の無効
		/// </summary>
		public const float INVALID_MAX = 0.5f;


		//==============================================================
		// byte
		//==============================================================

		/// <summary>
		/// 0. クラスは未設定, 基本使わないはず。
		/// </summary>
		public const byte CLASS_CODE_NONE = 0;

		/// <summary>
		/// 1. 血1
		/// </summary>
		public const byte CLASS_CODE_KNIGHT = 1;

		/// <summary>
		/// 2. 血2
		/// </summary>
		public const byte CLASS_CODE_HEALER = 2;

		/// <summary>
		/// 3. 血3
		/// </summary>
		public const byte CLASS_CODE_HUNTER = 3;


		//==============================================================
		// enum
		// Option:byte型を指定しない場合はint相当になるのでbyte型に変更したenumはコードをもう一度確認すること.
		//==============================================================
		// 属性：火、水、樹、光、闇
		/// <summary>
		/// 無属性
		/// </summary>
		public const byte ELEMENT_NONE = 0;

		/// <summary>
		/// 火属性
		/// </summary>
		public const byte ELEMENT_FIRE = 1;

		/// <summary>
		/// 水属性
		/// </summary>
		public const byte ELEMENT_WATER = 2;

		/// <summary>
		/// 樹属性
		/// </summary>
		public const byte ELEMENT_TREE = 3;

		/// <summary>
		/// 光属性
		/// </summary>
		public const byte ELEMENT_LIGHT = 4;

		/// <summary>
		/// 闇属性
		/// </summary>
		public const byte ELEMENT_DARK = 5;

		/// <summary>
		/// 0.無し
		/// </summary>
		public const byte MARK_CATEGORY_NONE = 0;

		/// <summary>
		/// 1.スラッシュ
		/// </summary>
		public const byte MARK_CATEGORY_SLASH = 1;

		/// <summary>
		/// 説明は<see cref="MARK_CATEGORY_SLASH"/>参照.
		/// </summary>
		public const byte MARK_CATEGORY_SPEAR = 2;

		/// <summary>
		/// 説明は<see cref="MARK_CATEGORY_SLASH"/>参照.
		/// </summary>
		public const byte MARK_CATEGORY_SMASH = 3;

		/// <summary>
		/// 説明は<see cref="MARK_CATEGORY_SLASH"/>参照.
		/// </summary>
		public const byte MARK_CATEGORY_HEAL = 4;

		/// <summary>
		/// 説明は<see cref="MARK_CATEGORY_SLASH"/>参照.
		/// </summary>
		public const byte MARK_CATEGORY_GUARD = 5;

		/// <summary>
		/// 説明は<see cref="MARK_CATEGORY_SLASH"/>参照.
		/// </summary>
		public const byte MARK_CATEGORY_ABNORMAL = 6;

		/// <summary>
		/// 説明は<see cref="MARK_CATEGORY_SLASH"/>参照.
		/// </summary>
		public const byte MARK_CATEGORY_BUFF = 7;

		/// <summary>
		/// 説明は<see cref="MARK_CATEGORY_SLASH"/>参照.
		/// </summary>
		public const byte MARK_CATEGORY_DEBUFF = 8;

		/// <summary>
		/// 説明は<see cref="MARK_CATEGORY_SLASH"/>参照.
		/// </summary>
		public const byte MARK_CATEGORY_SHIELD = 9;

		/// <summary>
		/// 説明は<see cref="MARK_CATEGORY_SLASH"/>参照.
		/// </summary>
		public const byte MARK_CATEGORY_NULL = 10;

		/// <summary>
		/// 説明は<see cref="MARK_CATEGORY_SLASH"/>参照.<br/>
		/// 系統に関係なく弱点が有効なマーク.担当補正は適用される.
		/// </summary>
		public const byte MARK_CATEGORY_SLASH_SPECIAL = 11;

		/// <summary>
		/// 説明は<see cref="MARK_CATEGORY_SLASH_SPECIAL"/>参照.
		/// </summary>
		public const byte MARK_CATEGORY_SPEAR_SPECIAL = 12;

		/// <summary>
		/// 説明は<see cref="MARK_CATEGORY_SLASH_SPECIAL"/>参照.
		/// </summary>
		public const byte MARK_CATEGORY_SMASH_SPECIAL = 13;

		/// <summary>
		/// 0.相性無し
		/// </summary>
		public const byte WEAKNESS_STAT_NONE = 0;

		/// <summary>
		/// 1.死亡
		/// </summary>
		public const byte WEAKNESS_STAT_DEAD = 1;

		/// <summary>
		/// 2.守護
		/// </summary>
		public const byte WEAKNESS_STAT_PROTECT = 2;

		/// <summary>
		/// 3.堅守
		/// </summary>
		public const byte WEAKNESS_STAT_HARD = 3;

		/// <summary>
		/// 4.通常
		/// </summary>
		public const byte WEAKNESS_STAT_NORMAL = 4;

		/// <summary>
		/// 5.弱点
		/// </summary>
		public const byte WEAKNESS_STAT_WEAK = 5;

		/// <summary>
		/// 6.要所
		/// </summary>
		public const byte WEAKNESS_STAT_VITAL = 6;

		/// <summary>
		/// 7.急所
		/// </summary>
		public const byte WEAKNESS_STAT_FATAL = 7;


		/// <summary>
		/// 0
		/// </summary>
		public const byte TARGET_TYPE_NONE = 0;

		/// <summary>
		/// 1
		/// </summary>
		public const byte TARGET_TYPE_FRIEND_PARTY = 1;

		/// <summary>
		/// 2
		/// </summary>
		public const byte TARGET_TYPE_FRIEND_RAID = 2;

		/// <summary>
		/// 3
		/// </summary>
		public const byte TARGET_TYPE_ENEMY_PARTY = 3;

		/// <summary>
		/// 4
		/// </summary>
		public const byte TARGET_TYPE_ENEMY_RAID = 4;

		/// <summary>
		/// 5
		/// </summary>
		public const byte TARGET_TYPE_UNIT = 5;




		/// <summary>
		/// 0.ターゲット種別：ランダム
		/// </summary>
		public const byte TARGET_SUB_TYPE_RANDOM = 0;

		/// <summary>
		/// 1.ターゲット種別：自分
		/// </summary>
		public const byte TARGET_SUB_TYPE_SELF = 1;
		
		/// <summary>
		/// 2.ターゲット種別：ナイト
		/// </summary>
		public const byte TARGET_SUB_TYPE_KNIGHT = 2;

		/// <summary>
		/// 3.ターゲット種別：ヒーラー
		/// </summary>
		public const byte TARGET_SUB_TYPE_HEALER = 3;

		/// <summary>
		/// 4.ターゲット種別：ハンター
		/// </summary>
		public const byte TARGET_SUB_TYPE_HUNTER = 4;

		/// <summary>
		/// 5.ターゲット種別：HP割合が低い
		/// </summary>
		public const byte TARGET_SUB_TYPE_HP_RATIO_MIN = 5;

		/// <summary>
		/// 6.ターゲット種別：死亡中
		/// </summary>
		public const byte TARGET_SUB_TYPE_DEAD = 6;

		/// <summary>
		/// 7.ターゲット種別：ボス
		/// </summary>
		public const byte TARGET_SUB_TYPE_BOSS = 7;

		/// <summary>
		/// 8.ターゲット種別：雑魚
		/// </summary>
		public const byte TARGET_SUB_TYPE_ZAKO = 8;

		/// <summary>
		/// 9.ターゲット種別：スタン中
		/// </summary>
		public const byte TARGET_SUB_TYPE_STUN = 9;

		/// <summary>
		/// 10.ターゲット種別：メインスキルと同じ対象
		/// </summary>
		public const byte TARGET_SUB_TYPE_SAME_MAIN_TARGETS = 10;


		/// <summary>
		/// 0. 指定なし
		/// </summary>
		public const byte STATUS_DAMAGE_TYPE_NONE = 0;

		/// <summary>
		/// 1. 最大HP参照
		/// </summary>
		public const byte STATUS_DAMAGE_TYPE_MAX_HP = 1;

		/// <summary>
		/// 2. 攻撃力参照
		/// </summary>
		public const byte STATUS_DAMAGE_TYPE_ATK = 2;

		/// <summary>
		/// 3. 防御力参照
		/// </summary>
		public const byte STATUS_DAMAGE_TYPE_DEF = 3;

		/// <summary>
		/// 4. 命中参照
		/// </summary>
		public const byte STATUS_DAMAGE_TYPE_ACCURACY = 4;

		/// <summary>
		/// 5. 回避参照
		/// </summary>
		public const byte STATUS_DAMAGE_TYPE_EVASION = 5;

		/// <summary>
		/// 6. クリティカル参照
		/// </summary>
		public const byte STATUS_DAMAGE_TYPE_CRITICAL = 6;

		/// <summary>
		/// 7. 特技参照
		/// </summary>
		public const byte STATUS_DAMAGE_TYPE_TECHNIQUE = 7;

		/// <summary>
		/// 8. 技巧参照
		/// </summary>
		public const byte STATUS_DAMAGE_TYPE_TECHNIQUE_ACCURACY = 8;

		/// <summary>
		/// 10000. uint値を割る時の固定値
		/// </summary>
		public const double STATUS_DAMAGE_TYPE_DENOMINATOR_UINT = 10000;

		/// <summary>
		/// 1000. ushort値を割る時の固定値
		/// </summary>
		public const double STATUS_DAMAGE_TYPE_DENOMINATOR_USHORT = 1000;



		/// <summary>
		/// 0: 常時発動
		/// </summary>
		public const byte SUB_EFFECT_CONDITION_NONE = 0;

		/// <summary>
		/// 1: ヒット時発動
		/// </summary>
		public const byte SUB_EFFECT_CONDITION_HIT = 1;

		/// <summary>
		/// 2: クリティカル時発動
		/// </summary>
		public const byte SUB_EFFECT_CONDITION_CRITICAL = 2;

		/// <summary>
		/// 3: 致死ダメージ時発動
		/// </summary>
		public const byte SUB_EFFECT_CONDITION_DEAD = 3;


		/// <summary>
		/// 種別：指定なし
		/// </summary>
		public const byte NPC_TYPE_NONE = 0;

		/// <summary>
		/// 1. ボス本体
		/// ボス本体の、カウンターやったりチャージやったりだいたいここ
		/// </summary>
		public const byte NPC_TYPE_BOSS_BODY = 1;

		/// <summary>
		/// 2. ボス部位+退避不能
		/// </summary>
		public const byte NPC_TYPE_BOSS_REGION_NO_SPARE = 2;

		/// <summary>
		/// 3. 雑魚+本体
		/// </summary>
		public const byte NPC_TYPE_LESSER_BODY = 3;

		/// <summary>
		/// 4. ボス部位+退避
		/// </summary>
		public const byte NPC_TYPE_BOSS_REGION_WITH_SPARE = 4;


		/// <summary>
		/// 0. 無し
		/// </summary>
		public const byte SHIELD_END_NONE = 0;

		/// <summary>
		/// 1. プレイヤー中央カウンター
		/// </summary>
		public const byte SHIELD_END_PLAYER_CENTER_COUNTER = 1;

		/// <summary>
		/// 2. プレイヤー左レーンカウンター
		/// </summary>
		public const byte SHIELD_END_PLAYER_LEFT_COUNTER = 2;

		/// <summary>
		/// 3. プレイヤー右レーンカウンター
		/// </summary>
		public const byte SHIELD_END_PLAYER_RIGHT_COUNTER = 3;

		/// <summary>
		/// 4. プレイヤーチャージ攻撃
		/// </summary>
		public const byte SHIELD_END_PLAYER_TIER = 4;

		/// <summary>
		/// 5. プレイヤー溜め攻撃（BOSSのチャージ攻撃を受けた時）
		/// </summary>
		public const byte SHIELD_END_PLAYER_CHARGE = 5;

		/// <summary>
		/// 6. プレイヤー中央通常攻撃
		/// </summary>
		public const byte SHIELD_END_PLAYER_CENTER_ATTACK = 6;

		/// <summary>
		/// 7. プレイヤー左レーン通常攻撃
		/// </summary>
		public const byte SHIELD_END_PLAYER_LEFT_ATTACK = 7;

		/// <summary>
		/// 8. プレイヤー中央右レーン通常攻撃
		/// </summary>
		public const byte SHIELD_END_PLAYER_RIGHT_ATTACK = 8;

		/// <summary>
		/// 9. エネミー中央列1スキル攻撃
		/// </summary>
		public const byte SHIELD_END_ENEMY_CENTER_1_ATTACK = 9;

		/// <summary>
		/// 10. エネミー中央列2スキル攻撃
		/// </summary>
		public const byte SHIELD_END_ENEMY_CENTER_2_ATTACK = 10;

		/// <summary>
		/// 11. エネミー中央列3スキル攻撃
		/// </summary>
		public const byte SHIELD_END_ENEMY_CENTER_3_ATTACK = 11;

		/// <summary>
		/// 12. エネミー左列4スキル攻撃
		/// </summary>
		public const byte SHIELD_END_ENEMY_LEFT_4_ATTACK = 12;

		/// <summary>
		/// 13. エネミー左列5スキル攻撃
		/// </summary>
		public const byte SHIELD_END_ENEMY_LEFT_5_ATTACK = 13;

		/// <summary>
		/// 14. エネミー左列6スキル攻撃
		/// </summary>
		public const byte SHIELD_END_ENEMY_LEFT_6_ATTACK = 14;

		/// <summary>
		/// 15. エネミー右列7スキル攻撃
		/// </summary>
		public const byte SHIELD_END_ENEMY_RIGHT_7_ATTACK = 15;

		/// <summary>
		/// 16. エネミー右列8スキル攻撃
		/// </summary>
		public const byte SHIELD_END_ENEMY_RIGHT_8_ATTACK = 16;

		/// <summary>
		/// 17. エネミー右列9スキル攻撃
		/// </summary>
		public const byte SHIELD_END_ENEMY_RIGHT_9_ATTACK = 17;

		/// <summary>
		/// 18. エネミー追撃攻撃
		/// </summary>
		public const byte SHIELD_END_ENEMY_COMBO = 18;

		/// <summary>
		/// 19. エネミー中央カウンター
		/// </summary>
		public const byte SHIELD_END_ENEMY_CENTER_COUNTER = 19;

		/// <summary>
		/// 20. エネミー左レーンカウンター
		/// </summary>
		public const byte SHIELD_END_ENEMY_LEFT_COUNTER = 20;

		/// <summary>
		/// 21. エネミー右レーンカウンター
		/// </summary>
		public const byte SHIELD_END_ENEMY_RIGHT_COUNTER = 21;

		/// <summary>
		/// 22. エネミーチャージ攻撃
		/// </summary>
		public const byte SHIELD_END_ENEMY_TIER_COUNTER = 22;

		/// <summary>
		/// 23. エネミー溜め攻撃（BOSSのチャージ攻撃を受けた時）
		/// </summary>
		public const byte SHIELD_END_ENEMY_CHARGE_COUNTER = 23;


		//==============================================================
		// other
		//==============================================================
		/// <summary>
		/// バフ上限数. もう勝手に決まっているのでConstsに定義だけしておく
		/// 合算とかされないので小さいのが嫌とかあってもバフを直して数合わせ
		/// </summary>
		public const byte BUFF_MAX = 4;


		/// <summary>
		/// デバフ上限数. もう勝手に決まっているのでConstsに定義だけしておく
		/// 合算とかされないので小さいのが嫌とかあってもバフを直して数合わせ
		/// </summary>
		public const byte DEBUFF_MAX = 4;

		/// <summary>
		/// エネミーの体力上限1600万. totalとか計算すると溢れるユニオンレイドとか超える値を採用した
		/// </summary>
		public const uint HP_MAX_ENEMY = 16777215;

		/// <summary>
		/// シナリオレイドのタンクが持つかも知れない体力上限
		/// 本当はselfの現在値を返却しないといけない
		/// </summary>
		public const uint HP_MAX_CHARACTER = 99999;

		/// <summary>
		/// HP最小値. HP減らすなと治すだけでHP<br/>
		/// </summary>
		public const uint HP_MIN = 1;

		/// <summary>
		/// 攻撃最大値. 攻撃はステータス演算でしか値を変えないから基本使わないかも
		/// </summary>
		public const uint ATK_MAX = 99999;

		/// <summary>
		/// 攻撃最小値
		/// </summary>
		public const uint ATK_MIN = 1;

		/// <summary>
		/// 防御最大値. 防御はステータス演算でしか値を変えないから基本使わないかも
		/// </summary>
		public const uint DEF_MAX = 99999;

		/// <summary>
		/// 防御最小値
		/// </summary>
		public const uint DEF_MIN = 1;

		/// <summary>
		/// 命中最大値. 基本使わないかも
		/// </summary>
		public const ushort ACCURACY_MAX = 9999;

		/// <summary>
		/// 命中最小値
		/// </summary>
		public const ushort ACCURACY_MIN = 1;

		/// <summary>
		/// 回避最大値. 基本使わないかも
		/// </summary>
		public const ushort EVASION_MAX = 9999;

		/// <summary>
		/// 回避最小値
		/// </summary>
		public const ushort EVASION_MIN = 1;

		/// <summary>
		/// クリティカル最大値. 基本使わないかも
		/// </summary>
		public const ushort CRITICAL_MAX = 9999;

		/// <summary>
		/// クリティカル最小値
		/// </summary>
		public const ushort CRITICAL_MIN = 1;


		/// <summary>
		/// クリティカルダメージ確率最大値. 基本使わないかも
		/// </summary>
		public const ushort CRITICAL_DAMAGE_PROBABILITY_MAX = 9999;

		/// <summary>
		/// クリティカルダメージ確率最小値
		/// </summary>
		public const ushort CRITICAL_DAMAGE_PROBABILITY_MIN = 0;



		/// <summary>
		/// 特技最大値. 基本使わないかも
		/// </summary>
		public const ushort TECHNIQUE_MAX = 9999;

		/// <summary>
		/// 特技最小値
		/// </summary>
		public const ushort TECHNIQUE_MIN = 1;

		/// <summary>
		/// 技巧最大値. 基本使わないかも
		/// </summary>
		public const ushort TECHNIQUE_ACCURACY_MAX = 9999;

		/// <summary>
		/// 技巧最小値
		/// </summary>
		public const ushort TECHNIQUE_ACCURACY_MIN = 1;

		/// <summary>
		/// 属性最大値. 基本使わないかも
		/// </summary>
		public const ushort ELEMENT_MAX = 9999;

		/// <summary>
		/// 属性最小値
		/// </summary>
		public const ushort ELEMENT_MIN = 1;

		/// <summary>
		/// 0: スキル無し
		/// </summary>
		public const byte EFFECT_TYPE_NONE = 0;

		/// <summary>
		/// 1: 直接攻撃
		/// </summary>
		public const byte EFFECT_TYPE_DIRECT_DAMAGE = 1;

		/// <summary>
		/// 10: 出血
		/// </summary>
		public const byte EFFECT_TYPE_BLEED = 10;

		/// <summary>
		/// 20: 毒
		/// </summary>
		public const byte EFFECT_TYPE_POISON = 20;

		/// <summary>
		/// 30: 直接回復
		/// </summary>
		public const byte EFFECT_TYPE_DIRECT_HEAL = 30;

		/// <summary>
		/// 40: 持続回復
		/// </summary>
		public const byte EFFECT_TYPE_HEAL_OVER_TIME = 40;

		/// <summary>
		/// 50: 蘇生
		/// </summary>
		public const byte EFFECT_TYPE_REBIRTH = 50;

		/// <summary>
		/// 52. DOT解除
		/// </summary>
		public const byte EFFECT_TYPE_DOT_OFF = 52;

		/// <summary>
		/// 53. 状態異常解除
		/// </summary>
		public const byte EFFECT_TYPE_ABNORMAL_OFF = 53;

		/// <summary>
		/// 54. 能力デバフ解除
		/// </summary>
		public const byte EFFECT_TYPE_STATUS_DEBUFF_OFF = 54;

		/// <summary>
		/// 55. 属性デバフ解除
		/// </summary>
		public const byte EFFECT_TYPE_ELEMENT_DEBUFF_OFF = 55;

		/// <summary>
		/// 58. デバフ全解除. 常に同じ状態じゃないなら此奴を使うのはどこも無理かも
		/// </summary>
		public const byte EFFECT_TYPE_ALL_DEBUFF_OFF = 58;

		/// <summary>
		/// 60: 挑発ON
		/// </summary>
		public const byte EFFECT_TYPE_TAUNT_ON = 60;

		/// <summary>
		/// 61: 魅了
		/// </summary>
		public const byte EFFECT_TYPE_CONVERSION = 61;

		/// <summary>
		/// 62: 睡眠
		/// </summary>
		public const byte EFFECT_TYPE_SLEEP_ON = 62;

		/// <summary>
		/// 63: スタン
		/// </summary>
		public const byte EFFECT_TYPE_STUN_ON = 63;

		/// <summary>
		/// 64: 気化
		/// </summary>
		public const byte EFFECT_TYPE_VAPORIZE = 64;

		/// <summary>
		/// 65: 疲労
		/// </summary>
		public const byte EFFECT_TYPE_TIREDNESS = 65;

		/// <summary>
		/// 66. ステータスバフ解除
		/// </summary>
		public const byte EFFECT_TYPE_STATUS_BUFF_OFF = 66;

		/// <summary>
		/// 67. 属性バフ解除
		/// </summary>
		public const byte EFFECT_TYPE_ELEMENT_BUFF_OFF = 67;

		/// <summary>
		/// 68. HOT解除
		/// </summary>
		public const byte EFFECT_TYPE_HOT_OFF = 68;

		/// <summary>
		/// 69: 疲労蓄積
		/// </summary>
		public const byte EFFECT_TYPE_TIREDNESS_OF_TIME = 69;
		
		/// <summary>
		/// 70: 防御シールド
		/// </summary>
		public const byte EFFECT_TYPE_SHIELD_PROTECT = 70;

		/// <summary>
		/// 71: 蘇生シールド
		/// </summary>
		public const byte EFFECT_TYPE_SHIELD_REBIRTH = 71;

		/// <summary>
		/// 72: 反撃シールド
		/// </summary>
		public const byte EFFECT_TYPE_SHIELD_COUNTER = 72;

		/// <summary>
		/// 73: 回復シールド
		/// </summary>
		public const byte EFFECT_TYPE_SHIELD_HEAL = 73;

		/// <summary>
		/// 74: 持続ダメシールド
		/// </summary>
		public const byte EFFECT_TYPE_SHIELD_DOT = 74;

		/// <summary>
		/// 75: 状態異常シールド
		/// </summary>
		public const byte EFFECT_TYPE_SHIELD_ABNORMAL = 75;

		/// <summary>
		///  76: スタンシールド
		/// </summary>
		public const byte EFFECT_TYPE_SHIELD_STUN = 76;

		/// <summary>
		/// 80: パーティガード
		/// 守護効果
		/// </summary>
		public const byte EFFECT_TYPE_PARTY_GUARD = 80;

		/// <summary>
		/// 81: レイドガード
		/// 守護効果
		/// </summary>
		public const byte EFFECT_TYPE_RAID_GUARD = 81;

		/// <summary>
		/// 100. 最大HPアップ
		/// </summary>
		public const byte EFFECT_TYPE_MAX_HP_UP = 100;

		/// <summary>
		/// 101. 攻撃アップ
		/// </summary>
		public const byte EFFECT_TYPE_ATK_UP = 101;

		/// <summary>
		/// 102. 防御アップ
		/// </summary>
		public const byte EFFECT_TYPE_DEF_UP = 102;

		/// <summary>
		/// 103. 命中アップ
		/// </summary>
		public const byte EFFECT_TYPE_ACCURACY_UP = 103;

		/// <summary>
		/// 104. 回避アップ
		/// </summary>
		public const byte EFFECT_TYPE_EVASION_UP = 104;

		/// <summary>
		/// 105. クリティカルアップ
		/// </summary>
		public const byte EFFECT_TYPE_CRITICAL_UP = 105;

		/// <summary>
		/// 106. クリティカルダメージ増減アップ
		/// </summary>
		public const byte EFFECT_TYPE_CRITICAL_DAMAGE_PROBABILITY_UP = 106;

		/// <summary>
		/// 107. 特技アップ
		/// </summary>
		public const byte EFFECT_TYPE_TECHNIQUE_UP = 107;

		/// <summary>
		/// 109. 火属性アップ
		/// </summary>
		public const byte EFFECT_TYPE_FIRE_UP = 109;

		/// <summary>
		/// 110. 水属性アップ
		/// </summary>
		public const byte EFFECT_TYPE_WATER_UP = 110;

		/// <summary>
		/// 111. 樹属性アップ
		/// </summary>
		public const byte EFFECT_TYPE_TREE_UP = 111;

		/// <summary>
		/// 112. 光属性アップ
		/// </summary>
		public const byte EFFECT_TYPE_LIGHT_UP = 112;

		/// <summary>
		/// 113. 闇属性アップ
		/// </summary>
		public const byte EFFECT_TYPE_DARK_UP = 113;

		/// <summary>
		/// 120. 最大HPダウン
		/// </summary>
		public const byte EFFECT_TYPE_MAX_HP_DOWN = 120;

		/// <summary>
		/// 121. 攻撃ダウン
		/// </summary>
		public const byte EFFECT_TYPE_ATK_DOWN = 121;

		/// <summary>
		/// 122. 防御ダウン
		/// </summary>
		public const byte EFFECT_TYPE_DEF_DOWN = 122;

		/// <summary>
		/// 123. 命中ダウン
		/// </summary>
		public const byte EFFECT_TYPE_ACCURACY_DOWN = 123;

		/// <summary>
		/// 124. 回避ダウン
		/// </summary>
		public const byte EFFECT_TYPE_EVASION_DOWN = 124;

		/// <summary>
		/// 125. クリティカルダウン
		/// </summary>
		public const byte EFFECT_TYPE_CRITICAL_DOWN = 125;

		/// <summary>
		/// 126. クリティカルダメージ増減ダウン
		/// </summary>
		public const byte EFFECT_TYPE_CRITICAL_DAMAGE_PROBABILITY_DOWN = 126;

		/// <summary>
		/// 127. 特技ダウン
		/// </summary>
		public const byte EFFECT_TYPE_TECHNIQUE_DOWN = 127;

		/// <summary>
		/// 129. 火属性ダウン
		/// </summary>
		public const byte EFFECT_TYPE_FIRE_DOWN = 129;

		/// <summary>
		/// 130. 水属性ダウン
		/// </summary>
		public const byte EFFECT_TYPE_WATER_DOWN = 130;

		/// <summary>
		/// 131. 樹属性ダウン
		/// </summary>
		public const byte EFFECT_TYPE_TREE_DOWN = 131;

		/// <summary>
		/// 132. 光属性ダウン
		/// </summary>
		public const byte EFFECT_TYPE_LIGHT_DOWN = 132;

		/// <summary>
		/// 133. 闇属性ダウン
		/// </summary>
		public const byte EFFECT_TYPE_DARK_DOWN = 133;

		/// <summary>
		/// 140: 回復封じ.
		/// 被回復回復禁止
		/// </summary>
		public const byte EFFECT_TYPE_BLOCK_HEAL = 140;

		/// <summary>
		/// 141: 重み腐らせ.
		/// 弱点連続減少
		/// </summary>
		public const byte EFFECT_TYPE_WEAKNESS_DOWN = 141;

		/// <summary>
		/// 142. バフ消し効果
		/// </summary>
		public const byte EFFECT_TYPE_ALL_BUFF_OFF = 142;

		/// <summary>
		/// 150: 憤怒効果
		/// 直接回復計算割合を減少させる
		/// </summary>
		public const byte EFFECT_TYPE_RUSHBOAR_ANGER = 150;

		/// <summary>
		/// 251: 重複による効果なし. 独自
		/// </summary>
		public const byte EFFECT_TYPE_DUPLICATE = 251;

		/// <summary>
		/// 252: 中和による効果なし. 独自
		/// </summary>
		public const byte EFFECT_TYPE_RESISTANT = 252;

		/// <summary>
		/// 253: クリティカル. 独自
		/// </summary>
		public const byte EFFECT_TYPE_CRITICAL = 253;

		/// <summary>
		/// 254: 回避. 独自
		/// </summary>
		public const byte EFFECT_TYPE_MISS = 254;

		/// <summary>
		/// 255: エラー(外部)リソース無. 独自
		/// </summary>
		public const byte EFFECT_TYPE_INVALID = 255;

		/// <summary>
		/// 1. 死亡・蘇生
		/// </summary>
		public const byte GROUP_REBIRTH = 1;

		/// <summary>
		/// 説明は<see cref="GROUP_REBIRTH"/>参照.
		/// </summary>
		public const byte GROUP_BUFF_AND_HEAL = 2;

		/// <summary>
		/// 説明は<see cref="GROUP_REBIRTH"/>参照.
		/// </summary>
		public const byte GROUP_TAUNT_AND_CONVERSION = 3;

		/// <summary>
		/// 説明は<see cref="GROUP_REBIRTH"/>参照.
		/// </summary>
		public const byte GROUP_GUARD = 4;

		/// <summary>
		/// 説明は<see cref="GROUP_REBIRTH"/>参照.
		/// </summary>
		public const byte GROUP_SHIELD = 5;

		/// <summary>
		/// 説明は<see cref="GROUP_REBIRTH"/>参照.
		/// </summary>
		public const byte GROUP_DEBUFF = 6;

		/// <summary>
		/// 説明は<see cref="GROUP_REBIRTH"/>参照.
		/// </summary>
		public const byte GROUP_SLEEP_AND_STUN = 7;

		/// <summary>
		/// 説明は<see cref="GROUP_REBIRTH"/>参照.
		/// </summary>
		public const byte GROUP_ATTACK = 8;


		/// <summary>
		/// 164. 持続ダメHoT
		/// </summary>
		public const byte GROUP_DOT_AND_HOT = 164;

		/// <summary>
		/// 165. ボスカウンター
		/// </summary>
		public const byte GROUP_BOSS_COUNTER = 165;

		/// <summary>
		/// 166. ボスチャージ
		/// </summary>
		public const byte GROUP_BOSS_CHARGE = 166;

		/// <summary>
		/// 167. ボス通常攻撃中央
		/// </summary>
		public const byte GROUP_BOSS_ATTACK_CENTER = 167;

		/// <summary>
		/// 168. ボス通常攻撃左
		/// </summary>
		public const byte GROUP_BOSS_ATTACK_LEFT = 168;

		/// <summary>
		/// 169. ボス通常攻撃右
		/// </summary>
		public const byte GROUP_BOSS_ATTACK_RIGHT = 169;

		/// <summary>
		/// 170. ボス溜め攻撃
		/// </summary>
		public const byte GROUP_BOSS_TIER = 170;


		///<summary>
		///マスタリSP2に該当するもの。
		/// </summary>
		public const ushort CONFIG_LUTE_DIRECT_HEAL_1_TO_2 = 0xE400;
	}
}
