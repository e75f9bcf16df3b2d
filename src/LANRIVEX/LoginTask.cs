/*
 * Starts the game after login. It adds a StartupBundleTask, and when that task's data is
 * initialized it fades in and posts two messages to it. When the download completes, the entry
 * arguments decide where to go. With nothing pending it goes to the quest screen. A pending boss
 * or arena rejoin triggers a chain of area info, stage list and mission list requests before
 * loading the battle. Otherwise an unread boss or arena reward screen is loaded. Rejoin takes
 * precedence over unread rewards, and a boss reward over an arena reward.
 */
using LANRIVEX.Tables;
using UnityEngine;

namespace LANRIVEX {
    namespace Task {
        public class LoginTask : TaskBase
        {
            /// <summary>
            /// Carries what the server reported as pending at login; any of the reward and rejoin
            /// members may be null.
            /// </summary>
            public class EntryArgs
            {
                public EntryArgs(ResultData unreadReward, ArenaResultData unreadArenaReward, ushort master_stage_id, bool win, Api.BattleStartBoss rejoin, Api.QueueInfo arena)
                {
                    this.UnreadReward = unreadReward;
                    this.ArenaUnreadReward = unreadArenaReward;
                    this.MasterStageId  = master_stage_id;
                    this.IsWin          = win;
                    this.RejoinInfo     = rejoin;
                    this.ArenaRejoinInfo = arena;
                }
                public ResultData UnreadReward { get; private set; }
                public ArenaResultData ArenaUnreadReward { get; private set; }
                public ushort MasterStageId { get; private set; }
                public bool IsWin { get; private set; }
                public Api.BattleStartBoss RejoinInfo { get; private set; }
                public Api.QueueInfo ArenaRejoinInfo { get; private set; }
            }

            private StartupBundleTask   startupBundleTask;
            private EntryArgs args;

            /// <summary>
            /// With this constructor args stays null, which sends OnStartupBundleDownloadComplete
            /// straight to the quest screen.
            /// </summary>
            public LoginTask()
                : base(TaskType.LoginTask)
            {
            }

            public LoginTask(EntryArgs args)
                : base(TaskType.LoginTask)
            {
                this.args = args;
            }

            //Taskの登録
            public override void OnAddTask()
            {
                TriLogger.Log ("======= LoginTask OnAddTask()");
                AddStartupBundleTask();
            }


            /// StartupBundleTaskの生成
            private void AddStartupBundleTask()
            {
                // The two callbacks run at different stages: one after bundle data is initialized,
                // the other after the download finishes.
                var setting = new StartupBundleTask.Setting(OnStartupBundleInitialized, OnStartupBundleDownloadComplete);
                startupBundleTask = new StartupBundleTask(setting);
                G.taskScheduler.AddTask(startupBundleTask, 50);
            }

            /// StartupBundleのデータ初期化を終えたら実行されるメソッド
            private void OnStartupBundleInitialized()
            {
                LoadTaskManager.FadeIn(null);

                /// генерация первый UITask
                G.taskScheduler.PostMessage(TaskType.StartupBundleTask, 10000);
                G.taskScheduler.PostMessage(TaskType.StartupBundleTask, 10010);
             }

            private void ApiMissionListComplete()
            {
                // This chain starts only when RejoinInfo or ArenaRejoinInfo is set, so when the
                // arena rejoin is null the boss rejoin is the one present.
                if (args.ArenaRejoinInfo != null)
                {
                    G.g_stageTask = new ArenaTask((ushort)args.ArenaRejoinInfo.MasterArenaId, false, new StageChangeArgs(this.args.ArenaRejoinInfo, true));
                    var master_stage_id = (ushort)args.ArenaRejoinInfo.MasterArenaId;
                    LoadTaskManager.Load(new LoadTask.LoadSetting(this, G.g_stageTask, master_stage_id, Tips.eSTAGESTATE.BATTLE));
                }
                else
                {
                    // The battle loaded is the boss stage configured for the rejoined stage in
                    // StageData, not the rejoin stage id itself.
                    var masterData = StageData.Get((ushort)args.RejoinInfo.MasterStageId);
                    G.g_stageTask = new BossTask(masterData.boss_stage_id, false, new StageChangeArgs(this.args.RejoinInfo, true));
                    LoadTaskManager.Load(new LoadTask.LoadSetting(this, G.g_stageTask, masterData.boss_stage_id, Tips.eSTAGESTATE.BATTLE));
                }
            }

            private void ApiStageListComplete()
            {
                // Last step of the chain: area info, then stage list, then mission list, then the
                // battle load. Each request is issued from the previous one's completion, so they
                // run in that order; with null error callbacks, a failure stops the chain.
                new RequestNormMissionList(Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiMissionListComplete, null);
            }

            private void ApiAreaInfoComplete()
            {
                new RequestStageList(Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiStageListComplete, null);
            }


            private void OnStartupBundleDownloadComplete()
            {
                // Goes to the quest screen when no args were given or every pending member is
                // null.
                if(args == null 
                || (args.RejoinInfo == null && args.UnreadReward == null && args.ArenaRejoinInfo == null && args.ArenaUnreadReward == null))
                {
                    G.taskScheduler.GotoQuestTask(this, new QuestTask.EntryArgs());
                }
                else if (args.RejoinInfo != null || args.ArenaRejoinInfo != null)
                {
                    new RequestAreaInfo(Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiAreaInfoComplete, null);
                }
                else if (args.UnreadReward != null)
                {
                    LoadTaskManager.Load(new LoadTask.LoadSetting(this, 
                        new UnreadRewordTask(new UnreadRewordTask.EntryArgs(args.UnreadReward, args.MasterStageId, args.IsWin))));
                }
                else if (args.ArenaUnreadReward != null)
                {
                    LoadTaskManager.Load(new LoadTask.LoadSetting(this,
                        new ArenaUnreadRewordTask(new ArenaUnreadRewordTask.EntryArgs(args.ArenaUnreadReward))));
                }
            }

            /// Taskの破棄時
            public override void OnRelease()
            {
                // The bundle task this login task added is released before the base release.
                G.taskScheduler.ReleaseTask(startupBundleTask);
                base.OnRelease();
            }

            //毎フレームのUpdate処理
            public override void OnLateUpdate()
            {
            }

            // メッセージ処理
            public override object HandleMessage(Message message)
            {
                return null;
            }
        }
    }
}
