/*
 * Runs the item enhancement screen as a scheduler task. A load state machine, stepped from
 * OnLateUpdate, requests the inventory, builds the view and then opens the first screen. After
 * loading, the messages handled in HandleMessage switch CurrentUIState between screens and set the
 * base item and material ids, and the subscriptions made in InitializeBaseItemId push each
 * notification of these properties to the view. Executing an enhancement sends an API request. Its
 * success callback updates the gold, jewel and item inventories locally, then enters the animation
 * state, and later messages show the result panel with the before and after items.
 */
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using System.Collections.Generic;
using UniLinq;
using UniRx;
using System;
using UnityEngine;

///<summary>
///強化タスク
///</summary>
public class ItemEnhanceTask : TaskBase
{
  /// <summary>
  /// UI状態
  /// </summary>
  public enum UIStateType
  {
    /// <summary>
    /// Stored as int in CurrentUIState. SceneBack steps from SelectMaterial to EnhanceDetail to
    /// BaseSelect, and only EnhanceAnimation disables the background.
    /// </summary>
    BaseSelect,
    EnhanceDetail,
    SelectMaterial,
    EnhanceAnimation,
    EnhanceResult,
  }

  /// <summary>
  /// Initialized at declaration, like CurrentUIState and model, so it already exists when a
  /// constructor calls InitializeBaseItemId and the subscriptions reach it.
  /// </summary>
  ItemEnhanceTaskView taskView = new ItemEnhanceTaskView();

  /// <summary>
  /// A value of 0 means no base item is chosen; updateUI and the auto-material message both test
  /// for it.
  /// </summary>
  public ReactiveProperty<UInt64> baseItemId { get; private set; }

  /// <summary>
  /// Holds a UIStateType as int. It is observed through Pairwise, so the view is told both the new
  /// state and the one it replaces.
  /// </summary>
  public ReactiveProperty<int> CurrentUIState = new ReactiveProperty<int>();
  /// <summary>
  /// Replaced by a new list whenever the base item resolves or the base selection screen is shown;
  /// EnhancedUpdate instead clears it in place.
  /// </summary>
  public ReactiveProperty<List<UInt64>> materialIds { get; private set; }

  private ItemEnhanceTaskModel model = new ItemEnhanceTaskModel();

  ///<summary>
  ///メッセージ定義
  ///<summary>
  //ベース選択
  public const ushort MessageID_SetEnhanceBase = 10030;
  //ベースアイテム選択表示
  public const ushort MessageID_ShowBaseSelect = 10000;
  //供給元アイテム選択
  public const ushort MessageID_OpenSelectMaterialPanel = 10001;
  //供給元アイテム選択を決定
  public const ushort MessageID_SetMaterials = 10002;
  //確認して実行
  public const ushort MessageID_ConfirmAndExecEnhance = 10003;
  //強化実行
  public const ushort MessageID_ExecEnhance = 10004;
  //結果表示
  public const ushort MessageID_ShowResultPanel = 10005;
  //アニメーションスキップ
  public const ushort MessageID_SkipResultAnimationAndShowResultPanel = 10006;
  //おすすめの素材選択
  public const ushort MessageID_SelectAutoMaterial = 10010;

  /// <summary>
  /// baseItemInfo starts as a copy of the chosen inventory item and becomes the server's item after
  /// an enhancement; beforeItem keeps the item from before it, and the result panel compares the
  /// two.
  /// </summary>
  ItemInfo baseItemInfo;
  ItemInfo beforeItem;

  public ItemEnhanceTask()
    : base(TaskType.ItemEnhance)
  {
    // An id of 0 leaves no base item, so updateUI later opens BaseSelect.
    InitializeBaseItemId(0);
  }

  public ItemEnhanceTask(ItemInfo item)
    : base(TaskType.ItemEnhance)
  {
    InitializeBaseItemId(item.Id);
  }

  /// <summary>
  /// Subscriptions must exist before the final SetValueAndForceNotify so that the starting id
  /// reaches the view and loads baseItemInfo.
  /// </summary>
  void InitializeBaseItemId(UInt64 itemId)
  {
    baseItemId = new ReactiveProperty<UInt64>();
    materialIds = new ReactiveProperty<List<System.UInt64>>();

    baseItemId.Subscribe((id) =>
    {
      taskView.UpdateUI(id, materialIds.Value);
      ItemInfo info = ItemInfoExtentions.GetItemInfoById(G.ItemInventory.Inventory, id);
      if (info != null)
      {
        // The item is copied through the ItemInfo constructor, and the materials are reset only
        // when the id resolves to an inventory item.
        baseItemInfo = new ItemInfo(info); 
        materialIds.Value = new List<ulong>();
      }
    });
    materialIds.Subscribe((ids) => { taskView.UpdateUI(baseItemId.Value, ids); });
    // Pairwise pairs each value with the one before it, so OpenUI is only called once an earlier
    // value exists.
    CurrentUIState.Pairwise().Subscribe((state) =>
    {
      taskView.OpenUI(state.Current, state.Previous, baseItemId.Value, materialIds.Value);
      if (state.Current == (int)ItemEnhanceTask.UIStateType.EnhanceAnimation)
      {
        G.taskScheduler.SendMessage(TaskType.Background, BackgroundTask.MessageID_SetDisableAll, null);
      }
      else
      {
        G.taskScheduler.SendMessage(TaskType.Background, BackgroundTask.MessageID_SetEnable, 2);
      }
    });
    // The notification is forced so that the subscription runs even when itemId equals the
    // property's current value, as 0 does.
    baseItemId.SetValueAndForceNotify(itemId);
  }

  public override void LoadBackground()
  {
    G.taskScheduler.SendMessage(TaskType.Background, BackgroundTask.MessageID_SetEnable, 2);
  }

  public override void OnAddTask()
  {
    base.OnAddTask();
    // LoadingUITask.Show returns a flag that is kept in LoadingUIFlag and handed back to Hide in
    // updateUI.
    G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_UnlockFooterButtonAll, true);
    G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_ShowOnlyIfHiddenHeaderFooterAllWithAnimation, null);
    //ローディング表示
    LoadingUIFlag = LoadingUITask.Show();
  }

  public override void OnInitialize()
  {
    base.OnInitialize();
  }

  public override void OnRelease()
  {
    base.OnRelease();
    baseItemId.Dispose();
    materialIds.Dispose();
    taskView.Release();
  }

  public override void OnLateUpdate()
  {
    base.OnLateUpdate();
    //強化ＵＩが出来ていない
    if (loadState != eLOADSTATE.LOAD_COMPLETE)
    {
      // Advances the load by one step per frame until loadState reaches LOAD_COMPLETE.
      if (!loadData())
      {
        return;
      }
    }
  }

  byte LoadingUIFlag;
  /// <summary>
  /// The steps run in declared order. The WAITING_RESPONSE_INVENTORY and WAITING_ITEMLIST states
  /// are left only by callbacks. Because the default value is 0, a new task begins at
  /// WAITING_REQUEST_INVENTORY.
  /// </summary>
  public enum eLOADSTATE : byte
  {
    WAITING_REQUEST_INVENTORY = 0,
    WAITING_RESPONSE_INVENTORY = 1,
    WAITING_HIERARCHIE = 2,
    WAITING_UI = 3,
    WAITING_ITEMLIST = 4,
    UPDATE_UI = 5,
    LOAD_COMPLETE = 6,
    LOAD_ERROR = 7,
  }
  eLOADSTATE loadState;

  public override System.Object HandleMessage(LANRIVEX.Task.Message message)
  {
    base.HandleMessage(message);
    switch (message.ID)
    {
      //素材選択前のベースアイテム選択・編集画面
      case MessageID_ShowBaseSelect:
        CurrentUIState.Value = (int)UIStateType.BaseSelect;
        materialIds.Value = new List<ulong>();
        break;
      //ベースアイテムが選択された場合
      case MessageID_SetEnhanceBase:
        {
          // The param must be a boxed UInt64; any other boxed type throws InvalidCastException
          // when unboxed.
          UInt64 id = (UInt64)message.param;
          // Setting the id already held raises no notification, so the current materials stay; a
          // different id resets them through the subscription.
          baseItemId.Value = id;
          CurrentUIState.Value = (int)UIStateType.EnhanceDetail;
          break;
        }
      //素材選択ボタン
      case MessageID_OpenSelectMaterialPanel:
        CurrentUIState.Value = (int)UIStateType.SelectMaterial;
        break;
      //素材選択完了
      case MessageID_SetMaterials:
        // The list is only cast, so the sender's list becomes the held value.
        materialIds.Value = (List<UInt64>)message.param;
        CurrentUIState.Value = (int)UIStateType.EnhanceDetail;
        break;
      ///強化ボタンが押された
      case MessageID_ConfirmAndExecEnhance:
        ItemInfo baseItem = ItemInfoExtentions.GetItemInfoById(G.ItemInventory.Inventory, baseItemId.Value);
        // Select is deferred, so every check the model runs repeats the inventory lookups.
        IEnumerable<ItemInfo> materials = materialIds.Value.Select(id => ItemInfoExtentions.GetItemInfoById(G.ItemInventory.Inventory, id));
        // Either path reaches ItemEnhance through a posted MessageID_ExecEnhance; a warning only
        // adds a confirmation dialog before it.
        if (model.ContainsImportantToMaterial(baseItem, materials))
        {
          ShowWarningEnhancement(baseItem, materials);
        }
        else
        {
          // Posted to this task, the same route the dialog OK button uses.
          G.taskScheduler.PostMessage(TaskType.ItemEnhance, MessageID_ExecEnhance, null);
        }
        break;
      //強化実行
      case MessageID_ExecEnhance:
        ItemEnhance();
        break;
      //結果表示
      case MessageID_ShowResultPanel:
        CurrentUIState.Value = (int)UIStateType.EnhanceResult;
        taskView.resultPanel.PlayResultAnimation(beforeItem, baseItemInfo, EnhanceResultPanelComponent.UIStateType.LevelUpAnimation);
        break;
      //結果表示
      case MessageID_SkipResultAnimationAndShowResultPanel:
        CurrentUIState.Value = (int)UIStateType.EnhanceResult;
        taskView.resultPanel.SkipAnimationAndShowResult(beforeItem, baseItemInfo);
        break;
      //おすすめの素材選択
      case MessageID_SelectAutoMaterial:
        if (baseItemId != null && baseItemId.Value != 0)
        {
          // Recommendations are drawn from the items currently listed in the material selection
          // panel.
          List<ItemInfo> sourceItems = taskView.selectMaterialPanel.selectMaterialItemList.ItemInfoList.Value;
          materialIds.SetValueAndForceNotify(model.ChoiceRecommendedMaterials(baseItemId.Value, sourceItems));
        }
        break;
    }
    // Always returns null, whichever message was handled.
    return null;
  }

  /// <summary>
  /// ベース又は供給素材に作品重要アイテムが含まれる場合警告を表示する
  /// </summary>
  /// <param name="baseItem"></param>
  /// <param name="materials"></param>
  void ShowWarningEnhancement(ItemInfo baseItem, IEnumerable<ItemInfo> materials)
  {
    // The back action is null, and only OK posts the execute message.
    CommonUITask.ShowBackOkDialog(
      model.GetEnhanceLabelWarning(baseItem, materials),
      null,
      () => { G.taskScheduler.PostMessage(TaskType.ItemEnhance, MessageID_ExecEnhance, null); });
  }


  /// <summary>
  /// 戻るボタンがクリックされた場合
  /// </summary>
  public void SceneBack()
  {
    // BaseSelect leaves the screen for CharacterMenuTask, EnhanceDetail and SelectMaterial each
    // step back one screen, and the animation and result states ignore the back button.
    switch (CurrentUIState.Value)
    {
      //ベースアイテム選択
      case (int)UIStateType.BaseSelect:
        LoadTaskManager.Load(new LoadTask.LoadSetting(this, new CharacterMenuTask(G.UserInfo.leaderJobCode)) { isFadeOut = false });
        break;
      //強化ベースアイテムの選択
      case (int)UIStateType.EnhanceDetail:
        CurrentUIState.Value = (int)UIStateType.BaseSelect;
        break;
      //素材選択
      case (int)UIStateType.SelectMaterial:
        CurrentUIState.Value = (int)UIStateType.EnhanceDetail;
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// 選択している素材アイテムセットで強化を行う
  /// </summary>
  void ItemEnhance()
  {
    ItemEnhanceRequest request = new ItemEnhanceRequest();
    request.BaseItemId = this.baseItemId.Value;
    // ToList copies the ids, so when EnhancedUpdate clears materialIds in place, the request keeps
    // the ids that the response handler reads.
    request.MaterialItemIds = materialIds.Value.Select((id) => { return (id); }).ToList();

    ApiItemEnhance api = new ApiItemEnhance(request);
    // The response handler receives this same ApiItemEnhance and reads its Request and
    // ApiResponse.
    api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.ENHANCE_MATERIALSELECT, ResponseItemEnhance, ErrorItemEnhance);
    WebRequestManager.WebRequest(api);
  }

  /// <summary>
  /// 強化情報を更新
  /// </summary>
  void EnhancedUpdate()
  {
    G.ItemInventory.EnhanceComplete(baseItemId.Value, materialIds.Value);
    // The list is cleared in place, and the same reference is then force-notified, because
    // assigning an unchanged reference would not notify.
    materialIds.Value.Clear();
    materialIds.SetValueAndForceNotify(materialIds.Value);
    taskView.mixBaseItemSelectPanel.UpdateItemList(G.ItemInventory.Inventory, null);
    taskView.selectMaterialPanel.UpdateItemList(G.ItemInventory.Inventory, null);
  }

  /// <summary>
  /// 強化実行レスポンス受けとり
  /// </summary>
  /// <param name="api"></param>
  public void ResponseItemEnhance(LANRIVEX.Api.ApiBase api)
  {
    LANRIVEX.Api.ApiItemEnhance request = (LANRIVEX.Api.ApiItemEnhance)api;
    LANRIVEX.Api.ItemEnhanceRequest requestValues = request.Request;
    G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_UnlockFooterButtonAll, true);
    G.taskScheduler.PostMessage(TaskType.NoTouch, NoTouchTask.MessageID_RemoveTask, false);
    // The price comes from the base item before it is replaced and from the number of materials
    // sent.
    uint soul = ItemTaskUtils.CalcItemEnhancePrice(ItemInfoExtentions.GetItemInfoById(G.ItemInventory.Inventory, (uint)requestValues.BaseItemId), (uint)requestValues.MaterialItemIds.Count);
    G.UserInfo.gold -= soul;
    // Looked up before Replace runs, so this is the pre-enhancement entry that becomes beforeItem.
    ItemInfo baseItem = ItemInfoExtentions.GetItemInfoById(G.ItemInventory.Inventory, (uint)request.Request.BaseItemId);
    ItemInfo newbaseItem = new ItemInfo(request.ApiResponse.Value.Item);
    // Materials must be resolved while they are still in the inventory, before the removal below.
    List<ItemInfo> materials = request.Request.MaterialItemIds.Select(id => ItemInfoExtentions.GetItemInfoById(G.ItemInventory.Inventory, (uint)id)).ToList();
    // Collects the nonzero jewel ids from all materials. For example, materials with jewel ids
    // [0,5] and [0,0] give {5}.
    var deleteJewelIds = materials.Select(material => material.JewelIds.Where(id => id != 0)).Where(material => material.Count() > 0).SelectMany(ids => ids);
    if (deleteJewelIds.Count() > 0)
    {
      //強化で使用するジュエルを所持をチェックした上で削除を行う。
      List<JewelInfo> deleteJewels = new List<JewelInfo>(G.JewelInventory.Inventory.Where(jewel => deleteJewelIds.Any(id => id == jewel.Id)));
      foreach (var jewel in deleteJewels)
      {
        G.JewelInventory.Remove(jewel);
      }
    }
    //素材アイテムを所持リストから削除
    materials.ForEach((item) =>
    {
      G.ItemInventory.Inventory.Remove(item);
    });
    //アイテム情報を差し替え
    G.ItemInventory.Replace(newbaseItem);

    // Set before the state change so the animation and result panels read the before and after
    // items.
    beforeItem = baseItem;
    baseItemInfo = newbaseItem;
    //所持しているゴールドを更新
    G.UserInfo.gold = (uint)request.ApiResponse.Value.Gold;
    //所持リストの情報を更新
    EnhancedUpdate();
    //強化アニメーションを表示
    CurrentUIState.Value = (int)UIStateType.EnhanceAnimation;
    // Opened after the state change, which disables the background through the CurrentUIState
    // subscription.
    taskView.animationPanel.Open(newbaseItem, materials);
  }

  /// <summary>
  /// 強化エラーレスポンス受け取り
  /// </summary>
  /// <param name="api"></param>
  void ErrorItemEnhance(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
  {

  }


  /// <summary>
  /// 強化初期化
  /// </summary>
  void InitializeItemEnhance()
  {
    // Returns the load state machine to its first step.
    loadState = eLOADSTATE.WAITING_REQUEST_INVENTORY;
  }

  /// <summary>
  /// Runs one step per call and returns true only at LOAD_COMPLETE. Waiting states have no case and
  /// return false, so the next frame checks again.
  /// </summary>
  bool loadData()
  {
    switch (loadState)
    {
      //インベントリリクエスト開始
      case eLOADSTATE.WAITING_REQUEST_INVENTORY:
        requestInventory();
        break;
      case eLOADSTATE.WAITING_UI:
        settingUI();
        break;
      //ＵＩ更新
      case eLOADSTATE.UPDATE_UI:
        updateUI();
        break;
      //エラー
      case eLOADSTATE.LOAD_ERROR:
        // Logs and returns false on every call while the state stays LOAD_ERROR.
        TriLogger.Log("load error!!!!!!!!!!!!");
        return false;
      //強化完了
      case eLOADSTATE.LOAD_COMPLETE:
        return true;
    }
    return false;
  }

  /// <summary>
  /// インベントリ取得
  /// </summary>
  void requestInventory()
  {
    // The state changes before the request, so later frames wait instead of requesting again; the
    // callback moves on to WAITING_UI.
    loadState = eLOADSTATE.WAITING_RESPONSE_INVENTORY;
    G.ItemInventory.UpdateInventory((items, type) =>
    {
      loadState = eLOADSTATE.WAITING_UI;
    });
  }

  /// <summary>
  /// create ui 
  /// </summary>
  void settingUI()
  {
    G.taskScheduler.PostMessage(TaskType.Background, BackgroundTask.MessageID_FadeIn, null);
    //ヘッダー、フッター設定
    var setting = new HeaderFooterTask.HeaderFooterSetting(this, true, true, () => { SceneBack();});
    LANRIVEX.Task.HeaderFooterTask.SetTask(setting);
    G.taskScheduler.PostMessage(TaskType.Background, BackgroundTask.MessageID_FadeIn, null);
    //ロード状態
    loadState = eLOADSTATE.WAITING_ITEMLIST;
    taskView.CreateUI(() => { loadState = eLOADSTATE.UPDATE_UI; });
  }

  void updateUI()
  {
    // A preset base item goes through MessageID_SetEnhanceBase to open EnhanceDetail. Otherwise
    // BaseSelect is forced, because CurrentUIState already holds 0, which equals BaseSelect, and a
    // plain assignment would not notify.
    if (baseItemId.Value != 0)
    {
      G.taskScheduler.SendMessage(TaskType.ItemEnhance, MessageID_SetEnhanceBase, baseItemId.Value);
    }
    else
    {
      CurrentUIState.SetValueAndForceNotify((int)UIStateType.BaseSelect);
    }
    loadState = eLOADSTATE.LOAD_COMPLETE;
    // Releases the loading display with the flag saved in OnAddTask.
    LoadingUIFlag = LoadingUITask.Hide(LoadingUIFlag);
  }
}
