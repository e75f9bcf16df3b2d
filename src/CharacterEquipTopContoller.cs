/*
 * Runs the character equipment screen. It builds a top panel and three child controllers
 * (equipment sets, equipment selection list, equipment detail), links their callbacks, and routes
 * tab switches, class changes and the back button between them. OnInitialize must run before
 * MakeUI, which reads equipmentSetController, and MakeUI before Open, which uses topComponent.
 * Equipment changes go through CharacterUtil with the class and slot held by the selection
 * controller; when one finishes, the current class's equipment is redrawn and both child panels
 * close. When the set controller reports a change, the character list is fetched again and the
 * global equipment info replaced before returning to top.
 */
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Utils;
using System;
using System.Collections.Generic;
using UniLinq;
using UniRx;
using UnityEngine;
using Equipment = LANRIVEX.Utils.Equipment;

public class CharacterEquipTopContoller
{
    /// <summary>
    /// Class shared by nearly every method; the constructor always overwrites the KNIGHT default,
    /// and OnClassChange or Initialize replace it later.
    /// </summary>
    public eCLASS currentClass = eCLASS.KNIGHT;
    private const string topPrefabName = "UI/Common/Component/pre_Pnl_Chatacter-Equip";

    UIManager uiManager;
    ushort pnlEquipTopId;
    CharacterEquipTopComponent topComponent;
    CharacterEquipSetController equipmentSetController;
    CharacterEquipSelectEquipChangeController selectEquipController;
    CharacterEquipChangeEquipDetailController changeDetailController;
    /// <summary>
    /// Tab handed to InitializeTab each time Open runs; this class never assigns it, so it holds
    /// whatever a caller set or the enum's default.
    /// </summary>
    public CharacterEquipTopComponent.eTAB currnetTab;

    public CharacterEquipTopContoller(eCLASS classcode)
    {
        currentClass = classcode;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void OnInitialize()
    {
        equipmentSetController = new CharacterEquipSetController();
        equipmentSetController.OnInitialize();
        // These callbacks route set-list refreshes and equipment changes from the set controller
        // back into this class, where currentClass is known.
        equipmentSetController.OnUpdateEquipmentSet = UpdateEquipmentSetTabItem;
        equipmentSetController.OnCharacterEquipChange = OnCharacterEquipUpdate;

        selectEquipController = new CharacterEquipSelectEquipChangeController();
        selectEquipController.OnInitialize();

        changeDetailController = new CharacterEquipChangeEquipDetailController();
        changeDetailController.OnInitialize();
    }

    public void MakeUI()
    {
        uiManager = new UIManager();
        pnlEquipTopId = uiManager.addPanel(topPrefabName);
        topComponent = uiManager.getTransform(pnlEquipTopId).gameObject.AddComponent<CharacterEquipTopComponent>();

        topComponent.OnSwitchTab = OnSwitchTab;
        // Edit requests skip this class and go straight to the set controller, so OnInitialize
        // must already have created it.
        topComponent.OnEditEquipSet = equipmentSetController.OnEditEquipSet;
        topComponent.OnClassChange = OnClassChange;

        equipmentSetController.MakeUI();
        selectEquipController.MakeUI();
        changeDetailController.MakeUI();

        // Each emission redraws models, total power and active class for whatever currentClass is
        // at that moment; AddTo disposes the subscription when topComponent is destroyed.
        G.rpCharactersEquipmentInfo.Subscribe(characters => {
            G.cachedObjectManager.RefreshMyCharacterModels();
            ItemBattleStatus battleStatus = G.UserInfo.CharacterBattleStatus(currentClass);
            topComponent.SetMyCharacterModels(G.cachedObjectManager.MyCharacters, currentClass);
            topComponent.UpdateCurrentTotalPower(battleStatus, currentClass);
            topComponent.SwitchActiveClass(currentClass);
        }).AddTo(topComponent);
    }

    /// <summary>
    /// UIの開始
    /// </summary>
    public void Open()
    {
        // The tab is set first, then Initialize fixes the class and set list, so the panel shows
        // up to date when opened.
        topComponent.InitializeTab(currnetTab);
        Initialize(currentClass);
        topComponent.Open();
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    public void OnLateUpdate()
    {
    }

    /// <summary>
    /// UIの終了
    /// </summary>
    public void Close()
    {
        topComponent.Close();
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public void OnFinalize()
    {
        // Character models are restored before the child controllers finish, and the UI manager is
        // cleaned up last, after everything that may still use its panels.
        G.cachedObjectManager.RecoveryMyCharacterModel();
        equipmentSetController.OnFinalize();
        selectEquipController.OnFinalize();
        changeDetailController.OnFinalize();
        uiManager.cleanUp();
    }

    void OnSwitchTab(CharacterEquipTopComponent.eTAB tab)
    {
        // MAIN, SUB and GEM share the jewel refresh, SET rebuilds the set list, and any other tab
        // does nothing.
        switch (tab)
        {
            case CharacterEquipTopComponent.eTAB.MAIN:
            case CharacterEquipTopComponent.eTAB.SUB:
            case CharacterEquipTopComponent.eTAB.GEM:
                RefreshCurrentJewels();
                break;

            case CharacterEquipTopComponent.eTAB.SET:
                UpdateEquipmentSetTabItem();
                break;
        }
    }

#region GP_CH_03

    /// <summary>
    /// 初期化
    /// </summary>
    void Initialize(eCLASS activeClass)
    {
        // Unlike OnClassChange, this uses SetupActiveClass and sends no message to the task
        // scheduler.
        currentClass = activeClass;
        UpdateEquipmentSetTabItem();

        if (topComponent != null)
        {
            topComponent.SetupActiveClass(activeClass);
        }
    }

    void OnClassChange(eCLASS activeClass)
    {
        currentClass = activeClass;
        UpdateEquipmentSetTabItem();

        if (topComponent != null)
        {
            topComponent.SwitchActiveClass(activeClass);
        }
        // Tells the CharacterEquipTask about the new class so it can act on the change.
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.CharacterEquipTask, LANRIVEX.Task.CharacterEquipTask.MessageID_ChangeCurrentClass, currentClass);
    }

#endregion

#region GP_CH_11

    /// <summary>
    /// 装備設定リスト取得成功時
    /// </summary>
    /// <param name="equipmentSetList">装備設定リスト</param>
    public void OnUpdateEquipmentSetList(List<EquipmentSet> equipmentSetList) {
        equipmentSetController.OnUpdateEquipmentSetList(equipmentSetList);
    }

    /// <summary>
    /// 装備設定リストの更新
    /// </summary>
    void UpdateEquipmentSetTabItem()
    {
        // Skipped until MakeUI has created topComponent, since the set controller can call this
        // through its callback.
        if (topComponent != null)
        {
            var battleStatus = G.UserInfo.CharacterBattleStatus(currentClass);
            topComponent.OnUpdateEquipmentSetList(battleStatus, equipmentSetController.GetClassEquipmentSetList(currentClass));
        }
    }

#endregion

#region 宝石

    /// <summary>
    /// 宝石情報が変わったときの処理
    /// </summary>
    /// <param name="jewels">宝石情報</param>
    public void OnUpdateJewels(List<JewelInfo> jewels) {
    }

    /// <summary>
    /// 選択中の宝石を更新
    /// </summary>
    void RefreshCurrentJewels()
    {
    }

#endregion

#region 装備変更系処理

    /// <summary>
    /// キャラクターの装備情報が更新されたときの処理
    /// </summary>
    void OnCharacterEquipUpdate() {
        ApiCharacterList apiCharacterList = new ApiCharacterList();
        apiCharacterList.Initialize(
            ApiErrorConfig.eSCREENID.EQUIP_TOP,
            OnCompleteApiCharacterList,
            OnErrorApiCharacterList);
        WebRequestManager.WebRequest(apiCharacterList);
    }

    void OnCompleteApiCharacterList(ApiBase data) {
        var apiData = (ApiCharacterList)data;
        var characters = apiData.ApiResponse.Value.Characters;
        // Replaces the whole global list, one CharacterInfoForEquipment per character in the
        // response.
        G.charactersEquipmentInfo =
            characters.Select(character => new CharacterInfoForEquipment(character))
            .ToList();

        GotoTop();
    }

    /// <summary>
    /// A failed request also returns to top; the chosen error action is ignored and the old
    /// equipment info is kept.
    /// </summary>
    void OnErrorApiCharacterList(ApiBase data, ApiErrorConfig.eACTION selecedAction) {
        GotoTop();
    }


#endregion

    /// <summary>
    /// 戻るボタンのタップ処理
    /// </summary>
    /// <returns>用途なし</returns>
    public bool OnClickBackButton()
    {
        // Back steps down one layer at a time: from the detail panel it reopens the selection list
        // with the same item and slot, from the list it only closes it, otherwise the set
        // controller decides; true means this class handled it.
        if (changeDetailController.IsEnable)
        {
            changeDetailController.Close();
            OpenEquipChangeList(selectEquipController.CurrentEquipmentItemInfo, selectEquipController.SelectedRegionSlot);
            return true;
        }
        if (selectEquipController.IsEnable)
        {
            selectEquipController.Close();
            return true;
        }
        return equipmentSetController.OnClickBackButton();
    }

    /// <summary>
    /// トップまで戻る
    /// </summary>
    public void GotoTop()
    {
        equipmentSetController.GotoTop();
    }

    /// <summary>
    /// キャラクター装備を更新する
    /// </summary>
    public void UpdateCharacterEquipment()
    {
        // Matches by class code as a byte; if no entry matches, null is passed on to the
        // component.
        var characterEquipmentInfo = G.charactersEquipmentInfo.FirstOrDefault(item => item.ClassCode == (byte)currentClass);
        topComponent.OnUpdateCurrentEquipment(characterEquipmentInfo);
    }

    /// <summary>
    /// 装備物選択リストを開く
    /// </summary>
    /// <param name="iteminfo">選択中の装備物情報</param>
    /// <param name="regionSlot">装備部位</param>
    public void OpenEquipChangeList(ItemInfo iteminfo, Equipment.RegionSlot regionSlot)
    {
        selectEquipController.Open(iteminfo, regionSlot, currentClass);
    }

    /// <summary>
    /// 装備物情報詳細を開く
    /// </summary>
    /// <param name="iteminfo">選択中の装備物</param>
    public void OpenChangeDetail(ItemInfo iteminfo)
    {
        selectEquipController.Close();
        // The slot is read from the selection controller after it has closed, so Close must leave
        // SelectedRegionSlot in place.
        changeDetailController.Open(iteminfo, selectEquipController.SelectedRegionSlot, currentClass);
    }

    /// <summary>
    /// 装備変更API
    /// </summary>
    public void ApiChangeEquipment()
    {
        // With no item chosen in the detail panel, id 0 is sent for the slot.
        CharacterUtil.ApiChangeEquipment(selectEquipController.CurrentClassCode, selectEquipController.SelectedRegionSlot, 
            changeDetailController.SelectedEquipmentItemInfo == null ? 0 : changeDetailController.SelectedEquipmentItemInfo.Id, OnChangeEquipFinish);
    }

    /// <summary>
    /// 装備変更API
    /// GP-CH_2
    /// </summary>
    /// <param name="afterItemId">変更後アイテムId</param>
    public void ApiChangeEquipment(ulong afterItemId)
    {
        CharacterUtil.ApiChangeEquipment(selectEquipController.CurrentClassCode, selectEquipController.SelectedRegionSlot, afterItemId, OnChangeEquipFinish);
    }

    /// <summary>
    /// 装備変更完了時の処理
    /// </summary>
    void OnChangeEquipFinish()
    {
        // Equipment is redrawn before both panels close, so the top view is current once it shows
        // again.
        UpdateCharacterEquipment();
        selectEquipController.Close();
        changeDetailController.Close();
    }
}
