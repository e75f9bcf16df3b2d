/*
 * Keeps the client's state for the current turn of a battle and groups guarding units by lane.
 * CurrentTurnInfo starts with its flags cleared and its tables empty. One Initialize overload,
 * chosen by how the battle was entered (battle start, join info, tutorial presets, arena join or
 * rejoin response), then sets the turn to 1 and fills in players or tier data through
 * G.g_stageTask. GuardCharacter lives in GuardCharacters. UpdateTurnInfo must run before
 * AddGuardCharacter, because the charge lanes it stores decide which lane a unit is counted under,
 * and the two getters read the resulting grouping.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;
using LANRIVEX.Api;

namespace LANRIVEX.Task
{
    /// <summary>
    /// Groups local NPC IDs by the lane they guard. The lane comes from the unit itself or, while a
    /// charge skill runs, from the charge target lanes.
    /// </summary>
    public class GuardCharacter
    {
        /// <summary>
        /// Filled only by AddGuardCharacter and never cleared in this class, so entries persist
        /// across UpdateTurnInfo calls on the same instance. Adding the same ID twice stores it
        /// twice.
        /// </summary>
        private Dictionary<eLANETYPE, List<byte>> toLanes;

        public GuardCharacter()
        {
            toLanes = new Dictionary<eLANETYPE, List<byte>>();
            chargeLanes = new List<eLANETYPE>();
        }
        public List<eLANETYPE> chargeLanes
        {
            get;
            private set;
        }

        /// <summary>
        /// Replaces the charge lanes only. When no charge skill runs, the list becomes empty and
        /// AddGuardCharacter keeps every unit in its own lane.
        /// </summary>
        public void UpdateTurnInfo(bool IsExecChargeSkill, eLANETYPE bosslane)
        {
            if (IsExecChargeSkill)
            {
                chargeLanes = G.g_stageTask.GetChargeReachLane(bosslane);
            }
            else
            {
                chargeLanes = new List<eLANETYPE>();
            }
        }

        public void AddGuardCharacter(byte LocalNpcID)
        {
            // A unit whose lane is not among chargeLanes moves to chargeLanes[0], unless that
            // first lane's numeric value is 0, in which case it stays put. A unit already in a
            // charge lane never moves.
            var lane = G.g_stageTask.m_units[LocalNpcID].Lane;
            //突進先にいるならばそこに加算
            if (chargeLanes.Count > 0 && !chargeLanes.Exists(item => item == lane))
            {
                lane = (byte)chargeLanes[0] == 0 ? lane : chargeLanes[0];
            }
            if (!toLanes.ContainsKey(lane)) toLanes.Add(lane, new List<byte>());
            toLanes[lane].Add(LocalNpcID);
        }

        public int GetGuardCharacterNum(byte LocalNpcID)
        {
            // Returns the size of the first lane group that holds the ID, with duplicate adds
            // counted, or 0 when the ID was never added. If an ID sits in more than one lane,
            // dictionary enumeration order decides which group is used.
            foreach (var item in toLanes.Keys)
            {
                if (toLanes[item].Exists(item2 => item2 == LocalNpcID))
                {
                    return toLanes[item].Count;
                }
            }
            return 0;
        }

        /// <summary>
        /// CENTER is returned both for units guarding that lane and for IDs never added, so a
        /// CENTER result does not show that the ID is known.
        /// </summary>
        public eLANETYPE GetGuardLane(byte LocalNpcID)
        {
            foreach (var item in toLanes.Keys)
            {
                if (toLanes[item].Exists(item2 => item2 == LocalNpcID))
                {
                    return item;
                }
            }
            return eLANETYPE.CENTER;
        }

    }

    public class CurrentTurnInfo
    {
        //現在のフェーズ情報
        public ePHASE m_NowPhase;

        //現在のターン
        public byte m_CurrentTurn;

        public MersenneTwister m_Random;

        public bool m_IsFirstTurn;
        public bool m_IsMineNewComer;

        public eTARGETBUTTONSTATE m_TargetButtonState;
        public eSKILLBUTTONSTATE m_SkillButtonState;

        public Dictionary<byte, int> CurrentPlayerDamageNums;

        public byte m_CurrentSkillCost;

        /// <summary>
        /// m_IsSendFirstReady and m_IsPushFirstTurnStartReceive start false. Three of the
        /// Initialize overloads set both to true together when m_IsFirstTurn is false. This class
        /// only ever clears the other push flags.
        /// </summary>
        public bool m_IsSendFirstReady;
        public bool m_IsPushFirstTurnStartReceive;
        public bool m_IsPushTurnStartReceive;
        public bool m_IsPushTurnEndReceive;
        public bool m_IsPushRevivalStartReceive;
        public bool m_IsPushRevivalReceive;
        public bool m_IsResponseRevivalReceive;
        public bool m_IsPushNextTurnReceive;

        //現在死んでいるplayer:<lane, isOut>
        public Dictionary<eLANETYPE, bool> m_CurrentDeadLanes;

        //フェイント
        //直前にダメージを受けた。
        public bool m_IsFaintOccurred;
        //チェンジ、回避の発動が可能。 ない場合はtrueでもtrueとならない。
        public bool m_IsFaintChanceAfterUserAttack;
        public bool m_IsFaintChanceAfterEnemyDot;
        public byte m_FaintScene;
        //フィールドHA or HP で発生
        public bool m_IsFaintField;
        //リカバリーコマンドでの発生
        public bool m_IsFaintRecover;

        //姫の発動状態。
        public byte m_CurrentChargeTurn;

        //現在のTierID tier
        public byte m_CurrentTierID;

        //現在のTierTable tier
        public LANRIVEX.Tables.Tier m_CurrentTierTable;

        //ボスですよボスですよ
        public bool m_IsTierChange;

        public bool m_IsCameraGroupChange;

        //ボスの立ち位置
        public eLANETYPE m_CurrentBossLane;

        //爆弾発生中かどうか
        public bool m_IsCharging;

        //爆弾ID
        public UInt16 m_ChargingSkill;

        //フェーズ遷移
        public ePHASE_TRANSITION PhaseTransition;

        public Dictionary<byte, ProtocolSkill> DecidedCommands;
        public Dictionary<byte, ProtocolSkill> EnemyDecidedCommands;

        public byte ShuffleReloadTurn;

        public Dictionary<eLANETYPE, List<eLANETYPE>> CurrentBets;
        public Dictionary<eLANETYPE, List<eLANETYPE>> EnemyBets;
        public GuardCharacter GuardCharacters;
        public Dictionary<eTEAM, bool> IsPrivaVanCombo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CurrentTurnInfo()
        {
            //ターン
            m_NowPhase = ePHASE.NONE;
            // The seed is the millisecond part of the current time, so it always lies between 0
            // and 999.
            m_Random = new MersenneTwister(DateTime.Now.Millisecond);

            m_IsFirstTurn = false;
            m_IsMineNewComer = false;

            m_CurrentTurn = 0;

            m_CurrentSkillCost = 0;

            m_TargetButtonState = eTARGETBUTTONSTATE.NONE;
            m_SkillButtonState = eSKILLBUTTONSTATE.NONE;

            m_IsSendFirstReady = false;
            m_IsPushFirstTurnStartReceive = false;
            m_IsPushTurnStartReceive = false;
            m_IsPushTurnEndReceive = false;
            m_IsPushRevivalStartReceive = false;
            m_IsResponseRevivalReceive = false;
            m_IsPushRevivalReceive = false;
            m_IsPushNextTurnReceive = false;

            CurrentPlayerDamageNums = new Dictionary<byte, int>();

            m_CurrentDeadLanes = new Dictionary<eLANETYPE, bool>();

            m_IsFaintOccurred = false;
            m_FaintScene = 0;

            m_CurrentChargeTurn = 0;

            m_CurrentTierID = 0;
            m_CurrentTierTable = null;

            m_IsTierChange = false;
            m_IsCameraGroupChange = false;

            m_IsCharging = false;
            m_ChargingSkill = 0;

            PhaseTransition = ePHASE_TRANSITION.NONE;

            DecidedCommands = new Dictionary<byte, ProtocolSkill>();
            EnemyDecidedCommands = new Dictionary<byte, ProtocolSkill>();

            ShuffleReloadTurn = 0;

            CurrentBets = new Dictionary<eLANETYPE, List<eLANETYPE>>();
            EnemyBets = new Dictionary<eLANETYPE, List<eLANETYPE>>();

            GuardCharacters = new GuardCharacter();
            IsPrivaVanCombo = new Dictionary<eTEAM, bool>();
        }

        /// <summary>
        /// True only when the tier table names a charge skill and m_CurrentChargeTurn is 0.
        /// Example: charge_skill_id 12 with charge turn 0 gives true, and with charge turn 2 gives
        /// false. m_CurrentTierTable is null from the constructor until Initialize(JoinRoomInfo)
        /// sets it, and reading this before then throws NullReferenceException.
        /// </summary>
        public bool IsExecChargeSkill
        {
            get
            {
                return (m_CurrentTierTable.charge_skill_id != 0 && m_CurrentChargeTurn == 0);
            }
        }

        /// <summary>
        /// 初期化メソッド(BattleStart)
        /// </summary>
        public void Initialize(BattleStartInfo battleStartInfo)
        {
            // Battle start begins at turn 1, as the first turn, with a skill cost of 3. The tier
            // table is not touched here.
            m_CurrentTurn = 1;
            m_IsFirstTurn = true;

            m_CurrentSkillCost = 3;

            //初期化用データのパース
            UserBattleInfo userBattleInfo = battleStartInfo.UserBattleInfo;

            PlayerController player = new PlayerController();

            TriLogger.Log("infos:" + userBattleInfo.Name);

            //ユーザーを初期化
            player.setUserInfo(userBattleInfo);
            //キャラクターを初期化
            foreach (CharacterBattleInfo profile in userBattleInfo.CharacterBattleInfos)
            {
                // Characters are added to the player in the order the user info lists them.
                player.addCharacter(profile);
            }

            //プレイヤーをStageTaskに登録
            G.g_stageTask.m_players.Add(player.userinfo.lane, player);

            //レーン位置を裏投入
            G.g_stageTask.m_myLane = player.userinfo.lane;

            // Records the user's name under their friend code, after the player has been
            // registered by lane and that lane has become m_myLane.
            G.g_stageTask.m_JoinUsers.Add(player.userinfo.friendcode, player.userinfo.username);
        }

        public void Initialize(JoinRoomInfo data)
        {
            m_CurrentTurn = 1;

            m_IsFirstTurn = data.m_IsFirstTurn;
            m_IsMineNewComer = data.m_IsMineNewComer;

            // An unknown tier ID falls back to tier 0. For example, an ID missing from
            // m_tierTableParamHolder leaves m_CurrentTierID at 0 and loads the tier 0 table, so
            // m_CurrentTierTable is never null after this overload.
            m_CurrentTierID = data.m_TierID;
            if (!G.g_stageTask.m_tierTableParamHolder.Exist(m_CurrentTierID))
            {
                m_CurrentTierID = 0;
                m_CurrentTierTable = new Tier(G.g_stageTask.m_tierTableParamHolder, 0);
            }
            else
            {
                m_CurrentTierTable = new Tier(G.g_stageTask.m_tierTableParamHolder, m_CurrentTierID);
            }

            // When this player does not take the first turn, the first ready send and the first
            // turn start push are both marked true.
            if (!m_IsFirstTurn)
            {
                m_IsSendFirstReady = true;
                m_IsPushFirstTurnStartReceive = true;
            }
        }

        public void Initialize(Dictionary<eLANETYPE, List<TutorialPreset>> presets)
        {
            // Unlike the battle start overload, tutorial setup leaves m_IsFirstTurn unchanged.
            m_CurrentTurn = 1;
            m_CurrentSkillCost = 3;

            foreach (var item in presets)
            {
                PlayerController player = new PlayerController();
                player.Initialize(item.Key, item.Value);
                // Each tutorial player gets a totalPower of 99999 whatever the preset says. Only
                // the preset flagged isMine sets m_myLane.
                player.userinfo.totalPower = 99999;
                G.g_stageTask.m_players.Add(player.userinfo.lane, player);
                if (player.userinfo.isMine) G.g_stageTask.m_myLane = player.userinfo.lane;
            }

        }

        public void Initialize(ProtocolArenaResponseJoinRoom data)
        {
            // Arena join reads only the first turn flag from the response. m_IsMineNewComer is
            // forced to false, and tier data is left as it was.
            m_CurrentTurn = 1;

            m_IsFirstTurn = data.isFirstTurn;
            m_IsMineNewComer = false;
            if (!m_IsFirstTurn)
            {
                m_IsSendFirstReady = true;
                m_IsPushFirstTurnStartReceive = true;
            }
        }

        public void Initialize(ProtocolArenaResponseRejoinRoom data)
        {
            // Runs the same steps as the arena join overload, this time on a rejoin response.
            m_CurrentTurn = 1;

            m_IsFirstTurn = data.isFirstTurn;
            m_IsMineNewComer = false;
            if (!m_IsFirstTurn)
            {
                m_IsSendFirstReady = true;
                m_IsPushFirstTurnStartReceive = true;
            }
        }

    }
}
