/*
 * Owns the loading screen and drives task transitions through messages. A LoadStart message stores
 * a LoadSetting and runs LoadingProgress, which opens the screen, releases the source task, loads
 * the destination's data, adds the destination to the scheduler and clears setting. FadeIn closes
 * whichever screen was opened and runs LoadComplete. GotoTitle waits for a running load, then
 * tears down the other tasks and shared data and resets the scheduler. A non-null setting means a
 * transition is in progress; meanwhile TipsControl cycles hint text on the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;
using eSTAGESTATE = LANRIVEX.Tables.Tips.eSTAGESTATE;
using System.Text;
using System;
using System.Diagnostics;

namespace LANRIVEX.Task
{
    /// <summary>
    /// Every coroutine here runs on loadingComponent, so OnAddTask must have run before any message
    /// is handled.
    /// </summary>
    public class LoadTask : TaskBase
    {
        /// <summary>
        /// メッセージ：新しくロード開始
        /// </summary>
        public const ushort MessageID_LoadStart = 10002;

        /// <summary>
        /// メッセージ：フェードイン
        /// </summary>
        public const ushort MessageID_FadeIn = 10003;

        /// <summary>
        /// メッセージ：タイトルへ
        /// </summary>
        public const ushort MessageID_GotoTitle = 10010;

        private enum eANIMATTION
        {
            START = 0,
            END
        }

        /// <summary>
        /// Loading設定
        /// </summary>
        public class LoadSetting
        {
            public TaskBase fromTask = null;
            public TaskBase toTask = null;
            /// <summary>
            /// Every constructor overwrites this with 50 through Initialzie; LoadingProgress passes
            /// it to AddTask for the destination.
            /// </summary>
            public byte priority = 0;

            /// <summary>
            /// Together with stageState and forceCommonTips this chooses boss or common tips; it is
            /// also passed to the progress display, and TUTORIAL_MASTER_STAGE_ID triggers the
            /// shared tutorial load.
            /// </summary>
            public ushort stageId = 0;
            public Tips.eSTAGESTATE stageState = Tips.eSTAGESTATE.NONE;
            public bool showUI = false;

            /// <summary>
            /// 最後をフェードインするか
            /// </summary>
            public bool isFadeOut = true;

			/// <summary>
			/// 最後をフェードインするか演出用background
			/// </summary>
			public bool isFadeOutForHome = false;
            
			/// <summary>
            /// 強制的に通常Tipsを表示するか
            /// </summary>
            public bool forceCommonTips = false;

            /// <summary>
            /// Every constructor goes through Initialzie, which sets isFadeOut to true and
            /// isFadeOutForHome to false; forceCommonTips stays false except in the overload that
            /// takes it.
            /// </summary>
            public LoadSetting(bool _showUI)
            {
                Initialzie(null, null, 0, Tips.eSTAGESTATE.NONE, _showUI);
            }

            public LoadSetting(TaskBase _fromTask, TaskBase _toTask)
            {
                Initialzie(_fromTask, _toTask, 0, Tips.eSTAGESTATE.NONE, true);
            }
            public LoadSetting(TaskBase _fromTask, TaskBase _toTask, ushort _stage, LANRIVEX.Tables.Tips.eSTAGESTATE _stageState)
            {
                Initialzie(_fromTask, _toTask, _stage, _stageState, true);
            }
            public LoadSetting(TaskBase _fromTask, TaskBase _toTask, ushort _stage, bool forceCommonTips, LANRIVEX.Tables.Tips.eSTAGESTATE _stageState)
            {
                Initialzie(_fromTask, _toTask, _stage, _stageState, true);
                // Assigned after Initialzie because that method leaves forceCommonTips untouched.
                this.forceCommonTips = forceCommonTips;
            }
            public LoadSetting(TaskBase _fromTask, TaskBase _toTask, bool _showUI)
            {
                Initialzie(_fromTask, _toTask, 0, Tips.eSTAGESTATE.NONE, _showUI);
            }
            public LoadSetting(TaskBase _fromTask, TaskBase _toTask, ushort _stage, Tips.eSTAGESTATE _stageState, bool _showUI)
            {
                Initialzie(_fromTask, _toTask, _stage, _stageState, _showUI);
            }

            private void Initialzie(TaskBase _fromTask, TaskBase _toTask, ushort _stage, Tips.eSTAGESTATE _stageState, bool _showUI)
            {
                fromTask = _fromTask;
                toTask = _toTask;
                stageId = _stage;
                stageState = _stageState;
                showUI = _showUI;
                priority = 50;
                isFadeOut = true;
                isFadeOutForHome = false;
            }

            /// <summary>
            /// Builds a "From -&gt; To" line from the runtime type names and writes null for a
            /// missing side, for example "QuestTask -&gt; null".
            /// </summary>
            public string LogTextGenerateTaskTransition() {
                var tr = new StringBuilder();
                if (fromTask != null) {
                    tr.Append(fromTask.GetType().Name + " -> ");
                } else {
                    tr.Append("null -> ");
                }

                if (toTask != null) {
                    tr.Append(toTask.GetType().Name);
                } else {
                    tr.Append("null");
                }

                return tr.ToString();
            }
        }

        /// <summary>
        /// Tipsのskip無制御
        /// </summary>
        public class TipsControl
        {
            /// <summary>
            /// Seconds a tip stays on screen before Update moves to the next one on its own.
            /// </summary>
            private const float autoUpdatePitch = 5.0f;

            /// <summary>
            /// Set by a tap on the loading screen through OnTipsNext; the next Update consumes it
            /// and shows the next tip at once.
            /// </summary>
            public bool RequestNext = false;
            private Action<string> onSetTips;
            private List<string> displayTips = null;
            private int nowIndex = 0;
            private int tipsMax = 0;
            private float waitTime;

            public TipsControl(Action<string> onSetTips)
            {
                this.onSetTips = onSetTips;
            }
            
            public void SetBossTips(ushort stageId, Tips.eSTAGESTATE stageState)
            {
                SetTipsList(Tips.GetBossTips(stageId, stageState, G.UserInfo.level));
            }

            public void SetCommonTips()
            {
                SetTipsList(Tips.GetCommonTips(G.UserInfo.level));
            }

            /// <summary>
            /// Replaces the list and restarts from the first tip with waitTime 0, so the next
            /// Update shows a tip immediately.
            /// </summary>
            private void SetTipsList(List<string> tips)
            {
                displayTips = tips;
                this.nowIndex = 0;
                this.tipsMax = displayTips.Count;
                this.waitTime = 0;
                this.RequestNext = false;
            }
            
            /// <summary>
            /// Shows a tip when the timer has run out or a tap asked for one, then rearms the
            /// timer; otherwise it counts the timer down. With three tips the order is 0, 1, 2, 0
            /// and so on, five seconds each unless tapped. A null or empty list does nothing.
            /// </summary>
            public void Update()
            {
                if (displayTips != null && displayTips.Count > 0)
                {
                    if (waitTime <= 0.0f || RequestNext)
                    {
                        onSetTips(displayTips[nowIndex]);

                        this.nowIndex = (nowIndex + 1 < tipsMax) ? this.nowIndex + 1 : 0;

                        RequestNext = false;
                        waitTime = autoUpdatePitch;
                        return;
                    }

                    waitTime -= Time.deltaTime;
                }
            }
           
        }

        private UIManager uiManager = null;
        public LoadTask.LoadSetting setting = null;
        /// <summary>
        /// Copied from the setting when loading starts, so FadeInProgress can still tell which
        /// screen to close after setting has been cleared.
        /// </summary>
        private bool isRequestFadein = false;	//!< フェードインするか？
		private bool isRequestFadeinForHome = false;	//!< フェードインするか？

        private LoadingComponent loadingComponent = null;
		private HomeLoadingComponent homeLoadingComponent = null;

        private TipsControl tipsControl = null;
        private BoxCollider collider;
        /// <summary>
        /// True from LoadStart until LoadingProgress clears setting, either at the end or on a
        /// fatal API error.
        /// </summary>
        public bool IsLoading { get { return setting != null; } }
        /// <summary>
        /// True only while a load is running whose setting both fades out through the normal screen
        /// and shows the UI.
        /// </summary>
        public bool IsShowLoadingScreen {
            get {
                if (setting == null) return false;
                if (!setting.isFadeOut) return false;
                return setting.showUI;
            }
        }

        public LoadTask() : base(TaskType.LoadTask) { }

        /// <summary>
        /// Creates both loading panels and wires TipsControl to the normal panel's UpdateTips;
        /// HandleMessage and InitializeCollider rely on loadingComponent existing.
        /// </summary>
        public override void OnAddTask()
        {
            TriLogger.Log("======= LoadTask OnAddTask");
            uiManager = new UIManager();
			ushort id = uiManager.addPanel("UI/Chat/Component/pre_Pnl_loading");
            loadingComponent = uiManager.getTransform(id).gameObject.AddComponent<LoadingComponent>();

			id = uiManager.addPanel("UI/Common/Component/Pre_Pnl_fadeHome");
			homeLoadingComponent = uiManager.getTransform(id).gameObject.AddComponent<HomeLoadingComponent>();

			tipsControl = new LoadTask.TipsControl(loadingComponent.UpdateTips);
        }

        public override void OnInitialize()
        {
            TriLogger.Log("======= LoadTask Initialize");

            InitializeCollider();
        }

        private Action whileLoadingIsLateUpdate = null;

        /// <summary>
        /// A 1000 by 1000 collider on the loading panel catches taps anywhere over it. It starts
        /// disabled, is enabled only while a screen is shown, and forwards clicks to OnTipsNext.
        /// </summary>
        private void InitializeCollider()
        {
            var loadingRoot = loadingComponent.gameObject;
            collider = loadingRoot.AddComponent<BoxCollider>();
            collider.size = new Vector3(1000, 1000, 1);
            collider.enabled = false;
            var eventListener = loadingRoot.AddComponent<UIEventListener>();
            eventListener.onClick = OnTipsNext;
        }

        private void EnableCollider (bool enable) {
            collider.enabled = enable;
        }
        
        public override void OnRelease()
        {
            TriLogger.Log("======= LoadTask Release");

            uiManager.cleanUp();
            base.OnRelease();
        }

        /// <summary>
        /// Tips advance every frame; during LoadTaskData the destination task's OnLoadingLateUpdate
        /// also runs here through whileLoadingIsLateUpdate.
        /// </summary>
        public override void OnLateUpdate()
        {
            tipsControl.Update();

            if (whileLoadingIsLateUpdate != null) {
                whileLoadingIsLateUpdate();
            }
        }

        private IEnumerator LoadingProgress()
        {
            // The screen opens only if one of the two fade flags is set, so a setting with both
            // flags false switches tasks without showing it. After the fade and after each load
            // step, a fatal API error clears setting and abandons the rest of the transition.
            if (setting == null) yield break;
            isRequestFadein = setting.isFadeOut;
			isRequestFadeinForHome = setting.isFadeOutForHome;

            loadingComponent.ShowLoadingItems(setting.showUI);

            if (setting.showUI)
            {
                // Boss tips are used only when common tips are not forced and both stageId and
                // stageState are set; for example, stageId 0 falls through to common tips.
                if (!setting.forceCommonTips && setting.stageId != 0 && setting.stageState != Tips.eSTAGESTATE.NONE)
                {
                    tipsControl.SetBossTips(setting.stageId, setting.stageState);
                }
                else
                {
                    tipsControl.SetCommonTips();
                }
            }

            // Tips,Progress表示
            loadingComponent.ShowAndSetupProgress(setting.showUI, setting.stageId);

            if (setting.isFadeOut || setting.isFadeOutForHome)
            {
                TriLogger.Log("======== LoadTask.FadeOut");
                yield return loadingComponent.StartCoroutine(FadeOutProgress(null));

                // ロード中に致命的なAPIエラー検出なら遷移処理を抜ける
                if (WebRequestManager.IsEmergenceFatalApiError)
                {
                    setting = null;
                    yield break;
                }
            }

            if (setting.fromTask != null)
            {
                TriLogger.Log("======== LoadTask.ReleaseTask");
                // The source task is released before the destination loads; unused assets are then
                // unloaded and one frame passes.
                G.taskScheduler.ReleaseTask(setting.fromTask);

                // テクスチャー不要解放
                Resources.UnloadUnusedAssets();
                yield return null;
            }
            else
            {
                TriLogger.Log("======== [Skip] LoadTask.ReleaseTask");
            }


            // The destination's background is loaded before the tutorial assets and before its
            // task data.
            if (setting.toTask != null)
                setting.toTask.LoadBackground();

            GameMainObject main = GameMainObject.GetInstance();
            if (setting.stageId == Constants.TUTORIAL_MASTER_STAGE_ID)
            {
                TriLogger.Log("======== LoadTask.LoadTutoralCommon.Start");
                yield return loadingComponent.StartCoroutine(main.LoadTutoralCommon());
                TriLogger.Log("======== LoadTask.LoadTutoralCommon.Done");
            }

            // ロード中に致命的なAPIエラー検出なら遷移処理を抜ける
            if (WebRequestManager.IsEmergenceFatalApiError)
            {
                setting = null;
                yield break;
            }

            if (setting.toTask != null)
            {
                TriLogger.Log("======== LoadTask.LoadTaskData");
                // Hooked only while LoadTaskData runs, so the destination gets late updates while
                // still loading; it is unhooked right after.
                whileLoadingIsLateUpdate = () => {
                    setting.toTask.OnLoadingLateUpdate();
                };
                yield return loadingComponent.StartCoroutine(setting.toTask.LoadTaskData());
                whileLoadingIsLateUpdate = null;

                // ロード中に致命的なAPIエラー検出なら遷移処理を抜ける
                if (WebRequestManager.IsEmergenceFatalApiError)
                {
                    setting = null;
                    yield break;
                }

                TriLogger.Log("======== LoadTask.AddTask");
                // The screen is not closed here; LoadTaskManager.Load arranges that through the
                // destination's OnInitializeDelegate, which posts MessageID_FadeIn.
                G.taskScheduler.AddTask(setting.toTask, setting.priority);
            }
            else
            {
                TriLogger.Log("======== [Skip] LoadTask.LoadTaskData");
                TriLogger.Log("======== [Skip] LoadTask.AddTask");
            }

			TriLogger.Log("======== LoadTask.LoadingProgress.Done");
            
			// Clearing setting ends the load for IsLoading and releases any ResetAfterGotoTitle
			// that is waiting on it.
			setting = null;
        }

        /// <summary>
        /// フェードインの処理
        /// </summary>
        private IEnumerator FadeInProgress(Action onFadeInEnd)
        {
            TriLogger.Log("======== LoadTask.FadeIn");

            // Closes the normal screen if the load faded out through it, else the home screen if
            // that one was used, else nothing; LoadComplete and the callback run in every case.
            if(isRequestFadein) {
				//イメージのアウトでブラックアウト
				yield return loadingComponent.Close();
			}
			else if(isRequestFadeinForHome) {
				// HOMEページのアウトでヒキ画面
				yield return homeLoadingComponent.Close();
			}

            LoadComplete();

            if (onFadeInEnd != null) onFadeInEnd();

            TriLogger.Log("======== LoadTask.FadeInEnd");
        }

        private IEnumerator FadeOutProgress(Action onFadeOutEnd)
        {
            TriLogger.Log("======== LoadTask.FadeOut");

            // Enabled first so taps advance tips while the screen is up. isFadeOut takes
            // precedence, so the home screen opens only when isFadeOutForHome alone is set.
            EnableCollider(true);

            if(setting.isFadeOut) {
				//イメージのアウトでブラックアウト
				yield return loadingComponent.Open();
			}
			else {
				// HOMEページのアウトでヒキ画面
				yield return homeLoadingComponent.Open();
			}

            TriLogger.Log("======== LoadTask.FadeOutEnd");

            if (onFadeOutEnd != null) onFadeOutEnd();
            yield break;
        }

        private void LoadComplete()
        {
            // Disables the tap collider, clears both fade requests and unloads unused assets.
            EnableCollider(false);
            isRequestFadein = false;
			isRequestFadeinForHome = false;

			Resources.UnloadUnusedAssets();

			TriLogger.Log("Complete");
        }


        #region MessageControll

        /// <summary>
        /// 必要なメッセージを置く
        /// </summary>
        /// <param name="message"></param>
        public override object HandleMessage(Message message)
        {
            TriLogger.Log("======= LoadTask HandleMessage " + message.ID);
            // Unknown IDs are ignored, and the return value is always null.
            switch (message.ID)
            {
                case MessageID_LoadStart:
                    // A second LoadStart while one is running replaces setting and starts another
                    // LoadingProgress alongside the first.
                    setting = (LoadTask.LoadSetting)message.param;
                    TriLogger.LogDebug("task move : " + setting.LogTextGenerateTaskTransition());
                    loadingComponent.StartCoroutine(this.LoadingProgress());
                    break;
                case MessageID_FadeIn:
                    loadingComponent.StartCoroutine(this.FadeInProgress((Action)message.param));
                    break;
                case MessageID_GotoTitle:
                    loadingComponent.StartCoroutine(ResetAfterGotoTitle((LoadTask.LoadSetting)message.param));
                    break;
            }

            return null;
        }
        #endregion

        /// <summary>
        /// The compiler drops calls to this method unless the DEVELOPMENT symbol is defined.
        /// </summary>
        [Conditional("DEVELOPMENT")]
        private void SetDebugDisplayMessage(string message)
        {
        }
        
        private void OnTipsNext(GameObject go)
        {
            tipsControl.RequestNext = true;
        }

        //! ゲームタイトルへ戻る
        private IEnumerator ResetAfterGotoTitle(LoadSetting gotoTitleSetting) {

            // 他のタスクのロード待ち
            while (setting != null) {
                // Polls each frame until a running load clears setting, so the reset never
                // overlaps LoadingProgress.
                yield return null;
            }
            
            // 既にタイトルへ戻っていたらデータリセットを無視する
            var titleTask = G.taskScheduler.IsTask(TaskType.TitleTask);
            // If a title task already exists, only the fatal error flag is cleared and nothing is
            // torn down.
            if (titleTask) {
                WebRequestManager.ResetFatalApiError();
                yield break;
            }

            // Taking over setting makes IsLoading true for the rest of the reset.
            setting = gotoTitleSetting;
            isRequestFadein = setting.isFadeOut;

            EnableCollider(true);

            loadingComponent.ShowLoadingItems(setting.showUI);

            if (setting.showUI)
            {
                // Same tip choice as in LoadingProgress, except that forceCommonTips is not
                // consulted.
                if (setting.stageId != 0 && setting.stageState != Tips.eSTAGESTATE.NONE)
                {
                    tipsControl.SetBossTips(setting.stageId, setting.stageState);
                }
                else
                {
                    tipsControl.SetCommonTips();
                }
            }

            TriLogger.Log("======== LoadTask.GotoTitle.FadeOut");
            // Always opens the normal loading screen, whatever the fade flags say.
            yield return loadingComponent.Open();

            TriLogger.Log("======== LoadTask.GotoTitle.ReleaseOtherTask");
            // 今実行されているタスク以外を解放(このフレームのタスク処理は完了してから解放する)
            G.taskScheduler.ReleaseOtherTasks(this);
            // One frame passes after ReleaseOtherTasks before shared data is destroyed.
            yield return null;

            TriLogger.Log("======== LoadTask.GotoTitle.ReleaseDatas");
            ResetOrDeleteGameItems();

            TriLogger.Log("======== LoadTask.GotoTitle.RequestTaskReset");
            // The fatal error flag is cleared before the scheduler reset, and setting is cleared
            // last.
            WebRequestManager.ResetFatalApiError();
            G.taskScheduler.Reset();
            setting = null;

            TriLogger.Log("======== LoadTask.GotoTitle.Done");
        }

        //! ゲームで使用しているアイテムの破棄or初期化
        private void ResetOrDeleteGameItems() {

            // リアルタイム通信のハートビート用
            var dispatcher = GameObject.FindObjectOfType(typeof(UniRx.MainThreadDispatcher));
            // The UniRx dispatcher's object is destroyed when one is found; if none exists this
            // step is skipped.
            if (dispatcher != null) {
                GameObject.Destroy(((UniRx.MainThreadDispatcher)dispatcher).gameObject);
            }

            // 共有データ
            GameMainObject mainObj = GameMainObject.GetInstance();
            // Unloads shared data, destroys the asset bundle manager and drops the static chat
            // task instance, then stops coroutines on the data-load runner and the asset bundle
            // manager.
            mainObj.UnloadCommon();
            G.DestroyAssetBundleManager();
            ChatTask.g_theInstance = null;

            // 実行中のコルーチンは停止
            G.dataloadManager.StopAllCoroutines();
            G.GetAssetBundleManager().StopAllCoroutines();
        }

    }
}
