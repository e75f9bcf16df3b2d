/*
 * Keeps one shared header and footer panel alive across screens and turns messages from other
 * tasks into screen switches and UI state changes. OnAddTask builds the panel, attaches the view
 * components, wires the back button and starts the chat and store tasks. HandleMessage routes each
 * message ID either to the views or to Wipe, which closes the option menu, builds the next task
 * and hands the old and new tasks to LoadTaskManager. currentTask holds the active screen's
 * setting and is replaced by SetTask or by each Wipe. isLoading blocks a second switch until the
 * next SetTask message clears it.
 */
using UnityEngine;
using System;
using UniRx;
using LANRIVEX;
using LANRIVEX.Api;

namespace LANRIVEX.Task
{
	// ヘッダー・フッター
	public class HeaderFooterTask : TaskBase
	{
		public const TaskType TASKCODE = TaskType.HeaderFooterTask;

		/// <summary>
		/// Its only member; 50 is also the priority that OnAddTask passes to AddTask for the chat
		/// and store tasks.
		/// </summary>
		public enum DepthType : byte { DIALOG = 50 }	// 画面タスクと同じ優先度

		/// <summary>
		/// HandleMessage unboxes the LockFooterButton param as byte before casting to this enum, so
		/// senders must box a byte value; a boxed int would fail the unbox.
		/// </summary>
		public enum FooterButtonType : byte
		{
            NONE = 0x00,	// 未設定
			LobbyTop = 1,	// トップ
			ArenaTop = 2,	// 闘技場TOP
            GachaTop = 3,   // ガチャTOP
            CharacterTop = 4,	// キャラクターTOP
			FellowTop = 5,	// 仲間sTOP
        };

		// 設定情報
        public class HeaderFooterSetting
        {
            /// <summary>
            /// Wipe rebuilds the setting through this constructor without an action, so after a
            /// switch the new setting carries no BackAction until a SetTask message replaces it.
            /// </summary>
            public HeaderFooterSetting(TaskBase task, bool showHeader = true, bool showFooter = true, Action action = null)
            {
                IsShowHeader = showHeader;
                IsShowFooter = showFooter;
                Task = task;
                BackAction = action;
            }
            
            /// <summary>
            /// ヘッダーを表示するかどうか
            /// </summary>
            public bool IsShowHeader { get; private set; }

            /// <summary>
            /// フッターを表示するかどうか
            /// </summary>
            public bool IsShowFooter { get; private set; }

            /// <summary>
            /// ロードするタスク
            /// </summary>
            public TaskBase Task { get; private set; }

            /// <summary>
            /// 戻るアクション
            /// </summary>
            public Action BackAction { get; private set; }
        }

		/// <summary>
		/// IDs in the 10000s request a screen switch (mostly through Wipe) or set the back-button
		/// override. The 20000s below only change header, footer or back-button state.
		/// </summary>
		public const UInt16 MessageID_GoToQuest											= 10000;
		public const UInt16 MessageID_GoToAreaCharacter									= 10001;
		public const UInt16 MessageID_GoToGachaTop                                      = 10003;
        public const UInt16 MessageID_GoToArenaTop                                      = 10004;
        public const UInt16 MessageID_GoToItemEnhance                                   = 10005;
        public const UInt16 MessageID_GoToJewelTop = 10006;
        public const UInt16 MessageID_GoToCompanyTop = 10007;
        public const UInt16 MessageID_SetReturnButton                                   = 10010;

        /// <summary>
        /// Mission jumps go straight to Wipe without the System_Next sound that the footer
        /// navigation cases play.
        /// </summary>
        public const UInt16	MessageID_GoToCharacterEquipFromMission		= 10100;
		public const UInt16 MessageID_GoToCharacterEnhanceFromMission	= 10101;
		public const UInt16 MessageID_GoToCharacterEvolutionFromMission = 10102;
		public const UInt16 MessageID_GoToCharacterInventoryFromMission = 10103;
        public const UInt16 MessageID_GoToCharacterJewelFromMission = 10104;

        public const UInt16	MessageID_SetTask										= 20000;
		public const UInt16	MessageID_RefreshHeaderFooter							= 20001;		//!<	ヘッダー・フッターを更新
		public const UInt16 MessageID_SetUserName									= 20002;		//!<	ユーザー名を更新
		public const UInt16 MessageID_CloseOptionMenu								= 20004;

		public const UInt16 MessageID_LockFooterButton								= 20010;
		public const UInt16 MessageID_LockFooterButtonAll							= 20011;
		public const UInt16 MessageID_UnlockFooterButtonAll							= 20012;        //!<全てボタン押下可能に
		public const UInt16 MessageID_HideHeaderFooterAll							= 20013;		//!<全てのヘッダー・フッター表示切替
        public const UInt16 MessageID_HideHeaderFooterAllWithAnimation              = 20015;        //!<ヘッダー・フッターアニメーション付きで消す
        public const UInt16 MessageID_ShowHeaderFooterAllWithAnimation              = 20016;        //!<ヘッダー・フッターアニメーション付きで出す
        public const UInt16 MessageID_ShowOnlyIfHiddenHeaderFooterAllWithAnimation  = 20018;        //!<アニメーション表示中はせず、、非表示状態のときのみ表示
        public const UInt16 MessageID_SetArenaActive                                = 20019;        //!<アリーナボタンの有効化
        public const UInt16 MessageID_SetEnableReturnButton                         = 20014;        //!<戻るボタンの有効/無効処理


        public const UInt16 MessageID_OnMenuUIOpen                  = 20020;        //!<メニューUIが開いたか
        public const UInt16 MessageID_SetActiveFooter               = 20021;        //!<フッターだけの表示切替

        public const ushort MessageID_SetNoticeIcon = 20017;//お知らせのアイコンを表示するかどうか設定

        // 他タスク宛てのメッセージID
        private const ushort QuestMessageID_GoToQuestTop = 40101;
        /// <summary>
        /// Sent to QuestTask instead of reloading when the quest screen is already running; see
        /// GotoQuest and GotoArenaTop.
        /// </summary>
        private const ushort QuestMessageID_GoToArenaTop = 10300;
        /// <summary>
        /// Posted by CloseMenu before every switch while OptionTask exists.
        /// </summary>
        private const ushort OptionMessageID_Close = 10020;

		// 初期化
		public HeaderFooterTask() : base(TaskType.HeaderFooterTask)
		{
		}

		/// <summary>
		/// The view components must be attached here because HandleMessage and OnInitialize use
		/// headerView, footerView and headerFooterView without checking them. The lookups depend on
		/// the prefab's child paths.
		/// </summary>
		public override void OnAddTask()
		{
			///	UI生成
			uiManager = new UIManager();

			pnl_headerfooter = uiManager.addPanel( "UI/Common/Component/Pnl_HeaderFooter" );
            uiManager.setLabel(pnl_headerfooter, "Grp_header/Grp_playerName/Lbl_name", G.UserInfo.username);

			headerFooterView = uiManager.getTransform( pnl_headerfooter ).gameObject.AddComponent<HeaderFooterViewComponent>();

			// 前へ
			Art_GameObjectList GameObjectList = uiManager.getTransform( pnl_headerfooter ).GetComponent<Art_GameObjectList>();
			// Reached through two nested Art_GameObjectList lookups: the panel's "header" entry,
			// then that entry's "button1".
			returnButton = GameObjectList.FindByName("header").GetComponent<Art_GameObjectList>().FindByName("button1").GetComponent<UIButton>();
			// Every press goes through OnPushBack, which picks the override or the screen's
			// BackAction.
			EventDelegate.Add( returnButton.onClick, OnPushBack );
            SoundTriggerComponent.AddSoundComponent(returnButton, SoundTriggerComponent.eSoundType.SE_CANCEL);

            // フッター設定
            GameObject go = uiManager.getTransform(pnl_headerfooter, "Grp_footer").gameObject;
			footerView = go.AddComponent<FooterViewComponent> ();

            // ヘッダー
            go = uiManager.getTransform(pnl_headerfooter, "Grp_header").gameObject;
			headerView = go.AddComponent<HeaderViewComponent> ();
            // Wipe calls this again on each switch, so the alert is refreshed per screen.
            headerView.GetNewMessageAlert();

            // The chat and the store live beside the header and footer across screens (nothing else starts them).
            G.taskScheduler.AddTask(new ChatTask(), 50);
            G.taskScheduler.AddTask(new StoreTask(), 50);
        }

        /// <summary>
        /// The subscription updates the label on later name changes, and the direct call sets the
        /// current value now.
        /// </summary>
        public override void OnInitialize()
        {
            G.UserInfo.rpUserName.Subscribe
                (
                name =>
                {
                    headerView.SetUserName(name);
                }
                );
            headerView.SetUserName(G.UserInfo.rpUserName.Value);
        }

        // 破棄時
        public override void OnRelease()
		{
			// Tears down the panel created in OnAddTask before the base release runs.
			uiManager.cleanUp();
			base.OnRelease();
		}
		
		public override void OnLateUpdate()
		{
		}

		// タスク設定
		public static void SetTask( HeaderFooterTask.HeaderFooterSetting task )
		{
			G.taskScheduler.PostMessage( TaskType.HeaderFooterTask, MessageID_SetTask, task );
		}
        /// <summary>
        /// The override lasts only until the next SetTask message, which resets it to null.
        /// </summary>
        public static void SetReturnButton(Action onReturnButton)
        {
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, MessageID_SetReturnButton, onReturnButton);
        }
        /// <summary>
        /// Unlike the two helpers above, this uses SendMessage rather than PostMessage.
        /// </summary>
        public static void SetEnableReturnButton(bool isEnable)
        {
            G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, MessageID_SetEnableReturnButton, isEnable);
        }

        // メッセージ受信
        public override object HandleMessage(Message message)
		{
			// IDs with no case are ignored; every path returns null.
			switch( message.ID )
			{
			////////////////////////////////////////


			case MessageID_GoToQuest:	// クエスト
                G.audioManager.PlaySE(AudioEnum.SE.System_Next, eSOUNDPRIORITY.SYSTEM_SE);
                GotoQuest();
				break;

			case MessageID_GoToAreaCharacter:	// 編成 
                G.audioManager.PlaySE(AudioEnum.SE.System_Next, eSOUNDPRIORITY.SYSTEM_SE);
                Wipe( TaskType.CharacterMenuTask );
				break;

            case MessageID_GoToGachaTop:	// ガチャTOPへ
                G.audioManager.PlaySE(AudioEnum.SE.System_Next, eSOUNDPRIORITY.SYSTEM_SE);
                Wipe(TaskType.GachaTask);
                break;

            case MessageID_GoToArenaTop:	// 闘技場TOPへ
                // GotoArenaTop plays the sound itself, so this case does not.
                GotoArenaTop();
                break;

            case MessageID_GoToItemEnhance:	// 装備強化TOPへ 
                G.audioManager.PlaySE(AudioEnum.SE.System_Next, eSOUNDPRIORITY.SYSTEM_SE);
                // param is cast to ItemInfo; null leads Wipe to the parameterless ItemEnhanceTask.
                Wipe(TaskType.ItemEnhance, (ItemInfo)message.param);
                break;

            case MessageID_GoToJewelTop:    // 宝石強化TOPへ 
                G.audioManager.PlaySE(AudioEnum.SE.System_Next, eSOUNDPRIORITY.SYSTEM_SE);
                Wipe(TaskType.JewelEnhancementTask,(ItemInfo)message.param);
                break;

            case MessageID_GoToCharacterEquipFromMission:     // 装備 指定ミッションから飛んできた時
                Wipe(TaskType.CharacterEquipTask, (CharacterEquipTask.EntryArgs)message.param);
				break;

			case MessageID_GoToCharacterEnhanceFromMission:     // 強化 指定ミッションから飛んできた時
                // No item is passed, so Wipe builds ItemEnhanceTask with its parameterless
                // constructor.
                Wipe(TaskType.ItemEnhance);
                break;

			case MessageID_GoToCharacterEvolutionFromMission:	// 進化 指定ミッションから飛んできた時
                Wipe(TaskType.ItemEvolve);
                break;

			case MessageID_GoToCharacterInventoryFromMission:	// 装備インベントリ 指定ミッションから飛んできた時
                Wipe(TaskType.ItemSell);
                break;

            case MessageID_GoToCharacterJewelFromMission:  // 宝石強化 指定ミッションから飛んできた時
                Wipe(TaskType.JewelEnhancementTask);
                break;

            case MessageID_GoToCompanyTop:	// 仲間TOPへ 
                G.audioManager.PlaySE(AudioEnum.SE.System_Next, eSOUNDPRIORITY.SYSTEM_SE);
                Wipe(TaskType.CompanyTask);
                break;

            case MessageID_SetReturnButton:	// 戻るボタンの独自アクション設定
                OnReturnButton = (Action)message.param;
                break;

            ////////////////////////////////////////
            case MessageID_SetTask:	// 設定値変更
				// Ends the switch lock that Wipe set. Clearing OnReturnButton keeps a previous
				// screen's override from running on the new one.
				isLoading = false;
				currentTask = (HeaderFooterSetting)message.param;
				headerView.Hide( !currentTask.IsShowHeader );
				footerView.Hide( !currentTask.IsShowFooter );
                OnReturnButton = null;
				break;

			case MessageID_RefreshHeaderFooter:	// 更新
				headerView.Refresh ();
				footerView.Refresh ();
				break;

			case MessageID_SetUserName:	// ユーザー名更新
				headerView.SetUserName( (string)message.param );
				break;

			case MessageID_CloseOptionMenu:	// メニューを閉じる
				headerView.ResetOptionMenuSettings();
				break;

			// A null param keeps the current type's button; otherwise param names the footer
			// button to keep, as a boxed byte.
			case MessageID_LockFooterButton:    // 指定したフッターだけ
                if (message.param == null)
                {
                    footerView.SetEnableOtherButtonCurrentType();
                }
                else
                {
                    footerView.SetEnableOtherButtonsThisType((FooterButtonType)(byte)message.param);
                }
                break;
            case MessageID_LockFooterButtonAll:	// フッターのロック
                // 戻るボタンも無効化
                SetReturnButtonState(false);
                footerView.SetEnableAll(false);
				break;
			case MessageID_UnlockFooterButtonAll:	// フッター除外
                // 戻るボタンも解除
                SetReturnButtonState(true);
                footerView.SetEnableAll(true);
				break;
			case MessageID_SetActiveFooter:	// フッターだけの表示切替
				// param is "show", so true shows the footer, the inverse of HideHeaderFooterAll's
				// param.
				footerView.Hide(!(bool)message.param);
				break;
			case MessageID_HideHeaderFooterAll:	// 全てのヘッダー・フッター表示切替
				bool bHide = (bool)message.param;
				headerView.Hide ( bHide );
				footerView.Hide ( bHide );
				break;

            case MessageID_HideHeaderFooterAllWithAnimation:    // 全てのヘッダー・フッター表示切替
                headerFooterView.HideHeaderFooterAllWithAnimation();
                break;

            case MessageID_ShowHeaderFooterAllWithAnimation:    // 全てのヘッダー・フッター表示切替
                headerFooterView.ShowHeaderFooterAllWithAnimation();
                break;

            case MessageID_ShowOnlyIfHiddenHeaderFooterAllWithAnimation:    // 全てのヘッダー・フッター表示切替
                // Only when the shared view reports hidden, so a second request does not restart
                // the show animation.
                if (!headerFooterView.IsShow)
                {
                    headerFooterView.ShowHeaderFooterAllWithAnimation();
                }
                break;
            case MessageID_SetEnableReturnButton:
                //戻るボタンの有効/無効処理
                SetReturnButtonState((bool)message.param);
                break;
            case MessageID_OnMenuUIOpen:
                UpdateReturnButtonFromMenu((bool)message.param);
                break;

            case MessageID_SetNoticeIcon:
                //お知らせのアイコン表示切替
                headerView.SetNoticeIcon((bool)message.param);
                break;

            case MessageID_SetArenaActive:
                //アリーナボタンの有効化
                footerView.SetArenaActive((bool)message.param);
                break;
            }
            return null;
        }

        /// <summary>
        /// The value is always stored. It is applied to the button only when OptionTask is absent.
        /// The stored value is what UpdateReturnButtonFromMenu restores when a menu-closed message
        /// arrives.
        /// </summary>
        private void SetReturnButtonState(bool isActive)
        {
            // 保管
            IsActiveReturnButtonFromGame = isActive;

            // option taskがあるなら適応しない
            if(!G.taskScheduler.IsTask(TaskType.OptionTask))
            {
                returnButton.isEnabled = isActive;
            }
        }
        /// <summary>
        /// With the menu open the back button is always disabled; on close it goes back to the last
        /// state SetReturnButtonState recorded, which is enabled until that method has been called
        /// once.
        /// </summary>
        private void UpdateReturnButtonFromMenu(bool isMenuOpen)
        {
            if (!isMenuOpen)
            {
                returnButton.isEnabled = IsActiveReturnButtonFromGame;
            }
            else
            {
                returnButton.isEnabled = false;
            }
        }

        // タスク遷移
        //
        private void Wipe(TaskType type, object param = null)
		{
            // Returns silently while this task's own switch is pending or LoadTaskManager is
            // loading, so rapid footer taps start at most one load.
            if(isLoading || LoadTaskManager.IsLoading()) return;

            // Set before building the task. It stays true until a SetTask message arrives.
            isLoading = true;
            CloseMenu();

            TaskBase nextTask = null;

            // 新ウィンドウ
            switch (type)
			{
				case TaskType.QuestTask:
                    //!< 遷移先が渡されていればそこへ
                    if (param != null)
                    {
                        // param is the mission link destination. GotoArenaTop passes ARENA_TOP;
                        // GotoQuest passes nothing, so GetQuestTask receives null.
                        nextTask = G.taskScheduler.GetQuestTask(new QuestTask.EntryArgs(((LANRIVEX.Tables.Mission.eLINK)(byte)param)));
                    }
                    else
                    {
                        nextTask = G.taskScheduler.GetQuestTask(null);
                    }
					break;

				case TaskType.CharacterMenuTask:

                    //チュートリアル用タスクに置き換え
                    if(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.AUTO_EQUIP))
                    {
			            //!< 主人公ロールアイコン表示用にリーダーの職業コードを渡している
			            nextTask = new CharacterMenuTask( G.UserInfo.leaderJobCode );
                    }
                    else
                    {

			            //!< 主人公ロールアイコン表示用にリーダーの職業コードを渡している
			            nextTask = new TutorialCharacterMenuTask(G.UserInfo.leaderJobCode);
                    }

					break;

                case TaskType.GachaTask:
                    nextTask = new GachaTask();
					break;

                case TaskType.ItemEnhance:
                    // A null item (the mission-jump path) falls back to the parameterless
                    // constructor.
                    if((ItemInfo)param != null)
                    {
                        nextTask = new ItemEnhanceTask((ItemInfo)param);
                    }
                    else
                    {
                        nextTask = new ItemEnhanceTask();
                    }
					break;

                case TaskType.CharacterEquipTask:
                    nextTask = new CharacterEquipTask((CharacterEquipTask.EntryArgs)param);
                    break;

                case TaskType.ItemEvolve:
                    nextTask = new ItemEvolveTask();
                    break;

                case TaskType.ItemSell:
                    nextTask = new ItemMultipleSellTask();
					break;

                case TaskType.CompanyTask:
                    nextTask = new CompanyTask();
					break;

                case TaskType.JewelEnhancementTask:
                    nextTask = new JewelEnhancementTask();
                    break;

                default:
					TriLogger.LogWarning( "HeaderFooterTask.Wipe : non supported Type : " + type.ToString() );
					return;
			}

            // The header is forced visible on every switch, even if a screen had hidden it.
            headerView.Hide(false);
            headerView.GetNewMessageAlert();

            // オプションメニュー　ボタンが押せないなら戻す.特殊画面から戻ってきた時の保険
            if (headerView.menuButton.isEnabled == false)
            {
                // Runs only when the menu button was left disabled.
                headerView.ResetOptionMenuSettings();
            }

			// 切り替え開始
			TaskBase lastTask = currentTask.Task;
			currentTask = new HeaderFooterSetting( nextTask, currentTask.IsShowHeader, currentTask.IsShowFooter );

			LoadTask.LoadSetting load = new LoadTask.LoadSetting( lastTask, nextTask );

            // Fadeしないように
            load.isFadeOut = false;
            if(type == TaskType.QuestTask)
            {
                load.isFadeOutForHome = true;
            }
			LoadTaskManager.Load ( load );
		}

		private void GotoQuest()
		{
			// An existing QuestTask is told to return to its top, with no load and no isLoading
			// lock. Otherwise a full Wipe is used.
			if( G.taskScheduler.IsTask( TaskType.QuestTask ) )
			{
                CloseMenu();
                G.taskScheduler.SendMessage(TaskType.QuestTask, QuestMessageID_GoToQuestTop, (object)null);
			}
			else
			{
				Wipe( TaskType.QuestTask );
			}
		}

        private void GotoArenaTop()
        {
            G.audioManager.PlaySE(AudioEnum.SE.System_Next, eSOUNDPRIORITY.SYSTEM_SE);
            if (G.taskScheduler.IsTask(TaskType.QuestTask))
            {
                CloseMenu();
                // Same pattern as GotoQuest, but for the arena top; a fresh load carries ARENA_TOP
                // into Wipe as the link.
                G.taskScheduler.PostMessage(TaskType.QuestTask, QuestMessageID_GoToArenaTop, (Action)null);
            }
            else
            {
                Wipe(TaskType.QuestTask, LANRIVEX.Tables.Mission.eLINK.ARENA_TOP);
            }
        }

        /// <summary>
        /// Posting the close does not wait for OptionTask to finish, so the switch or quest message
        /// follows right after.
        /// </summary>
        private void CloseMenu()
        {
            // オプションメニューは閉じる
            if (G.taskScheduler.IsTask(TaskType.OptionTask))
            {
                G.taskScheduler.PostMessage(TaskType.OptionTask, OptionMessageID_Close, (Action)null);
            }
        }

        /// <summary>
        /// The per-screen override set by SetReturnButton wins over the setting's BackAction. With
        /// neither set, a press does nothing.
        /// </summary>
        private void OnPushBack()
        {
            // 戻るボタン押下時の独自アクションが指定されていれば、それを利用//
            if (OnReturnButton != null)
            {
                OnReturnButton();
            }
            else if(currentTask.BackAction != null)
            {
                currentTask.BackAction(); 
            }
        }

		private UIManager			uiManager;
		/// <summary>
		/// Handle returned by addPanel, passed back to UIManager for every lookup in the panel.
		/// </summary>
		private ushort				pnl_headerfooter;

		private UIButton						returnButton;			// 戻るボタン
        /// <summary>
        /// Cleared on every SetTask message. Wipe leaves it unchanged.
        /// </summary>
        private Action                          OnReturnButton;         //!< 戻るボタンの独自アクション

        private FooterViewComponent				footerView;	// フッター
		private HeaderViewComponent				headerView;	// ヘッダー
		private HeaderFooterViewComponent		headerFooterView;			// ヘッダーフッター共通
		/// <summary>
		/// Holds the registered screen task; Wipe reads it to know which task LoadTaskManager
		/// should replace.
		/// </summary>
		public HeaderFooterSetting				currentTask;
		private bool							isLoading;
        /// <summary>
        /// The last state requested through SetReturnButtonState. It is kept even while OptionTask
        /// prevents applying it to the button.
        /// </summary>
        private bool                            IsActiveReturnButtonFromGame = true;
	}
}
