/*
 * Mirrors the ally combo phase with the sides swapped: IsPass and the success check read the
 * formation and invoke state of GetMyTeamID, every effect plays at the enemy obelisk, and the
 * success path applies the combo to the player's own team. Awake builds the CallAction and Wait
 * queue once. LateUpdate steps through it and then waits for IsAction to clear before it sets
 * m_end. IsFinished reports that flag. With IsPass false the phase does nothing and finishes
 * immediately.
 */
using UnityEngine;
using LANRIVEX.Units;
using System;
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
    public class ArenaPrivavanComboEnemy : PhaseBase
    {
        public ArenaPrivavanComboEnemy()
        {
        }

        /// <summary>
        /// Awake clears this flag; it turns true only after the queue has drained and no action is
        /// running.
        /// </summary>
        private bool m_end = false;
        /// <summary>
        /// This queue is replaced on every Awake that passes IsPass and is null before the first
        /// one.
        /// </summary>
        private ProgressController privaVanComboDirection;
        /// <summary>
        /// These effect IDs are resolved once for the type; the first two belong to the success
        /// sequence and the third to the miss sequence.
        /// </summary>
        private static readonly ushort hasira = NyIDParser.EffectIDFromString("01_091_0_2");
        private static readonly ushort whiteout = NyIDParser.EffectIDFromString("01_089_0_0");
        private static readonly ushort miss = NyIDParser.EffectIDFromString("01_105_2_2");

        /// <summary>
        /// The invoke action always comes first and targets the enemy obelisk; the steps after it
        /// depend on the branch below.
        /// </summary>
        private void InitializePrivaVanComboDirectionProgress()
        {
            privaVanComboDirection = new ProgressController();
            privaVanComboDirection.Add(new CallAction(() =>
            {
                G.g_stageTask.PlayPrivavanInvokeAction(G.g_stageTask.GetEnemyObelisk());
            }));
            // Uses the invoke state of the player's own team ID, read once here when the queue is
            // built.
            if (G.g_stageTask.IsInvokedPrivaVanForTeam(G.g_stageTask.GetMyTeamID()))
            {
                // Success sequence: camera, sound and first effect, 2 s, effect removal, whiteout,
                // shake, 2 s, a call with 0, combo execution, then 2 s.
                privaVanComboDirection.Add(new CallAction(() =>
                {
                    G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.PRIVAVANKCOMBO_SUCCESS);
                }));
                privaVanComboDirection.Add(new CallAction(() =>
                {
                    G.audioManager.PlaySE(2056, eSOUNDPRIORITY.BATTLE_SE);
                    G.g_stageTask.PlayPrivavanComboEffectCenterForArena(G.g_stageTask.GetEnemyObelisk(), hasira);
                }));
                privaVanComboDirection.Add(new Wait(2.0f));
                privaVanComboDirection.Add(new CallAction(() =>
                {
                    // Drops the enemy obelisk's stored combo effect before the whiteout is played.
                    G.g_stageTask.m_effectManager.RemoveEffect(G.g_stageTask.privavanComboEffectID[G.g_stageTask.GetEnemyObelisk()]);
                }));
                privaVanComboDirection.Add(new CallAction(() =>
                {
                    G.g_stageTask.PlayPrivavanComboEffectCenterForArena(G.g_stageTask.GetEnemyObelisk(), whiteout);
                }));
                privaVanComboDirection.Add(new CallAction(() =>
                {
                    G.g_stageTask.CameraShake(eCAMERASHAKE.MOTION_MEDIUM_LONG);
                }));
                privaVanComboDirection.Add(new Wait(2.0f));
                privaVanComboDirection.Add(new CallAction(() =>
                {
                    G.g_stageTask.PlayPrivavanComboEffectCenterForArena(G.g_stageTask.GetEnemyObelisk(), 0);
                }));
                privaVanComboDirection.Add(new CallAction(() =>
                {
                    // Here the combo is executed for the player's own team ID, after the first two
                    // waits.
                    G.g_stageTask.PrivavanComboExecForTeam(G.g_stageTask.GetMyTeamID());
                }));
                privaVanComboDirection.Add(new Wait(2.0f));
            }
            else
            {
                // Miss sequence: camera, 2 s, miss sound and effect, 1 s, guarded effect removal,
                // 2 s.
                privaVanComboDirection.Add(new CallAction(() =>
                {
                    G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.PRIVAVANKCOMBO_MISS);
                }));
                privaVanComboDirection.Add(new Wait(2.0f));
                privaVanComboDirection.Add(new CallAction(() =>
                {
                    G.audioManager.PlaySE(2060, eSOUNDPRIORITY.BATTLE_SE);
                    G.g_stageTask.PlayPrivavanComboEffectCenterForArena(G.g_stageTask.GetEnemyObelisk(), miss);
                }));
                privaVanComboDirection.Add(new Wait(1.0f));
                privaVanComboDirection.Add(new CallAction(() =>
                {
                    // ContainsKey keeps the removal from running when the enemy obelisk has no
                    // stored combo effect.
                    if (G.g_stageTask.privavanComboEffectID.ContainsKey(G.g_stageTask.GetEnemyObelisk()))
                    {
                        G.g_stageTask.m_effectManager.RemoveEffect(G.g_stageTask.privavanComboEffectID[G.g_stageTask.GetEnemyObelisk()]);
                    }
                }));
                privaVanComboDirection.Add(new Wait(2.0f));
            }
        }

        /// <summary>
        /// A step stays current while OnUpdate returns true; OnInitialize is the hook that runs
        /// when the step is fetched.
        /// </summary>
        private abstract class ProgressBase
        {
            public virtual void OnInitialize() { }
            public abstract bool OnUpdate();
            protected ProgressBase() { }
        }

        /// <summary>
        /// The delegate fires once; returning false hands control to the next step on the same
        /// Update call.
        /// </summary>
        private class CallAction : ProgressBase
        {
            Action onUpdate;

            public CallAction(Action onUpdate)
            {
                this.onUpdate = onUpdate;
            }

            public override bool OnUpdate()
            {
                onUpdate.Invoke();
                return false;
            }
        }

        /// <summary>
        /// The countdown uses frame time, so the real length varies with frame rate by up to about
        /// one frame.
        /// </summary>
        private class Wait : ProgressBase
        {
            float waitTime;
            float limit;
            public Wait(float time)
            {
                this.waitTime = time;
            }

            /// <summary>
            /// Resetting limit here means a step that is fetched again starts its full wait again.
            /// </summary>
            public override void OnInitialize()
            {
                this.limit = this.waitTime;
            }

            public override bool OnUpdate()
            {
                limit -= Time.deltaTime;
                // A limit of exactly 0 already ends the wait.
                return (limit > 0.0f);
            }
        }

        /// <summary>
        /// The controller has no removal; steps are only appended and then consumed by index.
        /// </summary>
        private class ProgressController
        {
            int activeIndex;
            ProgressBase activeTask;
            List<ProgressBase> tasks = new List<ProgressBase>();

            public void Add(ProgressBase task)
            {
                this.tasks.Add(task);
            }

            /// <summary>
            /// activeIndex goes back to 0 while any running activeTask is kept.
            /// </summary>
            public void Restart()
            {
                activeIndex = 0;
            }

            /// <summary>
            /// A finished step is replaced within the same call, so consecutive CallActions run on
            /// consecutive frames.
            /// </summary>
            public void Update()
            {
                if (activeTask != null)
                {
                    if (!activeTask.OnUpdate())
                    {
                        activeTask = null;
                    }
                }
                if (!IsDone && activeTask == null)
                {
                    activeTask = this.tasks[activeIndex++];
                    activeTask.OnInitialize();
                }
            }

            public bool IsDone
            {
                get
                {
                    // Done requires both that every step has been fetched and that the last one
                    // has ended.
                    return (tasks.Count <= activeIndex) && activeTask == null;
                }
            }
        }

        /// <summary>
        /// Reads the formation state of the player's own team ID live on each access.
        /// </summary>
        private bool IsPass
        {
            get { return G.g_stageTask.IsFormationPrivaVanForTeam(G.g_stageTask.GetMyTeamID()); }
        }

        /// <summary>
        /// フェイズ開始直後に1回される処理
        /// </summary>
        public void Awake()
        {
            // No queue is created here when IsPass is false; LateUpdate performs the same check
            // first.
            if (IsPass == false) return;

            G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.PRIVAVANCOMBO;
            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
            m_end = false;

            //コンボ演出を開始するための準備.
            InitializePrivaVanComboDirectionProgress();
            privaVanComboDirection.Restart();
        }

        public void LateUpdate()
        {
            if (IsPass == false) return;

            //準備中に実行.
            if (!privaVanComboDirection.IsDone)
            {
                // Advancing only while the queue is not done means Update is never called on a
                // drained queue.
                privaVanComboDirection.Update();
            }
            if (!privaVanComboDirection.IsDone)
                return;

            // The phase holds here for as long as IsAction reports a running action.
            if (G.g_stageTask.IsAction()) return;
            m_end = true;
        }

        public bool IsFinished()
        {
            if (IsPass == false) return true;

            if (m_end == false) return false;

            // Logged only when the phase really ran and has ended; a skipped phase returns true
            // above without logging.
            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

            return true;
        }

    }
}
