/*
 * Drives the item enhancement screen. It builds three root panels through a UIManager and
 * instantiates the sub-panel prefabs under the first one. It attaches component scripts to those
 * prefabs and maps each animation enum value to a tween object. Other code reports task-state
 * changes, and the view answers by playing tweens and toggling input-blocking colliders. User
 * actions go back as messages to the task scheduler. Initialize must run before CreateUI. Two
 * fields persist between calls and are read by the sort and state-change methods: the inventory
 * list and the current enhance slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.ItemUI;
using NY.Skill.SkillTooltip;
using LANRIVEX.UITemplate.Panel;
using LANRIVEX.UITemplate.Controller;

public class OldItemEnhanceTaskView
{
	#region Animation

	/// <summary>
	/// Keys for uiAnimations; InitializeAnimations binds each member to one tween, and
	/// PlayAnimation ignores any key that was never added.
	/// </summary>
	public enum EnhanceTaskAnimationType
	{
		InItemList,
		OutItemList,
		InEnhanceDetail,
		BackEnhanceDetail,
		InSelectMaterials,
		BackSelectMaterials,
		InSkillDetail,
		BackSkillDetail,
		StartEnhanceAnimation,
		SkipEnhanceAnimation,
		ItemLevelUp,
		SkillLevelUp,
		ConfirmContinue,
		FinishCurrentEnhance,
		ContinueCurrentEnhancen,
		OpenWarningDialog,
		CloseWarningDialog,
	}

	/// <summary>
	/// Filled only in InitializeAnimations. The same instance goes to the skill-detail and result
	/// components while it is still empty, because CreateUI adds the entries afterwards, so those
	/// components find entries only when they look them up after CreateUI returns.
	/// </summary>
	Dictionary<EnhanceTaskAnimationType, Art_UIPlayTweens> uiAnimations = new Dictionary<EnhanceTaskAnimationType, Art_UIPlayTweens>();

	#endregion

	#region UI

	// 基底UI管理
	UIManager uiManager;

	// 所持アイテム一覧
	List<ItemInfo> InventoryItemInfoList;
	// 表示中素材アイテム一覧
	public List<ItemInfo> DisplayMaterialItems { get { return materialSelectItemList.ItemInfoList; } }

	// Pnl_ItemEnhance（強化画面UIパネル）
	ushort pnl_ItemEnhance;
	// Pnl_CompositionResult（強化演出パネル）
	ushort pnl_CompositionResult;
	// pnl_SkipButton（演出スキップボタン用パネル）
	ushort pnl_SkipButton;

	/// <summary>
	/// Stays null until CreateUI runs; OnUpdateInventoryItemInfos uses that null check to decide
	/// whether any list exists to refresh.
	/// </summary>
	MixBaseItemSelectPanel mixBaseItemSelectPanel;//Pnl_01_ItemList_PU Pnl_01_ItemList
	ItemEnhanceDetailComponent enhanceDetail;//Pnl_02_AddDetail_PU Pnl_01_AddDetail
	MaterialSelectItemListComponent materialSelectItemList;//Pnl_03_MaterialList_PU Pnl_03_MaterialList
	ItemEnhanceSkillDetailComponent skillDetailDialog;//Pnl_04_SkillDetail_PU Pnl_04_SkillDetail
	ItemEnhanceResultComponent enhanceResultDialog;//Pnl_05_LevelUpResult_PU Pnl_05_LevelUpResult
	ItemEnhanceWarningDialogComponent enhanceWarningDialog;//Pnl_06_ModalWindow_PU Pnl_06_ModalWindow

	/// <summary>
	/// Each property calls Resources.Load on every read rather than caching; each Initialize method
	/// reads its prefab once.
	/// </summary>
	GameObject ItemListPrefab { get { return Resources.Load("UI/Common/Component/pre_Pnl_01_ItemList_PU") as GameObject; } }
	GameObject AddDetailPrefab { get { return Resources.Load("UI/Common/Component/pre_Pnl_02_AddDetail_PU") as GameObject; } }
	GameObject MaterialListPrefab { get { return Resources.Load("UI/Common/Component/pre_Pnl_03_MaterialList_PU") as GameObject; } }
	GameObject SkillDetailPrefab { get { return Resources.Load("UI/Common/Component/pre_Pnl_04_SkillDetail_PU") as GameObject; } }
	GameObject LevelUpResultPrefab { get { return Resources.Load("UI/Common/Component/pre_Pnl_05_LevelUpResult_PU") as GameObject; } }//上位レベルアップ演出オブジェクト(NGUI+UMG)
	GameObject WarningWindowPrefab { get { return Resources.Load("UI/Common/Component/pre_Pnl_06_ModalWindow_PU") as GameObject; } }
	GameObject EnhanceAnimationPrefab { get { return Resources.Load("UiMovie/UiMovie_Mix/UiMovie_Mix") as GameObject; } }//上位レベルアップ演出オブジェクト(CRas)
	#endregion

	/// <summary>
	/// Set only by OnUpdateEnhanceSlot and null until its first call; SortUpdateMaterialListByClass
	/// branches on it.
	/// </summary>
	ItemEnhanceData currentItemEnhanceData;

	#region Initialize

	/// <summary>
	/// Must precede CreateUI, since every panel lookup in this class goes through uiManager.
	/// </summary>
	public void Initialize()
	{
		uiManager = new UIManager();
	}

	/// <summary>
	/// The three root panels are added first because every sub-panel is parented under a child of
	/// pnl_ItemEnhance. InitializeAnimations comes after the sub-panels because it reads
	/// mixBaseItemSelectPanel.animations. The inventory fill comes last, and onComplete is handed
	/// on to the base item list's update.
	/// </summary>
	public void CreateUI(Action onComplete)
	{
		pnl_ItemEnhance = uiManager.addPanel("UI/Common/Component/pre_Pnl_PowerUp_MIX");
		pnl_CompositionResult = uiManager.addPanel("UI/Common/Component/pre_Pnl_compositionResult");
		pnl_SkipButton = uiManager.addPanel(CommonSkipButtonPanelComponent.PrefabPath);

		InitializeItemListUI();
		InitializeEnhanceDetailUI();
		InitializeSelectMaterialUI();
		InitializeSkillDetailUI();
		InitializeEnhanceResult();
		InitializeWarningDialog();

		InitializeAnimations();
		InitializeInventoryUI(onComplete);
	}

	/// <summary>
	/// Loads its prefab from the path MixBaseItemSelectPanel provides, not from the ItemListPrefab
	/// property. It then adds the panel script to the same object that carries
	/// UITemplateItemListPanelComponent.
	/// </summary>
	void InitializeItemListUI()
	{
		var ItemListPrefab = Resources.Load(MixBaseItemSelectPanel.GetPrefabPath) as GameObject;
		var ItemListPanel = NGUITools.AddChild(uiManager.getTransform(pnl_ItemEnhance, "Pnl_01_ItemList_PU").gameObject, ItemListPrefab);

		var templatePanel = ItemListPanel.GetComponent<UITemplateItemListPanelComponent>();
		mixBaseItemSelectPanel = templatePanel.gameObject.AddComponent<MixBaseItemSelectPanel>();
		mixBaseItemSelectPanel.Initialize(true, null);
	}

	/// <summary>
	/// Instantiates the prefab under the named child of pnl_ItemEnhance and gives it a 640 by 961
	/// BoxCollider that starts disabled. OnChangeTaskState later fetches this collider by type and
	/// switches it on or off per state, so every panel built here gets exactly one.
	/// </summary>
	GameObject InitializeComponent(string path, GameObject prefab)
	{
		var panel = NGUITools.AddChild(uiManager.getTransform(pnl_ItemEnhance, path).gameObject, prefab);

		var boxCollider = panel.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(640f, 961f, 0f);
		boxCollider.enabled = false;

		return panel;
	}

	void InitializeEnhanceDetailUI()
	{
		enhanceDetail = InitializeComponent("Pnl_02_AddDetail_PU", AddDetailPrefab).AddComponent<ItemEnhanceDetailComponent>();
	}

	/// <summary>
	/// The scroll view, bar, grid and popup are found by fixed child paths, so those paths must
	/// match the prefab hierarchy. The sort button receives the same grid the material list was
	/// given.
	/// </summary>
	void InitializeSelectMaterialUI()
	{
		var panel = InitializeComponent("Pnl_03_MaterialList_PU", MaterialListPrefab);
		materialSelectItemList = panel.AddComponent<MaterialSelectItemListComponent>();

		var scrollView = panel.FindChild("Grp_Bottom_Anim/Spr_icon_list_frame/Pnl_icon_list").GetComponent<UIScrollView>();
		var scrollBar = panel.FindChild("Grp_Bottom_Anim/Spr_icon_list_frame/Grp_ScrollBar").GetComponent<UIScrollBar>();
		var grid = scrollView.gameObject.FindChild("Grp_icons").GetComponent<UIGrid>();
		materialSelectItemList.Initialize(scrollView, scrollBar, grid);

		var popupObj = panel.FindChild("Grp_Bottom_Anim/Pnl_PopupList/Grp_PopupList");
		var component = popupObj.gameObject.AddComponent<ItemInventorySortButton>();
		component.Initialize(popupObj.GetComponent<UIPopupList>(), grid, null);
	}

	void InitializeSkillDetailUI()
	{
		skillDetailDialog = InitializeComponent("Pnl_04_SkillDetail_PU", SkillDetailPrefab).AddComponent<ItemEnhanceSkillDetailComponent>();
		skillDetailDialog.Initialize(uiAnimations);
	}

	/// <summary>
	/// The result dialog controls two other root panels as well as its own. Controllers are added
	/// onto the roots of the composition-result and skip-button panels and passed in with the
	/// shared animation dictionary.
	/// </summary>
	void InitializeEnhanceResult()
	{
		var panel = InitializeComponent("Pnl_05_LevelUpResult_PU", LevelUpResultPrefab);
		enhanceResultDialog = panel.AddComponent<ItemEnhanceResultComponent>();

		var resultController = uiManager.getTransform(pnl_CompositionResult).gameObject.AddComponent<UICompositionResultController>();
		var skipController = uiManager.getTransform(pnl_SkipButton).gameObject.AddComponent<CommonSkipButtonPanelComponent>();
		enhanceResultDialog.Initialize(uiAnimations, resultController, skipController);
	}

	/// <summary>
	/// The first callback posts CloseWarning and the second posts Cancel. Both go to the
	/// itemEnhance task, which decides what follows; the dialog itself changes no state.
	/// </summary>
	void InitializeWarningDialog()
	{
		enhanceWarningDialog = InitializeComponent("Pnl_06_ModalWindow_PU", WarningWindowPrefab).AddComponent<ItemEnhanceWarningDialogComponent>();
		enhanceWarningDialog.Initialize(() =>
		{
			G.taskScheduler.PostMessage(TaskType.itemEnhance, (ushort)OldItemEnhanceTaskMessageType.CloseWarning);
		}, () =>
		{
			G.taskScheduler.PostMessage(TaskType.itemEnhance, (ushort)OldItemEnhanceTaskMessageType.Cancel);
		});
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so this may run only once per view; each tween is
	/// looked up by a fixed child path under pnl_ItemEnhance.
	/// </summary>
	void InitializeAnimations()
	{
		uiAnimations.Add(EnhanceTaskAnimationType.InItemList, mixBaseItemSelectPanel.animations[MixBaseItemSelectPanel.AnimationType.Open]);
		uiAnimations.Add(EnhanceTaskAnimationType.OutItemList, mixBaseItemSelectPanel.animations[MixBaseItemSelectPanel.AnimationType.Close]);

		uiAnimations.Add(EnhanceTaskAnimationType.InEnhanceDetail, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Pnl_02_Open(10)").GetComponent<Art_UIPlayTweens>());
		uiAnimations.Add(EnhanceTaskAnimationType.BackEnhanceDetail, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Pnl_02_Close(20)").GetComponent<Art_UIPlayTweens>());

		uiAnimations.Add(EnhanceTaskAnimationType.InSelectMaterials, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Pnl_03_Open(30)").GetComponent<Art_UIPlayTweens>());
		uiAnimations.Add(EnhanceTaskAnimationType.BackSelectMaterials, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Pnl_03_Close(40)").GetComponent<Art_UIPlayTweens>());

		uiAnimations.Add(EnhanceTaskAnimationType.InSkillDetail, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Pnl_04_Open(50)").GetComponent<Art_UIPlayTweens>());
		uiAnimations.Add(EnhanceTaskAnimationType.BackSkillDetail, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Pnl_04_Cliose(60)").GetComponent<Art_UIPlayTweens>());

		uiAnimations.Add(EnhanceTaskAnimationType.StartEnhanceAnimation, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Anim_Mix_Start(70)").GetComponent<Art_UIPlayTweens>());
		uiAnimations.Add(EnhanceTaskAnimationType.SkipEnhanceAnimation, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Anim_Mix_Skip(80)").GetComponent<Art_UIPlayTweens>());
		uiAnimations.Add(EnhanceTaskAnimationType.ItemLevelUp, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Anim_LevelUp_Start(90)").GetComponent<Art_UIPlayTweens>());
		uiAnimations.Add(EnhanceTaskAnimationType.SkillLevelUp, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Anim_SkillLevelUp_Start(100)").GetComponent<Art_UIPlayTweens>());
		uiAnimations.Add(EnhanceTaskAnimationType.ConfirmContinue, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Anim_Skip(110)").GetComponent<Art_UIPlayTweens>());

		uiAnimations.Add(EnhanceTaskAnimationType.FinishCurrentEnhance, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Pnl_05_mix_end(120)").GetComponent<Art_UIPlayTweens>());
		uiAnimations.Add(EnhanceTaskAnimationType.ContinueCurrentEnhancen, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Pnl_05_mix_continue(130)").GetComponent<Art_UIPlayTweens>());

		uiAnimations.Add(EnhanceTaskAnimationType.OpenWarningDialog, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Pnl_06_Open(140)").GetComponent<Art_UIPlayTweens>());
		uiAnimations.Add(EnhanceTaskAnimationType.CloseWarningDialog, uiManager.getTransform(pnl_ItemEnhance, "PlayTweens/Pnl_06_Close(150)").GetComponent<Art_UIPlayTweens>());
	}

	public void PlayAnimation(EnhanceTaskAnimationType type)
	{
		if (uiAnimations.ContainsKey(type))
		{
			uiAnimations[type].Play();
		}
	}

	/// <summary>
	/// Finish is posted to the result task before cleanUp, while this view's panels still exist.
	/// </summary>
	public void Release()
	{
		G.taskScheduler.PostMessage(TaskType.itemEnhanceResult, (ushort)ItemEnhanceResultTaskMessageType.Finish);
		uiManager.cleanUp();
	}
	#endregion

	#region MessageCallback
	/// <summary>
	/// 受け取ったアイテム一覧の更新
	/// </summary>
	public void OnUpdateInventoryItemInfos(List<ItemInfo> items)
	{
		// The list is kept even when no UI exists yet, and CreateUI later fills both lists from it
		// through InitializeInventoryUI.
		InventoryItemInfoList = items;
		if (mixBaseItemSelectPanel != null)
		{
			UpdateInventoryUI();
		}
	}

	/// <summary>
	/// 所持アイテムの初期化更新
	/// </summary>
	public void InitializeInventoryUI(Action onComplete)
	{
		// Both lists start with eCLASS.NONE as their sort class, and only the base list gets the
		// completion callback.
		var sortClassCode = eCLASS.NONE;
		mixBaseItemSelectPanel.UpdateItemList(InventoryItemInfoList, sortClassCode, onComplete);
		materialSelectItemList.UpdateItemList(InventoryItemInfoList, sortClassCode);
	}

	/// <summary>
	/// 所持アイテムグリッドの更新
	/// </summary>
	public void UpdateInventoryUI()
	{
		// Resets both lists to eCLASS.NONE, discarding any sort the user picked.
		SortUpdateBaseSelectByClass(eCLASS.NONE);
		SortUpdateMaterialListByClass(eCLASS.NONE);
	}

	/// <summary>
	/// ソートして基底素材一覧の更新
	/// </summary>
	/// <param name="classcode"></param>
	public void SortUpdateBaseSelectByClass(eCLASS classcode)
	{
		mixBaseItemSelectPanel.UpdateItemList(InventoryItemInfoList, classcode);
	}

	/// <summary>
	/// ソートして素材選択一覧の更新
	/// </summary>
	/// <param name="classcode"></param>
	public void SortUpdateMaterialListByClass(eCLASS classcode)
	{
		// Once an enhance slot exists, the check marks are placed again on its MaterialIds after
		// the list is rebuilt. Before any slot exists there are no marks to place.
		if (currentItemEnhanceData != null)
		{
			materialSelectItemList.UpdateItemList(InventoryItemInfoList, classcode);
			materialSelectItemList.RepositionCheckMarks(currentItemEnhanceData.MaterialIds);
		}
		else
		{
			materialSelectItemList.UpdateItemList(InventoryItemInfoList, classcode);
		}
	}

	/// <summary>
	/// 強化実行成功時の演出再生
	/// </summary>
	/// <param name="before">強化前のアイテム情報</param>
	/// <param name="after">強化後のアイテム情報</param>
	/// <param name="materials">強化前の素材アイテム情報</param>
	public void PlayEnhancedResultAnimation(ItemInfo before, ItemInfo after, List<ItemInfo> materials)
	{
		enhanceResultDialog.Play(before, after, materials);
	}

	/// <summary>
	/// 強化詳細情報の更新
	/// </summary>
	public void OnUpdateEnhanceSlot(ulong baseItemId, List<ulong> materialIds)
	{
		// A new instance is created on every call. A null materialIds becomes an empty list in the
		// constructor, so later code can read MaterialIds without a null check.
		currentItemEnhanceData = new ItemEnhanceData(baseItemId, materialIds);

		enhanceDetail.UpdateDetail(currentItemEnhanceData);
		materialSelectItemList.UpdateDetail(currentItemEnhanceData);
	}
	#endregion

	#region MessageSender
	public void OnReturnButton ()
	{
		G.taskScheduler.PostMessage(TaskType.itemEnhance, (ushort)OldItemEnhanceTaskMessageType.Return);
	}
	#endregion

	#region Change TaskState

	// ステート変更アニメーション
	public void OnChangeTaskState(int beforeState, int currentState) {
		// The new state picks which branch runs; the two checks after the chain then add effects
		// for specific transitions. Example: from InEnhanceResult to InEnhanceDetailConfirm, the
		// detail collider is enabled, the result collider disabled and ContinueCurrentEnhancen
		// played. The final check then posts the side-menu and header messages.
		if (currentState == (int)OldItemEnhanceTaskViewState.InItemList) {//ベースアイテム選択中

			G.taskScheduler.PostMessage(TaskType.itemEnhance, (ushort)OldItemEnhanceTaskMessageType.RequestInventory);

		} else if (currentState == (int)OldItemEnhanceTaskViewState.InEnhanceDetail) {//強化アイテムの選択中

			enhanceDetail.GetComponent<BoxCollider>().enabled = false;

			if (beforeState == (int)OldItemEnhanceTaskViewState.InEnhanceResult && currentState == (int)OldItemEnhanceTaskViewState.InEnhanceDetail) {//強化演出スキップ

				enhanceResultDialog.GetComponent<BoxCollider>().enabled = false;
				enhanceDetail.GetComponent<BoxCollider>().enabled = false;
				PlayAnimation(EnhanceTaskAnimationType.FinishCurrentEnhance);

			} else {//強化のアイテム選択から戻ってたとき

				PlayAnimation(EnhanceTaskAnimationType.InItemList);
				PlayAnimation(EnhanceTaskAnimationType.BackEnhanceDetail);
			}

		} else if (currentState == (int)OldItemEnhanceTaskViewState.InEnhanceDetailConfirm) {//アイテム選択中

			enhanceDetail.GetComponent<BoxCollider>().enabled = true;

			if (beforeState == (int)OldItemEnhanceTaskViewState.InEnhanceResult && currentState == (int)OldItemEnhanceTaskViewState.InEnhanceDetailConfirm) {//演出で選択追加

				enhanceResultDialog.GetComponent<BoxCollider>().enabled = false;
				PlayAnimation(EnhanceTaskAnimationType.ContinueCurrentEnhancen);

			} else {//アイテム選択画面から

				PlayAnimation(EnhanceTaskAnimationType.OutItemList);
				PlayAnimation(EnhanceTaskAnimationType.InEnhanceDetail);
			}

		} else if (currentState == (int)OldItemEnhanceTaskViewState.InSelectMaterials) {//素材選択中

			materialSelectItemList.GetComponent<BoxCollider>().enabled = true;
			PlayAnimation(EnhanceTaskAnimationType.InSelectMaterials);
			// Rebuilds using the list's own current sort code, so a sort chosen earlier survives
			// reopening the material list.
			SortUpdateMaterialListByClass(materialSelectItemList.currentSortClassCode);

		} else if (currentState == (int)OldItemEnhanceTaskViewState.InEnhanceResult) {//結果表示中

			enhanceResultDialog.GetComponent<BoxCollider>().enabled = true;
		}

		// Runs after the chain. For InSelectMaterials to InEnhanceDetailConfirm, the else branch
		// above has already played OutItemList and InEnhanceDetail before this closes the material
		// list and redraws its marks.
		if (beforeState == (int)OldItemEnhanceTaskViewState.InSelectMaterials && currentState == (int)OldItemEnhanceTaskViewState.InEnhanceDetailConfirm) {//強化素材選択から戻ったとき

			materialSelectItemList.GetComponent<BoxCollider>().enabled = false;
			PlayAnimation(EnhanceTaskAnimationType.BackSelectMaterials);
			materialSelectItemList.RepositionCheckMarks(currentItemEnhanceData.MaterialIds);

		}

		//はじめてアイテム選択をしたとき
		if (beforeState == (int)OldItemEnhanceTaskViewState.InItemList && currentState == (int)OldItemEnhanceTaskViewState.InEnhanceDetail) {
			PlayAnimation(EnhanceTaskAnimationType.InItemList);
		}
		// Any exit from the result state posts ShowSideMenu with false to the dialog task and Show
		// with true to the header task.
		if (beforeState == (int)OldItemEnhanceTaskViewState.InEnhanceResult) {
			G.taskScheduler.PostMessage(TaskType.changeDialog, (ushort)ChangeDialogTaskMessageType.ShowSideMenu, false);
			G.taskScheduler.PostMessage(TaskType.commonHeader, (ushort)CommonHeaderTaskMessageType.Show, true);
		}
	}
	#endregion

	#region Dialog

	/// <summary>
	/// The text is set before the open tween plays, so the dialog appears with its new message.
	/// </summary>
	public void OpenWarningnEnhance(string text)
	{
		enhanceWarningDialog.SetDialog(text);
		PlayAnimation(EnhanceTaskAnimationType.OpenWarningDialog);
	}

	public void CloseWarningEnhance()
	{
		PlayAnimation(EnhanceTaskAnimationType.CloseWarningDialog);
	}

	/// <summary>
	/// A temporary Item is built from the master id to read skill1, and the level comes from the
	/// owned item info. Only number 1 opens the dialog; any other value does nothing.
	/// </summary>
	public void ShowSkillDetail(ItemInfo baseItemInfo, byte number)
	{
		var tempItem = new Item(baseItemInfo.MasterItemId);

		if (number == 1)
			skillDetailDialog.Show(new Skill(tempItem.skill1), baseItemInfo.Skill1Lv);
	}
	#endregion
}

/// <summary>
/// Pairs one base item id with its material ids; the constructor guarantees MaterialIds is never
/// null.
/// </summary>
public class ItemEnhanceData
{
	public ulong BaseItemId { get; private set; }
	public List<ulong> MaterialIds { get; private set; }

	public ItemEnhanceData(ulong baseItemId, List<ulong> materialIds)
	{
		BaseItemId = baseItemId;
		MaterialIds = materialIds ?? new List<ulong>();
	}
}
