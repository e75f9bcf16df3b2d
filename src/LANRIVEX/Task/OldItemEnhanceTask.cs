/*
 * Drives an item-enhancement screen as a scheduler task: it loads the inventory, builds a view,
 * and then turns incoming messages into changes of the chosen base item, the selected material ids
 * and a screen state. OnLateUpdate advances a load state machine one step per call until the
 * inventory has arrived and the view has built its UI, after which the screen starts in base-item
 * selection. The task holds the base id and material list and pushes each change to the view
 * through three events that InitializeItemEnhance wires to view handlers. An enhance deducts the
 * computed price locally and sends a web call; its response removes the materials, replaces the
 * base item with the server copy, sets gold from the response and refreshes the inventory. Before
 * sending, rarity, level, jewel and skill checks decide whether a warning dialog must be confirmed
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using UnityEngine;

namespace LANRIVEX.Task
{
    // アイテム強化タスク
    public class OldItemEnhanceTask : TaskBase
    {
        /// <summary>
        /// Load steps driven by loadData; each step's handler sets the next one, going from the
        /// inventory request to the response wait, UI creation, the view's creation callback, the
        /// UI update and completion.
        /// </summary>
        public enum eLOADSTATE : byte
        {
            WAITING_REQUEST_INVENTORY,	
            WAITING_RESPONSE_INVENTORY,
            WAITING_HIERARCHIE,	
            WAITING_UI,
            /// <summary>
            /// loadData has no case for this state and returns false, so the task waits here until
            /// the view's CreateUI callback switches to UPDATE_UI.
            /// </summary>
            WAITING_ITEMLIST,
            UPDATE_UI,
            LOAD_COMPLETE,
            LOAD_ERROR
        }

        /// <summary>
        /// Screen states in forward order; SceneBack lowers CurrentTaskState by one, so the numeric
        /// order matters, e.g. MaterialSelect (3) goes back to EnhanceDetail (2).
        /// </summary>
        public enum eTaskState
        {
            ItemMenu = 0,
            BaseItemSelect,
            EnhanceDetail,
            MaterialSelect,
            EnhanceResult
        }

        /// <summary>
        /// Raised with the new item list each time an UpdateInventories response arrives.
        /// </summary>
        public event Action<List<ItemInfo>> OnUpdateInventoryItemInfos;
        /// <summary>
        /// Raised with the previous and new state values, only when CurrentTaskState actually
        /// changes.
        /// </summary>
        public event Action<int, int> OnChangeTaskState;
        /// <summary>
        /// Carries the base item id and the material id list to the view; the list is passed by
        /// reference, so the view sees later in-place changes, and it is null after a base item
        /// change.
        /// </summary>
        public event Action<ulong, List<ulong>> OnUpdateEnhanceItem;

        /// <summary>
        /// Written by the CurrentTaskState setter on each real change, and also directly by
        /// updateUI before the first switch.
        /// </summary>
        public int BeforeTaskState { get; private set; }
        public int CurrentTaskState
        {
            get
            {
                return _currentTaskState;
            }
            set
            {
                // Assigning the current value does nothing: BeforeTaskState keeps its value and no
                // event fires, so the view only reacts to real transitions.
                if (_currentTaskState != value)
                {
                    BeforeTaskState = _currentTaskState;
                    _currentTaskState = value;
                    if (OnChangeTaskState != null)
                        OnChangeTaskState(BeforeTaskState, _currentTaskState);
                }
            }
        }
        /// <summary>
        /// Zero means no base item is chosen; updateUI and RemoveEnhanceBase rely on that value.
        /// </summary>
        public ulong baseItemId { get; private set; }
        /// <summary>
        /// Stays null until the first material set, reset or recommendation creates it; the
        /// ItemEnhance case treats null or empty as nothing to enhance.
        /// </summary>
        public List<ulong> materialIds { get; private set; }

        /// <summary>
        /// Upper bound on materialIds; manual selection stops adding at this count and
        /// recommendations are cut to it.
        /// </summary>
        public const Byte AmountLimitOfMaterial = 8;

        // 戻るメッセージ
        public const UInt16 MessageID_SceneBack = 10099;

        // メニューに戻る
        public const UInt16 MessageID_GotoItemMenuTask = 10001;
        // 強化確定
        public const UInt16 MessageID_ItemEnhance = 10020;
        /// <summary>
        /// Handled by closing the warning and enhancing without running the important-material
        /// checks again.
        /// </summary>
        public const UInt16 MessageID_ConfirmedItemEnhance = 10021;
        // 強化するベースに選択したアイテム
        public const UInt16 MessageID_SetEnhanceBase = 10030;
        // 強化素材に選択したアイテム
        public const UInt16 MessageID_SetEnhanceMaterial = 10031;
        // 強化ベースに選択したアイテムを外す
        public const UInt16 MessageID_RemoveEnhanceBase = 10032;
        // 強化素材に選択したアイテムを外す
        public const UInt16 MessageID_RemoveEnhanceMaterial = 10033;
        // 素材選択画面に移る
        public const UInt16 MessageID_SelectEnhanceMaterial = 10034;
        // おすすめ素材を選択する
        public const UInt16 MessageID_ChoiceRecommendedMaterial = 10035;
        // 素材を解除する
        public const UInt16 MessageID_ResetMaterial = 10036;

        // 警告ダイアログを開く
        public const UInt16 MessageID_OpenWarningDialog = 10040;
        // 警告ダイアログを閉じる
        public const UInt16 MessageID_CloseWarningDialog = 10041;

        // スキルの詳細を見る
        public const UInt16 MessageID_ShowSkillDetail = 10101;
        // スキルの詳細を引く(スライドイン)
        public const UInt16 MessageID_PlayOpenAnimationSkillDetail = 10102;
        // スキルの詳細を引っ込める(スライドアウト)
        public const UInt16 MessageID_PlayCloseAnimationSkillDetail = 10103;

        // 強化完了の結果を表示する
        public const UInt16 MessageID_ShowResult = 10201;
        // 結果を終了して現在の強化を継続する
        public const UInt16 MessageID_CloseResultAndContinueCurrentItemEnhance = 10202;
        // 結果を終了して素材を残したままベースアイテム選択に戻る
        public const UInt16 MessageID_CloseResultAndReturnBaseItemSelect = 10203;

        // 指定の属性の順番でアイテムをソートする
        public const UInt16 MessageID_SortInventoryByClass = 10010;


        // 読み込み状況
        private eLOADSTATE loadState;
        // インベントリ・アイテム・リスト
        private List<ItemInfo> inventoryItemInfos;




        // 読み込みフェーズ中に立てるフラグ...
        Byte LoadingUIFlag;

        // 現在のタスクの状態
        int _currentTaskState;

        /// <summary>
        /// 強化画面のView
        /// </summary>
        public OldItemEnhanceTaskView m_view;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OldItemEnhanceTask() : base(TaskType.ItemEnhance)
        {
            // Zero leaves the screen waiting for the user to pick a base item.
            baseItemId = 0;            
        }

        /// <summary>
		/// 個別強化
		/// </summary>
		/// <param name="item"></param>
		public OldItemEnhanceTask(ItemInfo item) : base(TaskType.ItemEnhance)
        {
            // A non-zero id makes updateUI send SetEnhanceBase once loading completes, so the
            // screen opens directly on the enhance detail state.
            baseItemId = item.Id;
        }

        /// <summary>
        /// 背景読み込み
        /// </summary>
        public override void LoadBackground()
        {
            G.taskScheduler.SendMessage(TaskType.LoadTask, 10000, 2);
        }

        // ロードを開始した時の処理です。
        public override void OnAddTask()
        {
            base.OnAddTask();

            // ヘッダのメニューボタンを消しておく
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, 20014, true);

            // ヘッダのボタンをホーム画面へ戻るに置き換え
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, 20018, (Action)null);

            // The returned flag is kept so updateUI can pass it back to LoadingUITask.Hide when
            // loading finishes.
            LoadingUIFlag = LoadingUITask.Show();
        }

        // ロードが終了したときの処理です。
        public override void OnInitialize()
        {
            base.OnInitialize();

            // Only creates the view and wires events; the actual loading runs afterwards, one step
            // per OnLateUpdate call.
            InitializeItemEnhance();
        }

        // 解放処理
        public override void OnRelease()
        {
            // The view is created in OnInitialize, so release expects initialization to have run.
            m_view.Release();
            base.OnRelease();
        }

        // 更新処理
        public override void OnLateUpdate()
        {
            base.OnLateUpdate();

            // After LOAD_COMPLETE is reached, loadData is no longer called and per-frame work ends
            // here.
            if (loadState != eLOADSTATE.LOAD_COMPLETE)
            {
                if (!loadData())
                    return;
            }


        }

        //**************************************************************************
        // 受信したメッセージを処理する.
        public override object HandleMessage(Message message)
        {
            base.HandleMessage(message);

            switch (message.ID)
            {
                // メニューに戻る
                case MessageID_GotoItemMenuTask:
                    {
                        // Loads a character menu task built from the leader job code, with
                        // isFadeOut turned off.
                        LoadTaskManager.Load(new LoadTask.LoadSetting(
                                            this, new CharacterMenuTask(G.UserInfo.leaderJobCode)) { isFadeOut = false });
                        break;
                    }

                #region 強化完了前の警告
                case MessageID_OpenWarningDialog:
                    {
                        // The param is the material sequence that the ItemEnhance case posts to
                        // this task.
                        var selectMaterials = message.param as IEnumerable<ItemInfo>;
                        
                        // The text holds one line per matching warning condition, followed by the
                        // general material-loss confirmation string.
                        m_view.OpenWarningnEnhance(
                            GetEnhanceLabelWarning(G.ItemInventory.Inventory.GetItemInfoById(baseItemId), selectMaterials)
                            + G.stringsParamHolder.Param<string>(327695, 1)    // 警告：この操作では、強化素材が失われます。 よろしいですか？
                            );

                        break;
                    }
                case MessageID_CloseWarningDialog:
                    {
                        m_view.CloseWarningEnhance();
                        break;
                    }
                #endregion


                #region ベースアイテム指定
                // ベースアイテムに設定する
                case MessageID_SetEnhanceBase:
                    {
                        // パラメータで指定されたIDなら強制的に設定してあげる
                        baseItemId = Convert.ToUInt64(message.param);
                        // Choosing a base item always moves to the detail screen, including the
                        // preset id sent from updateUI.
                        CurrentTaskState = (int)eTaskState.EnhanceDetail;

                        // ベースアイテムを切り替えたら、もともとあったマテリアルは無条件で落とす
                        if (materialIds != null && materialIds.Count > 0)
                        {
                            // Cleared in place, so the view, which holds the same list, sees it
                            // empty as well.
                            materialIds.Clear();
                        }

                        // null is sent here instead of the list, so the view gets no material ids
                        // together with the new base.
                        if (OnUpdateEnhanceItem != null)
                            OnUpdateEnhanceItem(baseItemId, null);

                        break;
                    }


                // ベースアイテムを解除する
                case MessageID_RemoveEnhanceBase:
                    {
                        // Materials are kept and sent again with the zero base id.
                        baseItemId = 0;

                        if (OnUpdateEnhanceItem != null)
                            OnUpdateEnhanceItem(baseItemId, materialIds);
                        break;
                    }

                #endregion
                #region マテリアル指定
                // マテリアルに設定する
                case MessageID_SetEnhanceMaterial:
                    {
                        // Unboxed directly as ulong, so the param must be a boxed ulong; any other
                        // boxed type throws InvalidCastException.
                        var newMaterialId = (ulong)message.param;
                        if (materialIds == null) materialIds = new List<ulong>();

                        // Works as a toggle: an id not yet present is added while fewer than 8 are
                        // selected, a present id is removed, and a new id at the limit is ignored.
                        // E.g. with 8 ids selected, picking a ninth changes nothing, but picking
                        // one of the eight removes it.
                        if (!materialIds.Any(item => item == newMaterialId) && materialIds.Count < AmountLimitOfMaterial)
                        {
                            materialIds.Add(newMaterialId);
                        }
                        else
                        {
                            // 素材にすでに追加している場合は、選択解除により素材から削除
                            if (materialIds.Any(item => item == newMaterialId))
                            {
                                materialIds.Remove(newMaterialId);
                            }
                        }

                        // Sent even when nothing changed, so the view redraws after every
                        // selection message.
                        if (OnUpdateEnhanceItem != null)
                            OnUpdateEnhanceItem(baseItemId, materialIds);
                    }
                    break;

                // 素材を解除する全解除
                case MessageID_ResetMaterial:
                    {
                        // materialIds is null until a set or a recommendation creates it, so it is
                        // created here when still missing.
                        if (materialIds == null) materialIds = new List<ulong>();
                        materialIds.Clear();

                        if (OnUpdateEnhanceItem != null)
                            OnUpdateEnhanceItem(baseItemId, materialIds);
                    }
                    break;

                // 素材選択画面に移る
                case MessageID_SelectEnhanceMaterial:
                    {
                        // Only the state changes here; the view reacts through OnChangeTaskState.
                        CurrentTaskState = (int)eTaskState.MaterialSelect;
                    }
                    break;

                // おすすめ素材を選択する
                case MessageID_ChoiceRecommendedMaterial:
                    {
                        ChoiceRecommendedMaterials();
                    }
                    break;
                #endregion

                #region スキルを表示する
                case MessageID_ShowSkillDetail:
                    {
                        // The param is unboxed as a byte, so the sender must box a byte; it is
                        // passed through to the view unchanged.
                        m_view.ShowSkillDetail(G.ItemInventory.Inventory.GetItemInfoById(baseItemId), (Byte)message.param);
                    }
                    break;

                // スキルを表示する（開く）
                case MessageID_PlayOpenAnimationSkillDetail:
                    {
                        m_view.PlayAnimation(OldItemEnhanceTaskView.EnhanceTaskAnimationType.InSkillDetail);
                    }
                    break;
                // スキルを表示する（閉じる）
                case MessageID_PlayCloseAnimationSkillDetail:
                    {
                        m_view.PlayAnimation(OldItemEnhanceTaskView.EnhanceTaskAnimationType.BackSkillDetail);
                    }
                    break;
                #endregion

                #region 強化の実行
                // 強化する
                case MessageID_ItemEnhance:
                    {
                        // With no materials the message is dropped and no request or warning
                        // follows.
                        if (materialIds == null || materialIds.Count == 0)
                            return null;
                        // Deferred LINQ: each enumeration looks the ids up again, including the
                        // later one when the warning case reads the posted sequence.
                        var materials = materialIds.Select<ulong, ItemInfo>(material => G.ItemInventory.Inventory.GetItemInfoById(material));
                        var baseItem = G.ItemInventory.Inventory.GetItemInfoById(baseItemId);

                        if (ContainsImportantToMaterial(baseItem, materials))
                        {
                            // The enhancement then waits for a confirmation message; the sequence
                            // is posted to this task type and read by the OpenWarningDialog case.
                            G.taskScheduler.PostMessage(TaskType.ItemEnhance, MessageID_OpenWarningDialog, materials);
                        }
                        else
                        {
                            ItemEnhance();
                        }
                    }
                    break;

                // 警告確認後に強化する
                case MessageID_ConfirmedItemEnhance:
                    {
                        m_view.CloseWarningEnhance();
                        ItemEnhance();
                    }
                    break;

                // 強化結果確認
                case MessageID_ShowResult:
                {
                    CurrentTaskState = (int)eTaskState.EnhanceResult;
                }
                break;
                // コンテキニュー（継続して強化する）
                case MessageID_CloseResultAndContinueCurrentItemEnhance:
                {
                    CurrentTaskState = (int)eTaskState.EnhanceDetail;
                }
                    break;
                // 戻る（ベースアイテム選択に戻る）
                case MessageID_CloseResultAndReturnBaseItemSelect:
                {
                    CurrentTaskState = (int)eTaskState.BaseItemSelect;
                }
                    break;
                
                #endregion

                // 前の画面へ戻る
                case MessageID_SceneBack:
                {
                    // Steps back one screen state but stops at ItemMenu (0); e.g. EnhanceResult
                    // (4) becomes MaterialSelect (3), and the setter notifies the view.
                    CurrentTaskState = CurrentTaskState <= 0 ? CurrentTaskState : CurrentTaskState - 1;
                    break;
                }

                // 現在のタブをソートする
                case MessageID_SortInventoryByClass:
                {
                    // The param is unboxed as a byte and then cast to eCLASS, so it must be a
                    // boxed byte.
                    var classes = (eCLASS)(byte)message.param;
                    // Sorting applies only to the two list screens; in any other state the message
                    // has no effect.
                    if (CurrentTaskState == (int)eTaskState.BaseItemSelect)
                    {
                        m_view.SortUpdateBaseSelectByClass(classes);
                    }
                    else if (CurrentTaskState == (int)eTaskState.MaterialSelect)
                    {
                        m_view.SortUpdateMaterialListByClass(classes);
                    }
                }
                break;
            }

            return null;
        }

        // インベントリから初期情報を作りあげます。
        void InitializeItemEnhance()
        {
            // Reset so that OnLateUpdate starts the load sequence from the inventory request.
            loadState = eLOADSTATE.WAITING_REQUEST_INVENTORY;
            inventoryItemInfos = null;

            m_view = new OldItemEnhanceTaskView();
            m_view.Initialize();

            // From here on, each inventory, base, material and state change reaches the new view
            // through these handlers.
            OnUpdateInventoryItemInfos += m_view.OnUpdateInventoryItemInfos;
            OnUpdateEnhanceItem += m_view.OnUpdateEnhanceSlot;
            OnChangeTaskState += m_view.OnChangeTaskState;
        }

        // 読み込み
        bool loadData()
        {
            // Runs at most one step per call, so loading spreads over several frames; returns true
            // only once LOAD_COMPLETE is reached.
            switch (loadState)
            {
                case eLOADSTATE.WAITING_REQUEST_INVENTORY:
                    requestInventory();
                    break;

                case eLOADSTATE.WAITING_RESPONSE_INVENTORY:
                    responseInventory();
                    break;

                case eLOADSTATE.WAITING_UI:
                    settingUI();
                    break;

                case eLOADSTATE.UPDATE_UI:
                    updateUI();
                    break;
                case eLOADSTATE.LOAD_ERROR:
                    TriLogger.Log("load error!!!!!!!!!!!!");
                    break;
                case eLOADSTATE.LOAD_COMPLETE:
                    return true;
            }
            return false;
        }

        // インベントリを更新する
        public void UpdateInventories()
        {
            // The callback stores the list, which lets responseInventory advance the load, and
            // forwards it to the view.
            G.ItemInventory.UpdateInventory(
                (items, response) =>
                {
                    inventoryItemInfos = items;

                    if(OnUpdateInventoryItemInfos != null)
                        OnUpdateInventoryItemInfos(items);
                }
            );
        }

        // インベントリを取得
        void requestInventory()
        {
            UpdateInventories();

            // Set right after the request, so the next call starts polling for the callback's
            // list.
            loadState = eLOADSTATE.WAITING_RESPONSE_INVENTORY;
        }

        // インベントリを取得確認
        void responseInventory()
        {
            // Still null until the UpdateInventories callback runs; the state stays put and the
            // check repeats on the next call.
            if (inventoryItemInfos == null)
            {
                return;
            }

            loadState = eLOADSTATE.WAITING_UI;
        }

        // UIセット
        void settingUI()
        {
            // フッタ非表示
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, 20012, (Action)null);

            // The header's return button is routed to the view's OnReturnButton handler.
            HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, () => { m_view.OnReturnButton(); }));

            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, 20012, (Action)null);

            // Set before CreateUI, so a callback that fires during the call still moves on to
            // UPDATE_UI instead of being overwritten afterwards.
            loadState = eLOADSTATE.WAITING_ITEMLIST;
            m_view.CreateUI(() => loadState = eLOADSTATE.UPDATE_UI);
        }

        // 更新
        void updateUI()
        {
            BeforeTaskState = (int)eTaskState.ItemMenu;
            CurrentTaskState = (int)eTaskState.BaseItemSelect;
            if(baseItemId != 0)
            {
                // Routed through the message handler so a preset base item takes the same path as
                // a user pick: materials are cleared and the state moves to EnhanceDetail.
                G.taskScheduler.SendMessage(TaskType.ItemEnhance, MessageID_SetEnhanceBase, (UInt64)baseItemId);
            }
            loadState = eLOADSTATE.LOAD_COMPLETE;
            // Hides the loading UI shown in OnAddTask, using the stored flag.
            LoadingUIFlag = LoadingUITask.Hide(LoadingUIFlag);
        }


        //強化後方処理
        void EnhancedUpdate()
        {
            // Passes the consumed base and material ids to the inventory before materialIds is
            // cleared below.
            G.ItemInventory.EnhanceComplete(baseItemId, materialIds);

            // 強化確定後の選択は空にする
            materialIds.Clear();

            // 強化後のアイテム情報を取得しております。
            UpdateInventories();
        }

        // 強化依頼
        void ItemEnhance()
        {
            // 強化リクエスト作成
            var itemEnhanceRequest = new ItemEnhanceRequest();
            itemEnhanceRequest.BaseItemId = baseItemId;
            // A separate copy of the ids, so clearing or editing materialIds while the request is
            // pending does not alter what the response handler reads.
            itemEnhanceRequest.MaterialItemIds = materialIds.Select(id => id).ToList();

            // ロード開始
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, 20013, true);
            //ロード中はデリゲートを隠す
            G.taskScheduler.PostMessage(TaskType.ItemEnhanceTask, 20000, false);

            // 強化処理
            var api = new ApiItemEnhance(itemEnhanceRequest);
            // 強化費用を計算する
            var price = ItemTaskUtils.CalcItemEnhancePrice(G.ItemInventory.Inventory.GetItemInfoById(itemEnhanceRequest.BaseItemId), (uint)itemEnhanceRequest.MaterialItemIds.Count);

            // Deducted locally right away, with a price computed from the base item and the
            // material count (e.g. 3 materials pass 3); ResponseItemEnhance later overwrites gold
            // with the server's value.
            G.UserInfo.gold -= price;

            // ResponseItemEnhance is the completion callback for this call.
            api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, ResponseItemEnhance, null);
            WebRequestManager.WebRequest(api);
        }

        // 強化依頼コールバック
        public void ResponseItemEnhance(ApiBase api)
        {
            // Cast back to ApiItemEnhance; in this class the callback is only registered for
            // ApiItemEnhance calls.
            var apiEnhance = (ApiItemEnhance)api;

            //強化前のアイテムの情報を取得しておく
            var previousBaseItemInfo = G.ItemInventory.Inventory.GetItemInfoById((uint)apiEnhance.Request.BaseItemId);

            //ベースアイテム取得
            var item = new ItemInfo(apiEnhance.ApiResponse.Value.Item);

            // ToList forces the lookups now, because the next step deletes these items from the
            // inventory.
            var materialItems = apiEnhance.Request.MaterialItemIds.Select(id => G.ItemInventory.Inventory.GetItemInfoById((uint)id)).ToList();

            materialItems.ForEach(
                    // 素材のアイテム情報を削除しています。
                    materialItem => G.ItemInventory.Inventory.Remove(materialItem)
                );

            // 強化後のアイテムに差し替えておく
            G.ItemInventory.Replace(item);

            // プレイヤーの所持金を更新する
            G.UserInfo.gold = (UInt32)apiEnhance.ApiResponse.Value.Gold;

            // Receives the pre-enhance base info captured above, the server's new item and the
            // removed materials.
            m_view.PlayEnhancedResultAnimation(previousBaseItemInfo, item, materialItems);

            // Clears materialIds and requests a fresh inventory, so the event below sends an empty
            // list.
            EnhancedUpdate();

            OnUpdateEnhanceItem(baseItemId, materialIds);
        }

        //重要なアイテムを素材にしているかを判定
        bool ContainsImportantToMaterial(ItemInfo baseItem, IEnumerable<ItemInfo> materials)
        {
            // Material-type items below SR are dropped from the material checks, e.g. an R-rarity
            // material-type item never counts, while a material-type SR item still does.
            var useForItemEnhance = materials.Where(item => !(item.Master.IsMaterial && item.Master.DisplayRarity < Constants.ITEM_RARITY_SR));

            var materialMasters = useForItemEnhance.Select(item => item.Master);

            // Any single condition is enough; the conditions that depend only on the base item can
            // still fire when no material remains after filtering.
            return
                ContaintsRarerityThanRInMaterials(useForItemEnhance) ||
                ContaintsLevelThanOneInMaterials(useForItemEnhance) ||
                ContaintsEquipJewelInMaterials(useForItemEnhance) ||
                CanNotPowerupCurrentItem(baseItem) ||
                CanNotPowerupCurrentItemButCanLevelUpSkill(baseItem, materialMasters) ||
                CanNotLevelUpSkill(baseItem, materialMasters) ||
                CanLevelupSkillOnlyButCanNotLevelUpSkillThisMaterials(baseItem, materialMasters)
                ;
        }

        /// <summary>
        /// 素材選択後、特殊条件に重なる場合のラベル
        /// </summary>
        /// <param name="baseItem"></param>
        /// <param name="materials"></param>
        /// <returns></returns>
        string GetEnhanceLabelWarning(ItemInfo baseItem, IEnumerable<ItemInfo> materials)
        {
            // Uses the material list as passed, with no rarity filter.
            var materialMasters = materials.Select(item => item.Master);

            string label = string.Empty;


            // Each true condition appends one localized line ending in a newline, in the same
            // order as the checks in ContainsImportantToMaterial.
            if (ContaintsRarerityThanRInMaterials(materials))
            {
                label += G.stringsParamHolder.Param<string>(85550, 1) + "\n";
            }

            if (ContaintsLevelThanOneInMaterials(materials))
            {
                label += G.stringsParamHolder.Param<string>(85551, 1) + "\n";
            }
            if (ContaintsEquipJewelInMaterials(materials))
            {
                label += G.stringsParamHolder.Param<string>(85552, 1) + "\n";
            }
            if (CanNotPowerupCurrentItem(baseItem))
            {
                label += G.stringsParamHolder.Param<string>(85553, 1) + "\n";
            }
            if (CanNotPowerupCurrentItemButCanLevelUpSkill(baseItem, materialMasters))
            {
                label += G.stringsParamHolder.Param<string>(85554, 1) + "\n";
            }
            if (CanNotLevelUpSkill(baseItem, materialMasters))
            {
                label += G.stringsParamHolder.Param<string>(85555, 1) + "\n";
            }
            if (CanLevelupSkillOnlyButCanNotLevelUpSkillThisMaterials(baseItem, materialMasters))
            {
                label += G.stringsParamHolder.Param<string>(85556, 1)  + "\n";
            }
            return label;
        }

        // レアリティがRより高い素材を選択していたら
        bool ContaintsRarerityThanRInMaterials(IEnumerable<ItemInfo> materials)
        {
            // Strictly above R; a material of exactly R rarity does not match.
            return materials.Any(item => item.Master.DisplayRarity > Constants.ITEM_RARITY_R);
        }

        // レベルが1以上の素材を選択していたら
        bool ContaintsLevelThanOneInMaterials(IEnumerable<ItemInfo> materials)
        {
            // Matches only levels above 1; e.g. a level 2 material matches, a level 1 material
            // does not.
            return materials.Any(item => item.Level > 1);
        }

        // 装備中のジュエルが選択した素材に含まれていたら
        bool ContaintsEquipJewelInMaterials(IEnumerable<ItemInfo> materials)
        {
            // Zero jewel ids are ignored; a single non-zero jewel id on any material is enough.
            return materials.Any(item => item.JewelIds.Any(jewel => jewel != 0));
        }
        
        // ベースがレベルマックスとそうでないとき
        bool CanNotPowerupCurrentItem(ItemInfo baseItem)
        {
            // True for any max-level base, regardless of the materials.
            return baseItem.IsLevelMax();
        }

        // レベルMAXだがスキルは上げれる条件が一致した素材を
        // てい定素材を含んでいるかチェック
        bool CanNotPowerupCurrentItemButCanLevelUpSkill(ItemInfo baseItem, IEnumerable<Item> materials)
        {
            // Matches a max-level base whose first skill is not maxed when some material is a
            // skill-category item or has the same item id as the base.
            return
                baseItem.IsLevelMax() && 
                !baseItem.IsLevelMaxSkill1() && 
                (materials.Any(item => item.subCategory == (byte)eSUB_CATEGORY.SKILL) || materials.Any(item => item.item_id == baseItem.Master.item_id));
        }

        // レベルもスキルもMAXだがスキルが一致した素材を含んでいるかをチェック
        bool CanNotLevelUpSkill(ItemInfo baseItem, IEnumerable<Item> materials)
        {
            var baseMaster = baseItem.Master;
            // Taken once so each material is tested against the same base master.
            return baseItem.IsLevelMaxSkill1() && materials.Any(item => baseMaster.CanLevelUpSkillMaterial(item));
        }

        /// <summary>
        /// Same base condition as CanNotPowerupCurrentItemButCanLevelUpSkill, but materials are
        /// tested with the base master's CanLevelUpSkillMaterial instead of by category or item id.
        /// </summary>
        bool CanLevelupSkillOnlyButCanNotLevelUpSkillThisMaterials(ItemInfo baseItem, IEnumerable<Item> materials)
        {
            return baseItem.IsLevelMax() && !baseItem.IsLevelMaxSkill1() && materials.Any(item => baseItem.Master.CanLevelUpSkillMaterial(item));
        }

        void ChoiceRecommendedMaterials()
        {
            // Any previous selection is replaced, not merged.
            if (materialIds != null && materialIds.Count > 0)
            {
                materialIds.Clear();
            }
            else if (materialIds == null)
            {
                materialIds = new List<ulong>();
            }

            // Candidates come only from the items the view currently lists as materials.
            var DisplayItems = m_view.DisplayMaterialItems;

            //選択したアイテムを取得
            var baseItem = G.ItemInventory.Inventory.GetItemInfoById(baseItemId);

            // 条件にあったアイテムのリストアップ
            var candidate = DisplayItems.Where(item => baseItem.IsRecommendedMaterial(item));

            // Sorted ascending by priority value, so lower values are picked first; OrderBy keeps
            // the view's order among equal priorities.
            var recommendedMaterial = candidate.OrderBy(item => baseItem.GetRecommendedMaterialPriority(item)).ToList();

            
            // Takes at most 8: e.g. 11 candidates give the first 8, and 5 candidates give all 5.
            materialIds.AddRange(recommendedMaterial.GetRange(0, recommendedMaterial.Count <= AmountLimitOfMaterial ? recommendedMaterial.Count : AmountLimitOfMaterial).Select(material => material.Id));

            if (OnUpdateEnhanceItem != null)
                OnUpdateEnhanceItem(baseItemId, materialIds);
        }
    }

    public class EnhanceSlotNumberAndItemId
    {
        public byte SlotNumber { get; set; }
        public uint ItemId { get; set; }
    }
}
