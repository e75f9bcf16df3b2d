/*
 * Chooses a battle flow by ePHASETYPE and forwards frame updates, completion checks, and
 * advancement to it. Each Phase subclass fills an ordered list of PhaseBase steps in Initialize,
 * and Phase tracks which step is current by index. The index moves only through Next, which steps
 * forward and wraps to the first step, or Skip, which jumps back to the start or to a named step
 * type. Every move calls Awake on the step it lands on. An unrecognized type leaves no phase,
 * after which every call is a no-op or returns false.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Phase;

namespace LANRIVEX
{
	namespace Task
	{
		/// <summary>
		/// フェーズコントローラー
		/// </summary>
		public class PhaseController
		{
			/// <summary>
			/// 進行中のフェーズ管理
			/// </summary>
			private Phase m_phase;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public PhaseController(ePHASETYPE battleType)
			{
				// Each case only constructs the flow. Its steps are added later by Initialize.
				switch (battleType)
				{
					//ボス戦
					case ePHASETYPE.BOSS:
						m_phase = new BossBattle();
						break;
					//ざこ戦
					case ePHASETYPE.ZAKO:
						m_phase = new ZakoBattle();
						break;
					//チュートリアルざこ戦
					case ePHASETYPE.TUTORIAL_ZAKO:
						m_phase = new TutorialZako();
						break;
					//チュートリアルボス戦
					case ePHASETYPE.TUTORIAL_BOSS:
						m_phase = new TutorialBoss();
						break;
					//対人戦
					case ePHASETYPE.ARENA:
						m_phase = new ArenaBattle();
						break;
					//チュートリアルクエスト→キャラクター
					case ePHASETYPE.TUTORIAL_QUEST_TO_CHARACTER:
						m_phase = new TutorialQuestToCharacter();
						break;
					//チュートリアルオート装備
					case ePHASETYPE.TUTORIAL_AUTOEQUIP:
						m_phase = new TutorialAutoEquip();
						break;
					//チュートリアルクエスト→鍛錬
					case ePHASETYPE.TUTORIAL_QUEST_TO_TRAINING:
						m_phase = new TutorialQuestToTraining();
						break;
					default:
						// Returning early skips Initialize, which would otherwise be called on
						// null.
						m_phase = null;
						return;
				}
				//初期化
				m_phase.Initialize();
			}

			/// <summary>
			/// LateUpdate
			/// </summary>
			public void LateUpdate()
			{
				//何もフェーズがセットされていない場合は何もしない
				if (m_phase == null)
				{
					// With no phase, LateUpdate does nothing, so an unknown battle type can be
					// driven safely without checks by the caller.
					return;
				}
				m_phase.LateUpdate();
			}

			/// <summary>
			/// フェーズを全て終わらせたら真/そうでないなら偽
			/// </summary>
			/// <returns>フェーズを全て終わらせたら真/そうでないなら偽</returns>
			public bool IsFinished()
			{
				//何もフェーズがセットされていない場合はfalse
				if (m_phase == null)
				{
					// False with no phase means a caller waiting for completion never advances.
					return false;
				}
				return m_phase.IsFinished();
			}

			/// <summary>
			/// フェーズを全て終わらせた、かつ、同じフェーズの場合だけ真/それ以外は偽
			/// </summary>
			/// <param name="type">フェーズの型</param>
			/// <returns>フェーズを全て終わらせたら真/そうでないなら偽</returns>
			public bool IsFinished(Type type)
			{
				//何もフェーズがセットされていない場合はfalse
				if (m_phase == null)
				{
					return false;
				}
				// Delegates the exact-type test to Phase.IsFinished(Type).
				return m_phase.IsFinished(type);
			}

			/// <summary>
			/// 次へ
			/// </summary>
			public void Next()
			{
				//何もフェーズがセットされていない場合は何もしない
				if (m_phase == null)
				{
					return;
				}
				// Advancement is explicit: the step changes only when this is called.
				m_phase.Next();
			}

			/// <summary>
			/// スキップ
			/// </summary>
			public void Skip()
			{
				//何もフェーズがセットされていない場合は何もしない
				if (m_phase == null)
				{
					return;
				}
				// Forwards to Phase.Skip, which returns to the first step.
				m_phase.Skip();
			}

			/// <summary>
			/// スキップ
			/// </summary>
			/// <param name="type">フェーズの型</param>
			public void Skip(Type type)
			{
				//何もフェーズがセットされていない場合は何もしない
				if (m_phase == null)
				{
					return;
				}
				// Forwards the type search to Phase.Skip(Type).
				m_phase.Skip(type);
			}
		}

		/// <summary>
		/// 対人戦
		/// </summary>
		public class ArenaBattle : Phase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public ArenaBattle() : base(ePHASETYPE.ARENA)
			{

			}

			/// <summary>
			/// 初期化
			/// </summary>
			public override void Initialize()
			{
				// Add order is execution order. ArenaWaitPushTurnStart is index 0, where Next
				// wraps to and Skip() returns.
				m_phase.Add(new ArenaWaitPushTurnStart());
				m_phase.Add(new ArenaTurnStart());
				m_phase.Add(new ArenaTierSkill());
				m_phase.Add(new ArenaTargetSelect());
				m_phase.Add(new ArenaCommandSelect());
				m_phase.Add(new ArenaCutin());
				m_phase.Add(new ArenaWaitPushTurnEnd());
				m_phase.Add(new ArenaRebirth());
				m_phase.Add(new ArenaBuffHeal());
				m_phase.Add(new ArenaTaunt());
				m_phase.Add(new ArenaGuard());
				m_phase.Add(new ArenaShield());
				m_phase.Add(new ArenaDebuff());
				m_phase.Add(new ArenaApraxia());
				m_phase.Add(new ArenaAttack());
				m_phase.Add(new ArenaPrivavanComboEnemy());
				m_phase.Add(new ArenaPrivavanComboAlly());
				m_phase.Add(new ArenaDotHot());
				m_phase.Add(new ArenaFaintEnemyDirection());
				m_phase.Add(new ArenaFaintAllyDirection());
				m_phase.Add(new ArenaJudgeGameEnd());
				m_phase.Add(new ArenaSendFinishTurnEnd());
				m_phase.Add(new ArenaWaitSyncAllPlayer());
				m_phase.Add(new ArenaUpdateNextTurnInfo());
				m_phase.Add(new ArenaForceParamUpdate());
				m_phase.Add(new ArenaTierChange());
				m_phase.Add(new ArenaExchange());
				m_phase.Add(new ArenaSendReady());
				// Only the first step is awakened here; later steps are awakened when Next or Skip
				// reaches them.
				GetCurrentPhase().Awake();
			}
		}

		/// <summary>
		/// ボス戦
		/// </summary>
		public class BossBattle : Phase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public BossBattle() : base(ePHASETYPE.BOSS)
			{

			}

			/// <summary>
			/// 初期化
			/// </summary>
			public override void Initialize()
			{
				// RaidWaitPushTurnStart is index 0 and is the loop point for Next and Skip().
				m_phase.Add(new RaidWaitPushTurnStart());
				m_phase.Add(new RaidInitialize());
				m_phase.Add(new RaidTurnStartPlayerStatus());
				m_phase.Add(new RaidTurnStart());
				m_phase.Add(new RaidTargetSelect());
				m_phase.Add(new RaidCommandInput());
				m_phase.Add(new RaidCutin());
				m_phase.Add(new RaidWaitPushTurnEnd());
				m_phase.Add(new RaidRebirth());
				m_phase.Add(new RaidBuffHeal());
				m_phase.Add(new RaidTaunt());
				m_phase.Add(new RaidGuard());
				m_phase.Add(new RaidShield());
				m_phase.Add(new RaidDebuff());
				m_phase.Add(new RaidAttack());
				m_phase.Add(new RaidPrivavanCombo());
				m_phase.Add(new RaidApraxia());
				m_phase.Add(new RaidFaintDirection());
				m_phase.Add(new RaidChargeSkill());
				m_phase.Add(new RaidEnemyZakoAttack());
				m_phase.Add(new RaidEnemyAttack());
				// Two RaidDotHot instances run back to back with different arguments.
				// Skip(typeof(RaidDotHot)) stops at the first of them, the one built with 2.
				m_phase.Add(new RaidDotHot(2));
				m_phase.Add(new RaidDotHot(1));
				m_phase.Add(new RaidGuardFaintDirection());
				m_phase.Add(new RaidJudgeGameEnd());
				m_phase.Add(new RaidSendFinishTurnEnd());
				m_phase.Add(new RaidWaitSyncAllPlayer());
				m_phase.Add(new RaidUpdateNextTurnInfo());
				m_phase.Add(new RaidFaintRecover());
				m_phase.Add(new RaidTargetChange());
				m_phase.Add(new RaidForceParamUpdate());
				m_phase.Add(new RaidNewComer());
				m_phase.Add(new RaidCameraChange());
				m_phase.Add(new RaidTierSkill());
				m_phase.Add(new RaidTierChange());
				m_phase.Add(new RaidChargeSkillReady());
				m_phase.Add(new RaidSendReady());
				// As with ArenaBattle, Awake runs only for index 0 at this point.
				GetCurrentPhase().Awake();
			}
		}

		/// <summary>
		/// 単純にフェーズの切り替えを管理するクラス
		/// </summary>
		public abstract class Phase
		{
			/// <summary>
			/// 現在進行中のフェーズのインデックス
			/// </summary>
			protected int m_currentPhaseIndex;

			/// <summary>
			/// 各フェーズの動作
			/// </summary>
			protected List<LANRIVEX.Phase.PhaseBase> m_phase;

			/// <summary>
			/// 初期化
			/// </summary>
			public abstract void Initialize();

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public Phase(ePHASETYPE phaseType)
			{
				// The index starts at 0 before any steps exist. GetCurrentPhase must not be called
				// until Initialize has added at least one step.
				m_currentPhaseIndex = 0;
				m_phase = new List<LANRIVEX.Phase.PhaseBase>();
			}

			/// <summary>
			/// 現在進行フェーズを取得
			/// </summary>
			/// <returns>現在進行中のフェーズ</returns>
			protected LANRIVEX.Phase.PhaseBase GetCurrentPhase()
			{
				// Throws if the list is empty or the index is outside it.
				return m_phase[m_currentPhaseIndex];
			}

			/// <summary>
			/// LateUpdate
			/// </summary>
			public void LateUpdate()
			{
				LANRIVEX.Phase.PhaseBase current = GetCurrentPhase();
				// Only the current step receives the frame update; other steps stay idle.
				current.LateUpdate();
			}

			/// <summary>
			/// 現在のフェーズを全て終わらせていたら真/そうでないなら偽
			/// </summary>
			/// <returns>現在のフェーズを全て終わらせていたら真/そうでないなら偽</returns>
			public bool IsFinished()
			{
				LANRIVEX.Phase.PhaseBase current = GetCurrentPhase();
				return current.IsFinished();
			}

			/// <summary>
			/// 現在のフェーズが調べたいタイプで、全て終わらせていたら真/それ以外は偽
			/// </summary>
			/// <param name="type">フェーズの型</param>
			/// <returns>現在のフェーズを全て終わらせていたら真/そうでないなら偽</returns>
			public bool IsFinished(Type type)
			{
				// The match is on the exact runtime type, so a subclass of the requested type does
				// not count.
				if (GetCurrentPhase().GetType() != type)
				{
					return false;
				}
				LANRIVEX.Phase.PhaseBase current = GetCurrentPhase();
				return current.IsFinished();
			}

			/// <summary>
			/// 次のフェーズへ遷移する
			/// </summary>
			public void Next()
			{
				//１つ次に進める
				++m_currentPhaseIndex;
				// The index wraps instead of stopping. For example, in ZakoBattle's 19 steps, Next
				// from index 18 goes to 19, which resets to 0 and re-awakens the Initialize step.
				if (m_currentPhaseIndex >= m_phase.Count)
				{
					//最初へ戻る
					m_currentPhaseIndex = 0;
				}
				// The step is awakened on every entry, including after a wrap.
				GetCurrentPhase().Awake();
			}

			/// <summary>
			/// スキップ
			/// </summary>
			public void Skip()
			{
				// Returns to the first step and re-awakens it regardless of where the flow was.
				m_currentPhaseIndex = 0;
				GetCurrentPhase().Awake();
			}

			/// <summary>
			/// スキップ
			/// </summary>
			/// <param name="type">フェーズの型</param>
			public void Skip(Type type)
			{
				// Walks from the start, counting the index up until the first step of the exact
				// type, then awakens it. If no step matches, the index ends equal to Count and
				// nothing is awakened.
				m_currentPhaseIndex = 0;
				foreach (LANRIVEX.Phase.PhaseBase phase in m_phase)
				{
					if (phase.GetType() == type)
					{
						GetCurrentPhase().Awake();
						break;
					}
					else
					{
						++m_currentPhaseIndex;
					}
				}
			}
		}

		/// <summary>
		/// ざこ戦
		/// </summary>
		public class ZakoBattle : Phase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public ZakoBattle() : base(ePHASETYPE.ZAKO)
			{

			}

			/// <summary>
			/// 初期化
			/// </summary>
			public override void Initialize()
			{
				// The Zako flow begins each cycle with the Initialize step, since Next wraps back
				// to index 0.
				m_phase.Add(new LANRIVEX.Phase.Initialize());
				m_phase.Add(new TurnStart());
				m_phase.Add(new TargetSelect());
				m_phase.Add(new PlayerCommandInput());
				m_phase.Add(new EnemyCommandInput());
				m_phase.Add(new TurnEnd());
				m_phase.Add(new Rebirth());
				m_phase.Add(new BuffHeal());
				m_phase.Add(new Taunt());
				m_phase.Add(new Guard());
				m_phase.Add(new Shield());
				m_phase.Add(new Debuff());
				m_phase.Add(new PlayerAttack());
				m_phase.Add(new Apraxia());
				m_phase.Add(new EnemyAttack());
				// DotHot runs twice in sequence with arguments 2 then 1, mirroring the boss flow.
				m_phase.Add(new DotHot(2));
				m_phase.Add(new DotHot(1));
				m_phase.Add(new FinishTurn());
				m_phase.Add(new UpdateNextTurnInfo());
				// Starts the flow by awakening index 0; advancement is left to Next.
				GetCurrentPhase().Awake();
			}
		}
	}
}
