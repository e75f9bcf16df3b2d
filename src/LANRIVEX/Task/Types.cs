/*
 * Shared types for the task system: callbacks for chat, channel members, exteriors and channel
 * joins; the sub-state contract a task uses to step back; and enums for task kinds, cameras,
 * colours, stage loading and stage state. Nearly all these enums number members implicitly from 0,
 * so an insert shifts every later value. Several enums look alike but number differently.
 */
namespace LANRIVEX.Task {
	public delegate void ChannelMembersReceivedCallback(System.Collections.Generic.IList<string> memeberFriendCodes);
	public delegate void ChatMessageReceivedCallback(string friend_code, string name, uint hairCode, uint faceCode, string msg, eCHAT_MESSAGE_TYPE type, uint time);
	public delegate void ExteriorsReceivedCallback(System.Collections.Generic.IDictionary<string, Exterior> exteriors);

	/// <summary>
	/// Initialize supplies one value for each property. Its arguments put backedState before
	/// backMessageId, the reverse of the property order; both are ushort, so swapped arguments
	/// still compile.
	/// </summary>
	public interface ITaskSubState {
		TaskType TaskType { get; }
		ushort SubStateType { get; }
		ushort BackMessageId { get; }
		ushort BackedState { get; }
		void Initialize(TaskType type, ushort subType, ushort backedState, ushort backMessageId);
		void Back();
	}


	public delegate void OnJoinChannelDelegate(WebSocketClient webSocketClient);

	public struct SkillDetailWindowData
	{
		public LANRIVEX.Tables.Skill skill;
		public byte level;
	}

	/// <summary>
	/// Byte-backed with implicit values: None is 0 and PROCESS_HIGHT is 35. A task type inserted
	/// above PROCESS_HIGHT changes its number and the number of every member after it.
	/// </summary>
	public enum TaskType : byte
	{
		None,
		Broadcast,
		StartupTask,
		NetworkTask,
		LoadTask,
		ChatTask,
		TitleTask,
		StageTask,
		StageChangeTask,
		StartupBundleTask,
		CharacterMenuTask,
		CharacterEquipTask,
		HeaderFooterTask,
		ItemEnhance,
		ItemEvolve,
		ItemSell,
		EvolveItemInventory,
		JewelEnhancementTask,
		FeatureGuideTask,
		UnreadRewordTask,
		ArenaUnreadRewordTask,
		ResultTask,
		GachaTask,
		OptionTask,
		CommonUI,
		Background,
		CharacterCreateTask,
		QuestTask,
		LoginTask,
		ScenarioTask,
		StoreTask,
		DebugWindowTask,
		LoadingUITask,
		CompanyTask,
		ProfileCardTask,
		PROCESS_HIGHT,
		ItemFacility,
		EquipmentSetting,
		NoTouch,
	}

	/// <summary>
	/// PROCESS_HIGHT宛てのメッセージID
	/// </summary>
	public enum TaskHighId : ushort
	{
		/// <summary>
		/// OBSERBER is the only identifier, with the value 0.
		/// </summary>
		OBSERBER,
	}


	public enum eCAMERAINDEX {
		DEFAULT,
		RUN,
		BOSS_SPAWN,
		MEETING,
		WIN,
		LIKE,
		BOSS_DIE,
		TARGET,
		COMMAND,
		ATTACK,
		BOSS_ATTACK,
		BUFF_DEBUFF,
		SLEEP,
		GUARD,
		CHANGE,
		BREAK,
		FAINT_LOTTERY,
		FAINT_SUCCESS,
		CHARGE,
		CHARGE_ATTACK,
		NEW_COMER,
		COMBO,
	}

	public enum eCAMERASHAKE {
		NONE,
		SKILL_LIGHT_SHORT,
		SKILL_LIGHT_LONG,
		SKILL_MEDIUM_SHORT,
		SKILL_MEDIUM_LONG,
		SKILL_HEAVY_SHORT,
		SKILL_HEAVY_LONG,
		MOTION_LIGHT_SHORT,
		MOTION_LIGHT_LONG,
		MOTION_MEDIUM_SHORT,
		MOTION_MEDIUM_LONG,
		MOTION_HEAVY_SHORT,
		MOTION_HEAVY_LONG,
	}

	/// <summary>
	/// Blank lines between groups add no gaps: names are 0-4, lead log 5-7, region 8-10, region
	/// outlines 11-13, stamina 14-15 and the last group 16-19. The three region groups keep the
	/// same none, injured, dying order, so each state sits at the same offset from its group's
	/// first member.
	/// </summary>
	public enum eCOLORLIST : byte {
		NAME_CENTER,
		NAME_LEFT,
		NAME_RIGHT,
		NAME_BOSS,
		NAME_LESSER,

		LEADLOG_NONE,
		LEADLOG_NOTICE,
		LEADLOG_WARNING,

		REGION_NONE,
		REGION_INJURED,
		REGION_DYING,

		REGION_NONE_OUTLINE,
		REGION_INJURED_OUTLINE,
		REGION_DYING_OUTLINE,

		SUTAMINA_DEFAULT,
		SUTAMINA_ALERT,

		SCORE_WARNING,
		REGION_NONE_DIALOG,
		REGION_INJURD_DIALOG,
		REGION_DYING_DIALOG,
	}

	public enum eDIRECTIONSTATE : byte {
		NONE,
		MAP_MOVE_STANDBY,
		MAP_MOVE_START,
		MAP_MOVE_CAMERA,
		MAP_MOVE_END,
		STAGE_CHANGE_STANDBY,
		STAGE_CHANGE,
		BOSS_DEAD_START,
		BOSS_DEAD,
		WIN,
		LOSE,
		BOSS_SPAWN,
		BOSS_SPAWN_WIPE_CLOSE,
		BOSS_SPAWN_WIPE_OPEN,
		BOSS_SKILL_DEAL,
		ZAKO_SKILL_DEAL,
		BATTLE_SCENARIO_PLAY,
		GOOD_JOB,
	}

	public enum eEFFECTPOS : byte {
		NONE,
		NORMAL,
		REBIRTH,
		HEAL,
		GUARD,
	}

	public enum eGOBJID : byte {
		NONE,
		WORLD_ROOT,
		CAMERA_GROUP_ROOT,
		ENEMY_GROUP_ROOT,
		ENEMY_GROUP_ZAKOS,
		ENEMY_GROUP_CENTER,
		ENEMY_GROUP_LEFT,
		ENEMY_GROUP_RIGHT,
		ENEMY_GROUP_CL,
		ENEMY_GROUP_CR,
		ENEMY_GROUP_LR,
	}

	/// <summary>
	/// Lane keys are 0-2 and charge is 3, so each counter key is its lane key plus 4; for example,
	/// KEY_LANE2 is 1 and KEY_COUNTER_LANE2 is 5.
	/// </summary>
	public enum eGUARDCODE : byte {
		KEY_LANE1,
		KEY_LANE2,
		KEY_LANE3,
		KEY_CHARGE,
		KEY_COUNTER_LANE1,
		KEY_COUNTER_LANE2,
		KEY_COUNTER_LANE3,
	}

	/// <summary>
	/// This enum shares member names with eLANEINDEX but not values. GUARD exists only here, so
	/// LESSER_CENTER is 5 in this enum and 4 in eLANEINDEX.
	/// </summary>
	public enum eINTERVALINDEX {
		NORMAL,
		LESSER,
		GUARD,
		WIN,
		PHOTO,
		LESSER_CENTER,
		LESSER_LEFT,
		LESSER_RIGHT,
		LESSER_BETWEEN_CL,
		LESSER_BETWEEN_CR,
		LESSER_BETWEEN_LR,
		SPAWN_END,
		SPAWN_START,
	}

	/// <summary>
	/// TARGET_CENTER (12) exists only here. SPAWN_END and SPAWN_START are 10 and 11 here but 11 and
	/// 12 in eINTERVALINDEX.
	/// </summary>
	public enum eLANEINDEX {
		NORMAL,
		LESSER,
		WIN,
		PHOTO,
		LESSER_CENTER,
		LESSER_LEFT,
		LESSER_RIGHT,
		LESSER_BETWEEN_CL,
		LESSER_BETWEEN_CR,
		LESSER_BETWEEN_LR,
		SPAWN_END,
		SPAWN_START,
		TARGET_CENTER,
	}

	public enum ePHASETYPE : byte {
		NONE,
		ZAKO,
		BOSS,
		TUTORIAL_ZAKO,
		TUTORIAL_BOSS,
		TUTORIAL_QUEST_TO_CHARACTER,
		TUTORIAL_AUTOEQUIP,
		TUTORIAL_QUEST_TO_TRAINING,
		ARENA,
	}

	public enum ePHASE_TRANSITION : byte {
		NONE,
		TARGET_TO_COMMAND,
		COMMAND_TO_CUTIN,
	}

	public enum ePRESETTYPE : byte {
		NONE,
		BATTLE,
		LOBBY,
		PVP,
	}

	public enum eSCORE : byte {
		NORMAL,
		MEDIUM,
		LARGE,
	}

	public enum eSKILLBUTTONSTATE : byte {
		NONE,
		RESERVED,
		DECIDED,
	}

	/// <summary>
	/// Implicit values run from WAITING_LOAD_DATA (0) to LOAD_ERROR (17); blank lines add no gaps,
	/// so LOAD_COMPLETE is 16.
	/// </summary>
	public enum eSTAGELOADSTATE : byte {
		WAITING_LOAD_DATA,//データのロードをしている最中
		WAITING_REQUEST_BATTLESTART,//データのロードが終わって 、サーバーにバトル開始を送信する前
		WAITING_RESPONSE_BATTLESTART,//サーバーにバトル開始を送信したが返事がまだ無い
		WAITING_LOAD_HIERARCHIE,

		WAITING_LOAD_FIELD,//フィールドロード
		WAITING_LOAD_PLAYER,//プレイヤーロード(サーバへの接続が終わった時点)
		WAITING_LOAD_ENEMY,//エネミーロード(ボスのロードから開始)
		WAITING_LOAD_ENEMY_MODEL_LOAD,
		WAITING_LOAD_ENEMY_MODEL,
		WAITING_LOAD_UI,//各パーツのロード
		WAITING_LOAD_BATTLE_SCENARIO,
	

		WAITING_UPDATE_ENEMYDATA,

		WAITING_REQUEST_SERVER_CONNECT,//サーバー接続
		WAITING_RESPONSE_SERVER_CONNECT,//サーバからの返事待ち
		WAITING_REQUEST_JOIN_ROOM,//ルーム接続
		WAITING_RESPONSE_JOIN_ROOM,//ルームからの返事待ち

		LOAD_COMPLETE,//ロード完了状態
		LOAD_ERROR,//ロードに失敗した状態
	}

	public enum eSTAGERESULT : byte {
		NONE,
		WIN,
		LOSE,
	}

	/// <summary>
	/// NONE is last, not 0.
	/// </summary>
	public enum eSTAGESTATE : byte {
		WAITING_FOR_LOAD,               //ロード中
		WAITING_PUSH_FIRSTTURN,         //ファーストターンのプッシュ待ち
		WAITING_FOR_NEXT_TURN,          //ターン別の両者の行動を処理中
		PLAYING,                        //行動の開始～終了までターン進行中

		WAITING_FOR_MY_REVIVAL_START,   //自分が蘇生する方のプッシュ待ち
		WAITING_FOR_MY_REVIVAL,         //自分が蘇生の入力待ち
		WAITING_FOR_MY_REVIVAL_REQUEST, //蘇生回転開始をサーバーに投げた後
		WAITING_FOR_MY_REVIVAL_RESPONSE,

		WAITING_FOR_OTHER_REVIVAL_START, //他のプレイヤーが蘇生のプッシュ待ち
		WAITING_FOR_OTHER_REVIVAL_PUSH,  //蘇生プッシュを再リクエストした後

		WAITING_FOR_RECONNECT_DIALOG,   //復帰選択ダイアログ
		WAITING_FOR_RECONNECT,          //復帰

		WAITING_FOR_REJOIN_REQUEST,     //リジュームリクエスト中
		WAITING_FOR_REJOIN_LOAD,        //リジューム中(UIとか)
		WAITING_FOR_REJOIN_WAIT_FOR_RESULT_DIALOG,

		BATTLE_ENDS,                    //終了処理中

		CRITICAL_ERROR,                 //クリティカルエラー(ダイアログを出さない)
		FATAL_ERROR,                    //ファタールエラー(ダイアログを出す)

		WAITING_FOR_SCORE_REQUEST,      //スコアプレゼン用のスコアプッシュを投げる状態
		WAITING_FOR_SCORE_RESPONSE,      //スコアプレゼン用のスコアプッシュを投げた後に返事待ち

		WAITING_FOR_FEATUREGUIDE,       //機能開放のダイアログ

		// ここから処理順
		// 　WAITING_FOR_SCORE_RESPONSE
		// WAITING_FOR_RESULT：結果をプッシュするタイミング
		// 　WAITING_FOR_RESULT_RESPONSE
		// 　WAITING_FOR_RESULT_ARENA：結果をプッシュするタイミング
		// 	　WAITING_FOR_RESULT_ARENA_RESPONSE
		// WAITING_FOR_RELEASE_ARENA：結果をプッシュした後のタイミング
		// WAITING_FOR_RELEASE：結果をプッシュした後のタイミング
		WAITING_FOR_RESULT,						//結果プッシュを投げるのを待つ状態
		WAITING_FOR_RESULT_RESPONSE,			//結果プッシュを投げて中身を見る前の状態
		WAITING_FOR_RESULT_ARENA,				//アリーナ結果プッシュを投げるのを待つ状態
		WAITING_FOR_RESULT_ARENA_RESPONSE,		//アリーナ結果プッシュを投げて終わるまでの状態
		WAITING_FOR_RELEASE_ARENA,        //アリーナ結果プッシュの返答を受け取った後

		WAITING_FOR_RELEASE,            //ステージ解放待ち

		/// <summary>
		/// NONE is 27, so a field of this type left at its default value holds WAITING_FOR_LOAD
		/// (0), not NONE.
		/// </summary>
		NONE,//ステータスが何もない状態
	}

	public enum eSTAGE_RESULT_TRANSITION {
		NONE = 0,
		WIN_BY_BATTLESIDE,        // バトルサイドから呼び出された勝ち
		WIN_BY_LOBBYSIDE,        // ロビーサイドから呼び出された勝ち
		LOSE_BY_BATTLESIDE,        // バトルサイドから呼び出された負け
		LOSE_BY_LOBBYSIDE,        // ロビーサイドから呼び出された負け
	}

	public enum eSTORE_TYPE {
		NONE = 0,
		BARGAIN,
		STONE,
		ACCESSORY_AND_MATERIAL,
		LIMITED,
		ARENA,
		GUILD,
		SPECIAL,
	}

	public enum eTARGETBUTTONSTATE : byte {
		NONE,
		RESERVED,
		DECIDED,
	}

	/// <summary>
	/// NONE is 0, so a default eTEAM belongs to neither side.
	/// </summary>
	public enum eTEAM : byte {
		NONE,
		A,
		B,
	}

	public enum eTITLEFLAG : byte {
		NONE,
		/// <summary>
		/// 1 &lt;&lt; 0 is 1, the value AGREEMENT would get anyway. Any further flag needs an
		/// explicit power of two, such as 1 &lt;&lt; 1, to combine with it.
		/// </summary>
		AGREEMENT = (1 << 0),
	}

	public enum eTRANSID : byte {
		NONE,
		GRP_DAMAGES,
	}

	public enum eTURN : byte {
		START,
		PLAYER,
		ENEMY,
	}

	public enum eUIID : byte {
		NONE,
		PNL_NONELAYOUT,
		PNL_RESULT,
		PNL_BOSSWAIT,
		PNL_NEWCOMER,
		GRP_DAMAGES,
	}

	/// <summary>
	/// NONE 0 through BOSS 4, the same names and numbers as eLANETYPE in the units namespace.
	/// </summary>
	public enum eUILANE : byte {
		NONE,
		CENTER,
		LEFT,
		RIGHT,
		BOSS,
	}

	public enum eWEBVIEW_MODE {
		/// <summary>
		/// None is set to 0 and the rest count on from it, so Arena is 9.
		/// </summary>
		None = 0           ,
		Infomation         ,
		Help               ,
		Inquiry            ,
		ServiceAgreement   ,
		Legalissue         ,
		Maintenance        ,
		EntryEnquete       ,
		EventBetaBoss      ,
		Arena              ,
	}
}
