/*
 * Unit-level types: callbacks a unit fires for attack hits, effects, camera shakes and shots, plus
 * enums for enemy and player marks, lanes, model nodes, motions, unit states and weakness results.
 * Several enums pin values explicitly, so the number gaps between groups hold no members.
 */
namespace LANRIVEX.Units{

	public delegate void ExecAtkHitCallback();
	public delegate void ExecEffectCallback( ushort effectid, EffectScale scale );
	public delegate void ExecShakeCallback( Task.eCAMERASHAKE shakeid );
	public delegate void ExecShotCallback( float impacttime ); // 射撃系ミサイル
	public delegate void ExecShotImpactCallback();

	public enum eENEMY_MASK : byte
	{
		NONE,
		ANGER,
		STRENGTH,
		DEFENCE,
		MODE_KNIGHT,
		MODE_HUNTER,
		MODE_HEALER,
	}

	public enum eHAIRTYPE : byte {
		DFLT,
		FULL,
		HALF
	}

	//どのレーンにいるか
	public enum eLANETYPE : byte {
		NONE,   //どこにもいない
		CENTER, //レーン1
		LEFT,   //レーン2
		RIGHT,  //レーン3
		/// <summary>
		/// BOSS is 4, matching eUILANE.
		/// </summary>
		BOSS,	//ボス専用
	}

	public enum eMODELNODES {
		REGION,
		HEAD,
		FOOT,
		BODY,
		REGION_TARGET,
		PROJECTILE_LAUNCH,//飛び道具の発射位置
		WEAPON_SHOT1, // 射撃系攻撃
		WEAPON_SHOT2, // 射撃系攻撃
		WEAPON_SHOT3, // 射撃系攻撃
		WEAPON_SHOT4, // 射撃系攻撃
	}

	public enum eNPCTYPE : byte {
		NONE,
		BOSS,
		REGION,
		LESSER,
		REGION_SPARE,
	}

	//プレイヤーのマーク
	public enum ePLAYER_MASK : byte {
		NONE,

		//汎用マーク(ステータス変化マーク)

		UP,         //ステータスアップ、バフ系
		DOWN,       //ステータスダウン、デバフ系

		BET_THIRD,  //賭け戦闘向け
		BET_SECOND,
		BET_FIRST,

		DOWN_POISON, //継続ダメ
		DOWN_BLOOD,  //継続ダメ

		//汎用マーク(シールドマーク)
		
		//以下はシールド系

		SHIELD_REBIRTH = 8,	// 復帰
		SHIELD_DOT,			// 継続ダメージ
		SHIELD_ABNORMAL,	// 異常
		SHIELD_STUN,		// スタン、睡眠
		SHIELD_COUNTER,		// カウンター
		SHIELD_HEAL,		// 回復
		SHIELD_DEFENSE,		// 防御
	}

	public enum eREACHLANE : byte {
		NONE,
		CENTER,
		LEFT,
		RIGHT,
		WHOLE,
		CENTER_LEFT,
		CENTER_RIGHT,
		LEFT_RIGHT,
	}

	public enum eUNITMOTION : byte {
		//戦闘
		FIGHTING = 0,//構え
		FAINT,//怯み
		ANGRY,//激怒
		TIRED,//疲弊
		DEFENSE,//防御
		IDLE,//棒立ち
		WIN_IDLE,//勝利時直立
		DEADPOSE,//倒れた状態

		//戦闘以外
		DAMAGE = 10,//ダメージを受けた
		KNOCKOUT,//気絶に入る時モーション
		DOWN,//気絶
		FINISHDAMAGE,//気絶から起き上がる
		DIE,
		SPAWN,//出現
		WIN,//勝利
		ESCAPE = 19, // 逃げていく

		WALK = 20,//歩き(ボス戦でスポーンするときに使う)
		BRAKE = 21,//急停止
		WALKSTART = 22,//歩き開始
		TURNR = 23,//右を振り返る
		TURNL = 24,//左を振り返る

		//ロビー
		LOBBYIDLE = 50,//棒立ち
		LOBBYWALK = 51,//歩き
		GREETING = 52,
		HAPPY = 53,
		BYEBYE = 54,
		STAMP = 55,
		LOBBYMAX = 100,//ロビーの最大値

		//スキル用
		//  汎用
		PATK = 101,
		MATK = 102,
		HEAL = 103,
		GUARDIN = 104,
		GUARDOUT = 105,
		ABNORMAL = 106,
		UNARMED = 107,
		FINISHBLOW = 110,
		PATKPOSE = 111,
		MATKPOSE = 112,
		HEALPOSE = 113,
		GUARDPOSE = 114,
		ABNORMALPOSE = 116,
		UNARMEDPOSE = 117,
		COMBOPOSE = 120,
		COMBOSKILL1 = 121,
		COMBOSKILL2 = 122,
		COMBOSKILL3 = 123,
		COMBOSKILLBLOW = 124,
		COMBOSKILLDAMAGE = 125,
		RAIDGUARDIN1 = 126,
		RAIDGUARDIN2 = 127,
		RAIDGUARDOUT1 = 128,
		RAIDGUARDOUT2 = 129,

		//1種類ごとにキャラクター毎の決まったモーションを参照する必要がある
		DIRECTSKILLA = 130,
		DIRECTSKILLB = 131,
		DIRECTSKILLC = 132,
		DIRECTSKILLD = 133,
		DIRECTSKILLE = 134,
		DIRECTSKILLF = 135,
		DIRECTSKILLG = 136,
		DIRECTSKILLH = 137,
		DIRECTSKILLI = 138,
		DIRECTSKILLJ = 139,

		//1種類ごとにキャラクター毎の決まったモーションを参照する必要がある
		CHARGESKILLA = 140,
		CHARGESKILLB = 141,
		CHARGESKILLC = 142,
		CHARGESKILLD = 143,
		CHARGESKILLE = 144,
		CHARGESKILLF = 145,
		CHARGESKILLG = 146,
		CHARGESKILLH = 147,
		CHARGESKILLI = 148,
		CHARGESKILLJ = 149,
		CHARGEA = 150,
		CHARGEB = 151,
		CHARGEC = 152,
		CHARGED = 153,
		CHARGEE = 154,
		CHARGEF = 155,
		CHARGEG = 156,
		CHARGEH = 157,
		CHARGEI = 158,
		CHARGEJ = 159,

		//ユニークスキル
		//1種類ごとにキャラクター毎の決まったモーションを参照する必要がある
		UNIQUEA = 200,
		UNIQUEB = 201,
		UNIQUEC = 202,
		UNIQUED = 203,
		UNIQUEE = 204,
		UNIQUEF = 205,
		UNIQUEG = 206,
		UNIQUEH = 207,
		UNIQUEI = 208,
		UNIQUEJ = 209,
		UNIQUEK = 210,
		UNIQUEL = 211,
		UNIQUEM = 212,
		UNIQUEN = 213,
		UNIQUEO = 214,
		UNIQUEP = 215,
		UNIQUEQ = 216,
		UNIQUER = 217,
		UNIQUES = 218,
		UNIQUET = 219,
		UNIQUEU = 220,

		/// <summary>
		/// 255 is the largest byte, so no motion value can exceed it.
		/// </summary>
		MOTION_MAX = 255,
	}

	public enum eUNITSTATE : byte {
		PREPARE,
		WAITING,
		SPAWN,
		IDLE,
		DYING,
		DEAD,
		EXPIRE,

		GUARDIN,
		RAIDGUARDIN,//レイドガードボタン押下
		RAIDGUARDROTATE,//レイドガード時の回転状態
		RAIDGUARDOUT,
		FAINTSTART,
		REPLACE_PARTS,
		MOVE_BACKTOFRONT,//やられたキャラと入れ替わるスキルの実行中
		PATKWAIT,//ラグ対策。物理スキルで攻撃タイミングが来ているにも関わらず前方隊がまだ攻撃していない場合はウェイトさせる
		LOBBY_EMOTION,
	}




	public enum eWEAKNESSSTAT : byte {
		NONE,
		/// <summary>
		/// NONE, DEAD and PROTECT are 0 to 2; HARD, NORMAL and WEAK are 3 to 5; VITAL and FATAL are
		/// 6 and 7.
		/// </summary>
		DEAD,	//死亡状態
		PROTECT,//無敵
		/*ダメージ比率が変わるもの*/
		HARD,//耐性あり
		NORMAL,//通常
		WEAK,//弱点
		/*ダメージ比率が変わるもの*/
		VITAL,//急所ヒット
		FATAL,//致命的なヒット
	}
}
