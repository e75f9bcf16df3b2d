using UnityEngine;
using System;
using LANRIVEX;
using LANRIVEX.Api;

/// <summary>
/// Holds game-wide constants and the login details in static fields, so every value here is shared
/// by the whole process and lives as long as it does.
/// </summary>
public static class C
{
	/// <summary>アセットバンドルファイルのキャッシュ最大サイズ</summary>
	public const long ASSET_BUNDLE_MAX_CACHE_SIZE					 = (long)500 * 1024 * 1024; // 500MB

	/// <summary>BGM: ロビー</summary>
	public const ushort SOUND_BGM_LOBBY								 = 1;
	/// <summary>BGM: 戦闘リザルト</summary>
	public const ushort SOUND_BGM_BATTLE_RESULT						 = 5;
	/// <summary>BGM: 起動時ローディング</summary>
	public const ushort SOUND_BGM_STARTUP_LOADING					 = 6;
	/// <summary>BGM: ガチャ演出</summary>
	public const ushort SOUND_BGM_GACHA								 = 9;

	/// <summary>SE: 汎用効果音 OK</summary>
	public const ushort SOUND_SE_OK									 = 1000;
	/// <summary>SE: 汎用効果音 キャンセル</summary>
	public const ushort SOUND_SE_CANCEL								 = 1001;
	/// <summary>SE: 汎用効果音 ボタン押下</summary>
	public const ushort SOUND_SE_PUSH								 = 1002;
	/// <summary>SE: 汎用効果音 アイテム入手</summary>
	public const ushort SOUND_SE_ITEMGET							 = 1003;
	/// <summary>SE: 汎用効果音 装備強化レベルアップ</summary>
	public const ushort SOUND_SE_EQUIP_LEVELUP						 = 1004;
	/// <summary>SE: 汎用効果音 装備強化経験値獲得</summary>
	public const ushort SOUND_SE_EQUIP_EXPGET						 = 1005;
	/// <summary>SE: 汎用効果音 ガチャ演出終了分瀬</summary>
	public const ushort SOUND_SE_GACHA_END_MOVIE					 = 1013;
	/// <summary>SE: 汎用効果音 ガチャ演出 獲得</summary>
	public const ushort SOUND_SE_GACHA_GET_ITEM						 = 1014;
	/// <summary>SE: 汎用効果音 ガチャ演出 無料時/ノーマルガシャ時</summary>
	public const ushort SOUND_SE_GACHA_FREE_NORMAL					 = 1022;
	/// <summary>SE: 汎用効果音 ガチャ演出 無料時/レアガシャ時</summary>
	public const ushort SOUND_SE_GACHA_FREE_RARE					 = 1023;
	/// <summary>SE: 汎用効果音 ガチャ演出 無料時/SRガシャ時</summary>
	public const ushort SOUND_SE_GACHA_FREE_SRARE					 = 1024;
	/// <summary>SE: 汎用効果音 ガチャ演出 有料時/ノーマルガシャ時</summary>
	public const ushort SOUND_SE_GACHA_NORMAL						 = 1019;
	/// <summary>SE: 汎用効果音 ガチャ演出 有料時/レアガシャ時</summary>
	public const ushort SOUND_SE_GACHA_RARE							 = 1020;
	/// <summary>SE: 汎用効果音 ガチャ演出 有料時/SRガシャ時</summary>
	public const ushort SOUND_SE_GACHA_SRARE						 = 1021;

	/// <summary>SE: 戦闘 ターン開始</summary>
	public const ushort SOUND_SE_TURN_START							 = 2000;
	/// <summary>SE: 戦闘 アクション開始 A始動時</summary>
	public const ushort SOUND_SE_ACTION_A							 = 2001;
	/// <summary>SE: 戦闘 コマンド入力 Bottom予約入力時</summary>
	public const ushort SOUND_SE_COMMAND_RESERVED					 = 2002;
	/// <summary>SE: 戦闘 コマンド入力 Bottom確定時</summary>
	public const ushort SOUND_SE_COMMAND_DECIED						 = 2003;
	/// <summary>SE: 戦闘 コマンド入力 シャッフル開始時</summary>
	public const ushort SOUND_SE_COMMAND_SHUFFLE					 = 2005;
	/// <summary>SE: 戦闘 コマンド入力 開く/消える時</summary>
	public const ushort SOUND_SE_COMMAND_OPEN_CLOSE					 = 2006;
	/// <summary>SE: 戦闘 気絶時</summary>
	public const ushort SOUND_SE_FAINT								 = 2010;
	/// <summary>SE: 戦闘 部位破壊時</summary>
	public const ushort SOUND_SE_REGION_BREAK						 = 2011;
	/// <summary>SE: 戦闘 スキル演出 溜め時</summary>
	public const ushort SOUND_SE_CHARGE_SKILL_STANBY				 = 2012;
	/// <summary>SE: 戦闘 被弾/スキル演出 攻撃時</summary>
	public const ushort SOUND_SE_PLAYER_DAMAGED						 = 2013;
	/// <summary>SE: 戦闘 スキル演出 トライリンク状態を保持したまま攻撃</summary>
	public const ushort SOUND_SE_ITEM_IN_BAG						 = 2023;	// SE_TrilBtl_DischargePrivavanCombo に存在している音
	/// <summary>SE: 戦闘 スキル演出 味方の組み合わせがなくなった時</summary>
	public const ushort SOUND_SE_TLC_START							 = 2055;
	/// <summary>SE: 戦闘 ヒント 1ターンで勝てそうな時</summary>
	public const ushort SOUND_SE_TLC_SUCCESS						 = 2056;
	/// <summary>SE: 戦闘 ヒント 敵が倒せそうな組み合わせ</summary>
	public const ushort SOUND_SE_TLC_FAILE							 = 2060;

	/// <summary>SE: 効果音 起動時/和風用</summary>
	public const ushort SOUND_SE_TITLE								 = 3000;
	/// <summary>SE: 効果音 ガチャ演出 レアアイテム獲得</summary>
	public const ushort SOUND_SE_RARE_GET							 = 3001;
	/// <summary>SE: 効果音 ミッション受注/集計</summary>
	public const ushort SOUND_SE_MISSION_CLEAR						 = 3003;
	/// <summary>SE: 効果音 プレイヤーレベルアップ</summary>
	public const ushort SOUND_SE_LEVELUP							 = 3004;
	/// <summary>SE: 効果音 戦闘終了 勝利</summary>
	public const ushort SOUND_SE_WIN								 = 3005;
	/// <summary>SE: 効果音 戦闘終了 敗北</summary>
	public const ushort SOUND_SE_LOSE								 = 3006;

	/// <summary>ユニットが持つスキルパネルの最大数</summary>
	public const byte UNIT_SKILLPANEL_MAX							 = 2;
	/// <summary>チュートリアル／プレイヤーが使用できるスキルの最大数</summary>
	public const byte TUTORIAL_PLAYER_SKILLLIST_MAX					 = 2;
	/// <summary>プレイヤーが使用できるスキルの最大数</summary>
	public const byte PLAYER_SKILLLIST_MAX							 = 16;
	/// <summary>ユニットが持てるスキル数</summary>
	public const byte UNIT_SKILLLIST_MAX							 = 4;
	/// <summary>ユニットが持てる弱点の数</summary>
	public const byte UNIT_WEAKNESS_MAX								 = 4;
	/// <summary>敵属性パラメータの最大数</summary>
	public const byte TIER_WEAKNESS_STAT_MAX						 = 12;

	/// <summary>１ユーザーが持つキャラクターコード構造体の最大数</summary>
	public const byte CHARACTER_NUM_PER_USER						 = 3;
	/// <summary>キャラクターの識別に使用されるNPCIDの最大数</summary>
	public const byte CHARACTER_LOCALNPCID_MAX						 = 10;

	/// <summary>装備可能な武器数の最大</summary>
	public const byte CHARACTER_WEAPON_MAX							 = 4;
	/// <summary>装備可能なアクセサリ数の最大</summary>
	public const byte CHARACTER_ACCESSORY_MAX						 = 2;

	/// <summary>定義可能な恩恵効果の最大数</summary>
	public const byte UNIT_BUFF_MAX									 = 4;
	/// <summary>定義可能な不利益効果の最大数</summary>
	public const byte UNIT_DEBUFF_MAX								 = 4;
	/// <summary>ザコの識別に使用されるNPCIDの最大数</summary>
	public const byte ZAKO_LOCALNPCID_MAX							 = 41;

	/// <summary>戦闘設定：通常時の戦闘速度</summary>
	public const float BATTLE_NORMAL_SPEED							 = 1f;
	/// <summary>戦闘設定：敵初回時の戦闘速度</summary>
	public const float BATTLE_FIRST_SPEED							 = 1.5f;

	/// <summary>バトルコマンド(組み合わせ)を表示する上限数を指定するターン数</summary>
	public const byte SHOW_LIMIT_TURN								 = 3;

	/// <summary>戦闘設定：コマンド開始後にシャッフルが終了するまでにかかる時間</summary>
	public const float BATTLE_SHUFFLE_CLOSE_INTERVAL				 = 2.5f;

	/// <summary>戦闘設定：ターゲット指定でのゲージのデフォルト時間</summary>
	public const float TARGET_SELECT_GAUGE_DEFAULT					 = 8f;
	/// <summary>戦闘設定：コマンド入力時のゲージのデフォルト時間</summary>
	public const float COMMAND_INPUT_GAUGE_DEFAULT					 = 12f;

	/// <summary>戦闘設定：プレイヤー行動秒数</summary>
	public const float BATTLE_PLAYER_INPUT_INTERVAL					 = 12f;
	/// <summary>戦闘設定：GAMEOVER後の有効コンティニュー最大秒数</summary>
	public const float BATTLE_CONTINUE_TIME							 = 10f;

	/// <summary>戦闘設定：対人 ターゲット指定の最大秒数（GAMEOVER時のCONTINUE制限時間）</summary>
	public const float ARENA_TARGET_SELECT_TIME						 = 10f;
	/// <summary>戦闘設定：対人 コマンド入力の最大秒数</summary>
	public const float ARENA_COMMAND_INPUT_TIME						 = 14f;

	/// <summary>戦闘設定：通常攻撃と最後に発動したスキルのカットインは (n)秒間 画面に表示される</summary>
	public const float BATTLE_CUTIN_TIME							 = 2f;						// EpxBattleGroupCameraController.CUTIN_INTERVAL (false=2f, true=3f)
	/// <summary>戦闘設定：TLC準備OK時のカットインは (n)秒間 画面に表示される</summary>
	public const float BATTLE_TLC_CUTIN_TIME						 = 5f;						// EpxBattleGroupCameraController.TLC_POP_INTERVAL
	/// <summary>戦闘設定：対人の通常攻撃と最後に発動したスキルのカットインは (n)秒間 画面に表示される</summary>
	public const float BATTLE_ARENA_CUTIN_TIME						 = 5f;						// EpxBattleGroupCameraController.ARENA_CUTIN_INTERVAL
	/// <summary>戦闘設定：持続ダメージ・回復：読み込みの期限</summary>
	public const byte BATTLE_DOT_ENEMY_TO_PLAYER					 = 1;						// NyQuestPartyUnitGroupController.DOT_ENEMY_TO_PLAYER
	/// <summary>戦闘設定：持続ダメージ・回復：読み込みの期限</summary>
	public const byte BATTLE_DOT_PLAYER_TO_ENEMY					 = 2;						// NyQuestPartyUnitGroupController.DOT_PLAYER_TO_ENEMY
	/// <summary>戦闘設定：ザコ戦の初回コマンドインターバル</summary>
	public const float BATTLE_ZAKO_COMMAND_INTERVAL					 = 1.5f;					// NyQuestPartyUnitGroupController.BATTLE_ZAKO_COMMAND_INTERVAL
	/// <summary>戦闘設定：ボス戦の初回コマンドインターバル</summary>
	public const float BATTLE_BOSS_COMMAND_INTERVAL					 = 1.5f;					// NyQuestPartyUnitGroupController.BATTLE_BOSS_COMMAND_INTERVAL
	/// <summary>戦闘設定：対人の初回コマンドインターバル</summary>
	public const float BATTLE_ARENA_COMMAND_INTERVAL				 = 2.5f;					// NyQuestPartyUnitGroupController.BATTLE_ARENA_COMMAND_INTERVAL

	/// <summary>戦闘設定：初期コストの設定</summary>
	public const byte INITIAL_NOW_COST								 = 3;
	/// <summary>戦闘設定：コストの上限値</summary>
	public const byte LIMIT_MAX_COST								 = 10;					// 上限値を超えた場合は、cost/S、cost/Aにマージンが積まれる
	/// <summary>戦闘設定：掛け金上限</summary>
	public const byte BET_MAX										 = 3;

	/// <summary>戦闘設定：みんぽの提案ロックボーダー</summary>
	public const byte SUGGEST_LOCK_LEVEL							 = 10;

	/// <summary>戦闘設定：ボスタイアモードのしきい値</summary>
	public const byte BOSS_SUPER_TIREDUP_THRESHOLD					 = 20;
	/// <summary>戦闘設定：ボスタイアの上限</summary>
	public const byte BOSS_TIRED_MAX								 = 100;
	/// <summary>戦闘設定：コンボガイド解放レベル制御の値</summary>
	public const byte COMBOGUIDE_RELEASE_LEVEL						 = 10;

	/// <summary>ソウルスキルを使用できるPPの上限値</summary>
	public const byte PLAYERSKILL_MAX_COST							 = 6;
	/// <summary>トライリンク抽出のパーティ人数上限値</summary>
	public const byte PRIVAVAN_PLAYER_MAX							 = 3;
	/// <summary>シャッフルリロードターン数</summary>
	public const byte SHUFFLE_RELOAD_TURN							 = 3;							// シャッフルを待機せずコマンドを選択できるターン数
	/// <summary>戦闘のパーティメンバ最大数</summary>
	public const byte PLAYER_TEAM_MEMBER_MAX						 = 3;
	/// <summary>気絶値を撃破ボール回復値に割る数</summary>
	public const byte FAINTVALUE_TO_BALL_DIVIDERATE					 = 2;
	/// <summary>ボスダメージの割合</summary>
	public const float BOSS_DAMAGE_RATIO							 = 0.05f;
	/// <summary>撃破後エナジー加算の割合</summary>
	public const float OBELISK_DAMAGE_RATIO							 = 0.05f;
	/// <summary>チュートリアル用強制戦闘力</summary>
	public const uint TUTORIAL_TOTAL_POWER							 = 99999u;
	/// <summary>トライリンクの固定ダメージ値</summary>
	public const uint TUTORIAL_PRIVAVAN_DAMAGE						 = 99999u;

	/// <summary>カメラの移動スピード調整用</summary>
	public const float CAMERA_ANIMATION_SPEED						 = 0.6f;

	/// <summary>異常演出の BasicEffect ID スタン</summary>
	public const ushort ABNORMAL_STUN_EFFECT						 = 12401;
	/// <summary>異常演出の BasicEffect ID スリープ</summary>
	public const ushort ABNORMAL_SLEEP_EFFECT						 = 12369;
	/// <summary>異常演出の BasicEffect ID 挑発</summary>
	public const ushort ABNORMAL_TAUNT_EFFECT						 = 12433;
	/// <summary>異常演出の BasicEffect ID 毒</summary>
	public const ushort ABNORMAL_POISON_EFFECT						 = 12305;
	/// <summary>異常演出の BasicEffect ID 出血</summary>
	public const ushort ABNORMAL_BLEED_EFFECT						 = 12337;

	/// <summary>スキル演出の BasicEffect ID 守り寄贈中</summary>
	public const ushort SHIELD_PERFECT_EFFECT						 = 20500;
	/// <summary>スキル演出の BasicEffect ID 回復守り贈答中</summary>
	public const ushort SHIELD_REBIRTH_EFFECT						 = 20500;
	/// <summary>スキル演出の BasicEffect ID 攻撃守り返答中</summary>
	public const ushort SHIELD_COUNTER_EFFECT						 = 20564;
	/// <summary>スキル演出の BasicEffect ID 幸福守り寄贈中</summary>
	public const ushort SHIELD_HEAL_EFFECT							 = 20500;
	/// <summary>スキル演出の BasicEffect ID 痛み守り寄贈中</summary>
	public const ushort SHIELD_DOT_EFFECT							 = 20500;
	/// <summary>スキル演出の BasicEffect ID 拘束守り寄贈中</summary>
	public const ushort SHIELD_ABNORMAL_EFFECT						 = 20500;
	/// <summary>スキル演出の BasicEffect ID 阻害守り寄贈中</summary>
	public const ushort SHIELD_STUN_EFFECT							 = 20596;

	/// <summary>スキル演出の BasicEffect ID 守り返答被弾時 : 回復</summary>
	public const ushort SHIELD_REBIRTH_HIT_EFFECT					 = 8330;
	/// <summary>スキル演出の BasicEffect ID 守り返答被弾時 : カウンター</summary>
	public const ushort SHIELD_COUNTER_HIT_EFFECT					 = 41000;
	/// <summary>スキル演出の BasicEffect ID 守り返答被弾時 : 幸福（回復と同じ）</summary>
	public const ushort SHIELD_HEAL_HIT_EFFECT						 = 8200;
	/// <summary>スキル演出の BasicEffect ID 守り返答被弾時 : 阻害</summary>
	public const ushort SHIELD_STUN_HIT_EFFECT						 = 12392;

	/// <summary>スキル演出の BasicEffect ID イカヅチ编入</summary>
	public const ushort ELEMENT_FIRE_EFFECT							 = 4968;
	/// <summary>スキル演出の BasicEffect ID ミナモ编入</summary>
	public const ushort ELEMENT_WATER_EFFECT						 = 5000;
	/// <summary>スキル演出の BasicEffect ID ミドリ编入</summary>
	public const ushort ELEMENT_TREE_EFFECT							 = 5032;
	/// <summary>スキル演出の BasicEffect ID ヒガリ编入</summary>
	public const ushort ELEMENT_LIGHT_EFFECT						 = 5063;
	/// <summary>スキル演出の BasicEffect ID ヤミ编入</summary>
	public const ushort ELEMENT_DARK_EFFECT							 = 5096;

	/// <summary>ダウン時のエフェクトID</summary>
	public const ushort FAINT_EFFECT = 4145;

	/// <summary>覚醒のサブ装備の装着可能最大数</summary>
	public const byte SubEquipmentLimit = 20;
	/// <summary>魔晶のインベントリ上限</summary>
    public const int JewelInventoryLimitCount = 100;
	/// <summary>魔晶の装備ソケット数</summary>
    public const byte JEWEL_EQUIPMENT_SOCKET_MAX = 6;
	/// <summary>装備のクラス別ロードアウトセット数</summary>
	public const byte EQUIPMENT_SET_FOR_CLASS_MAX = 5;

	/// <summary>キャラクター名最大最小文字数</summary>
	public const int CHARACTER_NAME_STRING_MIN						 = 2;
	/// <summary>
	/// The name length must fall between the minimum above and this maximum, so 2 to 8 characters
	/// inclusive; keep the minimum no larger than the maximum.
	/// </summary>
	public const int CHARACTER_NAME_STRING_MAX						 = 8;
	/// <summary>キャラクター名最大行数</summary>
	public const int CHARACTER_NAME_LINE_MAX						 = 1;
	/// <summary>キャラクターあいさつ文最大文字数</summary>
	public const int CHARACTER_USER_COMMENT_STRING_MAX				 = 20;
	/// <summary>メッセージボックスの最大文字数</summary>
	public const int MESSAGE_BOX_MAX								 = 200;

	/// <summary>基準とする画面幅</summary>
	public const float DEFAULT_SCREEN_WIDTH							 = 640f;

	/// <summary>ポータルマッチング：matching_vacancy サポート バトル無しの部屋作成無しの部屋も含まれる</summary>
	public const byte PORTALMATCHING_ROOMLIST_PAGEITEMCOUNT_MAX		 = 10;
	/// <summary>ポータルマッチング：部屋番号が指定されていない時の初期テキスト</summary>
	public const string DEFAULT_ROOM_CODE							 = "00000";
	/// <summary>ポータルマッチング：部屋番号の採番数</summary>
	public const byte ROOM_CODE_DIGIT_MAX							 = 3;

	/// <summary>ポータルマッチング：リアルタイムチャットの表示時間</summary>
	public const float CHAT_DISP_TIME								 = 3f;

	/// <summary>覚醒：「装着しているサブ装備を全て外す」テキストID。</summary>
	public const uint RemoveAllSubEquipmentsTextId = 329681;
	/// <summary>共通テキスト「無し」</summary>
	public const uint EmptyEquipmentTextId = 105543;

	/// <summary>セミプロモーション資格を得る方法の公式サイト</summary>
	public const string SEMIPRO_OFFICIAL_URL						 = "https://game.example/preregister/";

	/// <summary>モデルの拡大モードの値</summary>
	public static float[] MODELSCALETYPE							 =
	{
		0.2F,
		0.4F,
		0.6F,
		0.8F,
		1.0F,
		1.2F,
		1.4F,
		1.6F,
		1.8F,
		2.0F,
		2.2F,
		2.4F,
		2.6F,
		2.8F,
		3.0F,
	};

	/// <summary>
	/// カメラを制御するゲームオブジェクトへのパス
	/// </summary>
	public static readonly string CAMERAGROUP_MAINCAMERA_PATH		 = "MainCameraPosition/DistanceCorrector/MainCamera";

	/// <summary>
	/// ローカルに保存したユーザ情報を読み込む
	/// </summary>
	/// <returns>ローカルにユーザ情報が存在するか</returns>
	public static bool LoadUserInformation()
	{
		// Each stored value is read from Registry and a null result becomes an empty string. After
		// loading, these fields are never null, and the comparisons below only need to check for
		// empty.
		loginCode = Registry.GetLoginCode_();
		// A missing login code counts the same as an empty one, and both make the device look like
		// a new user.
		C.loginCode = ( C.loginCode == null ? string.Empty : C.loginCode );

		// The password gets the same null-to-empty rule, so a partial save still reads as not
		// registered.
		C.password = Registry.GetPassword_();
		// The password field is left empty rather than null when nothing is stored.
		C.password = ( C.password == null ? string.Empty : C.password );

		// The confirmation code is the third of the three values that must all be present.
		C.confirmationCode = Registry.GetConfirmationCode_();
		// The confirmation code field is left empty rather than null when nothing is stored.
		C.confirmationCode = ( C.confirmationCode == null ? string.Empty : C.confirmationCode );

		// The result is true only when all three values are non-empty. If any one is missing, this
		// returns false and the caller treats the device as a fresh install.
		if ( C.loginCode == string.Empty
			|| C.password == string.Empty
			|| C.confirmationCode == string.Empty )
		{
			// 新規
			return false;
		}
		else
		{
			// ユーザ情報取得
			return true;
		}
	}
	/// <summary>
	/// These fields are set by LoadUserInformation and RegisterNewUserInformation, which the other
	/// static members read.
	/// </summary>
	public static string loginCode;
	/// <summary>
	/// An empty value here means no stored user. ClearUserInformation writes empty strings, not
	/// null.
	/// </summary>
	public static string password;
	/// <summary>
	/// This hash is not assigned by any method in this class.
	/// </summary>
	public static string passwordHash;
	/// <summary>
	/// The confirmation code must be non-empty, along with the login code and password, for a
	/// stored user to count as existing.
	/// </summary>
	public static string confirmationCode;
	/// <summary>セミプロモーションの終了日時</summary>
	public static DateTime SEMIPRO_END_DATE							 = new DateTime(2016, 06, 10, 13, 00, 00);

	/// <summary>
	/// 新規登録が完了したときの処理
	/// </summary>
	/// <param name='login_code'>ログインコード</param>
	/// <param name='password'>パスワード</param>
	/// <param name='confirmation_code'>確認コード</param>
	public static void RegisterNewUserInformation( string login_code, string password, string confirmation_code )
	{
		// ローカル変数への保存
		C.loginCode = login_code;
		// The parameter shadows the static field, so the qualifier C. is what makes this
		// assignment write the field instead of the argument.
		C.password = password;
		// The in-memory values are set before storage so that the Set calls below write exactly
		// these values.
		C.confirmationCode = confirmation_code;

		// レジストリ削除
		Registry.Delete_();

		// ローカルへの保存
		Registry.SetLoginCode_(C.loginCode);
		// Registry.Delete_ runs before these writes, so the stored set is replaced as a whole
		// rather than merged with old entries.
		Registry.SetPassword_(C.password);
		// Once this write is done, LoadUserInformation returns true only if all three arguments
		// were non-empty.
		Registry.SetConfirmationCode_(C.confirmationCode);
	}

	/// <summary>
	/// ユーザ情報をすべて削除する（初回起動時の動作となる）
	/// </summary>
	public static void ClearUserInformation()
	{
		// Passing three empty strings stores empty values, so a later LoadUserInformation call
		// returns false and the game starts as on first launch.
		RegisterNewUserInformation( string.Empty, string.Empty, string.Empty );

		// The link token and request headers are cleared after the stored values, so no earlier
		// identity is left for later requests.
		LinkAuth.ClearLinkAuthToken();
		// Headers are reset last so that nothing sent afterwards carries details from the cleared
		// user.
		WebRequestManager.ClearHeaders();
	}
}
