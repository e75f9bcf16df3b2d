/*
 * Task for the character equipment screen. LoadTaskData runs the base load, then starts a state
 * machine and waits until it reaches LOAD_COMPLETE or LOAD_ERROR. OnLoadingLateUpdate advances it
 * one step per call through the set-list request, the jewel inventory, two pass-through character
 * states, UI creation and header setup. Response callbacks move the state on, and the waiting
 * states only check for a fatal API error. After loading, HandleMessage routes posted message ids
 * to the top controller or CharacterUtil, and the static helpers post those ids to this task type.
 * The back button goes to the controller first and leaves for CharacterMenuTask only when the
 * controller has nothing to close.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using static LANRIVEX.Utils.Equipment;
using LANRIVEX.Api;
using System.Linq;

namespace LANRIVEX.Task
{
	/// <summary>
	/// キャラクター装備画面
	/// </summary>
	public class CharacterEquipTask : TaskBase
	{
		/// <summary>
		/// Entry values for the tab and class to show; the class goes to the class-only
		/// constructor.
		/// </summary>
		public class EntryArgs
		{
			public CharacterEquipTopComponent.eTAB currentTab;
            public Tables.eCLASS showingClassCode;

            public EntryArgs(CharacterEquipTopComponent.eTAB currentTab, Tables.eCLASS classCode)
            {
				this.currentTab = currentTab;
                this.showingClassCode = classCode;
			}
		}

		/// <summary>
		/// Values follow load order. INITIALIZE and the WAITING_RESPONSE states have no case of
		/// their own in UpdateDataLoadState, so while in them it only checks for a fatal API error.
		/// </summary>
		public enum eLOADSTATE : byte
		{
			INITIALIZE = 0,

			WAITING_REQUEST_EQUIPSMENTET,
			WAITING_RESPONSE_EQUIPSMENTET,

			WAITING_REQUEST_INVENTORY_JEWELS,
			WAITING_RESPONSE_INVENTORY_JEWELS,

			WAITING_CHARACTER_LOAD,
			WAITING_CHARACTER_SPAWN,

			WAITING_UI,
			UPDATE_UI,

			LOAD_COMPLETE,
			LOAD_ERROR,
		};

		// メッセージのコマンド
		
		public const ushort MessageID_None                       = 0;	// ダミーコマンド
		public const ushort MessageID_SendEquipmentSetToCharacter= 10000;	// セット装備をキャラクターへ適用
		public const ushort MessageID_SendCharacterToEquipmentSet= 10001;	// キャラクターをセットへ
		public const ushort MessageID_SelectEquipChange          = 10010;   // 装備変更 アイテム選択
        public const ushort MessageID_EquipChangeConfirm         = 10020;   // 装備変更決定ボタン
        public const ushort MessageID_ChangeEquip                = 10021;   // 装備変更
        public const ushort MessageID_ChangeCurrentClass         = 10022;   // クラス変更
        public const ushort MessageID_RemoveEquip                = 10023;   // 装備外し
        public const ushort MessageID_RemoveSubEquipmentItemAll  = 10030;   // サブ装備を全て外す
        public const ushort MessageID_AutoSubEquipmentItemAll    = 10031;   // サブ装備を全て最大にする

		//-------------------------------------------------

		// 内部処理用のローディングステート
		private eLOADSTATE loadState = eLOADSTATE.INITIALIZE;

		// 引数
		private EntryArgs args = null;

        // 現在のクラス
        private Tables.eCLASS currentClassCode;

		/// <summary>
		/// ローディング中かどうかを識別するフラグ
		/// </summary>
		private byte loadingFlag;

		private CharacterEquipTopContoller topControl;

		//-------------------------------------------------

        public CharacterEquipTask(CharacterEquipTask.EntryArgs args) : this(args.showingClassCode)
        {
            this.args = args;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CharacterEquipTask(Tables.eCLASS classcode) : base(TaskType.CharacterEquipTask)
        {
            currentClassCode = classcode;
        }

        /// <summary>
        /// 背景を読み込み
        /// </summary>
        public override void LoadBackground()
        {
            // タスクに、メッセージを送信する
			G.taskScheduler.SendMessage( TaskType.Background, 10000, 2 );
		}

		/// <summary>
		/// 表示するUIのロード開始(非同期)
		/// </summary>
		private void StartDataLoad()
		{
			this.loadingFlag = LoadingUITask.Show();

			this.loadState = eLOADSTATE.WAITING_REQUEST_EQUIPSMENTET;
			// The controller is created before the first request is sent, so the set-list and
			// jewel callbacks find it non-null.
			this.topControl = new CharacterEquipTopContoller(currentClassCode);
			this.topControl.currnetTab = this.GetCurrentTab();
			this.topControl.OnInitialize();

			// モーダル再生OFF
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, 20012, null);
			// カメラ追従
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, 20014, false);
		}

		/// <summary>
		/// 表示する場所(セットメニューか編集か)を決定して、トップに返す
		/// </summary>
		private CharacterEquipTopComponent.eTAB GetCurrentTab()
		{
			// args is null when the class-only constructor was used or after OnInitialize has
			// cleared it, and MAIN is used then.
			if( this.args != null )
			{
				return this.args.currentTab;
			}

			return CharacterEquipTopComponent.eTAB.MAIN;
		}

		/// <summary>
		/// 表示するUIのロード状態更新
		/// </summary>
		private bool UpdateDataLoadState()
		{
            TriLogger.Log("loadState: " + loadState);
            switch (this.loadState)
			{
				case eLOADSTATE.WAITING_REQUEST_EQUIPSMENTET:
					this.Request_ApiEquipmentSetList();
					break;
				case eLOADSTATE.WAITING_REQUEST_INVENTORY_JEWELS:
					this.Request_ApiInventoryJewels();
					break;
				case eLOADSTATE.WAITING_CHARACTER_LOAD:
					this.loadCharacter();
					break;
				case eLOADSTATE.WAITING_CHARACTER_SPAWN:
					this.spawnCharacter();
					break;
				case eLOADSTATE.WAITING_UI:
					this.createUI();
					break;
				case eLOADSTATE.UPDATE_UI:
					this.UpdateUI();
					break;
				case eLOADSTATE.LOAD_ERROR:
                    TriLogger.Log("load error!!!!!!!!!!!!");
                    return false;
				case eLOADSTATE.LOAD_COMPLETE:
					return true;
				default:
					// Moving to LOAD_ERROR here ends the wait loop in LoadTaskData.
					if (WebRequestManager.IsEmergenceFatalApiError) loadState = eLOADSTATE.LOAD_ERROR;
					break;
			}

			return false;
		}

		/// <summary>
		/// セットアップされているセットの一覧 (装備セット設定)
		/// </summary>
		private void Request_ApiEquipmentSetList()
		{
			ApiEquipmentSetList webApi = new ApiEquipmentSetList();
			webApi.Initialize(Tables.ApiErrorConfig.eSCREENID.EQUIP_TOP, OnComplete_ApiEquipmentSetList, OnError_ApiEquipmentSetList);
			WebRequestManager.WebRequest(webApi);

			// The state changes right after sending, so the next call does not send the request
			// again.
			this.loadState = eLOADSTATE.WAITING_RESPONSE_EQUIPSMENTET;
		}

		private void OnComplete_ApiEquipmentSetList(ApiBase data)
		{
			var webApi = (ApiEquipmentSetList)data;
			OnUpdateEquipmentSetList(webApi.ApiResponse.Value.EquipmentSets.Select(equipmentSet => {
				return new EquipmentSet(equipmentSet);
			}).ToList());
            this.loadState = eLOADSTATE.WAITING_REQUEST_INVENTORY_JEWELS;
		}
		private void OnError_ApiEquipmentSetList(ApiBase data, global::LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
		{
			// REFRESH retries from the set-list request, and any other reaction ends loading with
			// LOAD_ERROR.
			if (reaction == global::LANRIVEX.Tables.ApiErrorConfig.eACTION.REFRESH)
			{
				// Refresh
				this.loadState = eLOADSTATE.WAITING_REQUEST_EQUIPSMENTET;
			}
			else
			{
				this.loadState = eLOADSTATE.LOAD_ERROR;
			}
		}


        /// <summary>
        /// キャラクターが持っているジュエルの情報を要求
        /// </summary>
        private void Request_ApiInventoryJewels()
        {
            // The state is set before UpdateInventory. If the callback runs during that call, the
            // state it sets is not then overwritten.
            this.loadState = eLOADSTATE.WAITING_RESPONSE_INVENTORY_JEWELS;

            G.JewelInventory.UpdateInventory(
                (jewels, res) => {
                    // A fresh or cached inventory both count as loaded. Error ends loading, and
                    // any other response leaves the state waiting.
                    if (res == InventoryBase<JewelInfo>.eResponseType.Success || res == InventoryBase<JewelInfo>.eResponseType.UseChached)
                    {
                        OnUpdateJewels(jewels);
                        this.createCharacter();
                        this.loadState = eLOADSTATE.WAITING_CHARACTER_LOAD;
                    }
                    else if (res == InventoryBase<JewelInfo>.eResponseType.Error)
                    {
                        this.loadState = eLOADSTATE.LOAD_ERROR;
                    }
                }
            );
        }

        /// <summary>
        /// アイテム情報を取得できなかった場合の処理
        /// </summary>
        /// <param name="data">エラー</param>
        /// <param name="reaction">リアクション</param>
        private void OnError_ApiInventoryJewels(global::LANRIVEX.Api.ApiBase data, global::LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
        {
            if (reaction == global::LANRIVEX.Tables.ApiErrorConfig.eACTION.REFRESH)
            {
                // Refresh
                this.loadState = eLOADSTATE.WAITING_REQUEST_EQUIPSMENTET;
            }
            else
            {
                this.loadState = eLOADSTATE.LOAD_ERROR;
            }
        }

		private void createCharacter()
		{
	    }

		/// <summary>
		/// This and spawnCharacter only advance the state, one per call.
		/// </summary>
		private void loadCharacter()
		{
			this.loadState = eLOADSTATE.WAITING_CHARACTER_SPAWN;
		}

		private void spawnCharacter()
		{
			this.loadState = eLOADSTATE.WAITING_UI;
		}

		private void createUI()
		{
			// The UI is built only after both data steps, and the next call finishes loading.
			this.topControl.MakeUI();
			this.loadState = eLOADSTATE.UPDATE_UI;
		}

		//-------------------------------------------------

		/// <summary>
		/// ヘッダーフッターを設定してロードを完了する
		/// </summary>
		public void UpdateUI()
		{
			// Sets the header and footer with this task's back handler, hides the loading UI, then
			// sets LOAD_COMPLETE, which ends the wait in LoadTaskData.
			HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, OnClickBackButton));

			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, 20014, true);
			LoadingUITask.Hide(loadingFlag);
			this.loadState = eLOADSTATE.LOAD_COMPLETE;
		}

		/// <summary>
		/// キャラクター装備画面で必要なデータを読み込み
		/// </summary>
		public override IEnumerator LoadTaskData()
		{
			yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());

			// On a fatal API error StartDataLoad never runs, so topControl stays null.
			if (WebRequestManager.IsEmergenceFatalApiError)
			{
                yield break;
			}

			StartDataLoad();

			while (loadState != eLOADSTATE.LOAD_COMPLETE && loadState != eLOADSTATE.LOAD_ERROR) yield return null;

			yield break;
		}

        /// <summary>
        /// 読込中の処理
        /// </summary>
        public override void OnLoadingLateUpdate()
		{
			this.UpdateDataLoadState();
		}

		/// <summary>
		/// タスク追加時
		/// </summary>
		public override void OnAddTask()
		{
			base.OnAddTask();	

			HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, OnClickBackButton));
        }

		/// <summary>
		/// 初期化
		/// </summary>
		public override void OnInitialize()
		{
			base.OnInitialize();
			// FadeInを始める
			LoadTaskManager.FadeIn(null);
			// メニューが開いた
			this.topControl.Open();
			this.args = null;
		}

		/// <summary>
		/// 毎フレーム終了時
		/// </summary>
		public override void OnLateUpdate()
		{
			base.OnLateUpdate();
		}

		/// <summary>
		/// メッセージを受信
		/// </summary>
		/// <param name="message">受信したメッセージの情報</param>
		public override object HandleMessage(Message message)
		{
			// Each id casts message.param to its own type, so a param of another type throws
			// InvalidCastException.
			switch (message.ID)
			{
				case MessageID_None:
					break;

				case MessageID_SendEquipmentSetToCharacter:
					TriLogger.LogWarning("MessageID_SendEquipmentSetToCharacter");
					break;

				case MessageID_SendCharacterToEquipmentSet:
					TriLogger.LogWarning("MessageID_SendCharacterToEquipmentSet");
					break;
				case MessageID_SelectEquipChange:
					{
						SelectedItemInfoAndRegionSlot param = (SelectedItemInfoAndRegionSlot)message.param;
						topControl.OpenEquipChangeList(param.SelectedItemInfo, param.SelectedRegionSlot);
					}
					break;
                case MessageID_EquipChangeConfirm:
					{
						var param = (ItemInfo)message.param;
                        topControl.OpenChangeDetail(param);
					}
					break;
                case MessageID_ChangeEquip:
                    {
                        topControl.ApiChangeEquipment();
                    }
                    break;
                case MessageID_RemoveEquip:
                    {
                        // Same request as ChangeEquip, but passes 0ul as the argument.
                        topControl.ApiChangeEquipment(0ul);
                    }
                    break;
				case MessageID_ChangeCurrentClass:
                    {
                        // The param must be a boxed byte, because unboxing to byte needs that
                        // exact type. This changes only the class used for back navigation, not
                        // topControl.currentClass.
                        this.currentClassCode = (Tables.eCLASS)((byte)message.param);
                    }
                    break;
				case MessageID_RemoveSubEquipmentItemAll:
					{
                        // The sub-equipment messages act on the controller's current class and
                        // pass null as the callback.
                        CharacterUtil.ApiRemoveSubEquipmentAll(this.topControl.currentClass, null);
                    }
					break;
				case MessageID_AutoSubEquipmentItemAll:
					{
						CharacterUtil.ApiAutoSubEquipmentAll(this.topControl.currentClass, null);
					}
					break;
				default:
					break;
			}

			return null;
		}

		/// <summary>
		/// 終了時
		/// </summary>
		public override void OnRelease()
		{
			base.OnRelease();

			// The controller is finalized and set to null, so the null-guarded calls below then do
			// nothing.
			if( this.topControl != null )
			{
				this.topControl.OnFinalize();
				this.topControl = null;
			}
        }

		/// <summary>
		/// The response callbacks may run while topControl is null, so this and OnUpdateJewels
		/// check for it first.
		/// </summary>
		private void OnUpdateEquipmentSetList(List<EquipmentSet> equipmentSetList)
		{
			if(this.topControl!=null)this.topControl.OnUpdateEquipmentSetList(equipmentSetList);
		}
        private void OnUpdateJewels(List<JewelInfo> jewels)
        {
            if (this.topControl != null) this.topControl.OnUpdateJewels(jewels);
        }

		private void OnClickBackButton()
		{
			// The screen is left only when there is no controller or it closed no panel. The menu
			// is loaded with the current class and without a fade-out.
			if( this.topControl == null || this.topControl.OnClickBackButton() == false )
			{
				LoadTask.LoadSetting loadSetting = new LoadTask.LoadSetting (this, new CharacterMenuTask(this.currentClassCode));
				loadSetting.isFadeOut = false;
				LoadTaskManager.Load (loadSetting);
			}
		}

		/// <summary>
		/// 装備変更のためにサブ装備リストで使用するデータ群
		/// </summary>
		public struct SelectedItemInfoAndRegionSlot
		{
			public ItemInfo SelectedItemInfo;
			public RegionSlot SelectedRegionSlot;
		}

		/// <summary>
		/// サブ装備リストを選択したことをメッセージで通知する
		/// </summary>
		public static void SelectEquipChangeItemMessage(RegionSlot regionSlot, ItemInfo selectedItem)
        {
			SelectedItemInfoAndRegionSlot selectedDataSet = new SelectedItemInfoAndRegionSlot();
			selectedDataSet.SelectedItemInfo = selectedItem;
			selectedDataSet.SelectedRegionSlot = regionSlot;

			// Posts to this task type, and HandleMessage unpacks the struct and opens the change
			// list.
			G.taskScheduler.PostMessage(TaskType.CharacterEquipTask, MessageID_SelectEquipChange, selectedDataSet);
        }

		/// <summary>
		/// 全ての空ジュエルを外す
		/// </summary>
		public static void RemoveSubEquipmentAll()
		{
			// This and AutoSubEquipmentAll post with a null param, and the handler supplies the
			// controller's current class.
			G.taskScheduler.PostMessage(TaskType.CharacterEquipTask, MessageID_RemoveSubEquipmentItemAll, null);
		}
		
		/// <summary>
		/// 全ての空ジュエルに空いている個数分のジュエルをつける
		/// </summary>
		public static void AutoSubEquipmentAll()
		{
			G.taskScheduler.PostMessage(TaskType.CharacterEquipTask, MessageID_AutoSubEquipmentItemAll, null);
		}
    }
}
