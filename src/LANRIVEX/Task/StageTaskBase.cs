/*
 * Shared base for battle stage tasks. It loads a stage's asset bundles and NPC table, builds the
 * scene object tree through a load-state machine, and replays server-computed battle results
 * (skills, guards, shields, damage and heal over time, combo attacks) as unit state changes,
 * floating score numbers and effects. OnAddTask runs initialize and OnAddEvent, OnInitialize
 * registers the task as G.g_stageTask, and OnLateUpdate steps units, effects and UI each frame
 * before CommonLateUpdate and OnLateUpdateEvent, or OnLateDirection while a direction plays. The
 * Check methods each return early unless m_loadState holds their stage, then advance it. Most
 * methods index the shared dictionaries m_units, m_objs, m_players and m_playerLaneRoot directly,
 * and the unit with local id 100 is read as the raid boss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UniLinq;


using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Managers;
using LANRIVEX.Units;
using LANRIVEX.Fields;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	/// <summary>
	/// Abstract battle task: subclasses supply the abstract hooks for setup, per-frame updates,
	/// directions, messages, game-end judgement and command input, while this class keeps the
	/// shared state and the replay of battle results. Many helpers reach the task through
	/// G.g_stageTask rather than this, which is only valid after OnInitialize and until OnRelease.
	/// </summary>
	public abstract class StageTaskBase : TaskBase
	{
		/// <summary>
		/// Action codes used as keys into m_DamageInfo.m_commands and as shield scene codes for
		/// ShieldExec. Here ACTION_GUARD selects the guard commands in GuardExec, the ATTACK_ZAKO
		/// and BOSS lane attack codes are fired per lane in CommandExec, and ACTION_BOSS_TIER plays
		/// and ends tier shields.
		/// </summary>
		public const byte ACTION_REBIRTH			= 1;
		public const byte ACTION_BUFF_HEAL			= 2;
		public const byte ACTION_TAUNT				= 3;
		public const byte ACTION_GUARD				= 4;
		public const byte ACTION_SHIELD				= 5;
		public const byte ACTION_DEBUFF				= 6;
		public const byte ACTION_APRAXIA			= 7;
		public const byte ACTION_ATTACK				= 8;
		public const byte ACTION_DOT_AND_HOT        = 164;
		public const byte ACTION_BOSS_COUNTER       = 165;
		public const byte ACTION_BOSS_CHARGESKILL   = 166;
		public const byte ACTION_BOSS_CENTER_ATTACK = 167;
		public const byte ACTION_BOSS_LEFT_ATTACK   = 168;
		public const byte ACTION_BOSS_RIGHT_ATTACK  = 169;
		public const byte ACTION_BOSS_TIER          = 170;
		public const byte ACTION_BOSS_TO_PLAYER_FAINT = 171;
		public const byte ACTION_BOSS_CHARGE_CANCEL = 172;
		public const byte ACTION_BOSS_REGION_BREAK  = 173;
        public const byte ACTION_ATTACK_ZAKO_CENTER = 174;
        public const byte ACTION_ATTACK_ZAKO_LEFT   = 175;
        public const byte ACTION_ATTACK_ZAKO_RIGHT  = 176;
        public const byte ACTION_GUARD_FAINT        = 177;
		public const byte ACTION_ARENA_TIER			= 255;

		public const ushort MessageID_SendBattleChat = 10002; //戦況チャットを送る
		public const ushort MessageID_ReceiveBattleChat = 10003; //戦況チャットを受け取る

		// About リザルト
		private const uint RESULT_ITEM1 = 2105344;
		/// <summary>
		/// Both RESULT_ITEM constants are read only by CreateResultDummyString, which uses them as
		/// the master item ids of its two dummy items.
		/// </summary>
		private const uint RESULT_ITEM2 = 4202496;

		// 引数
		public StageChangeArgs args;

		// ステージロードフェイズ
		protected eSTAGELOADSTATE m_loadState;
		
		// NpcTable
		public Dictionary<byte, LANRIVEX.Tables.Npc> m_dbNpcTable;
		
		// 引数
		public StageChangeArgs m_args;
		// ステージ変更があったか
		protected bool m_isStageChange = false;
		
		// ステージ状態
		public eSTAGESTATE m_stageState = eSTAGESTATE.NONE;
		
		// ステージＩＤ
		public ushort m_stageid;
		
		// ステージデータ
		public LANRIVEX.Tables.StageData m_stage;
		
		/// <summary>
		/// Set by initialize only when IsArena is true; m_stage is then left unset, so code that
		/// reads m_stage (IsUseAuto, IsSuggest, the result and training branches) belongs to the
		/// non-arena path.
		/// </summary>
		public LANRIVEX.Tables.ArenaData arenaData;

        /// <summary>
        /// Toggled by OnPushAuto; switching it on also closes the footer's shuffle tween.
        /// </summary>
        public bool m_isAuto;
        /// <summary>
        /// Set to true by initialize for both arena and normal stages.
        /// </summary>
        public bool m_isSuggest;
        public bool PhaseAuto = false;

		/// <summary>
		/// Passed into the result data and the quest task entry args when the result screen ends,
		/// and converted to a tips state for the loader.
		/// </summary>
		public eSTAGERESULT m_stageResult;
		
		/// <summary>
		/// While this is NONE, OnLateUpdate runs CommonLateUpdate and OnLateUpdateEvent; any other
		/// value runs only OnLateDirection, so stage progress and phase updates pause during a
		/// direction.
		/// </summary>
		public eDIRECTIONSTATE m_directionState;
		
		// Field
		public FieldModel m_fieldModel;
		
		public ArenaGroundUIController groundUIController;
		
		// ユニット
		public Dictionary<byte,UnitModel> m_units = new Dictionary<byte,UnitModel>();
		
		// 敵ユニットのみ
		public List<UnitModel> m_enemyUnits = new List<UnitModel>();
		
		// WaveBattleだとWaveごとの敵ユニットグループ
		protected Queue<byte[]> m_enemyGroup = new Queue<byte[]>();
		/// <summary>
		/// Read by applyZakoIntervals to place lesser enemies; OnLateUpdate removes expired units
		/// from it together with m_enemyUnits and m_units.
		/// </summary>
		public List<UnitModel> m_enemyGroupList = new List<UnitModel>();
		
		// 操作データ
		private UIBattleResultData battleResultData;
		/// <summary>
		/// Created in the WAITING_FOR_RESULT branch of CommonLateUpdate, polled each frame in
		/// WAITING_FOR_RELEASE until IsDone, and cleaned up in OnRelease when set.
		/// </summary>
		private BattleResultController resultControl;
		/// <summary>
		/// ArenaCameraChange and CameraChange store the requested index before looking up camera
		/// data, so these fields change even when no data exists for the index.
		/// </summary>
		public eARENACAMERAINDEX currentArenaCameraIndex;
		public eCAMERAINDEX currentCameraIndex;

		// 共通UI制御
		public UIManager m_uiManager;
		/// <summary>
		/// CreateHierarchie adds PNL_NONELAYOUT and GRP_DAMAGES with Add, which throws on a
		/// repeated key; its load-state guard keeps it to one run per task.
		/// </summary>
		public Dictionary<eUIID,ushort> m_uiids = new Dictionary<eUIID, ushort>();
		/// <summary>
		/// Set by OnPushResultEnd and ShowLoseResult to allow the stage to end.
		/// </summary>
		public bool m_isPushEnd;
		public RaidBattleChatController m_raidBattleChat = null;
		
		/// <summary>
		/// m_LeadLog, BattleHeader, BattleFooter and PlayerHpBuffGauge are created in LoadCommonUI;
		/// CommonLateUpdate and ShowLoseResult then step or clean them, so both require
		/// LoadCommonUI to have run.
		/// </summary>
		public LeadLogController m_LeadLog;
		public CommandInputController CommandInput;
		public BattleFooterController BattleFooter;
		public BattleHeaderController BattleHeader;
		public PlayerHpBuffGaugeController PlayerHpBuffGauge;
		public bool IsPlayingShuffle;
		public ArenaEnemyCommandSelectController ArenaEnemyCommandSelect = null;
		public ArenaSurviveController ArenaSurvive = null;
		public ArenaObeliskHpBuffController ArenaObeliskHpBuff = null;
		
		public int CharacterKnockOutCount = 0; //戦闘不能になった回数
		//ターゲット表示.
		public ParamHolder<byte> m_uiTargetPatternParamHolder;
		
		// 共通効果演出
		public EffectManager m_effectManager;
		/// <summary>
		/// Created in OnAddTask and stepped every frame by OnLateUpdate; PlayEffectIcon adds status
		/// icons to it.
		/// </summary>
		public SpriteEffectManager m_spriteEffectManager;
		/// <summary>
		/// Created in LoadCommonUI and stepped only while the stage state is PLAYING.
		/// </summary>
		public RegionBreakDropController m_regionBreakDropController;
		
		/// <summary>
		/// Created in LoadCommonUI; DropFaintBalls sends balls through it, and OnRelease releases
		/// it and clears the reference.
		/// </summary>
		public FaintBallController m_faintBallController;
		/// <summary>
		/// Released controller by controller in OnRelease when the dictionary is set.
		/// </summary>
		public Dictionary<byte, FaintBallController> ArenaFaintBallController;
		 
		/// <summary>
		/// One marker object per lane; ShowGazeLane destroys and replaces an existing entry, and
		/// OnRelease destroys all entries.
		/// </summary>
		public Dictionary<LANRIVEX.Units.eLANETYPE, GameObject> gazeLanes = new Dictionary<LANRIVEX.Units.eLANETYPE, GameObject>();
		
		// 参加ユーザー
		public Dictionary<string, string> m_JoinUsers = new Dictionary<string, string>();
		
		// フェイントエフェクトID
		public Dictionary<byte, ushort> m_faintEffectID = new Dictionary<byte, ushort>();
		public Dictionary<byte, ushort> privavanComboEffectID = new Dictionary<byte, ushort>();
		
		// 共通トランスフォーム
		public Dictionary<eTRANSID,Transform> m_trans = new Dictionary<eTRANSID, Transform>();
		
		// 共通ゲームオブジェクト
		public Dictionary<eGOBJID,GameObject> m_objs = new Dictionary<eGOBJID, GameObject>();
		
		// プレイヤー関連共通フィールド＆メソッド
		
		// 対象カーソル
		public TargetLineController TargetLine;
		public GameObject m_myLaneSign;
		
		/// <summary>
		/// Selects the local player's controller and result party, is the source lane for DoT faint
		/// balls and attacker id 0, and turns the enemy slot layout in getZakoPosSetting; BOSS or
		/// NONE there yields no zako slots.
		/// </summary>
		public eLANETYPE m_myLane;
		/// <summary>
		/// Per-lane root objects created in CreateHierarchie from getPosSetting and moved by
		/// applyPlayerLanePositions. Player-target effects take a root's rotation, faint balls
		/// start at a root's position, and OnRelease destroys every root.
		/// </summary>
		public Dictionary<eLANETYPE,GameObject> m_playerLaneRoot = new Dictionary<eLANETYPE, GameObject>();
		/// <summary>
		/// Player controllers keyed by lane; most lookups index m_myLane directly and expect it to
		/// be present.
		/// </summary>
		public Dictionary<eLANETYPE,PlayerController> m_players = new Dictionary<eLANETYPE, PlayerController>();
		/// <summary>
		/// Set in initialize to the arena or normal enemy UI controller; LoadCommonUI uses it for
		/// target select and gaze markers.
		/// </summary>
		public EnemyUIControllerBase m_enemies;
		/// <summary>
		/// Unit that receives every m_bossdamage share. When it is 100, DoT and guard results also
		/// add tiredness and faint balls.
		/// </summary>
		public byte m_mainTarget;
		
		// バトルフェイズ管理
		public PhaseController m_battle;
		
		// アートカメラ連携
		public Art_CameraInfoStages m_cameraInfoStages;
		/// <summary>
		/// Loaded by LoadCameraGroup in a chain: the camera group names the lane group, which names
		/// the interval group.
		/// </summary>
		public Art_LanePosInfoStages m_laneGroup;
		public Art_CharacterIntervalInfoStages m_intervalGroup;

		public Art_CharacterArenaIntervalInfoStages m_arenaIntervalGroup;

		public ArenaSubCameraController arenaSubCamera;

		// ログウインドウ
		public ColorData[] m_colorData;
		public ColorData[] m_chatColorData;
		public ColorData[] m_charnameColorData;
		public ColorData[] m_backGroundColorData;
		
		// カメラシェイク
		public ShakeData[] m_shakeData;
		
		// キャラマスクデータ
		public CharacterMaskEffect[] m_maskData;
		public CharacterMaskEffect[] m_enemyMaskData;
		public ArenaOffsetPos myTeamTargetStartPos;
		public ArenaOffsetPos enemyTeamTargetStartPos;
		public float myTeamTargetArcHeight;
		public float enemyTeamTargetArcHeight;

		public OfflineBattleController m_offlineBattleController;
		
		//ダメージ情報.
		public DamageInfo m_DamageInfo;
		
		// ターン情報
		public CurrentTurnInfo m_CurrentTurnInfo = new CurrentTurnInfo();
		/// <summary>
		/// Read for summon positions in SkillDamagePlay and for tier shields and their end list in
		/// CommandExec and ShieldExec.
		/// </summary>
		public NextTurnInfo m_NextTurnInfo = new NextTurnInfo();
		
		// アリーナのターン情報
		public ArenaDamageInfo arenaDamageInfo = new ArenaDamageInfo();
		public ArenaNextTurnInfo arenaNextTurnInfo = new ArenaNextTurnInfo();
		public List<byte> arenaFaints = new List<byte>();
		public List<byte> arenaFaintRecovers = new List<byte>();
		
		// 召喚されたモンスター
		public Queue<UnitModel> m_SummonMonster = new Queue<UnitModel>();
		
		//ドロップ数.
		public byte m_dropNum;
		
		//このターンにゲーム終了受信を受け取ったか.
        public bool m_IsPushGameEndReceive = false;
		
		// 敵プレイヤー名表示
		public Dictionary<LANRIVEX.Units.eLANETYPE, UserNamePlate> m_pnameobjs;
		
		//サーバ情報
		public ServerInfo m_serverInfo;
		
		// リザルト情報
		public ResultData m_result;
		public ArenaResultData arenaResult = null;

		// 攻撃対象選択終了時間
		public float m_zakoTargetSelectTime = 0.0f;
		
		
		//トレーニングヒントテーブル.
		public TrainingTips m_TrainingTipsMaster;
		public TrainingTime m_TrainingTimeMaster;
		
		//トレーニングヒント.
		public BattleTipsController m_BattleTipsController = null;
		
		// 他の人がマッチングしていて参加可能なルーム情報
		public RejoinRoomInfo m_RejoinInfo;
		
		// 残りターン数
		public byte LimitTurn;
		
		// ザコレイドの制限ターン数
		private readonly byte ZAKO_RAID_LIMIT_TURN = 8;
		
		// 道中の戦闘回数（エンカウント数）
		protected byte EncountNum = 0;
		
		/// <summary>
		/// Set once so that CheckFieldReady, polled every frame, starts LoadField only once; it is
		/// not cleared anywhere in this class.
		/// </summary>
		private bool fieldLoadStarted = false;
		
		//ダメージを与えられる数とシールドを貼れない数.
		public ParamHolder<byte> m_tierTableParamHolder;
		
		//-----------------------------------------------------------------------------
		// 自処理実装関数
		
		// アクティベイト＋イニシャライズ
		protected abstract void OnAddEvent();
		
		// 個別のイニシャライズ
		protected abstract void OnInitializeEvent();
		
		// リリース
		protected abstract void OnReleaseEvent();
		
		// 個別の更新
		protected abstract void OnLateUpdateEvent();
		
		// 個別の演出
		protected abstract void OnLateDirection();
		
		// 個別のメッセージ受信
		protected abstract object HandleMessageEvent(Message message);
		
		// ゲーム終了判定
		protected abstract bool JudgeGameEnd();
		
		// ステージデータのロード
		protected abstract void LoadStageData();
		
		// プレイ開始
		protected abstract void StartPlaying();
		
		//-----------------------------------------------------------------------------
		// アクションボタンからの通知を受け取る.
		
		// ターゲット変更.
		public abstract void OnChangeTarget(byte LocalNpcID);
		public abstract void OnDecidedTarget();
		
		// コマンド入力.
		public abstract void OnPushCommand(byte LocalNpcID, Damage.eSKILL_POSITION Position);
		
		// コマンドの決定.
		public abstract void OnPushCommandDecided();
		
		// 次ターンの情報を更新する.
		public abstract void UpdateNextTurnInfo();
		
		// 次ターンの準備を開始する.
		public abstract void UpdateNextTurnReady();
		
		// 降参ボタンを押された.
		public abstract void OnPushGiveup();
		
		//シャッフルボタン押下時の処理.
		public abstract void OnPushShuffle();
		
		/// <summary>
		/// Only stores the stage id, the stage-change flag and the args; table lookups, controllers
		/// and managers are created later in OnAddTask.
		/// </summary>
		public StageTaskBase(ushort stageid, bool isStageChange, StageChangeArgs args):
			base(TaskType.StageTask)
		{
			m_stageid = stageid;
			m_isStageChange = isStageChange;
			m_args = args;
		}
		
		// ボスステージへ切り替える.
		public void ChangeStageTask(StageChangeArgs args)
		{
			// Unity's timeScale is global, so it is restored to 1 before handing over to the next
			// task.
			UnityEngine.Time.timeScale = 1.0f;
			// Looked up from m_stageid, the current stage, whose row also holds boss_stage_id for
			// the boss task built below.
			LANRIVEX.Tables.StageData stage = LANRIVEX.Tables.StageData.Get(m_stageid);
			TriLogger.Log("next:" + args.m_stageid + "," + args.m_roomid + "," + args.m_encountnum + "," + args.m_dropnum1 + "," + args.m_dropnum2);
			
			TaskBase nextTask = null;
			ushort tipsStageId = 0;
			LoadTask.LoadSetting setting = null;
			// Zako raid and training stages continue into a BossTask and tutorial stages into a
			// TutorialBossTask, both flagged as a stage change. Any other type logs an error and
			// returns without starting a load.
			switch (stage.stage_type)
			{
			case LANRIVEX.Tables.eSTAGETYPE.ZAKO_RAID:
			case LANRIVEX.Tables.eSTAGETYPE.TRAINING:
				tipsStageId = m_stage.boss_stage_id;
				nextTask = new BossTask(stage.boss_stage_id, true, args);
				setting = new LoadTask.LoadSetting(this, nextTask, tipsStageId, LANRIVEX.Tables.Tips.eSTAGESTATE.WIN);
				break;
			case LANRIVEX.Tables.eSTAGETYPE.TUTORIAL:
				nextTask = new TutorialBossTask(stage.boss_stage_id, true, args);
				setting = new LoadTask.LoadSetting(this, nextTask, stage.boss_stage_id, true, LANRIVEX.Tables.Tips.eSTAGESTATE.WIN);
				break;
			default:
				TriLogger.LogError("ChangeStageTask() this stage_type is not supported : " + stage.stage_type.ToString());
				return;
			}
			// LoadTaskManager is handed this task and the next one; this method itself releases
			// nothing.
			LoadTaskManager.Load(setting);
		}
		
		protected ushort GetStageId(LANRIVEX.Tables.StageData stage)
		{
			// Boss tasks use the row's boss stage id and others its lesser stage id, so bundle
			// names and the NPC table path both follow IsBoss.
			return IsBoss ? stage.boss_stage_id : stage.lesser_stage_id;
		}
		
		public override List<string> GetPreRequiredBundles()
		{
			// Tutorial stages need only the base bundles; other stages add one stage bundle named
			// from the stage string of GetStageId.
			List<string> bundles = new List<string>(base.GetPreRequiredBundles());
			LANRIVEX.Tables.StageData stage = LANRIVEX.Tables.StageData.Get(m_stageid);
			if (stage.stage_type == LANRIVEX.Tables.eSTAGETYPE.TUTORIAL) { return bundles; }
			
			bundles.Add("stage_" + NyIDParser.StageStringFromID(GetStageId(stage)) + ".unity3d");
			return bundles;
		}
		
		public override List<string> GetRequiredBundles()
		{
			// Loads the stage's NPC table as a side effect, before the tutorial early return, so
			// m_dbNpcTable is filled for every stage type once this runs; all Spawn methods read
			// it.
			List<string> bundles = new List<string>(base.GetRequiredBundles());
			LANRIVEX.Tables.StageData stage = LANRIVEX.Tables.StageData.Get(m_stageid);
			string stageString = NyIDParser.StageStringFromID(GetStageId(stage));
			// The csv path uses the same stage string as the bundles, as
			// Stages/<string>/nt<string>.
			m_dbNpcTable = LANRIVEX.Tables.Npc.LoadFromCsv("Stages/" + stageString + "/nt" + stageString);
			if (stage.stage_type == LANRIVEX.Tables.eSTAGETYPE.TUTORIAL) { return bundles; }
			
			bundles.Add("shaders.unity3d");
			foreach (LANRIVEX.Tables.Npc npc in m_dbNpcTable.Values) {
				string bundleName = "np_" + NyIDParser.NpcStringFromID(npc.modelid);
				// Drops a trailing _ddd_dd suffix from the model name so model variants share one
				// bundle: np_X_001_02 becomes np_X.unity3d. The Contains check keeps each bundle
				// name once however many NPCs share it.
				bundleName = Regex.Replace(bundleName, "_[0-9][0-9][0-9]_[0-9][0-9]$", string.Empty) + ".unity3d";
				if (!bundles.Contains(bundleName)) {
					bundles.Add(bundleName);
				}
			}
			// The level bundle uses boss_model_id for boss tasks and lesser_model_id otherwise.
			ushort levelId = IsBoss ? stage.boss_model_id : stage.lesser_model_id;
			bundles.Add("level_" + NyIDParser.LevelStringFromMapID(levelId) + ".unity3d");
			// A training boss stage's tips (BattleTipsController) show the icons of this bundle.
			if (stage.stage_type == LANRIVEX.Tables.eSTAGETYPE.TRAINING && IsBoss) {
				bundles.Add("tips_icons.unity3d");
			}
			return bundles;
		}
		
		/// <summary>
		/// Moves each existing lane root to the position and world rotation that the lane group
		/// stores for its absolute lane name; it creates nothing, so an empty m_playerLaneRoot
		/// makes this a no-op.
		/// </summary>
		protected void applyPlayerLanePositions(eLANEINDEX laneIndex) {
			LaneGroupPosInfo laneGroup = m_laneGroup.getLaneGroupPosInfo(laneIndex);
			foreach (var laneType in m_playerLaneRoot.Keys) {
				m_playerLaneRoot[laneType].transform.localPosition = laneGroup.getLanePosInfo(eLANETYPE_Ext.AbsolutePos(laneType)).pos;
				m_playerLaneRoot[laneType].transform.eulerAngles = laneGroup.getLanePosInfo(eLANETYPE_Ext.AbsolutePos(laneType)).angle;
			}
		}
		/// <summary>
		/// Places every enemy slot from getZakoPosSetting using local position and rotation under
		/// ENEMY_GROUP_ZAKOS; each slot must already be in m_objs or the indexer throws.
		/// </summary>
		protected void applyZakoLanePositions() {
			Dictionary<eGOBJID, LanePosInfo> zakos = getZakoPosSetting();
			foreach (var zako in zakos) {
				m_objs[zako.Key].transform.localPosition = zako.Value.pos;
				m_objs[zako.Key].transform.localEulerAngles = zako.Value.angle;
			}
		}
		
		public override object HandleMessage(Message message)
		{
			// Network events reach HandleNetworkEvent at every load stage, but the subclass
			// handler only sees messages once loading is complete; before that null is returned.
			HandleNetworkEvent(message);
			if (m_loadState != eSTAGELOADSTATE.LOAD_COMPLETE) { return null; }
			return HandleMessageEvent(message);
		}
		
		/// <summary>
		/// Builds the world object tree once, guarded by m_loadState so a per-frame caller runs it
		/// a single time, then moves on to WAITING_LOAD_FIELD. Each root is added only when absent,
		/// so objects made earlier are kept.
		/// </summary>
		protected void CreateHierarchie()
		{
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE) { return; }
			
			//ゲームオブジェクトリスト作成.
			if(!m_objs.ContainsKey(eGOBJID.WORLD_ROOT))
			{
				m_objs.Add(eGOBJID.WORLD_ROOT, new GameObject("WorldRoot"));
			}
			//カメラがない限り作成しておくだけ.
			if(!m_objs.ContainsKey(eGOBJID.CAMERA_GROUP_ROOT))
			{
				// The camera group is the shared main camera group, not a new object; when camera
				// data was loaded before this point, its camera, lane and interval helpers are
				// reparented under it.
				m_objs.Add(eGOBJID.CAMERA_GROUP_ROOT, GameMainObject.GetInstance().MainCameraGroup);

				if (m_cameraInfoStages != null) {
					//すでに読み込みされたら、アタッチメントに入れる.
					//カメラ情報.
					m_cameraInfoStages.gameObject.transform.parent = m_objs[eGOBJID.CAMERA_GROUP_ROOT].transform;
					//レーン情報.
					m_laneGroup.gameObject.transform.parent = m_objs[eGOBJID.CAMERA_GROUP_ROOT].transform;
					
					m_intervalGroup.gameObject.transform.parent = m_objs[eGOBJID.CAMERA_GROUP_ROOT].transform;
				}
			}
			
			// Lane roots are made only when none exist, using getPosSetting, which reads
			// m_laneGroup; camera data therefore has to be loaded before this step.
			if(m_playerLaneRoot.Count <= 0)
			{
				Dictionary<eLANETYPE, LanePosInfo> lanePosInfos = getPosSetting();
				foreach (var lane in lanePosInfos)
				{
					var playerLaneRoot = new GameObject("PlayerGroupRoot" + lane.Key);
					playerLaneRoot.transform.parent = m_objs[eGOBJID.WORLD_ROOT].transform;
					playerLaneRoot.transform.localPosition = lane.Value.pos;
					playerLaneRoot.transform.eulerAngles = lane.Value.angle;
					
					m_playerLaneRoot.Add(lane.Key, playerLaneRoot);
				}
			}
			
			if(!m_objs.ContainsKey(eGOBJID.ENEMY_GROUP_ROOT))
			{
				// 敵親
				m_objs.Add(eGOBJID.ENEMY_GROUP_ROOT, new GameObject("EnemyGroupRoot"));
				m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.parent = m_objs[eGOBJID.WORLD_ROOT].transform;
				// The enemy root is turned 180 degrees about Y; SkillDamagePlay and
				// PlayWeaponTargetEffect use this rotation for effects on enemy targets.
				m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.eulerAngles = new Vector3(0f, 180f, 0f);

				m_objs.Add(eGOBJID.ENEMY_GROUP_ZAKOS, new GameObject("EnemyGroupRootZakos"));
				m_objs[eGOBJID.ENEMY_GROUP_ZAKOS].transform.parent = m_objs[eGOBJID.WORLD_ROOT].transform;
				m_objs[eGOBJID.ENEMY_GROUP_ZAKOS].transform.eulerAngles = new Vector3(0f, 0f , 0f);

				// Zako slots are named after their object id and parented to ENEMY_GROUP_ZAKOS;
				// their positions are local, so the 180 degree turn applied afterwards to the
				// parent turns all slots together.
				Dictionary<eGOBJID, LanePosInfo> zakoPositions = getZakoPosSetting();
				foreach (var zakoPositin in zakoPositions)
				{
					m_objs.Add(zakoPositin.Key, new GameObject(zakoPositin.Key.ToString()));
					m_objs[zakoPositin.Key].transform.parent = m_objs[eGOBJID.ENEMY_GROUP_ZAKOS].transform;
				}
				applyZakoLanePositions();
				m_objs[eGOBJID.ENEMY_GROUP_ZAKOS].transform.eulerAngles = new Vector3(0f, 180f, 0f);
			}
			
			//共通UI登録.
			m_uiids.Add(eUIID.PNL_NONELAYOUT, m_uiManager.addPanel(UI.BATTLE.PNL_NONELAYOUT.PANEL));
			m_uiids.Add(eUIID.GRP_DAMAGES, m_uiManager.addEmptyGroup(UI.BATTLE.PNL_NONELAYOUT.GRP_DAMAGES, m_uiManager.getTransform(m_uiids[eUIID.PNL_NONELAYOUT])));
			m_trans[eTRANSID.GRP_DAMAGES] = m_uiManager.getTransform(m_uiids[eUIID.GRP_DAMAGES]);
			
			HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this,false,false));
			
			// 共通効果演出システムを作る
			m_effectManager = new EffectManager(m_objs[eGOBJID.WORLD_ROOT].transform);
			
			// フィールド作成へ
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_FIELD;
		}
		
		
		/**
		 * フィールド・敵 読み込み済み判定兼
		 * エンカウント発生などの汎用読み込み指令.
		 **/
		protected void CheckFieldReady(ushort fieldid)
		{
			// Polled while loading and inert outside WAITING_LOAD_FIELD. The move to
			// WAITING_LOAD_ENEMY happens inside LoadField once FieldModel.Create finishes, so
			// calls made meanwhile change nothing.
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_FIELD ) { return; }

			if (!fieldLoadStarted) {
				//かけ続けるとコールが重なるので気をつけること.
				G.dataloadManager.StartCoroutine(LoadField(fieldid));
				fieldLoadStarted = true;
			}
		}
		
		/// <summary>
		/// Runs on G.dataloadManager and parents the field to WORLD_ROOT, which CreateHierarchie
		/// must already have created.
		/// </summary>
		IEnumerator LoadField(ushort fieldid) {
			// フィールド作る
			m_fieldModel = new FieldModel();
			yield return G.dataloadManager.StartCoroutine(m_fieldModel.Create(fieldid, m_objs[eGOBJID.WORLD_ROOT].transform));
			
			// ユニットモデルの生成
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_ENEMY;
		}
		
		/*
		 * 敵バトル用モデル生成終了判別
		 */
		protected void CheckEnemyModelReady()
		{
			// Every enemy must be WAITING or IDLE: WAITING ones are told to Birth, and any other
			// state returns so the check repeats next frame. Only a call in which all enemies pass
			// moves on to WAITING_LOAD_PLAYER; an empty enemy list passes at once.
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL) { return; }
			foreach (UnitModel enemy in m_enemyUnits) {
				
				switch (enemy.State) {
				case eUNITSTATE.WAITING:
					if (enemy.State != eUNITSTATE.IDLE) {
						enemy.Birth();
					}
					break;
				case eUNITSTATE.IDLE:
					break;
				default:
					return;
				}
			}
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_PLAYER;
		}
		
		/*
		 * プレイヤーの準備完了判定
		 */
		protected void CheckMyPlayerReady()
		{
			// Waits until initModel succeeds for every player. Characters of players checked
			// before a failing one are already set Fighting, so Fighting can be called again on
			// later frames.
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_PLAYER) { return; }
			
			foreach (var player in m_players.Values) {
				if(!player.initModel()) { return; }
				foreach (var character in player.characters.Values) {
					character.Fighting();
				}
			}
			
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_UI;
		}
		
		protected bool IsUseAuto()
		{
			// Auto is off without user info and on training or tutorial stages; lesser stages
			// always allow it, and a boss stage allows it only once the user's status for
			// m_stageid is CLEARED. It reads m_stage, so it is for non-arena stages.
			if (G.UserInfo == null) { return false; }
			if (m_stage.stage_type == eSTAGETYPE.TRAINING) { return false; }
			if (m_stage.stage_type == eSTAGETYPE.TUTORIAL) { return false; }
			if (!IsBoss) { return true; }
			if (G.UserInfo.ActiveStages == null) { return false; }
			if (G.UserInfo.ActiveStages[m_stageid] != eSTAGE_USERSTATUS.CLEARED) { return false; }
			return true;
		}
		
		/// <summary>
		/// Creates the common battle controllers and binds them to current state, so m_players,
		/// m_enemies, TargetLine and m_playerLaneRoot must be ready before this call.
		/// </summary>
		protected void LoadCommonUI()
		{
			//リージョンブレイク.
			m_regionBreakDropController     = new RegionBreakDropController();

			// フェイントボール
			m_faintBallController            = new FaintBallController();
		 		
			// ログウインドウ
			m_LeadLog = new LeadLogController();
			
			foreach (var player in m_players.Values) {
				player.InitializeUILane(m_myLane);
			}

			{
				BattleHeader = new BattleHeaderController();
				// The header starts from the current turn and LimitTurn, which initialize set.
				BattleHeader.Initialize(m_CurrentTurnInfo.m_CurrentTurn, LimitTurn, 0, 0, 0);
				BattleHeader.AddBattleStatus(m_players);
			}
			
			BattleFooter = new BattleFooterController();
			BattleFooter.Initialize(3);
			foreach (var player in m_players.Values) {
				player.NowCost = 3;
			}
			
			// The footer is switched to auto off only when IsUseAuto denies auto; otherwise its
			// own default stands.
			if (!IsUseAuto()) {
				BattleFooter.AutoOff();
			}
			// Registers OnChangeTarget as the callback, so target picks on the enemy UI reach the
			// subclass's OnChangeTarget.
			m_enemies.CreateTargetSelect(OnChangeTarget);
			m_enemies.CreateGazeMarker();
			TargetLine.AddTargetLine(m_playerLaneRoot);
			m_faintBallController.MakeFaintBalls();

			PlayerHpBuffGauge = new PlayerHpBuffGaugeController();
			PlayerHpBuffGauge.Initialize(m_players);
            
            G.taskScheduler.SendMessage(TaskType.ChatTask, 10005, true);
            G.taskScheduler.SendMessage(TaskType.ChatTask, 20000, true);
            G.taskScheduler.SendMessage(TaskType.ChatTask, 20001, true);
			G.taskScheduler.SendMessage(TaskType.ChatTask, 20100, ePRESETTYPE.BATTLE);
		}
		
		/// <summary>
		/// Maps a lesser enemy's TargetPos code to an enemy slot and interval set. Codes 17, 18 and
		/// 20 use the center slot, 33, 34 and 36 the left, 65, 66 and 68 the right, and 9, 10 and
		/// 12 the three between slots. An unlisted code leaves interval null and matches nothing in
		/// the second switch, so the unit is not moved; 67 is matched explicitly and likewise
		/// changes nothing.
		/// </summary>
		public void SetLesserIntervalPos(UnitModel model) {
			CharacterInterval interval = null;
			switch (model.TargetPos)
			{
			case 17:
			case 18:
			case 20:
				interval = m_intervalGroup.getInterval(eINTERVALINDEX.LESSER_CENTER);
				model.UnitObject.transform.parent = m_objs[eGOBJID.ENEMY_GROUP_CENTER].transform;
				break;
			case 33:
			case 34:
			case 36:
				interval = m_intervalGroup.getInterval(eINTERVALINDEX.LESSER_LEFT);
				model.UnitObject.transform.parent = m_objs[eGOBJID.ENEMY_GROUP_LEFT].transform;
				break;
			case 65:
			case 66:
			case 68:
				interval = m_intervalGroup.getInterval(eINTERVALINDEX.LESSER_RIGHT);
				model.UnitObject.transform.parent = m_objs[eGOBJID.ENEMY_GROUP_RIGHT].transform;
				break;
			case 9:
				interval = m_intervalGroup.getInterval(eINTERVALINDEX.LESSER_BETWEEN_CL);
				model.UnitObject.transform.parent = m_objs[eGOBJID.ENEMY_GROUP_CL].transform;
				break;
			case 10:
				interval = m_intervalGroup.getInterval(eINTERVALINDEX.LESSER_BETWEEN_CR);
				model.UnitObject.transform.parent = m_objs[eGOBJID.ENEMY_GROUP_CR].transform;
				break;
			case 12:
				interval = m_intervalGroup.getInterval(eINTERVALINDEX.LESSER_BETWEEN_LR);
				model.UnitObject.transform.parent = m_objs[eGOBJID.ENEMY_GROUP_LR].transform;
				break;
            case 67:
				break;
			}
			// Within a three-code group the first code takes pos[1], the second pos[0] and the
			// third pos[2]; for example TargetPos 34 is parented to ENEMY_GROUP_LEFT at
			// LESSER_LEFT's pos[0]. The single-code between slots use pos[1].
			switch (model.TargetPos)
			{
			case 17:
			case 33:
			case 65:
				model.UnitObject.transform.localPosition = interval.pos[1];
				break;
			case 18:
			case 34:
			case 66:
				model.UnitObject.transform.localPosition = interval.pos[0];
				break;
			case 20:
			case 36:
			case 68:
				model.UnitObject.transform.localPosition = interval.pos[2];
				break;
			case 9:
			case 10:
			case 12:
				model.UnitObject.transform.localPosition = interval.pos[1];
				break;
            case 67:
                break;
			}
		}
		
		public void PlayEffectIcon(byte targetid, eEFFECTTYPE effecttype, bool uncancel)
		{
			// Unknown targets are ignored. The icon name is the effect type as three digits plus
			// the uncancel flag as 0 or 1: effect type 7 with uncancel true gives
			// ico_status_007_1. It floats at the unit's body node converted to UI space.
			if (!m_units.ContainsKey(targetid)) { return; }
			
			var values = new Dictionary<string, string>();
			values.Add("icon0","ico_status_" + ((byte)effecttype).ToString("D3") + "_" + ((uncancel)?1:0).ToString("D1"));
			m_spriteEffectManager.AddEffect(
					new SpriteEffectArgs("UI/Battle/Component/pre_Grp_battleMarker",
						m_trans[eTRANSID.GRP_DAMAGES],
						GetGUIPos(m_units[targetid].GetNodeTransform(eMODELNODES.BODY).gameObject),
						false,
						values,"tween0",true, 0.0f));
		}
		
		protected void SetScorePosition(ushort id, byte targetid, bool issub)
		{
			Vector3 offset = new Vector3(0.0f, 0.0f, 0.0f);
			// Secondary scores are scaled to 0.75 and offset by (0.075, 0.15) in UI space; the
			// target must exist in m_units.
			if (issub) { 
				offset = new Vector3(0.075f, 0.15f, 0.0f); 
				m_uiManager.SetScale(id, 0.75f);
			}
			m_uiManager.setWorldPosition(id, GetGUIPos(m_units[targetid].GetNodeTransform(eMODELNODES.BODY).gameObject) + offset);
		}
		
		protected DamageScoreComponent SetDamageScore(ushort id, byte targetid, eEFFECTTYPE effecttype, eSUBATTRIBUTE  element, eMARKCATEGORY mark, uint damage, float delay, bool isovk)
		{
			var component = m_uiManager.getGameObject(id).AddComponent<DamageScoreComponent>();
			// Weak wins over resist. The weak marker shows when the element is weak or the mark
			// scale is TWICE or HALF_AGAIN; it carries the unit's element only if the element is
			// weak, and the mark only if the mark's scale caused it. Otherwise a resisted element
			// or a RESIST or INVALID mark scale shows the resist marker by the same rule.
			if (m_units[targetid].IsWeakElement(element) || m_units[targetid].GetMarkDamageScale(mark) == Damage.eDAMAGESCALE.TWICE || m_units[targetid].GetMarkDamageScale(mark) == Damage.eDAMAGESCALE.HALF_AGAIN) {
				component.SetWeak(
					(!m_units[targetid].IsWeakElement(element))?eSUBATTRIBUTE.NONE:m_units[targetid].GetElement(),
					(m_units[targetid].GetMarkDamageScale(mark) != Damage.eDAMAGESCALE.TWICE && m_units[targetid].GetMarkDamageScale(mark) != Damage.eDAMAGESCALE.HALF_AGAIN)?eMARKCATEGORY.NONE:mark,
					delay);
			}
            else if (m_units[targetid].IsResistElement(element) || m_units[targetid].GetMarkDamageScale(mark) == Damage.eDAMAGESCALE.RESIST || m_units[targetid].GetMarkDamageScale(mark) == Damage.eDAMAGESCALE.INVALID) { 
				component.SetResist(
					(!m_units[targetid].IsResistElement(element))?eSUBATTRIBUTE.NONE:m_units[targetid].GetElement(),
					(m_units[targetid].GetMarkDamageScale(mark) != Damage.eDAMAGESCALE.RESIST && m_units[targetid].GetMarkDamageScale(mark) != Damage.eDAMAGESCALE.INVALID)?eMARKCATEGORY.NONE:mark,
					delay);
			}
			// Critical and overkill flags are added on top of either marker before the number is
			// set.
			if(effecttype == eEFFECTTYPE.CRITICAL) { component.SetCritical(delay); }
			if(isovk) { component.SetOverKill(delay); }
			component.SetDamageScore(damage);
			
			return component;
		}
		
		//ダメージ数値(一般攻撃)
		public virtual void PlayDamageScore(byte targetid,
			                                eEFFECTTYPE effecttype, 
			                                eSUBATTRIBUTE  element, 
			                                eMARKCATEGORY mark,
			                                uint damage, 
			                                bool issub, float delay, 
			                                bool isovk = false)
		{
			if (!m_units.ContainsKey (targetid)) {
				TriLogger.LogWarning("target unit none:" + targetid);
				return;
			}
			
			ushort	id = 0;
			string path = "UI/Battle/Component/pre_Grp_newScore-normal";

			// For targets with id 100 or above, the size of the popup is judged against unit 100
			// by DamageRatio: 0.30 or more picks the sp prefab, 0.10 or more the big one, anything
			// less stays normal. A ratio of 0.15 shows big. Unit 100 must exist whenever such a
			// target is hit.
			if(targetid >= 100) {
				if(m_units[100].Param.DamageRatio(damage) >= 0.30f) {
					//SPダメージ.
					path = "UI/Battle/Component/pre_Grp_newScore-sp";
				}
				else if (m_units[100].Param.DamageRatio(damage) >= 0.10f) {
					//BIGダメージ.
					path = "UI/Battle/Component/pre_Grp_newScore-big";
				}
			}
			
			id = m_uiManager.addGroup(path,
			                          m_trans[eTRANSID.GRP_DAMAGES]);
			
			// addGroup returns 0 when the prefab cannot be created; the popup is then skipped and
			// nothing is attached.
			if(id == 0) { TriLogger.Log(path + " prefab none"); return;  }
			
			//アタッチ.
			var component = SetDamageScore(id, targetid, effecttype, element, mark, damage, delay, isovk);
			
			SetScorePosition(id, targetid, issub);
			
			// The group removes itself from the UI manager when its 0.5 tween, started after
			// delay, ends; callers stagger popups by passing growing delays.
			component.PlayTween(0.5f, ()=>{m_uiManager.remove(id);}, delay);
			
		}
		
		protected DamageScoreComponent SetInvalidScore(ushort id, byte targetid, eMARKCATEGORY mark, float delay)
		{
			var component = m_uiManager.getGameObject(id).AddComponent<DamageScoreComponent>();
			// Shows the mark only when the target's scale for it is INVALID, and always 0 as the
			// number.
			component.SetInvalid((m_units[targetid].GetMarkDamageScale(mark) != Damage.eDAMAGESCALE.INVALID)?eMARKCATEGORY.NONE:mark, delay);
			component.SetDamageScore(0);
			return component;
		}
		
		//ダメージ数値(invalid)
		protected virtual void PlayInvalidScore(byte targetid, eMARKCATEGORY mark, bool issub, float delay)
		{
			if (!m_units.ContainsKey (targetid)) {
				TriLogger.LogWarning("target unit none:" + targetid);
				return;
			}
			
			ushort	id = 0;
			
			// Invalid results reuse the normal score prefab; only the component settings differ.
			id = m_uiManager.addGroup("UI/Battle/Component/pre_Grp_newScore-normal",
			                          m_trans[eTRANSID.GRP_DAMAGES]);
			
			if(id == 0) { TriLogger.Log("pre_Grp_newScore-heal  prefab none"); return;  }
			
			//アタッチ.
			var component = SetInvalidScore(id, targetid, mark, delay);
			
			SetScorePosition(id, targetid, issub);
			
			component.PlayTween(0.5f, ()=>{m_uiManager.remove(id);}, delay);
			
		}
		
		protected DamageScoreComponent SetDotScore(ushort id, byte targetid, uint damage, float delay, bool isovk)
		{
			// DoT numbers carry the overkill flag only, with no weak, resist or critical markers.
			var component = m_uiManager.getGameObject(id).AddComponent<DamageScoreComponent>();
			if(isovk) { component.SetOverKill(delay); }
			component.SetDamageScore(damage);
			return component;
		}
		
		//ダメージ数値(Dot)
		protected virtual void PlayDotScore(byte targetid, uint damage, bool issub, float delay, bool isovk = false)
		{
			if (!m_units.ContainsKey (targetid)) {
				TriLogger.LogWarning("target unit none:" + targetid);
				return;
			}
			
			ushort	id = 0;
			
			// The poison prefab is used for DoT totals from DotHotExec and for VAPORIZE hits in
			// SkillDamagePlay.
			id = m_uiManager.addGroup("UI/Battle/Component/pre_Grp_newScore-poison",
			                          m_trans[eTRANSID.GRP_DAMAGES]);
			
			if(id == 0) { TriLogger.Log("pre_Grp_newScore-poison prefab none"); return;  }
			
			//アタッチ.
			var component = SetDotScore(id, targetid, damage, delay, isovk);
			
			SetScorePosition(id, targetid, issub);
			
			component.PlayTween(0.5f, ()=>{m_uiManager.remove(id);}, delay);
			
		}
		
		protected DamageScoreComponent SetHealScore(ushort id, byte targetid, uint damage, float delay)
		{
			var component = m_uiManager.getGameObject(id).AddComponent<DamageScoreComponent>();
			component.SetDamageScore(damage);
			return component;
		}
		
		//ダメージ数値(Heal)
		protected virtual void PlayHealScore(byte targetid, uint damage, bool issub, float delay)
		{
			if (!m_units.ContainsKey (targetid)) {
				TriLogger.LogWarning("target unit none:" + targetid);
				return;
			}
			
			ushort	id = 0;
			
			id = m_uiManager.addGroup("UI/Battle/Component/pre_Grp_newScore-heal",
			                          m_trans[eTRANSID.GRP_DAMAGES]);
			
			if(id == 0) { TriLogger.Log("pre_Grp_newScore-heal  prefab none"); return;  }
			
			//アタッチ.
			var component = SetHealScore(id, targetid, damage, delay);
			
			SetScorePosition(id, targetid, issub);
			
			component.PlayTween(0.5f, ()=>{m_uiManager.remove(id);}, delay);
			
		}
		
		//ダメージ数値(MISS)
		protected virtual void PlayMissScore(byte targetid, bool issub, float delay)
		{
			if (!m_units.ContainsKey (targetid)) {
				TriLogger.LogWarning("target unit none:" + targetid);
				return;
			}
			
			ushort	id = 0;
			
			id = m_uiManager.addGroup("UI/Battle/Component/pre_Grp_newScore-miss",
			                          m_trans[eTRANSID.GRP_DAMAGES]);
			
			if(id == 0) { TriLogger.Log("pre_Grp_newScore-heal  prefab none"); return;  }
			
			//アタッチ.
			var component = m_uiManager.getGameObject(id).AddComponent<DamageScoreComponent>();
			
			SetScorePosition(id, targetid, issub);
			
			component.PlayTween(0.5f, ()=>{m_uiManager.remove(id);}, delay);
			
		}
		
		/// <summary>
		/// Replays one guard result in two passes, first the guarding unit, then its supporter.
		/// Debuffs and buff removals on the guard apply at once, and invalid and miss show popups
		/// at once, but direct and critical damage is only summed per unit into the ref
		/// dictionaries, so GuardExec applies one total per unit after all guard entries. The delay
		/// grows by 0.3 per entry, including entries that show nothing, and restarts at 0 for the
		/// support pass.
		/// </summary>
		private void GuardDamagePlay(GuardDamageInfo guarddamage, bool buffuncancel, ref Dictionary<byte, uint> guarddamages, ref Dictionary<byte, uint> supportdamages) {
			//行動者ダメージ.
			float delay = 0;
			foreach (var dm in guarddamage.m_guardDamage) {
				switch (dm.m_effecttype) {
				case eEFFECTTYPE.MAX_HP_DOWN:
				case eEFFECTTYPE.ATK_DOWN:
				case eEFFECTTYPE.DEF_DOWN:
				case eEFFECTTYPE.ACCURACY_DOWN:
				case eEFFECTTYPE.EVASION_DOWN:
				case eEFFECTTYPE.CRITICAL_DOWN:
				case eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_DOWN:
				case eEFFECTTYPE.TECHNIQUE_DOWN:
				case eEFFECTTYPE.TECHNIQUE_ACCURACY_DOWN:
				case eEFFECTTYPE.FIRE_DOWN:
				case eEFFECTTYPE.WATER_DOWN:
				case eEFFECTTYPE.TREE_DOWN:
				case eEFFECTTYPE.LIGHT_DOWN:
				case eEFFECTTYPE.DARK_DOWN:
				case eEFFECTTYPE.BLOCK_HEAL:
				case eEFFECTTYPE.SLEEP_ON:
				case eEFFECTTYPE.STUN_ON:
				case eEFFECTTYPE.BLEED:
				case eEFFECTTYPE.POISON:
					//デバフ.
					m_units[guarddamage.m_guardid].AddDeBuff (dm.m_effecttype, dm.m_turn, true, buffuncancel);
					PlayEffectIcon(guarddamage.m_guardid, dm.m_effecttype, buffuncancel);
					break;
				case eEFFECTTYPE.DIRECT_DAMAGE:
				case eEFFECTTYPE.CRITICAL:
					//ダメージ.
					if (guarddamages.ContainsKey (guarddamage.m_guardid)) {
						guarddamages[guarddamage.m_guardid] += dm.m_damage;
					} else {
						guarddamages.Add (guarddamage.m_guardid, dm.m_damage);
					}
					break;
				case eEFFECTTYPE.STATUS_BUFF_OFF:
				case eEFFECTTYPE.ELEMENT_BUFF_OFF:
				case eEFFECTTYPE.HOT_OFF:
					m_units[guarddamage.m_guardid].BuffOff(dm.m_shieldinfo);
					PlayEffectIcon(guarddamage.m_guardid, dm.m_effecttype, buffuncancel);
					break;
				// Removing all buffs or all debuffs shows no icon, unlike the three single-kind
				// removals above.
				case eEFFECTTYPE.ALL_BUFF_OFF:
				case eEFFECTTYPE.ALL_DEBUFF_OFF:
					m_units[guarddamage.m_guardid].BuffOff(dm.m_shieldinfo);
					break;
					//invalidはとりあえず0ダメ相当として.
				case eEFFECTTYPE.INVALID:
					PlayInvalidScore(guarddamage.m_guardid, eMARKCATEGORY.NONE, false, delay);
					PlayEffectIcon(guarddamage.m_guardid, dm.m_effecttype, buffuncancel);
					break;
				case eEFFECTTYPE.MISS:
					PlayMissScore(guarddamage.m_guardid, false, delay);
					PlayEffectIcon(guarddamage.m_guardid, dm.m_effecttype, buffuncancel);
					break;
				default:
					break;
				}
				delay += 0.3f;
			}
			
			//サポートダメージ.
			delay = 0;
			// The support pass handles only damage, invalid and miss; other effect types in
			// m_supportDamage are ignored here.
			foreach (var dm in guarddamage.m_supportDamage) {
				switch (dm.m_effecttype) {
				case eEFFECTTYPE.DIRECT_DAMAGE:
				case eEFFECTTYPE.CRITICAL:
					if (supportdamages.ContainsKey (guarddamage.m_supportid)) {
						supportdamages[guarddamage.m_supportid] += dm.m_damage;
					} else {
						supportdamages.Add (guarddamage.m_supportid, dm.m_damage);
					}
					break;
					//invalidはとりあえず0ダメ相当として.
				case eEFFECTTYPE.INVALID:
					PlayInvalidScore(guarddamage.m_supportid, eMARKCATEGORY.NONE, false, delay);
					PlayEffectIcon(guarddamage.m_supportid, dm.m_effecttype, buffuncancel);
					break;
				case eEFFECTTYPE.MISS:
					PlayMissScore(guarddamage.m_supportid, false, delay);
					PlayEffectIcon(guarddamage.m_supportid, dm.m_effecttype, buffuncancel);
					break;
				default:
					break;
				}
				delay += 0.3f;
			}
		}
		protected UInt16 GetElementEffectID(eSUBATTRIBUTE element) {
			UInt16 result = 0;
			
			// Returns an element effect id, or 0 for NONE and any other value; SkillDamagePlay
			// calls it only when the element is not NONE.
			switch (element) {
			case eSUBATTRIBUTE.FIRE:
				result = 4968;
				break;
			case eSUBATTRIBUTE.WATER:
				result = 5000;
				break;
			case eSUBATTRIBUTE.TREE:
				result = 5032;
				break;
			case eSUBATTRIBUTE.LIGHT:
				result = 5063;
				break;
			case eSUBATTRIBUTE.DARK:
				result = 5096;
				break;
			default:
				break;
			}
			return result;
		}
		
		/// <summary>
		/// Replays one half of a skill. For each damage entry it adds the target, element, impact,
		/// sub-target and shield effects, shows the status icon, applies the effect to the unit and
		/// shows its number, with 0.1 more delay per entry. It returns only the damage dealt to the
		/// unit passed as target, with overkill taken off; CommandExec uses this for tiredness.
		/// </summary>
		private uint SkillDamagePlay(byte target,
		                             byte caster,
		                             CommandSkill skill,
		                             UInt16 power,
		                             UInt16 effectid,
		                             UInt16 impacteffect,
		                             UInt16 subtargeteffect,
		                             EffectScale scale,
		                             bool buffuncancel,
		                             eSUBATTRIBUTE element,
		                             eMARKCATEGORY mark,
		                             eEFFECTTYPE orgeffecttype,
                                     bool issub)
		{
			// An empty skill only logs; the loops below then do nothing and 0 is returned.
			if(skill.m_skillinfos.Count <= 0) { 
				TriLogger.Log("skill exec none"); 
			}
			float delay = 0;
			uint _damage = 0;
			foreach (var info in skill.m_skillinfos) {
				foreach (var dm in info.m_skilldamageinfos) {
					if(dm.m_effecttype == eEFFECTTYPE.NONE) { continue; }
					// SUMMON entries spawn a monster on the boss lane using the entry's target id
					// as the NPC id, position it from next turn's zako info and queue it in
					// m_SummonMonster; they add no effect and no delay.
					if(dm.m_effecttype == eEFFECTTYPE.SUMMON){
						UnitModel summon = SpawnMonster(eLANETYPE.BOSS, info.m_targetid);
						summon.TargetPos = m_NextTurnInfo.m_EnemyInfo.m_zakos[summon.LocalNpcID].m_position;
						m_SummonMonster.Enqueue(summon);
						continue;
					}
					// A REBIRTH entry with 0 heal is skipped entirely, with no effect and no delay
					// step.
					if (dm.m_effecttype == eEFFECTTYPE.REBIRTH &&
						dm.m_damage == 0) { 
						TriLogger.Log("not rebirth");
						continue; 
					}
                    //エフェクト.
                    if (info.m_targetid < 10)
                    {
                        G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(effectid, m_units[info.m_targetid], m_playerLaneRoot[m_units[info.m_targetid].Lane].transform.eulerAngles, scale));
                    }
                    else
                    {
                        G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(effectid, m_units[info.m_targetid], m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.eulerAngles, scale));
                    }

                    if (element != eSUBATTRIBUTE.NONE)
                    {
                        G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(GetElementEffectID(element), m_units[info.m_targetid], Vector3.zero, scale));
                    }

                    if (impacteffect != 0)
                    {
                        G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(impacteffect, m_units[info.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, scale));
                    }

                    if (subtargeteffect != 0)
                    {
                        G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(subtargeteffect, m_units[info.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, scale));
                    }

                    // Each perfect, dot or abnormal shield listed on the entry adds the same
                    // shield effect; other shield kinds add none here.
                    foreach (var shield in dm.m_shieldinfo)
                    {
                        switch (shield.m_effecttype)
                        {
                            case eEFFECTTYPE.SHIELD_PERFECT: G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(20500, m_units[info.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, EffectScale.SCALE_M)); break;
                            case eEFFECTTYPE.SHIELD_DOT: G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(20500, m_units[info.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, EffectScale.SCALE_M)); break;
                            case eEFFECTTYPE.SHIELD_ABNORMAL: G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(20500, m_units[info.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, EffectScale.SCALE_M)); break;
                        }
                    }

                    PlayEffectIcon(info.m_targetid, dm.m_effecttype, buffuncancel);
                    
					switch (dm.m_effecttype) {
					case eEFFECTTYPE.DIRECT_DAMAGE:
					case eEFFECTTYPE.CRITICAL:
						// The value returned by Damaged is treated as overkill: non-zero sets the
						// popup's overkill flag and is taken off the counted damage. A 500 hit
						// returning 120 counts 380 toward the result.
						uint olddamage = m_units[info.m_targetid].Damaged(dm.m_damage);
						// A damaging hit ends sleep on the target, and the boss share below does
						// the same for m_mainTarget.
						if (m_units[info.m_targetid].Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON)) {
							m_units[info.m_targetid].DeBuffOff(eEFFECTTYPE.SLEEP_ON);
						}
						PlayDamageScore(info.m_targetid, dm.m_effecttype, element, mark, dm.m_damage, issub, delay, (olddamage != 0));
						// m_bossdamage is the share passed on to m_mainTarget; its popup appears
						// only when BossDamaged returns non-zero and is always flagged as
						// overkill.
						if(dm.m_bossdamage > 0) {
							uint bossdamage = m_units[m_mainTarget].BossDamaged(dm.m_bossdamage);
							if (m_units[m_mainTarget].Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON)) {
								m_units[m_mainTarget].DeBuffOff(eEFFECTTYPE.SLEEP_ON);
							}
							if(bossdamage > 0) {
								PlayDamageScore(m_mainTarget, eEFFECTTYPE.DIRECT_DAMAGE, element, mark, dm.m_bossdamage, issub, delay, true);
							}
						}
						//スキル対象だけカウントアップ.
						if(target == info.m_targetid) {
							_damage += ((olddamage > 0)?(dm.m_damage - olddamage):dm.m_damage);
						}
						break;
					case eEFFECTTYPE.DIRECT_HEAL:
						m_units[info.m_targetid].Healed(dm.m_damage);
						PlayHealScore(info.m_targetid, dm.m_damage, issub, delay);
						break;
					case eEFFECTTYPE.REBIRTH:
						m_units[info.m_targetid].Rebirth(dm.m_damage, dm.m_bossdamage);
						PlayHealScore(info.m_targetid, dm.m_damage, issub, delay);
						break;
					case eEFFECTTYPE.HEAL_OVER_TIME:
					case eEFFECTTYPE.MAX_HP_UP:
					case eEFFECTTYPE.ATK_UP:
					case eEFFECTTYPE.DEF_UP:
					case eEFFECTTYPE.ACCURACY_UP:
					case eEFFECTTYPE.EVASION_UP:
					case eEFFECTTYPE.CRITICAL_UP:
					case eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_UP:
					case eEFFECTTYPE.TECHNIQUE_UP:
					case eEFFECTTYPE.TECHNIQUE_ACCURACY_UP:
					case eEFFECTTYPE.FIRE_UP:
					case eEFFECTTYPE.WATER_UP:
					case eEFFECTTYPE.TREE_UP:
					case eEFFECTTYPE.LIGHT_UP:
					case eEFFECTTYPE.DARK_UP:
					case eEFFECTTYPE.RUSHBOAR_ANGER:
					case eEFFECTTYPE.TWIN_SWORD:
						// The third argument is true only when this entry hits the skill's main
						// target.
						m_units[info.m_targetid].AddBuff (dm.m_effecttype, dm.m_turn, target == info.m_targetid, buffuncancel);
						break;
					case eEFFECTTYPE.SHIELD_PERFECT:
					case eEFFECTTYPE.SHIELD_REBIRTH:
					case eEFFECTTYPE.SHIELD_COUNTER:
					case eEFFECTTYPE.SHIELD_HEAL:
					case eEFFECTTYPE.SHIELD_DOT:
					case eEFFECTTYPE.SHIELD_ABNORMAL:
					case eEFFECTTYPE.SHIELD_STUN:
						m_units[info.m_targetid].AddShield (dm.m_effecttype, dm.m_turn, buffuncancel);
						break;
					case eEFFECTTYPE.TAUNT_ON:
					case eEFFECTTYPE.TIREDNESS_DEBUFF:
					case eEFFECTTYPE.MAX_HP_DOWN:
					case eEFFECTTYPE.ATK_DOWN:
					case eEFFECTTYPE.DEF_DOWN:
					case eEFFECTTYPE.ACCURACY_DOWN:
					case eEFFECTTYPE.EVASION_DOWN:
					case eEFFECTTYPE.CRITICAL_DOWN:
					case eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_DOWN:
					case eEFFECTTYPE.TECHNIQUE_DOWN:
					case eEFFECTTYPE.TECHNIQUE_ACCURACY_DOWN:
					case eEFFECTTYPE.FIRE_DOWN:
					case eEFFECTTYPE.WATER_DOWN:
					case eEFFECTTYPE.TREE_DOWN:
					case eEFFECTTYPE.LIGHT_DOWN:
					case eEFFECTTYPE.DARK_DOWN:
					case eEFFECTTYPE.BLOCK_HEAL:
					case eEFFECTTYPE.WEAKNESS_DOWN:
					case eEFFECTTYPE.BLEED:
					case eEFFECTTYPE.POISON:
						m_units[info.m_targetid].AddDeBuff (dm.m_effecttype, dm.m_turn, (target == info.m_targetid), buffuncancel);
						break;
					case eEFFECTTYPE.SLEEP_ON:
					case eEFFECTTYPE.STUN_ON:
						m_units[info.m_targetid].AddDeBuff (dm.m_effecttype, dm.m_turn, target == info.m_targetid, buffuncancel);
						break;
					// VAPORIZE uses the poison popup but counts toward the returned damage like a
					// direct hit, and also removes what the entry's shield list names.
					case eEFFECTTYPE.VAPORIZE:
						uint oldvodamage = m_units[info.m_targetid].Damaged(dm.m_damage);
						PlayDotScore(info.m_targetid, dm.m_damage, issub, delay, (oldvodamage != 0));
						if(dm.m_bossdamage > 0) {
							uint revodamage = m_units[m_mainTarget].BossDamaged(dm.m_bossdamage);
							if(revodamage > 0) {
								PlayDamageScore(m_mainTarget, eEFFECTTYPE.DIRECT_DAMAGE, element, mark, dm.m_bossdamage, issub, delay, true);
							}
						}
						
						m_units[info.m_targetid].BuffOff(dm.m_shieldinfo);
						//スキル対象だけカウントアップ.
						if(target == info.m_targetid) {
							_damage += ((oldvodamage > 0)?(dm.m_damage - oldvodamage):dm.m_damage);
						}
						break;
					// Tiredness is added to the target, and faint balls drop from the caster's
					// lane by the same amount, halved in DropFaintBalls.
					case eEFFECTTYPE.TIREDNESS:
                        m_units[info.m_targetid].AddTired(dm.m_turn);
						DropFaintBalls(caster, dm.m_turn);
						break;
					case eEFFECTTYPE.DOT_OFF:
					case eEFFECTTYPE.ABNORMAL_OFF:
					case eEFFECTTYPE.STATUS_DEBUFF_OFF:
					case eEFFECTTYPE.ELEMENT_DEBUFF_OFF:
					case eEFFECTTYPE.ALL_DEBUFF_OFF:
					case eEFFECTTYPE.STATUS_BUFF_OFF:
					case eEFFECTTYPE.ELEMENT_BUFF_OFF:
					case eEFFECTTYPE.HOT_OFF:
					case eEFFECTTYPE.ALL_BUFF_OFF:
						m_units[info.m_targetid].BuffOff(dm.m_shieldinfo);
						break;
					case eEFFECTTYPE.ERASURE:
						if (m_units.ContainsKey(info.m_targetid)) {
							m_units[info.m_targetid].Escape();
						}
						break;
					//invalidはとりあえず0ダメ相当として.
					case eEFFECTTYPE.INVALID:
						PlayInvalidScore(info.m_targetid, mark, false, delay);
						break;
					case eEFFECTTYPE.MISS:
						PlayMissScore(info.m_targetid, issub, delay);
						break;
					default:
						break;
					}
					
					// For player casters, every entry of a direct damage or vaporize skill half
					// adds one hit for its target in CurrentPlayerDamageNums, whatever the entry's
					// own type. IsEndDamage compares this count to the server's total to know when
					// the last hit has landed.
					if (caster < 10) {
						if (orgeffecttype == eEFFECTTYPE.DIRECT_DAMAGE ||
						    orgeffecttype == eEFFECTTYPE.VAPORIZE) {
							if(!m_CurrentTurnInfo.CurrentPlayerDamageNums.ContainsKey(info.m_targetid)) {
								m_CurrentTurnInfo.CurrentPlayerDamageNums.Add(info.m_targetid, 0);
							}
							m_CurrentTurnInfo.CurrentPlayerDamageNums[info.m_targetid]  += 1;
						}
					}
					
					string debugText = "";
					debugText += "exec skill:" + info.m_targetid + "," + dm.ToString() + ",";
					foreach (var shield in dm.m_shieldinfo) {
						debugText += shield.ToString() + ",";
					}
					G.AddDebugLog(debugText);
					TriLogger.Log(debugText);
					
					delay += 0.1f;
				}
			}
			return _damage;
		}
		
		private void PlayWeaponTargetEffect(byte caster,
                                            UInt16 skillid,
		                                    CommandSkill skill,
		                                    EffectScale scale) {
			// A caster whose weapon has no target effect returns 0 here and adds nothing;
			// otherwise entries are skipped and rotated the same way as in SkillDamagePlay.
			UInt16 effectid = m_units[caster].WeaponTargetEffecId();
			if (effectid == 0) { return; }

			foreach (var info in skill.m_skillinfos) {
				foreach (var dm in info.m_skilldamageinfos) {
					if (dm.m_effecttype == eEFFECTTYPE.SUMMON) { continue; }
					if (dm.m_effecttype == eEFFECTTYPE.REBIRTH &&
					    dm.m_damage == 0) { continue; }
					if (info.m_targetid < 10) {
						G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(effectid, m_units[info.m_targetid], m_playerLaneRoot[m_units[info.m_targetid].Lane].transform.eulerAngles, scale));
					} else {
						G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(effectid, m_units[info.m_targetid], m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.eulerAngles, scale));
					}
				}
			}
		}

		public void PlayShotEffect(Command command, float shottime) {
			// Unknown casters are ignored and unknown targets of the main half are logged and
			// skipped. The skill's projectile effect, and the caster's weapon projectile when it
			// has one, fly from caster to each target over shottime.
			if (!m_units.ContainsKey (command.m_casterid)) 
			{
				return;
			}
			
			LANRIVEX.Tables.Skill skill = new LANRIVEX.Tables.Skill(command.m_skillid);
			skill.DebugLog();
			foreach (var info in command.m_skill[0].m_skillinfos) {
				if (!m_units.ContainsKey(info.m_targetid)) {
					TriLogger.Log("skill target not found:" + info.m_targetid);
					continue;
				}
                G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(skill.skill_effect_id_projectile, m_units[command.m_casterid], m_units[info.m_targetid], shottime, GetEulerAngles(m_units[info.m_targetid].GetNodeTransform(eMODELNODES.REGION).eulerAngles, command.m_skillid), skill.skill_effect_scaling));
					
				// 武器個別弾（投擲攻撃）があったら演出開始
				UInt16 effectid = m_units[command.m_casterid].WeaponProjectileEffecId();
				if (effectid != 0) {
					G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(effectid, m_units[command.m_casterid], m_units[info.m_targetid], shottime, GetEulerAngles(m_units[info.m_targetid].GetNodeTransform(eMODELNODES.REGION).eulerAngles, command.m_skillid), skill.skill_effect_scaling));
				}
			}
			
		}
		
		/// <summary>
		/// Plays one command in full: sound, shake, weapon effects, then the main half m_skill[0]
		/// with the skill's element and mark, then the sub half m_skill[1] without element or mark
		/// but with the main half's buff_uncancel flag. The damage dealt to target by both halves
		/// drives boss tiredness; afterwards dying units are checked and, for enemy casters, guards
		/// and lane shields fire.
		/// </summary>
		public virtual void CommandExec(Command command, byte target = 0) {
			if (!m_units.ContainsKey (command.m_casterid)) 
			{
				return;
			}
			
			
			LANRIVEX.Tables.Skill skill = new LANRIVEX.Tables.Skill(command.m_skillid);
			skill.DebugLog();
			
			G.audioManager.PlaySE(skill.sound_id, eSOUNDPRIORITY.SKILL_SE);
			
			CameraShake(skill.shake_type_impact);
			
			G.AddDebugLog("main skill:" + command.m_skillid);

			PlayWeaponTargetEffect(command.m_casterid, command.m_skillid, command.m_skill[0], skill.skill_effect_scaling);
			
			m_units[command.m_casterid].WeaponLaunchSE();
			
			uint damage = SkillDamagePlay(target,
		                                  command.m_casterid,
		                                  command.m_skill[0],
		                                  skill.effect_param[0].power,
		                                  skill.skill_effect_id_target,
		                                  skill.skill_effect_id_impact,
		                                  0,
		                                  skill.skill_effect_scaling,
		                                  skill.effect_param[0].buff_uncancel,
		                                  skill.sub_attribute,
		                                  skill.mark_category,
		                                  skill.effect_param[0].effect_type,
                                          false);
            // Weapon tiredness is read only when the main half dealt damage to target; it joins
            // the damage-based tiredness below only on the boss path.
            byte tired = 0;
			if(damage > 0) {
                //武器ごとの疲労度を取得
                tired = m_units[command.m_casterid].GetWeaponTired();
                TriLogger.Log("---- add weapon tired:" + tired);
			}

			m_units[command.m_casterid].GetWeaponFeature(skill.effect_param[0].effect_type, command.m_skill[0]);
			
			G.AddDebugLog("sub skill:" + command.m_skillid);
			damage += SkillDamagePlay (target,
			                                  command.m_casterid,
			                                 command.m_skill[1],
			                                 skill.effect_param[1].power,
			                                 skill.skill_effect_id_sub_target,
			                                 skill.skill_effect_id_impact,
			                                 skill.skill_effect_id_sub_target,
			                                 skill.skill_effect_scaling,
			                                 skill.effect_param[0].buff_uncancel,
			                                 eSUBATTRIBUTE.NONE,
			                                 eMARKCATEGORY.NONE,
			                                 skill.effect_param[1].effect_type,
                                             true);
			
			m_units[command.m_casterid].GetWeaponFeature(skill.effect_param[1].effect_type, command.m_skill[1]);
			
			// After a player's command, each unit whose hit count has reached the server total
			// checks for death; the units come from command.AttackNum.
			if (m_DamageInfo != null) {
				if (command.m_casterid < 10) {
					foreach (var key in command.AttackNum.Keys) {
						if(IsEndDamage(key)) { m_units[key].CheckDying(); }
					}
				}
			}
			
			// ボスへの攻撃で疲労を加算する.
			if (command.m_casterid < 10 && 
			    IsBoss && damage > 0) {
                tired += m_units[target].GetAddTired(damage, m_units[(byte)100].Param.Attributes.max_hp, false);
			    m_units[(byte)100].AddTired(tired);
				DropFaintBalls(command.m_casterid, tired);
			}

			// Enemy casters (id above 10) that are not tier commands trigger the charge guard and
			// the guard, counter guard and shields of the command's lane; each GuardExec returns
			// early when no guard matches this caster and skill.
			if(command.m_casterid > 10 && !command.m_tier) {
				GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_CHARGE);
				switch (command.m_lane) {
				case eLANETYPE.CENTER:
					GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_LANE1);
					GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_COUNTER_LANE1);
					ShieldExec (ACTION_ATTACK_ZAKO_CENTER, false);
					ShieldExec (ACTION_BOSS_CENTER_ATTACK, false);
					break;
				case eLANETYPE.LEFT:
					GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_LANE2);
					GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_COUNTER_LANE2);
					ShieldExec (ACTION_ATTACK_ZAKO_LEFT, false);
					ShieldExec (ACTION_BOSS_LEFT_ATTACK, false);
					break;
				case eLANETYPE.RIGHT:
					GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_LANE3);
					GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_COUNTER_LANE3);
					ShieldExec (ACTION_ATTACK_ZAKO_RIGHT, false);
					ShieldExec (ACTION_BOSS_RIGHT_ATTACK, false);
					break;
				}
				//ガード貼った＝アクション終了.
				foreach (var player in m_players.Values) {
					foreach (var character in player.characters.Values) {
						if (character.IsGuardPose()) {
							//睡眠・スタンされていたら解除する.
							if(character.Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON) || character.Param.IsDeBuff(eEFFECTTYPE.STUN_ON)) {
								character.GuardOut();
							}
						}
					}
				}
			}
			
            // Tier commands play the boss tier shields from next turn info, then end the shields
            // the server listed under that code.
            if (command.m_tier)
            {
                ShieldExec(ACTION_BOSS_TIER, true);
                if (m_NextTurnInfo.tierCommands.m_shieldEndInfo.m_shieldEnds.ContainsKey(ACTION_BOSS_TIER))
                {
                    foreach (ShieldEndDetail detail in m_NextTurnInfo.tierCommands.m_shieldEndInfo.m_shieldEnds[ACTION_BOSS_TIER])
                    {
                        m_units[detail.m_npcid].ShieldOff(detail.m_effecttype);
                        TriLogger.LogW("shield end:" + detail.m_npcid);
                    }
                }
            }
		}
		
		/// <summary>
		/// Plays only the sub half of a guard skill, with the same arguments CommandExec passes for
		/// its sub half; no tiredness, death check or lane shields follow.
		/// </summary>
		public virtual void GuardSkillExec(Command command, byte target) {
			
			if (!m_units.ContainsKey (command.m_casterid)) 
			{
				return;
			}
			
			LANRIVEX.Tables.Skill skill = new LANRIVEX.Tables.Skill(command.m_skillid);
			skill.DebugLog();
			
			G.audioManager.PlaySE(skill.sound_id, eSOUNDPRIORITY.SKILL_SE);
			
			CameraShake(skill.shake_type_impact);
			
			G.AddDebugLog("sub skill:" + command.m_skillid);
			SkillDamagePlay (target,
			                 command.m_casterid,
			                 command.m_skill[1],
			                 skill.effect_param[1].power,
			                 skill.skill_effect_id_sub_target,
			                 skill.skill_effect_id_impact,
			                 skill.skill_effect_id_sub_target,
			                 skill.skill_effect_scaling,
			                 skill.effect_param[0].buff_uncancel,
			                 eSUBATTRIBUTE.NONE,
			                 eMARKCATEGORY.NONE,
			                 skill.effect_param[1].effect_type,
                             true);
			
			m_units[command.m_casterid].GetWeaponFeature(skill.effect_param[1].effect_type, command.m_skill[1]);
		}
		
		/// <summary>
		/// Sums a turn's damage and heal over time per unit before applying, so each unit gets one
		/// Dot or Hot call and one popup. Bleed and poison count as damage, HEAL_OVER_TIME as heal,
		/// and boss shares go to m_mainTarget. When the main target is the boss, the part picked by
		/// IsTargetDeBuff is also tracked for tiredness.
		/// </summary>
		public virtual void DotHotExec(Dictionary<byte, List<DotDamageInfo>> infos) {
			
			Dictionary<byte, uint> dotdamages = new Dictionary<byte, uint>();
			Dictionary<byte, uint> hotdamages = new Dictionary<byte, uint>();
			Dictionary<byte, uint> bossdotdamages = new Dictionary<byte, uint>();
			Dictionary<byte, uint> bosshotdamages = new Dictionary<byte, uint>();
			Dictionary<byte, uint> vodamages = new Dictionary<byte, uint>();
			
			foreach (var info in infos) {
				byte target = info.Key;
				List<DotDamageInfo> barray = info.Value;
				if (!m_units.ContainsKey(target)) { return; }
				// idx is passed to IsTargetDeBuff and written back by it, so each entry of one
				// unit continues from the value the previous entry left.
				byte idx = 0;
				foreach (var b in barray) {
					// Dead units take no further DoT or HoT entries.
					if(m_units[target].IsDead()) { continue; }
					switch (b.m_effecttype) {
					case eEFFECTTYPE.BLEED:
					case eEFFECTTYPE.POISON:
						if (m_mainTarget == 100) {
							TriLogger.Log("before index:" + idx);
							if (m_units[target].Param.IsTargetDeBuff(b.m_effecttype, idx, out idx)) {
								TriLogger.Log("after index:" + idx);
								if (vodamages.ContainsKey(target)) {
									vodamages[target] += b.m_damage;
								} else {
									vodamages.Add(target, b.m_damage);
								}
							}
						}
						TriLogger.Log ("target:" + target + "," + dotdamages.ContainsKey (target));
						if (dotdamages.ContainsKey (target)) {
							dotdamages[target] += b.m_damage;
						} else {
							dotdamages.Add (target, b.m_damage);
						}
						if(b.m_bossdamage > 0) {
							if (bossdotdamages.ContainsKey (m_mainTarget)) {
								bossdotdamages[m_mainTarget] += b.m_bossdamage;
							} else {
								bossdotdamages.Add (m_mainTarget, b.m_bossdamage);
							}
						}
						break;
					case eEFFECTTYPE.HEAL_OVER_TIME:
						if (hotdamages.ContainsKey (target)) {
							hotdamages[target] += b.m_damage;
						} else {
							hotdamages.Add (target, b.m_damage);
						}
						if(b.m_bossdamage > 0) {
							if (bosshotdamages.ContainsKey (m_mainTarget)) {
								bosshotdamages[m_mainTarget] += b.m_bossdamage;
							} else {
								bosshotdamages.Add (m_mainTarget, b.m_bossdamage);
							}
						}
						break;
					default:
						break;
					}
				}
			}
			float delay = 0;
			foreach (var data in dotdamages) {
				uint overdamage = m_units [data.Key].Dot(data.Value);
				// When Dot reports overkill, that amount is taken off the unit's tiredness share:
				// 300 tracked with 100 overkill leaves 200.
				if (overdamage > 0 && vodamages.ContainsKey (data.Key)) {
					vodamages[data.Key] -= overdamage;
				}
				// DoT popups come first, then HoT popups, with one delay running on across both
				// lists; boss shares below show no popups.
				PlayDotScore(data.Key, data.Value, false, delay);
				delay += 0.1f;
			}
			
			foreach (var data in hotdamages) {
				m_units [data.Key].Hot(data.Value);
				PlayHealScore(data.Key, data.Value, false, delay);
				delay += 0.1f;
			}
			
			foreach (var data in bossdotdamages) {
				m_units [data.Key].BossDot(data.Value);
			}
			
			foreach (var data in bosshotdamages) {
				m_units [data.Key].Hot(data.Value);
			}
			
			// DoT tiredness sums GetAddTired per unit with the last flag true, then adds it to
			// unit 100 and drops faint balls from my own lane.
			if (m_mainTarget == 100) {
				// ボスへの継続ダメージで疲労を加算する.
				byte tired = 0;
				foreach (var data in vodamages) {
					byte damage = m_units[data.Key].GetAddTired(data.Value, m_units[100].Param.Attributes.max_hp, true);
					tired += damage;
				}
				if (tired > 0) {
					m_units[100].AddTired(tired);
					DropFaintBalls(m_myLane, tired);
				}
			}
		}
		
		/// <summary>
		/// Finds the guard result for this attacker under the given guard code and plays it only
		/// when the recorded attack skill equals skillid. Main and sub guard entries use the
		/// skill's first and second buff_uncancel flags, and damage is summed per unit across all
		/// entries before one GuardDamage call and one popup per unit.
		/// </summary>
		private void GuardExec(ushort attackid, ushort skillid, eGUARDCODE code) {
			if(!G.g_stageTask.m_DamageInfo.m_guardInfo.ContainsKey(code)) { return; }
			GuardSkillInfo guardskill = G.g_stageTask.m_DamageInfo.m_guardInfo[code].Find(tmp => tmp.m_attackid == attackid);
			if(guardskill == null) { return; }
			if(guardskill.m_attackskillid != skillid) { return; }
			
			LANRIVEX.Tables.Skill skill = new LANRIVEX.Tables.Skill(skillid);
			
			Dictionary<byte, uint> guarddamages = new Dictionary<byte, uint>();
			Dictionary<byte, uint> supportdamages = new Dictionary<byte, uint>();
			foreach (var guarddamage in guardskill.m_main) {
				GuardDamagePlay(guarddamage, skill.effect_param[0].buff_uncancel, ref guarddamages, ref supportdamages);
			}
			foreach (var guarddamage in guardskill.m_sub) {
				GuardDamagePlay(guarddamage, skill.effect_param[1].buff_uncancel, ref guarddamages, ref supportdamages);
			}
			
			float delay = 0;
			foreach (var damage in guarddamages) {
				// Units whose summed guard damage is zero get no damage or popup.
				if (damage.Value <= 0) { continue; }
				m_units[damage.Key].GuardDamage(damage.Value);
				PlayDamageScore(damage.Key, eEFFECTTYPE.DIRECT_DAMAGE, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, damage.Value, false, delay);
				PlayEffectIcon(damage.Key, eEFFECTTYPE.DIRECT_DAMAGE, true);
				delay += 0.1f;
			}
			// All support popups use the delay reached after the guard popups, without adding to
			// it.
			foreach (var damage in supportdamages) {
				if (damage.Value <= 0) { continue; }
				m_units[damage.Key].GuardDamage(damage.Value);
				PlayDamageScore(damage.Key, eEFFECTTYPE.DIRECT_DAMAGE, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, damage.Value, false, delay);
				PlayEffectIcon(damage.Key, eEFFECTTYPE.DIRECT_DAMAGE, true);
			}
			
			// Guard tiredness applies only against the boss, and only while the boss is fainted or
			// the current tier table's faint_chance is non-zero.
			if (m_mainTarget == 100) {
				if (!m_units[m_mainTarget].IsFaint() && m_CurrentTurnInfo.m_CurrentTierTable.faint_chance == 0) { return; }
				
				// Each guarding unit counts once even when it appears in several main entries.
				List<byte> localids = new List<byte>();
				foreach (var gd in guardskill.m_main) {
					if (localids.Contains(gd.m_guardid)) { continue; }
					localids.Add(gd.m_guardid);
					TriLogger.Log("add guardid:" + gd.m_guardid);
				}
				
				LANRIVEX.Tables.Skill skill2 = new LANRIVEX.Tables.Skill(skillid);
				
				byte tired = 0;
				byte tiredparam = 1;// スキルによる補正
				byte addPower = 0;
				
				List<eLANETYPE> lanes = new List<eLANETYPE>();
				// Each guard's command is looked up in m_DamageInfo.m_commands[ACTION_GUARD]; its
				// shield count adds to tiredparam, its guard skill power adds to addPower and
				// drops balls from its own lane, and its lane is counted once per guard.
				foreach (byte id in localids) {
					Command guardcommand = m_DamageInfo.m_commands[ACTION_GUARD].Find(tmp=>tmp.m_casterid==id);
					LANRIVEX.Tables.Skill gskill = new LANRIVEX.Tables.Skill(guardcommand.m_skillid);
					tiredparam += m_units[id].Param.GetTiredShieldNum();
					addPower += gskill.tiredness_power;
					//疲労度増減数.
					TriLogger.Log("[player guard tired,LocalNpcID:" + id + ",ShieldCount:" + m_units[id].Param.GetTiredShieldNum() + ",PlayerGuardSkillPower:" + gskill.tiredness_power + "]");
					// 弾の疲労
					DropFaintBalls(id, gskill.tiredness_power);
					
					// 追加疲労
					lanes.Add(m_units[id].Lane);
				}
				// Formula: tiredness_power × guarding lanes × (1 + shield count) + the guards' own
				// power, then scaled by tiredness_ratio/100 with the product truncated. Example:
				// power 2, 3 lanes, 1 shield, addPower 4 gives 2×3×2+4 = 16, and a ratio of 150
				// gives 16×1.5 = 24. All of this is byte math and wraps above 255. A ratio of 80
				// gives 12.
				tired = (byte)(skill2.tiredness_power * lanes.Count * tiredparam + addPower);
				tired = (byte)Math.Truncate(tired * (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tiredness_ratio / 100d));
				m_units[100].AddTired(tired);
				TriLogger.Log("------ Add Guard Tired:" + tired + "," + skill2.tiredness_power + "," + lanes.Count + "," + (tiredparam + addPower));
				
				// Only the part above lanes × (tiredparam + addPower) drops extra balls, split
				// evenly per lane with at least 1 each. Tired 24 with 3 lanes, tiredparam 2 and
				// addPower 4 leaves 24 − 18 = 6, so each lane drops 2.
				if (tired > (lanes.Count * (tiredparam + addPower))) {
					// tiredからlanes.Count * (tiredparam + addPower)を引いた数をlanes.Countで分けてドロップ
					byte tempTired = (byte)(tired - lanes.Count * (tiredparam + addPower));
					byte dropvalue = (byte)(tempTired / lanes.Count);
					if (dropvalue == 0 && tempTired != 0) { dropvalue = 1; }
					foreach (var lane in lanes) {
						DropFaintBalls(lane, dropvalue);
					}
				}
			}
		}
		
		// 次ターン情報からシーンに対応するシールドを取得する.
		protected virtual List<ShieldBase> GetSceneShieldListForNextTurn(byte code)
		{
			// Filters next turn's tier shields by scene code; an empty result makes ShieldExec
			// return at once.
			List<ShieldBase> result = new List<ShieldBase>();
			foreach (ShieldBase shield in m_NextTurnInfo.tierCommands.m_shields) {
				if (shield.m_scene == code) {
					result.Add(shield);
				}
			}
			return result;
		}
		
		// ダメージ情報からシーンに対応するシールドを取得する.
		protected virtual List<ShieldBase> GetSceneShieldList(byte code)
		{
			// Same filter over the current turn's shields in m_DamageInfo.
			List<ShieldBase> result = new List<ShieldBase>();
			foreach (ShieldBase shield in m_DamageInfo.m_shields) {
				if (shield.m_scene == code) {
					result.Add(shield);
				}
			}
			return result;
		}
		
		// シールド発動演出.
		public virtual void ShieldExec(byte code, bool isTier)
		{
			// Plays every shield whose scene matches code: counter shields strike back and can add
			// boss tiredness, heal shields heal their owner, rebirth shields revive a target, and
			// stun shields add a debuff. Units hit by counters check for death once each at the
			// end.
			List<ShieldBase> shields = new List<ShieldBase>();
			if (isTier) {
				shields = GetSceneShieldListForNextTurn(code);
			} else {
				shields = GetSceneShieldList(code);
			}
			if (shields.Count <= 0) { return; }
			
			List<byte> damagedTargets = new List<byte>();
			foreach (ShieldBase shield in shields) {
				switch (shield.m_seffecttype) {
				case eEFFECTTYPE.SHIELD_COUNTER:
					{
						CounterShield counter = (CounterShield)shield;
						float delay = 0;
						Dictionary<byte, Dictionary<eLANETYPE, uint>> laneDamages = new Dictionary<byte, Dictionary<eLANETYPE, uint>>();
						foreach (CounterShield.CounterInfo info in counter.m_infos) {
							G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(20564, m_units[info.m_actionid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(41000, m_units[info.m_targetid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							// The counter icon shows only for shields on my lane whose target is
							// alive.
							if (m_units[info.m_actionid].Lane == m_myLane && !m_units[info.m_targetid].IsDead()) {
								PlayEffectIcon(info.m_targetid, eEFFECTTYPE.SHIELD_COUNTER, true);
							}
							uint oldDamage = m_units[info.m_targetid].Damaged(info.m_damage);
							switch (info.m_effecttype) {
							case eEFFECTTYPE.DIRECT_DAMAGE:
							case eEFFECTTYPE.CRITICAL:
								PlayDamageScore(info.m_targetid, info.m_effecttype, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, info.m_damage, false, delay, (oldDamage != 0));
								break;
							case eEFFECTTYPE.INVALID:
								PlayInvalidScore(info.m_targetid, eMARKCATEGORY.NONE, false, delay);
								break;
							case eEFFECTTYPE.MISS:
								PlayMissScore(info.m_targetid, false, delay);
								break;
							}
							if (info.m_bossdamage > 0) {
								uint bossDamage = m_units[m_mainTarget].BossDamaged(info.m_bossdamage);
								if (bossDamage > 0) {
									PlayDamageScore(m_mainTarget, eEFFECTTYPE.DIRECT_DAMAGE, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, info.m_bossdamage, false, delay, true);
								}
							}
							damagedTargets.Add(info.m_targetid);
							
							// ボスへ与えたダメージをレーンごとに集計する.
							if (info.m_targetid >= 100) {
								eLANETYPE lane = m_units[info.m_actionid].Lane;
								uint dealt = (oldDamage > 0) ? (info.m_damage - oldDamage) : info.m_damage;
								if (laneDamages.ContainsKey(info.m_targetid)) {
									if (laneDamages[info.m_targetid].ContainsKey(lane)) {
										laneDamages[info.m_targetid][lane] += dealt;
									} else {
										laneDamages[info.m_targetid].Add(lane, dealt);
									}
								} else {
									Dictionary<eLANETYPE, uint> damages = new Dictionary<eLANETYPE, uint>();
									damages.Add(lane, dealt);
									laneDamages.Add(info.m_targetid, damages);
								}
							}
							delay += 0.1f;
						}
						
						byte tired = 0;
						// Each target's total becomes tiredness through GetAddTired, and balls
						// split by lane in proportion to damage, at least 1 each. addTired 5 with
						// lanes dealing 300 and 700 of 1000 gives 1.5 → 1 and 3.5 → 3 balls.
						foreach (var targetDamage in laneDamages) {
							uint total = 0;
							foreach (var laneDamage in targetDamage.Value) {
								total += laneDamage.Value;
							}
							byte addTired = m_units[targetDamage.Key].GetAddTired(total, m_units[100].Param.Attributes.max_hp, true);
							tired += addTired;
							foreach (var laneDamage in targetDamage.Value) {
								float ratio = (float)laneDamage.Value / (float)total;
								byte dropvalue = (byte)(addTired * ratio);
								if (dropvalue == 0 && addTired != 0) { dropvalue = 1; }
								DropFaintBalls(laneDamage.Key, dropvalue);
							}
						}
						// The summed tiredness is added to unit 100 whichever id of 100 or above
						// was hit.
						if (tired > 0) {
							m_units[100].AddTired(tired);
						}
					}
					break;
				case eEFFECTTYPE.SHIELD_HEAL:
					{
						HealShield heal = (HealShield)shield;
						float delay = 0;
						foreach (HealShield.HealInfo info in heal.m_infos) {
							G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(20500, m_units[info.m_actionid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(8200, m_units[info.m_actionid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							m_units[info.m_actionid].Healed(info.m_heal);
							PlayHealScore(info.m_actionid, info.m_heal, false, delay);
							delay += 0.1f;
						}
					}
					break;
				case eEFFECTTYPE.SHIELD_REBIRTH:
					{
						RebirthShield rebirth = (RebirthShield)shield;
						float delay = 0;
						foreach (RebirthShield.RebirthInfo info in rebirth.m_infos) {
							G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(20500, m_units[info.m_actionid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(8330, m_units[info.m_targetid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							// Rebirth restores the target with the shield's heal amount and max
							// HP, and the heal popup shows the heal amount.
							m_units[info.m_targetid].Rebirth(info.m_heal, info.m_maxhp);
							PlayHealScore(info.m_targetid, info.m_heal, false, delay);
							delay += 0.1f;
						}
					}
					break;
				case eEFFECTTYPE.SHIELD_STUN:
					{
						StunShield stun = (StunShield)shield;
						foreach (StunShield.StunInfo info in stun.m_infos) {
							G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(20596, m_units[info.m_actionid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(12392, m_units[info.m_targetid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							// Every stun shows its effect icon, plus the stun shield icon for my
							// lane's living targets; the debuff is added with false as the third
							// argument.
							PlayEffectIcon(info.m_targetid, info.m_effecttype, true);
							if (m_units[info.m_actionid].Lane == m_myLane && !m_units[info.m_targetid].IsDead()) {
								PlayEffectIcon(info.m_targetid, eEFFECTTYPE.SHIELD_STUN, true);
							}
							m_units[info.m_targetid].AddDeBuff(info.m_effecttype, info.m_turn, false, true);
						}
					}
					break;
				}
			}
			
			foreach (byte target in damagedTargets.Distinct()) {
				m_units[target].CheckDying();
			}
		}
		
		private LANRIVEX.Units.eLANETYPE GetDropLaneIndex(byte attacker)
		{
			// Attacker id 0 stands for my own lane; any other id must be in m_units.
			if (attacker == 0) {
				return m_myLane;
			}
			return m_units[attacker].Lane;
		}
		private void DropFaintBalls(byte attacker, byte faintParam)
		{
			DropFaintBalls(GetDropLaneIndex(attacker), faintParam);
		}
		private void DropFaintBalls(LANRIVEX.Units.eLANETYPE attackerLane, byte faintParam)
		{
			// Does nothing outside boss tasks, for a zero amount, or while the boss is fainted.
			// Balls fly from the lane root to the boss body, half the amount rounded down with at
			// least one: 5 gives 2, 1 gives 1.
			if (!IsBoss) { return; }
			if (faintParam == 0) { return; }
            if (m_units[(byte)100].IsFaint()) { return; }

            Vector3 srcPos = m_playerLaneRoot[attackerLane].transform.position;
            Vector3 destPos = m_units[(byte)100].GetNodeTransform(eMODELNODES.BODY).position;

            byte taSum = (byte)(faintParam / 2);
            if (taSum == 0) { taSum = 1; }

            m_faintBallController.DropBalls(destPos, srcPos, taSum);
		}
		
		
		public virtual bool IsInvokedPrivaVan { 
			get { 
				// True when the current damage info holds any combo damage; it reads through
				// G.g_stageTask, which OnInitialize sets.
				return (G.g_stageTask.m_DamageInfo.m_privavanDamage.Count > 0);
			} 
		}
		
		/// <summary>
		/// The team combo queries return false in this class.
		/// </summary>
		public virtual bool IsFormationPrivaVanForTeam(eTEAM team)
		{
			return false;
		}
		
		public virtual bool IsInvokedPrivaVanForTeam(eTEAM team) {
			return false;
		}
		
		public virtual void PlayPrivavanComboEffectForCenter(UInt16 effectId) {
			G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(
				effectId,
				m_objs[eGOBJID.WORLD_ROOT].transform,
				Vector3.zero,
				EffectScale.SCALE_M));
		}
		
		public void PlayPrivavanComboEffectForCamera(UInt16 effectId) {
			// The DistanceCorrector object is found by name on each call and must exist in the
			// scene for its transform to be read.
			G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(
				effectId,
				GameObject.Find("DistanceCorrector").transform,
				Vector3.zero,
				EffectScale.SCALE_M));
		}
		
		public virtual UInt16 PlayPrivavanComboEffectCenterForArena(byte targetid, UInt16 effectId)
		{
			return 0;
		}
		
		public void PlayPrivavanComboEffectForLane(UInt16 effectId, eLANETYPE lane) {
			G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(
				effectId,
				m_playerLaneRoot[lane].transform,
				Vector3.zero,
				EffectScale.SCALE_M));
		}
		
		public void PlayPrivavanComboEffectForCharacter(UInt16 effectId, byte target) {
			if (!m_units.ContainsKey(target)) { return; }
			G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(
					effectId,
					m_units[target].UnitObject.transform,
					Vector3.zero,
					EffectScale.SCALE_M));
		}
		
		public virtual void PlayPrivavanInvokeAction(byte Obelisk) {
		}
		
		public virtual void PrivavanComboExec() {
			// Needs at least one combo damage entry and at least one caster. Each target is
			// damaged, woken from sleep and shown a damage, invalid or miss popup 0.1 apart, and
			// boss shares go to m_mainTarget.
			if (m_DamageInfo.m_privavanDamage.Count <= 0) { 
				TriLogger.LogW("Privavan Combo Damage None");
				return; 
			}
			if (m_DamageInfo.m_privavanCasters.Count <= 0) { 
				TriLogger.LogW("Privavan Caster None");
				return; 
			}
			
			float delay = 0;
			foreach (var tlcase in m_DamageInfo.m_privavanDamage) {
				uint oldDamage = m_units[tlcase.Key].Damaged(tlcase.Value.m_damage);
				if (m_units[tlcase.Key].Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON)) {
					m_units[tlcase.Key].DeBuffOff(eEFFECTTYPE.SLEEP_ON);
				}

                switch (tlcase.Value.m_effectType)
                {
                    case eEFFECTTYPE.DIRECT_DAMAGE:
                    case eEFFECTTYPE.CRITICAL:
                        {
                            PlayDamageScore(tlcase.Key, tlcase.Value.m_effectType, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, tlcase.Value.m_damage, false, delay, (oldDamage != 0));
                        }
                        break;
                    case eEFFECTTYPE.INVALID:
                        {
                            PlayInvalidScore(tlcase.Key, eMARKCATEGORY.NONE, false, delay);
                        }
                        break;
                    case eEFFECTTYPE.MISS:
                        {
                            PlayMissScore(tlcase.Key, false, delay);
                        }
                        break;
                }
				
				if (tlcase.Value.m_bossdamage > 0) {
					uint bossDamage = m_units[m_mainTarget].BossDamaged(tlcase.Value.m_bossdamage);
					if (m_units[m_mainTarget].Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON)) {
						m_units[m_mainTarget].DeBuffOff(eEFFECTTYPE.SLEEP_ON);
					}
					if (bossDamage > 0) {
						PlayDamageScore(m_mainTarget, eEFFECTTYPE.DIRECT_DAMAGE, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, tlcase.Value.m_bossdamage, false, delay, true);
					}
				}
				delay += 0.1f;
			}
			
		}
		
		public virtual void PrivavanComboExecForTeam(eTEAM team)
		{
			
		}
		
		private bool initialize()
		{
			TriLogger.Log("StageTaskBase.initialize:"+m_stageid);
			
			// Returns false when the id is missing from the arena or stage holder, which OnAddTask
			// logs and stops on. The arena and normal branches choose matching enemy UI and target
			// line controllers.
			if (IsArena)
			{
				if (!G.arenaDataHolder.ContainsKey(m_stageid)) { return false; }
				arenaData = LANRIVEX.Tables.ArenaData.Get(m_stageid);
				LimitTurn = arenaData.limit_turn;
				m_enemies = new ArenaEnemyUIController();
				TargetLine = new ArenaTargetLineController();
			}
			else
			{
				if (!G.stageDataHolder.ContainsKey(m_stageid)) { return false; }
				m_stage = LANRIVEX.Tables.StageData.Get(m_stageid);
				// Lesser zako raid stages use the fixed ZAKO_RAID_LIMIT_TURN of 8; boss tasks and
				// other stage types use the table's limit_turn.
				LimitTurn = (IsBoss || m_stage.stage_type != LANRIVEX.Tables.eSTAGETYPE.ZAKO_RAID) ? m_stage.limit_turn : ZAKO_RAID_LIMIT_TURN;
				m_enemies = new EnemyUIController();
				TargetLine = new TargetLineController();
			}
			m_isSuggest = true;
			return true;
		}
		
		public override string ToString()
		{
			return base.ToString()+" loadState:"+m_loadState;
		}
		
		public override void OnAddTask() {
			
			TriLogger.Log("StageTask:OnAddTask");
			
			// On failure the UI and sprite managers are not created and OnAddEvent is not called,
			// so later code that uses m_uiManager cannot run.
			if (!initialize())
			{
				TriLogger.LogError("initialize error!!!");
				return;
			}
			
			m_uiManager = new UIManager();
			m_spriteEffectManager = new SpriteEffectManager();
			
			OnAddEvent();
		}
		
		public override void OnInitialize() { 
			// G.g_stageTask is assigned after OnInitializeEvent, so subclass setup cannot reach
			// this task through G.g_stageTask yet.
			OnInitializeEvent();
			G.g_stageTask = this;
		}
		
		/// <summary>
		/// Deletes enemies, calls the subclass release, then deletes units, the field, lane roots,
		/// every object in m_objs, gaze markers and camera helpers, and releases faint ball and
		/// result controllers before clearing G.g_stageTask.
		/// </summary>
		public override void OnRelease() {
			TriLogger.Log("StageTask:OnRelease");
			foreach (MonsterModel enemy in m_enemyUnits)
			{
				if(enemy == null){continue;}
				enemy.Delete();
			}
			
			OnReleaseEvent();
			
			// The camera group entry is set to null before the destroy loop, which skips nulls, so
			// the shared main camera group is not destroyed.
			m_objs[eGOBJID.CAMERA_GROUP_ROOT] = null;
			
			foreach (UnitModel character in m_units.Values)
			{
				character.Delete();
			}

			if (m_fieldModel != null) {
				m_fieldModel.Delete();
			}
			
			foreach (GameObject laneTrans in m_playerLaneRoot.Values)
			{
				UnityEngine.Object.Destroy(laneTrans);
			}
			
			//オブジェクトのクリア.
			foreach (GameObject obj in m_objs.Values)
			{
				if(obj != null)
					UnityEngine.Object.Destroy(obj);
			}
			foreach (GameObject gazeLane in G.g_stageTask.gazeLanes.Values) {
				UnityEngine.Object.Destroy(gazeLane);
			}
			
			DestroyGameObject(m_cameraInfoStages);
			DestroyGameObject(m_laneGroup);
			DestroyGameObject(m_intervalGroup);
			if (this.m_faintBallController != null) {
				this.m_faintBallController.OnRelease();
				this.m_faintBallController = null;
			}
			if (this.ArenaFaintBallController != null) {
				foreach (FaintBallController controller in this.ArenaFaintBallController.Values)
				{
					controller.OnRelease();
				}
			}
			
			if (this.resultControl != null) {
				this.resultControl.Cleanup();
			}
			
			m_uiManager.cleanUp();
			
			G.g_stageTask = null;
			
			base.OnRelease();
		}
		
		private void DestroyGameObject(MonoBehaviour behaviour)
		{
			if (behaviour != null) {
				UnityEngine.Object.Destroy(behaviour.gameObject);
			}
		}
		
		public override void OnLateUpdate() { 
			
			if (m_fieldModel != null) {
				m_fieldModel.LateUpdate();
			}
			
			// Expired units are collected first and removed after the loop, because removing from
			// m_units while enumerating it would throw. Boss units stay even when expired.
			List<UnitModel> removeModels = new List<UnitModel>();
			foreach (UnitModel model in m_units.Values)
			{
				model.LateUpdate();
				if (model.State == eUNITSTATE.EXPIRE) {
					if (model.Param.NpcType == eNPCTYPE.BOSS) { continue; }
					removeModels.Add(model);
				}
			}
			foreach (UnitModel model in removeModels) {
				m_enemyUnits.Remove(model);
				m_enemyGroupList.Remove(model);
				m_units.Remove(model.LocalNpcID);
			}
			if (m_effectManager != null)
			{
				m_effectManager.LateUpdate();
			}
			m_spriteEffectManager.LateUpdate();
			m_uiManager.LateUpdate();
			
			switch (m_directionState)
			{
			case eDIRECTIONSTATE.NONE:
				CommonLateUpdate();
				OnLateUpdateEvent();
				break;
				
			default:
				OnLateDirection();
				break;
			}
		}
		
		/// <summary>
		/// Loads the camera, lane and interval groups in a chain, each id read from the previous
		/// one, then reapplies lane positions and unit intervals; roots, slots and units have to
		/// exist for these applies to move anything.
		/// </summary>
		public void LoadCameraGroup(ushort cameraGroupId) {
			m_cameraInfoStages = PrefabLoader.loadCameraGroup(cameraGroupId);
			m_laneGroup = PrefabLoader.loadLaneGroup(m_cameraInfoStages.laneGroupId);
			m_intervalGroup = PrefabLoader.loadIntervalGroup(m_laneGroup.intervalGroupId);
			
			applyPlayerLanePositions(eLANEINDEX.NORMAL);
			applyZakoLanePositions();
			
			applyPlayerIntervals();
			applyZakoIntervals();
		}
		
		private void applyPlayerIntervalsOfLane(eLANETYPE lane) {
			if (!m_players.ContainsKey(lane)) { return; }
			foreach (PlayerModel model in m_players[lane].characters.Values) {
				model.ApplyInterval(eINTERVALINDEX.NORMAL);
			}
		}
		
		private void applyPlayerIntervals() {
			foreach (eLANETYPE lane in m_players.Keys) {
				applyPlayerIntervalsOfLane(lane);
			}
		}
		
		private void applyZakoIntervals() {
			foreach (UnitModel unit in m_enemyGroupList) {
				if (unit == null) { continue; }
				// Only lesser enemies get interval positions; other NPC types and null entries are
				// left where they are.
				if (unit.Param.NpcType != eNPCTYPE.LESSER) { continue; }
				SetLesserIntervalPos(unit);
			}
		}
		
		//カメラアニメーション読み込み.
		public virtual void LoadCameraAnimations(ushort cameraGroupId) {
			// The camera group entry is replaced by the object the loader returns after attaching
			// the animations.
			m_objs[eGOBJID.CAMERA_GROUP_ROOT] = PrefabLoader.CameraAnimationAttach(cameraGroupId, m_objs[eGOBJID.CAMERA_GROUP_ROOT]);
		}
		
		/// <summary>
		/// Set only through the protected setter; GetStageId, the bundle lists, the turn limit,
		/// auto permission, tiredness and faint balls all branch on it.
		/// </summary>
		public bool IsBoss { get; protected set; }
		
		public bool IsArena { get; protected set; }
		
		public virtual void ForceUpdateNextTurnParameter()
		{
		}

		public virtual void ForceUpdateHpBuff()
		{
		}
		
		//---------------------------------------------------------------------------------
		// アリーナ（VS）オーバーライド
		
		public virtual void OnPushBet(eUILANE UILane)
		{
		}
		
		public virtual bool CreateLesserGroup()
		{
			return true;
		}
		
		public virtual bool CreateEnemyGroup()
		{
			return true;
		}

		public virtual bool StartCutin()
		{
			return false;
		}

		public virtual void EndCutin()
		{
		}

		protected virtual void HandleNetworkEvent(Message message)
		{
		}

		public virtual void SetOtherPlayerTarget()
		{
		}
		
		public virtual void SendDebugString(string str)
		{
			TriLogger.Log(str);
		}
		
		public virtual void FinishTurnEnd()
		{
		}
		
		public virtual void NextReady()
		{
		}
		
		public virtual void OnPushResultEnd()
		{
			// リザルト終了ボタン押下
			if (m_stageState == eSTAGESTATE.WAITING_FOR_RESULT_RESPONSE) {
				m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE;
                m_isPushEnd = true;
			}
		}
		
        public virtual void OnPushAuto() 
        {
            G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
            // Turning auto off only clears the flag; turning it on also closes the footer's
            // shuffle tween.
            if (m_isAuto)
            {
                m_isAuto = false;
            }
            else
            {
                BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE, null);
                m_isAuto = true;
            }
        }
		
		public virtual IEnumerator BossSpawnDirection(Action action = null)
		{
			// The base direction coroutines end at once without calling action.
			yield break;
		}
		
		public virtual IEnumerator WipeCloseDirection(Action action = null)
		{
			yield break;
		}
		
		public virtual IEnumerator WipeOpenDirection(Action action = null)
		{
			yield break;
		}
		
		public virtual IEnumerator SkillDealRendition(Action action = null)
		{
			yield break;
		}
		
		public virtual void PlayBossDieDirection()
		{
		}
		
		public virtual IEnumerator DieDirectionCleanup(Action action = null)
		{
			yield break;
		}
		
		public virtual IEnumerator BossDieDirection(Action action = null)
		{
			yield break;
		}
		
		public virtual IEnumerator WinDirection(Action action = null)
		{
			yield break;
		}
		
		public virtual IEnumerator  WinPause(Action action = null) {
			yield break;
		}
		
		public virtual IEnumerator GoodJobDirection(Action action = null)
		{
			yield break;
		}

		public virtual IEnumerator MoveStandbyDirection(Action action = null)
		{
			yield break;
		}
		
		public virtual IEnumerator MoveDirection(Action action = null)
		{
			yield break;
		}
		
		public virtual void StageChangeStandbyDirection(bool isCallApi)
		{
		}
		
		public virtual IEnumerator PlayBattleScenario(ushort scenarioId, Action action) {
			yield break;
		}
		
		public virtual IEnumerator PlayersComeRunning(Action action) {
			yield break;
		}
		
		public virtual IEnumerator CharacterComeRunning(byte npcid, Action action) {
			yield break;
		}
		
		public virtual bool IsBet() {
			return false;
		}
		
		public virtual PlayerController GetMyPlayerController()
		{
			// Returns null when there is no player on my lane.
			if (m_players == null) { return null; }
			if(!m_players.ContainsKey(m_myLane)) { return null; }
			return m_players[m_myLane];
		}
		
		public virtual List<PlayerController> GetPlayersController()
		{
			if (m_players == null) { return null; }
			return m_players.Values.ToList();
		}

		public virtual PlayerController GetPlayerController(byte npcid)
		{
			foreach (var player in m_players.Values) {
				foreach (var character in player.characters.Values) {
					if (character.LocalNpcID == npcid) { return player; }
				}
			}
			return null;
		}
		
		public virtual PlayerController GetPlayerFromUI(eUILANE uilane)
		{
			foreach (var player in m_players.Values) {
				if (player.userinfo.uilane == uilane) { return player; }
			}
			return null;
		}
		
		public virtual PlayerController GetPlayerFromLane(eLANETYPE lane)
		{
			if(m_players == null) { return null; }
			if(!m_players.ContainsKey(lane)) { return null; }
			return m_players[lane];
		}
		
		public virtual bool IsEndDamage(byte target)
		{
			// True when either side has no count for the target, or when the local hit count
			// equals the server's; 2 of 3 hits played gives false.
			if (!m_CurrentTurnInfo.CurrentPlayerDamageNums.ContainsKey(target)) { return true; }
			if (!m_DamageInfo.PlayerDamageNums.ContainsKey(target)) { return true; }
			
			if (m_CurrentTurnInfo.CurrentPlayerDamageNums[target] == m_DamageInfo.PlayerDamageNums[target])	{ return true; }
			return false;
		}
		
		public virtual bool IsAction()
		{
			foreach (var player in G.g_stageTask.m_players.Values) {
				foreach (var character in player.characters.Values) {
					// Dead characters are ignored; any living character still acting makes this
					// true.
					if (character.IsDead()) { continue; }
					if (character.IsAction()) { return true; }
				}
			}
			return false;
		}
		
		public virtual List<eLANETYPE> GetBetInfo(eLANETYPE lane, byte localNpcID) {
			if (!m_CurrentTurnInfo.CurrentBets.ContainsKey(lane)) { return new List<eLANETYPE>(); }
			return m_CurrentTurnInfo.CurrentBets[lane];
		}
		
		public virtual bool IsAllNpc()
		{
			bool result = true;
			foreach (var player in GetPlayersController()) {
				if (player.userinfo.isMine) { continue; }
				if (player.userinfo.isNpc) { continue; }
				result = false;
			}
			return result;
		}
		
		public virtual byte GetMyPlayerFrontCharacterID()
		{
			return 0;
		}
		
		public virtual TeamInfo GetMyTeam()
		{
			return null;
		}
		
		public virtual TeamInfo GetEnemyTeam()
		{
			return null;
		}
		
		public virtual PlayerController GetEnemyPlayerFromUI(eUILANE uilane)
		{
			return null;
		}
		
		public virtual PlayerController GetEnemyPlayerFromLane(eLANETYPE lane)
		{
			return null;
		}
		
		public virtual List<PlayerController> GetEnemiesController()
		{
			return null;
		}
		
		public virtual byte GetFriendObelisk()
		{
			return 0;
		}
		
		public virtual byte GetEnemyObelisk()
		{
			return 0;
		}
		
		public virtual void Exchange()
		{
		}
		
		public virtual bool IsObeliskAction()
		{
			return false;
		}
		
		public virtual ObeliskInfo GetObelisk(byte npcid)
		{
			return null;
		}
		
		public virtual bool IsMyTeamMember(byte LocalNpcID) 
		{
			return false;
		}
		
		public virtual eTEAM GetMyTeamID()
		{
			return eTEAM.NONE;
		}
		
		public virtual eTEAM GetEnemyTeamID()
		{
			return eTEAM.NONE;
		}

		public virtual byte GetMyTeamGuardNum()
		{
			return 0;
		}

		public virtual byte GetEnemyTeamGuardNum()
		{
			return 0;
		}
		
		public virtual Transform GetMyTeamLane(eLANETYPE lane)
		{
			return null;
		}
		
		public virtual Transform GetEnemyTeamLane(eLANETYPE lane)
		{
			return null;
		}
		
		public virtual GameObject GetMyTeamTargetNode(eLANETYPE lane)
		{
			return null;
		}
		
		public virtual GameObject GetEnemyTeamTargetNode(eLANETYPE lane)
		{
			return null;
		}
		
		protected virtual void SetWaiting() {
		}
		
		protected virtual bool IsReconnect() {
			return false;
		}
		
		protected virtual void GotoResult() {
		}
		
		protected virtual void GotoLobby() {
		}
		
		protected virtual void RejoinRequest() {
		}
		
		protected virtual void ReconnectRequest() {
		}
		
		protected bool CanStartPlaying()
		{
			// While loading is unfinished in WAITING_FOR_LOAD it returns false: a load error moves
			// to the arena or normal result state, and any other state calls LoadStageData to push
			// loading on. Once loaded it waits until every unit reports IsInGame.
			if (m_loadState != eSTAGELOADSTATE.LOAD_COMPLETE && m_stageState == eSTAGESTATE.WAITING_FOR_LOAD)
			{
				if (m_loadState == eSTAGELOADSTATE.LOAD_ERROR)
				{
					//ゲーム終了.
					if (IsArena)
					{
						m_stageState = eSTAGESTATE.WAITING_FOR_RESULT_ARENA;
					}
					//エラー終了.
					else
					{
						m_stageState = eSTAGESTATE.WAITING_FOR_RESULT;
					}
				}
				else
				{
					LoadStageData();					
				}
				return false;
			}
			
			foreach (UnitModel model in m_units.Values) // 待機中・・・
			{
				if(!model.IsInGame()) { return false; }
			}
			return true;
		}
		
		// リザルト表示開始.
		
		public void ShowLoseResult()
		{
			// Plays the lose jingle, stops music, closes the header and clears effects and the
			// common UI panel before allowing the stage to end; CommandInput and PlayerHpBuffGauge
			// must exist.
			G.audioManager.PlaySE(3006, eSOUNDPRIORITY.JINGLE_SE);
			G.audioManager.StopBGM();
			
			BattleHeader.BattleStatus.ForceClose();
			BattleHeader.SetMenuActive(false);
			BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.CLOSE, null);
			
			// 強制的に色々消す
			m_effectManager.CleanUp();
			m_spriteEffectManager.CleanUp();
			m_uiManager.remove(m_uiids[eUIID.PNL_NONELAYOUT]);
			PlayerHpBuffGauge.CleanUp();
			CommandInput.CleanUp();
			
			//終了を許可.
			G.g_stageTask.m_isPushEnd = true;
		}
		
		// ステージの進行状態ごとの共通更新.
		protected void CommonLateUpdate()
		{
			switch(m_stageState)
			{
			case eSTAGESTATE.WAITING_FOR_LOAD:
				if (CanStartPlaying())
				{
					StartPlaying();
				}
				break;
			case eSTAGESTATE.PLAYING:
				m_battle.LateUpdate();
				m_regionBreakDropController.LateUpdate();
				m_LeadLog.LateUpdate();
				// JudgeGameEnd runs on every playing frame; only when it returns false is the
				// phase checked and, once finished, advanced.
				if(!IsArena && m_stage.stage_type == LANRIVEX.Tables.eSTAGETYPE.TRAINING && IsBoss) { m_BattleTipsController.LateUpdate(); }
				if(!JudgeGameEnd() && m_battle.IsFinished())
				{
					m_battle.Next();
				}
				break;
			case eSTAGESTATE.WAITING_FOR_FEATUREGUIDE:
				break;
			// Runs once per result: clears effects and the common panel, builds the result data
			// and controller, moves to WAITING_FOR_RELEASE, and copies rewards, stamina and the
			// max stamina for the new level from m_result into the global inventories and user
			// info.
			case eSTAGESTATE.WAITING_FOR_RESULT:
				// 強制的に消す
				m_effectManager.CleanUp();
				m_spriteEffectManager.CleanUp();
				m_uiManager.remove(m_uiids[eUIID.PNL_NONELAYOUT]);
				PlayerHpBuffGauge.CleanUp();
				
				this.battleResultData = new UIBattleResultData(m_result, m_stage, getNonLeaderModelList(), m_stageResult, m_args.m_isPortalMatching);
				this.resultControl = new BattleResultController(this.battleResultData);
				m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE;
				
				// リザルトの戦利品が渡された。
				G.ItemInventory.AddInventory(m_result.m_items);
				G.ItemInventory.AddInventory(m_result.m_breakItems);
				G.StackedItemInventory.AddInventory(m_result.m_stackeditems);
				G.StackedItemInventory.AddInventory(m_result.m_breakStackedItems);
				G.StackedItemInventory.AddInventory(m_result.m_monoliths);
				G.JewelInventory.AddInventory(m_result.m_gems);
				G.UserInfo.AddItems(m_result.m_normRewardItems);
				G.UserInfo.stamina = m_result.m_stamina;
				UserBaseData baseData = UserBaseData.Get(m_result.m_after.m_level);
				G.UserInfo.maxStamina = baseData.max_stamina;
			break;
			// Polls the result screen each frame; when there is none or it is done, it refreshes
			// the common UI, collects friend codes and loads the quest task. Setting NONE
			// afterwards keeps this branch from loading twice.
			case eSTAGESTATE.WAITING_FOR_RELEASE:
				UnityEngine.Time.timeScale = 1.0f;
				
				if (resultControl != null) {
					resultControl.OnLateUpdate();
				}
				// リザルトが未表示の場合はステージ自体の演出や処理が先なので、待つ
				if (resultControl == null || resultControl.IsDone) {
					
					G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_UpdateCommonUI, null);
					
					bool isFirst = m_result != null && m_result.m_first;
					eSTAGE_RESULT_TRANSITION transitionType = eSTAGE_RESULT_TRANSITION.NONE;
					if (this.battleResultData != null) {
						transitionType = this.battleResultData.TransitionType;
					}
					
					// フレンド申請のためのフレンドコードリストを作る.
					List<string> friendCodeList = new List<string>();
                    // Friend codes are gathered from non-NPC players other than me in left, right,
                    // center order.
                    eLANETYPE[] lanelist = { eLANETYPE.LEFT, eLANETYPE.RIGHT, eLANETYPE.CENTER };
                    foreach (eLANETYPE lane in lanelist)
					{
						if (m_players.ContainsKey(lane) && !m_players[lane].userinfo.isNpc 
							&& m_players[lane].userinfo.friendcode != G.UserInfo.FriendCode) {
							friendCodeList.Add(m_players[lane].userinfo.friendcode);
						}
					}

				// Without an area row isDominionQuest stays true; it matters only when m_result is
				// null and a default NewOpenDatas is built from it.
				bool isDominionQuest = true;
				AreaData area = AreaData.Get(m_stage.area_id);
				if (area != null) {
					isDominionQuest = (area.areaCategory == AreaData.eCATEGORY.NORMAL);
				}

				TaskBase resultTask = G.taskScheduler.GetQuestTask(new QuestTask.EntryArgs(m_stageid, m_stageResult, isFirst, transitionType, (m_result != null) ? m_result.m_newOpenData : new ResultData.NewOpenDatas(isDominionQuest), friendCodeList, m_args != null ? m_args.m_isPortalMatching : false));
					LoadTaskManager.Load(new LoadTask.LoadSetting(this, resultTask, m_stageid, m_stageResult.ToTipsStageState()));
					m_stageState = eSTAGESTATE.NONE;
				}
			break;
			}
		}
		
		private List<PlayerModel> getNonLeaderModelList()
		{
			List<PlayerModel> list = new List<PlayerModel>();
			// Lists my lane's characters whose class code differs from the user's leader job code.
			foreach (KeyValuePair<byte, PlayerModel> kvp in m_players[m_myLane].characters) {
				if (G.UserInfo.leaderJobCode != kvp.Value.Param.ClassCode) {
					list.Add(kvp.Value);
				}
			}
			return list;
		}
		
		private void AddEnemyList(UnitModel model)
		{
			// A duplicate id is only logged: Dictionary.Add then throws, the catch logs it, and
			// the model is not added to m_enemyUnits either.
			try {
				if (m_units.ContainsKey(model.LocalNpcID)) {
					TriLogger.Log("Dup!!(" + model.LocalNpcID + "):");
				}
				m_units.Add(model.LocalNpcID, model);
				UnityEngine.Debug.Log("--------Add Enemy:" + model.LocalNpcID);
				if (m_enemyUnits.Contains(model)) {
					TriLogger.Log("Dup!!(" + model.LocalNpcID + "):");
				}
				m_enemyUnits.Add(model);
			} catch (Exception e) {
				TriLogger.LogError(e.ToString() + ": unitId is " + model.LocalNpcID);
			}
		}
		
		protected UnitModel SpawnMonster(eLANETYPE lane, byte npcId)
		{
			LANRIVEX.Tables.Npc npc;
			// An unknown npcId is logged, and the model is still built with a null NPC row.
			if (!m_dbNpcTable.TryGetValue(npcId, out npc)) {
				TriLogger.LogError("dbNpcTable error : npcId=" + npcId);
			}
			MonsterModel model = new MonsterModel(lane, npcId, npc);
			AddEnemyList(model);
			return model;
		}
		
		protected UnitModel SpawnMonster(eLANETYPE lane, byte npcId, GameObject unitObject)
		{
			LANRIVEX.Tables.Npc npc;
			if (!m_dbNpcTable.TryGetValue(npcId, out npc)) {
				TriLogger.LogError("dbNpcTable error : npcId=" + npcId);
			}
			MonsterModel model = new MonsterModel(lane, npcId, npc, unitObject);
			AddEnemyList(model);
			return model;
		}
		
		protected UnitModel SpawnRegionMonster(eLANETYPE lane, byte npcId, UnitModel parent)
		{
			LANRIVEX.Tables.Npc npc;
			if (!m_dbNpcTable.TryGetValue(npcId, out npc)) {
				TriLogger.LogError("dbNpcTable error : npcId=" + npcId);
			}
			// Only boss, region and spare region rows become RegionModels; other types return
			// null.
			switch (npc.npcType) {
			case eNPCTYPE.BOSS:
			case eNPCTYPE.REGION:
			case eNPCTYPE.REGION_SPARE:
				break;
			default:
				TriLogger.Log("skip for not boss region : npcId=" + npcId);
				return null;
			}
			RegionModel model = new RegionModel(lane, npcId, npc, parent);
			TriLogger.Log("hoge:" + m_stage.drop_id1 + "," + m_stage.drop_id2 + "," + m_args.m_dropnum1 + "," + m_args.m_dropnum2);
			// For rows matching the stage's boss_id1 or boss_id2, the drop count comes from the
			// matching stage-change argument.
			if (m_stage.boss_id1 == npcId) {
				model.Param.DropNum = m_args.m_dropnum1;
			}
			if (m_stage.boss_id2 == npcId) {
				model.Param.DropNum = m_args.m_dropnum2;
			}
			AddEnemyList(model);
			return model;
		}
		
		protected UnitModel SpawnObelisk(eLANETYPE lane, byte npcId)
		{
			LANRIVEX.Tables.Npc npc;
			if (!m_dbNpcTable.TryGetValue(npcId, out npc)) {
				TriLogger.LogError("dbNpcTable error : npcId=" + npcId);
			}
			ObeliskModel model = new ObeliskModel(lane, npcId, npc);
			AddEnemyList(model);
			return model;
		}
		
		public Vector3 getEnemyIdleAngles(eLANETYPE lane) {
			// Maps the lane's absolute position name to a Y rotation: −180 for center, −60 for
			// left and 60 for right; any other name throws. getEnemyAttackAngles returns the same
			// values.
			switch (LANRIVEX.Units.eLANETYPE_Ext.AbsolutePos(lane)) {
			case "center" : return new Vector3(0, -180, 0);
			case "left"   : return new Vector3(0,  -60, 0);
			case "right"  : return new Vector3(0,   60, 0);
			default       : throw new Exception("Unexpected pos:" + LANRIVEX.Units.eLANETYPE_Ext.AbsolutePos(lane));
			}
		}
		
		public Vector3 getEnemyAttackAngles(eLANETYPE lane) {
			switch (LANRIVEX.Units.eLANETYPE_Ext.AbsolutePos(lane)) {
			case "center" : return new Vector3(0, -180, 0);
			case "left"   : return new Vector3(0,  -60, 0);
			case "right"  : return new Vector3(0,   60, 0);
			default       : throw new Exception("Unexpected pos:" + LANRIVEX.Units.eLANETYPE_Ext.AbsolutePos(lane));
			}
		}
		
		//カメラ情報変更.
		private float PlayCameraChange(CameraData cameraData) {
			// フィールドカメラは座標を復帰させておく.
			var mainCamera = GameObject.Find("MainCamera");
			// Any iTween move on MainCamera is stopped and its local position reset before the new
			// camera data applies.
			if (mainCamera != null) {
				iTween.Stop(mainCamera);
				mainCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			}

			TriLogger.Log("camera info:" + cameraData.animationName);
			
			//カメラ回り込み制御(iTween).
			Art_CameraControll camConScript = m_objs[eGOBJID.CAMERA_GROUP_ROOT].GetComponent<Art_CameraControll>();
			// Without the camera control script nothing else happens and 0 is returned.
			if (camConScript == null) { return 0; }
			
			float fieldOfView = cameraData.fieldOfView;
			// A field of view outside 1 to 179 falls back to 60.
			if (fieldOfView < 1 || fieldOfView > 179) {
				fieldOfView = 60;
			}
			GameObject cameraGameObject = GameObject.Find(C.CAMERAGROUP_MAINCAMERA_PATH);
			if (cameraGameObject != null) {
				cameraGameObject.GetComponent<Camera>().fieldOfView = fieldOfView;
			}
			
			TriLogger.Log("camera:"+cameraData.cameraPosition.x+","+cameraData.cameraPosition.y+","+cameraData.cameraPosition.z);
			TriLogger.Log("target:"+cameraData.targetPosition.x+","+cameraData.targetPosition.y+","+cameraData.targetPosition.z);
			
			camConScript.setTimeCamera(
				cameraData.cameraPosition,
				cameraData.targetPosition,
				cameraData.moveTime,
				cameraData.easeType
			);
			
			Animation animation = m_objs[eGOBJID.CAMERA_GROUP_ROOT].GetComponent<Animation>();
			animation.Stop();
			
			// Returns the length of the named position animation, or 0 when no name is given or
			// the clip is absent.
			float animationTime = 0;
			if (cameraData.animationName != string.Empty) {
				Animation camAmin = m_objs[eGOBJID.CAMERA_GROUP_ROOT].GetComponent<Animation>();
				if (camAmin[cameraData.animationName] != null) {
					camAmin.Play(cameraData.animationName);
					TriLogger.Log("play camera position animation: " + cameraData.animationName);
					animationTime = camAmin[cameraData.animationName].length;
				}
			}
			return animationTime;
		}
		
		public float ArenaCameraChange(eARENACAMERAINDEX camIndex) {
			currentArenaCameraIndex = camIndex;
			
			CameraData cameraData = m_cameraInfoStages.getArenaCameraData(camIndex);
			// The index is stored even when no data exists for it, in which case 0 is returned and
			// the camera is untouched.
			if(cameraData == null) { return 0; }
			return PlayCameraChange(cameraData);
		}
		
		public float CameraChange(eCAMERAINDEX camIndex)
		{
			currentCameraIndex = camIndex;
			CameraData cameraData = m_cameraInfoStages.getCameraData(camIndex);
			if(cameraData == null) { return 0; }
			return PlayCameraChange(cameraData);
		}
		
		//カメラシェイク.
		public void CameraShake(eCAMERASHAKE shake)
		{
			// Shakes are skipped when there is no shake data, when the type is NONE, or when
			// MainCamera or its shaker is missing.
			if(m_shakeData.Length <= 0) { return; }
			if(shake == eCAMERASHAKE.NONE) { return; }

            var camera = GameObject.Find("MainCamera");
            if (camera == null)
            {
                return;
            }
			Art_CameraShaker camCon = camera.GetComponent<Art_CameraShaker>();
			if (camCon == null) { return; }
			camCon.CameraShake(shake);
		}
		
		// ワールド座標をUI座標に変換
		public Vector3 GetGUIPos(GameObject target) {
			// Projects the world position to the screen with the camera group's main camera, drops
			// the depth and maps it back through UICamera to a point on the UI plane; zero is
			// returned while no camera group is registered.
			if (!m_objs.ContainsKey(eGOBJID.CAMERA_GROUP_ROOT)) {
				return Vector3.zero;
			}
			
			Camera _targetCamera = m_objs[eGOBJID.CAMERA_GROUP_ROOT].transform.Find(C.CAMERAGROUP_MAINCAMERA_PATH).GetComponent<Camera>();
			
			if (_targetCamera == null){
				return Vector3.zero;
			}
			
			Camera UICamera = GameObject.Find("UICamera").GetComponent<Camera>();
			if(UICamera == null){
				return Vector3.zero;
			}
			
			Vector3 _pos = _targetCamera.WorldToScreenPoint(target.transform.position);
			
			_pos.z = 0;
			
			Vector3 outPos = UICamera.ScreenToWorldPoint(_pos); 
			
			return outPos;
		}
		
		//プレイヤー毎の色を取得.
		public Color GetUIColor(eUILANE uilane) {
			// Unknown UI lanes fall back to the center name color; the enum's byte value indexes
			// m_colorData.
			eCOLORLIST color = eCOLORLIST.NAME_CENTER;
			switch (uilane) {
			case eUILANE.CENTER : color = eCOLORLIST.NAME_CENTER; break;
			case eUILANE.LEFT   : color = eCOLORLIST.NAME_LEFT;   break;
			case eUILANE.RIGHT  : color = eCOLORLIST.NAME_RIGHT;  break;
			case eUILANE.BOSS   : color = eCOLORLIST.NAME_BOSS;   break;
			}
			return m_colorData[(byte)color].color;
		}
		
		//色つき文字を作る.
		public string CreateNameStr(string name, eUILANE uilane) {
			eCOLORLIST color = eCOLORLIST.NAME_CENTER;
			switch (uilane) {
				case eUILANE.CENTER : color = eCOLORLIST.NAME_CENTER; break;
				case eUILANE.LEFT   : color = eCOLORLIST.NAME_LEFT;   break;
				case eUILANE.RIGHT  : color = eCOLORLIST.NAME_RIGHT;  break;
				case eUILANE.BOSS   : color = eCOLORLIST.NAME_BOSS;   break;
			}
			string str = string.Empty;
			// An empty name gives an empty string; otherwise the name sits between its lane color
			// tag and a white color tag.
			if (name != string.Empty) {
				str = "[" + ColorX.RGBToHex(m_colorData[(byte)color].color) + "]" + name + "[" + ColorX.RGBToHex(Color.white) + "]";
			}
			
			return str;
		}
		
		public void PlayLimitTurnEffect(byte leftturn) {
			// The turn limit banner appears only when 3 or fewer turns remain.
			if (leftturn <= 3) {
				BattleHeader.SetLimitTurn(leftturn);
				BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.LIMITTURN_OPEN, null);
			}
		}
		
		public Dictionary<eLANETYPE, LanePosInfo> getPosSetting() {
			// Always uses the NORMAL lane index and returns one entry for each of center, left and
			// right.
			eLANEINDEX laneIndex = eLANEINDEX.NORMAL;
			
			TriLogger.Log("mylane:" + m_myLane);
			
			Dictionary<eLANETYPE, LanePosInfo> lanePosInfos = new Dictionary<eLANETYPE, LanePosInfo>();
			LaneGroupPosInfo laneGroup = m_laneGroup.getLaneGroupPosInfo(laneIndex);
			foreach (var laneType in eLANETYPE_Ext.CenterLeftRight()) {
				lanePosInfos.Add(laneType, laneGroup.getLanePosInfo(eLANETYPE_Ext.AbsolutePos(laneType)));
			}
			return lanePosInfos;
		}
		
		public Dictionary<eGOBJID, LanePosInfo> getZakoPosSetting() {
			TriLogger.Log("mylane:" + m_myLane);
			// The six slots in eGOBJIDList are turned two steps per lane number above BOSS, so
			// slot (i + offset) mod 6 gets the position of indexes[i]. With an m_myLane value of 2
			// the offset is 2, and the LESSER_CENTER position goes to ENEMY_GROUP_LEFT.
			if (m_myLane == eLANETYPE.BOSS || m_myLane == eLANETYPE.NONE) {
				return new Dictionary<eGOBJID, LanePosInfo>();
			}
			//以下自分のレーンに応じて敵ザコを描画する場所を変更する
			eGOBJID[] eGOBJIDList = {
				eGOBJID.ENEMY_GROUP_CENTER, 
				eGOBJID.ENEMY_GROUP_CL,
				eGOBJID.ENEMY_GROUP_LEFT,
				eGOBJID.ENEMY_GROUP_LR,
				eGOBJID.ENEMY_GROUP_RIGHT,
				eGOBJID.ENEMY_GROUP_CR
			};
			eLANEINDEX[] indexes = {
				eLANEINDEX.LESSER_CENTER,
				eLANEINDEX.LESSER_BETWEEN_CL,
				eLANEINDEX.LESSER_LEFT,
				eLANEINDEX.LESSER_BETWEEN_LR,
				eLANEINDEX.LESSER_RIGHT,
				eLANEINDEX.LESSER_BETWEEN_CR
			};
			int offset = ((int)m_myLane - 1 /* LANE BOSS=0 */) * 2;
			
			Dictionary<eGOBJID, LanePosInfo> zakoPosInfos = new Dictionary<eGOBJID, LanePosInfo>();
			for (int i = 0; i < eGOBJIDList.Length; i++) {
				eGOBJID offsetedGOBJID = eGOBJIDList[(i + offset) % eGOBJIDList.Length];
				eLANEINDEX originIndex = indexes[i];
				zakoPosInfos.Add(offsetedGOBJID, m_laneGroup.getLaneGroupPosInfo(originIndex).getLanePosInfo("center"));
			}
			return zakoPosInfos;
		}
		
		//ローカルNpcIDからプレイヤーモデルを検索する.
		public PlayerModel GetPlayerModel(byte npcid) {
			// Linear search over all players' characters; returns null when no character has the
			// id.
			foreach (var player in m_players.Values) {
				foreach (var character in player.characters.Values) {
					if (character.LocalNpcID == npcid) {
						return character;
					}
				}
			}
			return null;
		}
		
		//ボスの位置に応じて、チャージが届く範囲を取得しておく.
		public List<eLANETYPE> GetChargeReachLane(eLANETYPE bosslane) {
			// Turns the charge skill's target type, which is relative to the boss's lane, into
			// absolute lanes: ENEMY_CENTER_LEFT from a LEFT boss reaches LEFT and RIGHT.
			// ENEMY_RAID gives BOSS and other types the boss's own lane; no charge skill, or a
			// boss lane other than the three, gives an empty list.
			List<eLANETYPE> reachables = new List<eLANETYPE>();
			if (m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id == 0) { return reachables; }
			LANRIVEX.Tables.Skill skillData = new LANRIVEX.Tables.Skill(m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id);
			switch (bosslane) {
			case eLANETYPE.CENTER:
				switch (skillData.effect_param[0].target_type) {
				case eTARGETTYPE.ENEMY_CENTER_LEFT:
					reachables.Add(eLANETYPE.CENTER);
					reachables.Add(eLANETYPE.LEFT);
					break;
				case eTARGETTYPE.ENEMY_CENTER_RIGHT:
					reachables.Add(eLANETYPE.CENTER);
					reachables.Add(eLANETYPE.RIGHT);
					break;
				case eTARGETTYPE.ENEMY_LEFT_RIGHT:
					reachables.Add(eLANETYPE.LEFT);
					reachables.Add(eLANETYPE.RIGHT);
					break;
				case eTARGETTYPE.ENEMY_LEFT:
					reachables.Add(eLANETYPE.LEFT);
					break;
				case eTARGETTYPE.ENEMY_RIGHT:
					reachables.Add(eLANETYPE.RIGHT);
					break;
				case eTARGETTYPE.ENEMY_RAID:
					reachables.Add(eLANETYPE.BOSS);
					break;
				default:
					reachables.Add(eLANETYPE.CENTER);
					break;
				}
				break;
			case eLANETYPE.LEFT:
				switch (skillData.effect_param[0].target_type) {
				case eTARGETTYPE.ENEMY_CENTER_LEFT:
					reachables.Add(eLANETYPE.LEFT);
					reachables.Add(eLANETYPE.RIGHT);
					break;
				case eTARGETTYPE.ENEMY_CENTER_RIGHT:
					reachables.Add(eLANETYPE.LEFT);
					reachables.Add(eLANETYPE.CENTER);
					break;
				case eTARGETTYPE.ENEMY_LEFT_RIGHT:
					reachables.Add(eLANETYPE.RIGHT);
					reachables.Add(eLANETYPE.CENTER);
					break;
				case eTARGETTYPE.ENEMY_LEFT:
					reachables.Add(eLANETYPE.RIGHT);
					break;
				case eTARGETTYPE.ENEMY_RIGHT:
					reachables.Add(eLANETYPE.CENTER);
					break;
				case eTARGETTYPE.ENEMY_RAID:
					reachables.Add(eLANETYPE.BOSS);
					break;
				default:
					reachables.Add(eLANETYPE.LEFT);
					break;
				}
				break;
			case eLANETYPE.RIGHT:
				switch (skillData.effect_param[0].target_type) {
				case eTARGETTYPE.ENEMY_CENTER_LEFT:
					reachables.Add(eLANETYPE.RIGHT);
					reachables.Add(eLANETYPE.CENTER);
					break;
				case eTARGETTYPE.ENEMY_CENTER_RIGHT:
					reachables.Add(eLANETYPE.RIGHT);
					reachables.Add(eLANETYPE.LEFT);
					break;
				case eTARGETTYPE.ENEMY_LEFT_RIGHT:
					reachables.Add(eLANETYPE.CENTER);
					reachables.Add(eLANETYPE.LEFT);
					break;
				case eTARGETTYPE.ENEMY_LEFT:
					reachables.Add(eLANETYPE.CENTER);
					break;
				case eTARGETTYPE.ENEMY_RIGHT:
					reachables.Add(eLANETYPE.LEFT);
					break;
				case eTARGETTYPE.ENEMY_RAID:
					reachables.Add(eLANETYPE.BOSS);
					break;
				default:
					reachables.Add(eLANETYPE.RIGHT);
					break;
				}
				break;
			}
			return reachables;
		}
		
		public eUILANE ConvertUILane(eLANETYPE lane) {
			switch (eLANETYPE_Ext.AbsolutePos(lane)) {
			case "center" : return eUILANE.CENTER;
			case "left"   : return eUILANE.LEFT;
			case "right"  : return eUILANE.RIGHT;
			}
			// Names other than center, left and right give NONE.
			return eUILANE.NONE;
		}
		
		public LanePosInfo ConvertLanePosInfo(eLANEINDEX laneindex, eUILANE uilane) {
			LaneGroupPosInfo laneGroup = m_laneGroup.getLaneGroupPosInfo(laneindex);
			switch (uilane) {
			case eUILANE.CENTER : return laneGroup.getLanePosInfo("center");
			case eUILANE.LEFT   : return laneGroup.getLanePosInfo("left");
			case eUILANE.RIGHT  : return laneGroup.getLanePosInfo("right");
			// Any UI lane other than the three returns null.
			default             : return null;
			}
		}
		
		//真っ直ぐ飛ぶ弾とかのエフェクトを飛ばす向き調整
		public Vector3 GetEulerAngles(Vector3 origin, UInt16 skillid) {
			Vector3 ret = origin;
			return ret;
		}
		
		//ダミーデータ作成.
		public string CreateResultDummyString()
		{
			// Builds a JSON result with zero gold and exp, level 99 before and after, the two
			// RESULT_ITEM items and empty lists for the other reward and breaking fields.
			Dictionary<string, object> dic = new Dictionary<string, object>() {
				{"gold", 0}, 
				{"first", false}, 
				{"exp", 0},
				{"before", new Dictionary<string, byte>() {{"level", 99}, {"exp", 0}}},
				{"after", new Dictionary<string, byte>() {{"level", 99}, {"exp", 0}}}};

			List<object> itemArray = new List<object>();
			ItemInfo item1 = new ItemInfo();
			item1.Id = 1;
			item1.MasterItemId = RESULT_ITEM1;
			item1.Level = 1;
			item1.Skill1Lv = 1;
			item1.Skill2Lv = 1;
			ItemInfo item2 = new ItemInfo();
			item2.Id = 2;
			item2.MasterItemId = RESULT_ITEM2;
			item2.Level = 1;
			item2.Skill1Lv = 1;
			item2.Skill2Lv = 1;
			itemArray.Add(item1.ToJsonObject());
			itemArray.Add(item2.ToJsonObject());
			dic.Add("items", itemArray);
            dic.Add("stacked_items", new List<object>() );
            List<object> monolith = new List<object>();
            dic.Add("monolith", monolith);
            dic.Add("gem", new List<object>());

			var breakingObject = new Dictionary<string, object>()
			{
				{"items", new List<object>()},
				{"stacked_items", new List<object>()}
			};
			dic.Add("breaking", breakingObject);
			return MiniJSON.Json.Serialize(dic);
		}
		
		public bool IsSuggest()
		{
			// Tutorial and training stages get no suggestion; every other stage type does.
			if(m_stage.stage_type == LANRIVEX.Tables.eSTAGETYPE.TUTORIAL || m_stage.stage_type == LANRIVEX.Tables.eSTAGETYPE.TRAINING) { return false; }
			return true;
		}
		
		public void DispTotalPower(Controller.UserInfo userinfo, GameObject trans) {
			DispTotalPower(userinfo, trans, null);
		}
		
		public void DispTotalPower(Controller.UserInfo userinfo, GameObject trans, Action<eLANETYPE> onTweenEnd) {
			// Returns quietly when the panel cannot be made or lacks its object list. The panel
			// shows total power, name, an NPC icon and a lane-colored background at the target's
			// UI position, then removes itself after its tweens and passes the user's lane to
			// onTweenEnd.
			ushort myId = m_uiManager.addPanel("UI/Battle/Component/Pre_Grp_totalPower");
			if (myId == 0) { return;  }
			
			Art_GameObjectList objlist = m_uiManager.getTransform(myId).GetComponent<Art_GameObjectList>();
			if (objlist == null) { return; }
			
			objlist.FindByName("text0").GetComponent<UILabel>().text = userinfo.totalPower.ToString();
			objlist.FindByName("text1").GetComponent<UILabel>().text = userinfo.username;
			//NPC判定.
			if(userinfo.isNpc)	{ objlist.FindByName("icon0").SetActive(true); }
			else				{ objlist.FindByName("icon0").SetActive(false); }
			
			//uilaneで色を変える.
			switch (userinfo.uilane) {
			case eUILANE.CENTER :
				objlist.FindByName("icon1").GetComponent<UISprite>().spriteName = "bg_partyNameFloating_Center";
				break;
			case eUILANE.LEFT   :
				objlist.FindByName("icon1").GetComponent<UISprite>().spriteName = "bg_partyNameFloating_Left";
				break;
			case eUILANE.RIGHT  :
				objlist.FindByName("icon1").GetComponent<UISprite>().spriteName = "bg_partyNameFloating_Right";
				break;
			}
			m_uiManager.setWorldPosition(myId, GetGUIPos(trans));
			UICoroutine uiCoroutine = m_uiManager.getTransform(myId).gameObject.AddComponent<UICoroutine>();
			uiCoroutine.PlayTween(objlist, "tween0", "tween1", 2, () => {
				m_uiManager.remove(myId);
				if (onTweenEnd != null) {
					onTweenEnd(userinfo.lane);
				}
			});
		}
		
		public bool IsTargetDifferentOtherUser() 
		{
			bool result = true;
			// True when no other lane's player shares my target; m_players must contain m_myLane.
			byte myTarget = m_players[m_myLane].m_target;
			foreach (var player in m_players.Values) {
				//自分のレーンは除外.
				if (player.userinfo.lane == m_myLane) { continue; }
				//かぶっていればNG.
				if (player.m_target == myTarget) {
					result = false;
					break;
				}
			}
			return result;
		}
		
		//NPC以外のプレイヤーのHP割合を取る.
		public Dictionary<byte, double> GetPlayerHpRatioWithoutNpc() 
		{
			// HP ratios of human players' characters keyed by local NPC id; a repeated id would
			// throw on Add.
			Dictionary<byte, double> result = new Dictionary<byte, double>();
			foreach (var player in m_players.Values) {
				if (player.userinfo.isNpc) { continue; }
				foreach (var character in player.characters.Values) {
					result.Add(character.LocalNpcID, character.Param.LeftHpRatio());
				}
			}
			return result;
		}
		
		/// <summary>
		/// Scene group per effect type, read by GetSkillEffectTypeToSceneGroup; types missing here
		/// fall back to 8, the group of DIRECT_DAMAGE and CRITICAL.
		/// </summary>
		private Dictionary<eEFFECTTYPE, byte> SkillEffectTypeGroup = new Dictionary<eEFFECTTYPE, byte>() {
			{eEFFECTTYPE.DIRECT_DAMAGE,			8},
			{eEFFECTTYPE.VAPORIZE,				6},
			{eEFFECTTYPE.ERASURE,				6},
			{eEFFECTTYPE.DIRECT_HEAL,			2},
			{eEFFECTTYPE.REBIRTH,				2},
			{eEFFECTTYPE.HEAL_OVER_TIME,		1},
			
			{eEFFECTTYPE.SHIELD_PERFECT,				2},
			{eEFFECTTYPE.SHIELD_REBIRTH,				2},
			{eEFFECTTYPE.SHIELD_COUNTER,				2},
			{eEFFECTTYPE.SHIELD_HEAL,					2},
			{eEFFECTTYPE.SHIELD_DOT,					2},
			
			{eEFFECTTYPE.TIREDNESS,						3},
			{eEFFECTTYPE.TIREDNESS_DEBUFF,				3},
			{eEFFECTTYPE.SLEEP_ON,						7},
			{eEFFECTTYPE.STUN_ON,						7},
			{eEFFECTTYPE.CRITICAL,						8},

			{eEFFECTTYPE.DOT_OFF,						6},
			{eEFFECTTYPE.ABNORMAL_OFF,					6},
			{eEFFECTTYPE.STATUS_DEBUFF_OFF,				6},
			{eEFFECTTYPE.ELEMENT_DEBUFF_OFF,			6},
			{eEFFECTTYPE.ALL_DEBUFF_OFF,				6},
			{eEFFECTTYPE.STATUS_BUFF_OFF,				5},
			{eEFFECTTYPE.ELEMENT_BUFF_OFF,				5},
			{eEFFECTTYPE.HOT_OFF,						5},
			{eEFFECTTYPE.ALL_BUFF_OFF,					5},
			{eEFFECTTYPE.BOARD_DOWN,					5},
			{eEFFECTTYPE.BOARD_UP,						5},
			{eEFFECTTYPE.GIMMICK_OFF,					5},
			{eEFFECTTYPE.STATUS_CHANGE_ATK_PARTY,		4},
			{eEFFECTTYPE.STATUS_CHANGE_DEF_PARTY,		4},
			
			{eEFFECTTYPE.MAX_HP_UP,						2},
			{eEFFECTTYPE.ATK_UP,						2},
			{eEFFECTTYPE.DEF_UP,						2},
			{eEFFECTTYPE.ACCURACY_UP,					2},
			{eEFFECTTYPE.EVASION_UP,					2},
			{eEFFECTTYPE.CRITICAL_UP,					2},
			{eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_UP,2},
			{eEFFECTTYPE.TECHNIQUE_UP,					2},
			{eEFFECTTYPE.TECHNIQUE_ACCURACY_UP,			2},
			{eEFFECTTYPE.FIRE_UP,						2},
			{eEFFECTTYPE.WATER_UP,						2},
			{eEFFECTTYPE.TREE_UP,						2},
			{eEFFECTTYPE.LIGHT_UP,						2},
			{eEFFECTTYPE.DARK_UP,						2},
			{eEFFECTTYPE.RUSHBOAR_ANGER,				2},
			{eEFFECTTYPE.TAUNT_ON,						2},
			 
			{eEFFECTTYPE.MAX_HP_DOWN,					6},
			{eEFFECTTYPE.ATK_DOWN,						6},
			{eEFFECTTYPE.DEF_DOWN,						6},
			{eEFFECTTYPE.ACCURACY_DOWN,					6},
			{eEFFECTTYPE.EVASION_DOWN,					6},
			{eEFFECTTYPE.CRITICAL_DOWN,					6},
			{eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_DOWN,	6},
			{eEFFECTTYPE.TECHNIQUE_DOWN,				6},
			{eEFFECTTYPE.TECHNIQUE_ACCURACY_DOWN,		6},
			{eEFFECTTYPE.FIRE_DOWN,						6},
			{eEFFECTTYPE.WATER_DOWN,					6},
			{eEFFECTTYPE.TREE_DOWN,						6},
			{eEFFECTTYPE.LIGHT_DOWN,					6},
			{eEFFECTTYPE.DARK_DOWN,						6},
			{eEFFECTTYPE.BLOCK_HEAL,					6},
			{eEFFECTTYPE.WEAKNESS_DOWN,					6},
			{eEFFECTTYPE.ONLY_CRITICAL_ATTACK,			6}
		};
		
		//効果種別からシーングループを取得する.
		public byte GetSkillEffectTypeToSceneGroup(eEFFECTTYPE effecttype) {
			if (!SkillEffectTypeGroup.ContainsKey(effecttype)) {
				return 8;
			}
			return SkillEffectTypeGroup[effecttype];
		}
		
		public void ShowGazeLane(eLANETYPE lane) {
			// Replaces any marker for the lane: the old one is destroyed, a new one is loaded from
			// Resources, the all-lanes marker under the enemy root for BOSS and the party marker
			// under the lane root otherwise, then reset to local origin, no rotation and unit
			// scale.
			if (gazeLanes.ContainsKey(lane)) {
				GameObject.Destroy(gazeLanes[lane]);
				gazeLanes.Remove(lane);
			}
			GameObject prefab = null;
			if (lane == eLANETYPE.BOSS) {
				prefab = (GameObject)Resources.Load("System/ui_gazeSignAll");
			} else {
				prefab = (GameObject)Resources.Load("System/ui_gazeSignParty");
			}
			gazeLanes.Add(lane, GameObject.Instantiate(prefab) as GameObject);
			if (lane == eLANETYPE.BOSS) {
                gazeLanes[lane].transform.parent = m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform;
			} else {
				gazeLanes[lane].transform.parent = m_playerLaneRoot[lane].transform;
			}
			gazeLanes[lane].transform.localPosition = new Vector3(0, 0, 0);
			gazeLanes[lane].transform.localRotation = Quaternion.Euler(0, 0, 0);
			gazeLanes[lane].transform.localScale    = new Vector3(1f, 1f, 1f);
		}
	}
}
