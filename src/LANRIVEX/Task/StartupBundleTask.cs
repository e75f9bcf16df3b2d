/*
 * Drives the startup asset-bundle download screen as a scheduler task. OnAddTask builds the
 * loading panel, its StartupBundleComponent and the tips control. OnInitialize uses that component
 * to add the tap collider and the background, then calls setting.OnTaskInitialized. Downloading
 * starts only when MessageID_StartDownload arrives. DownloadProgress then advances
 * degreeOfProgress against ProgressMax, and OnLateUpdate draws both each frame along with the
 * tips. OnRelease tears down the panel and the background root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Managers.AssetBundleFeature;

namespace LANRIVEX.Task
{
    public class StartupBundleTask : TaskBase
    {
        /// <summary>
        /// Message IDs that HandleMessage acts on; it ignores any other ID and returns null.
        /// </summary>
        public const ushort MessageID_StartDownload = 10000;
        public const ushort MessageID_ShowTips = 10010;
        public const ushort MessageID_HideTips = 10011;

        private UIManager uiManager;
        private StartupBundleComponent startupBundleComponent;
        private LoadTask.TipsControl tipsControl;

        private List<string> startupBundles;
        private BoxCollider tipsSwitchCollider;
        /// <summary>
        /// The total step count for the progress bar. It stays 0 until DownloadProgress sets it,
        /// which keeps OnLateUpdate from drawing progress before the total is known.
        /// </summary>
        private int ProgressMax { get; set; }
        private int degreeOfProgress;
        private GameObject worldRoot;

        private Setting setting;

        /// <summary>
        /// 背景のアニメーション・プレファブ
        /// </summary>
        GameObject backgroundAnimationPrefab
        {
            get
            {
				// Each access calls Resources.Load again; there is no cached reference.
				return Resources.Load("System/LoadingMovie/LoadingMovie") as GameObject;
            }
        }

        /// <summary>
        /// 起動時のバンドルDL用セッティング。
        /// </summary>
        public class Setting
        {
            /// <summary>
            /// OnTaskInitialized runs at the end of OnInitialize, and OnDownloadComplete runs as
            /// the last step of DownloadProgress.
            /// </summary>
            public Action OnTaskInitialized;
            public Action OnDownloadComplete;

            public Setting(
                Action onTaskInitialized,
                Action onDownloadComplete
            )
            {
                OnTaskInitialized = onTaskInitialized;
                OnDownloadComplete = onDownloadComplete;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StartupBundleTask( Setting setting ) : base( TaskType.StartupBundleTask )
        {
            this.setting = setting;
            G.audioManager.PlayBGM( 6, 1.0f );
        }

        public override void OnAddTask()
        {
            TriLogger.Log("======= LoadTask OnAddTask");
            uiManager = new UIManager();
            UInt16 id = uiManager.addPanel("UI/Chat/Component/pre_Pnl_bulkLoading");
            startupBundleComponent = uiManager.getTransform(id).gameObject.AddComponent<StartupBundleComponent>();
            startupBundleComponent.Initialize();
            tipsControl = new LoadTask.TipsControl( (string longText) => { startupBundleComponent.UpdateTips( longText ); } );
        }

        public override void OnInitialize()
        {
            TriLogger.Log("======= LoadTask Initialize");
            InitializeCollider();
            MakeBackground();

            setting.OnTaskInitialized();
        }

        void InitializeCollider()
        {
            GameObject go = startupBundleComponent.gameObject;
            tipsSwitchCollider = go.AddComponent<BoxCollider>();
            // A large box on the panel so that taps across it reach OnTipsNext. It stays disabled
            // until MessageID_ShowTips enables it.
            tipsSwitchCollider.size = new Vector3(1000, 1000, 1);
            tipsSwitchCollider.enabled = false;
            UIEventListener t = go.AddComponent<UIEventListener>();
            t.onClick = OnTipsNext;
        }
        void SetCollider( bool enable )
        {
            tipsSwitchCollider.enabled = enable;
        }

        void MakeBackground()
        {
            // The root is created only once. Parenting the background under it lets OnRelease
            // remove both with a single Destroy.
            if (worldRoot == null)
            {
                worldRoot = new GameObject("WorldRoot");
            }

            GameObject go = UnityEngine.Object.Instantiate(backgroundAnimationPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            go.transform.parent = worldRoot.transform;
        }

        void OnTipsNext( GameObject go )
        {
            // Only raises a flag, which tipsControl reads; its Update runs on every late update.
            tipsControl.RequestNext = true;
        }

        public override void OnRelease()
        {
            TriLogger.Log( "======= LoadTask Release" );
            // Cleans up the panel made in OnAddTask and destroys the root holding the background.
            // Clearing worldRoot lets MakeBackground create a new root if it runs again.
            uiManager.cleanUp();
            GameObject.Destroy( worldRoot );
            worldRoot = null;
            base.OnRelease();
        }

        public override void OnLateUpdate()
        {
            base.OnLateUpdate();
            if( ProgressMax != 0 )
            {
                startupBundleComponent.UpdateProgress( degreeOfProgress, ProgressMax );
            }
            tipsControl.Update();
        }

        IEnumerator DownloadProgress()
        {
            GameMainObject gameMainObject = GameMainObject.GetInstance();
            TriLogger.Log( "======= StartupBundleTask UnloadCommon" );
            gameMainObject.UnloadCommon();
            ProgressMax = gameMainObject.LoadCommonActionCoun;
            TriLogger.Log( "======= StartupBundleTask LoadStartupBundleList" );
            startupBundleComponent.UpdateProgressMessage( StartupBundleComponent.eDOWNLOAD_PROGRESS.CHECKING );
            // startupBundles is filled only by LoadStartupBundleList, so this wait must finish
            // before its Count is read below.
            yield return startupBundleComponent.StartCoroutine(LoadStartupBundleList());
            // The total counts the common-load actions, one step per bundle to download, and one
            // for building the list. Example: 4 actions and 3 bundles give 8. degreeOfProgress
            // then reaches 1 after the list, 4 after the bundles, and 8 if the LoadCommon callback
            // fires once per action.
            ProgressMax += startupBundles.Count + 1;
            degreeOfProgress++;	// +1 for ListupDownloadNecessaryAssetBundles

            //---------------------
            startupBundleComponent.UpdateProgressMessage( StartupBundleComponent.eDOWNLOAD_PROGRESS.DOWNLOADING );
            TriLogger.Log( "======= StartupBundleTask DownloadAssetBundle" );
            AssetBundleManager manager = G.GetAssetBundleManager();
            foreach(string bundle in startupBundles)
            {
                string bundleRelativePath = bundle;
                TriLogger.Log("==== LoadTask bundlePath = " + bundleRelativePath);
                // Incremented before each download starts, so the bar advances when a bundle
                // begins rather than when it finishes.
                degreeOfProgress++;
                yield return startupBundleComponent.StartCoroutine(manager.DownloadAssetBundle(bundleRelativePath));
            }

            //---------------------
			TriLogger.Log( "======= StartupBundleTask LoadCommon" );

			// The callback passed to LoadCommon is the only source of progress updates during this
			// phase.
			yield return startupBundleComponent.StartCoroutine( gameMainObject.LoadCommon( 
				() => 
				{
					degreeOfProgress++; 
				} 
			) );

			// 自キャラのバンドルを前もってダウンロードしておく
			yield return startupBundleComponent.StartCoroutine( G.GetAssetBundleManager().RequestMyCharacterAssetBundles() );

			// 進行スタックアイテム在庫取得
			yield return startupBundleComponent.StartCoroutine( UpdateStackedItemInventory() );

            //---------------------
            TriLogger.Log( "======= StartupBundleTask Complete" );
            startupBundleComponent.UpdateProgressMessage( StartupBundleComponent.eDOWNLOAD_PROGRESS.COMPLETE );

            setting.OnDownloadComplete();
        }

		IEnumerator UpdateStackedItemInventory()
		{
			bool isUpdating = true;
			// Polls once per frame until the UpdateInventory callback fires. The callback's items
			// and response type are ignored, so any response ends the wait.
			G.StackedItemInventory.UpdateInventory( (items, responseType) => isUpdating = false );

			while( isUpdating )
			{
				yield return null;
			}
		}

		/// <summary>
		/// ダウンロード・リストの作成
		/// </summary>
		/// <returns>The startup bundle list.</returns>
		IEnumerator LoadStartupBundleList()
        {
            // First loads the startup bundle names into G.dataloadManager. Then it fills a fresh
            // startupBundles list with the names ListupDownloadNecessaryAssetBundles reports as
            // needing download.
            yield return startupBundleComponent.StartCoroutine( G.dataloadManager.LoadStartupBundleList() );

            startupBundles = new List<string>();
            yield return startupBundleComponent.StartCoroutine(
                    G.GetAssetBundleManager().ListupDownloadNecessaryAssetBundles(G.dataloadManager.StartupBundleNames, startupBundles));
        }

        public override object HandleMessage(Message message)
        {
            TriLogger.Log("======= LoadTask HandleMessage " + message.ID );
            switch (message.ID)
            {
                case MessageID_StartDownload:
                    // Each StartDownload message starts a new DownloadProgress run on the
                    // component.
                    startupBundleComponent.StartCoroutine( DownloadProgress() );
                    break;
                case MessageID_ShowTips:
                    // Sets the common tips before the tips are shown, and enables the tap collider
                    // so taps advance them; HideTips disables the collider first.
                    tipsControl.SetCommonTips();
                    startupBundleComponent.ShowTips();
                    SetCollider( true );
                    break;
                case MessageID_HideTips:
                    SetCollider(false);
                    startupBundleComponent.HideTips();
                    break;
                default:
                    break;
            }

            return null;
        }
    }
}
