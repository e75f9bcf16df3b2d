/*
 * Material selection panel that wraps the item list component. It binds the auto-recommend,
 * cancel-all and done buttons plus the open and close tweens. It forwards list updates and
 * check-mark placement to the list, and reports choices to the enhance task through posted
 * messages. Open plays its tween and passes the base item and current materials down; Done posts
 * the list's selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.ItemUI;

public class SelectEnhancementMaterialPanelComponent : GameObjectListComponentBase, IItemListPanelComponent, IItemEnhanceStatePanelComponent
{
	public enum AnimationType
	{
		Open,
		Close
	}

	public SelectEnhancementMaterialItemListPanelComponent selectMaterialItemList;
	private ulong currentBaseItemId;
	private UIButton CanselSelectedMaterialAllButton;
	private UIButton DoneButton;
	private UIButton SelectAutoRecommendMaterialButton;
	/// <summary>
	/// Open and Close read their tweens by indexer, so tween0 and tween1 must both exist or those
	/// calls throw.
	/// </summary>
	public Dictionary<AnimationType, Art_UIPlayTweens> animations = new Dictionary<AnimationType, Art_UIPlayTweens>();

	public static string PrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Pnl_PowerUpMix_materialList";
		}
	}

	public eCLASS CurrentSortClassCode
	{
		get
		{
			return selectMaterialItemList.CurrentSortClassCode;
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name) {
		case "button0":
			SelectAutoRecommendMaterialButton = obj.GetComponent<UIButton> ();
			SelectAutoRecommendMaterialButton.onClick.Add (new EventDelegate (OnSelectAutoRecommendMaterialButton));
			break;
		case "button1":
			CanselSelectedMaterialAllButton = obj.GetComponent<UIButton> ();
			CanselSelectedMaterialAllButton.onClick.Add (new EventDelegate (OnCanselAll));
			break;
		case "button2":
			DoneButton = obj.GetComponent<UIButton> ();
			DoneButton.onClick.Add (new EventDelegate (OnSelectionDone));
			break;
		case "tween0":
			animations.Add (AnimationType.Open, obj.GetComponent<Art_UIPlayTweens> ());
			break;
		case "tween1":
			animations.Add (AnimationType.Close, obj.GetComponent<Art_UIPlayTweens> ());
			break;
		}
	}

	protected override void Awake()
	{
		base.Awake ();
		// Adding the list component at runtime also adds the template panel it requires through
		// RequireComponent.
		selectMaterialItemList = gameObject.AddComponent<SelectEnhancementMaterialItemListPanelComponent> ();
	}

	public void Open(ulong baseItemId, List<ulong> materialIds)
	{
		animations[AnimationType.Open].Play();
		UpdateUI(baseItemId, materialIds);
	}

	public void Close()
	{
		// Hides every check mark by passing an empty list, while the list's stored selection is
		// left as it was.
		selectMaterialItemList.RepositionCheckMarks (new List<ulong>());
		animations[AnimationType.Close].Play();
	}

	public void Initialize()
	{
		selectMaterialItemList.Initialize ();
	}

	public void UpdateItemList(List<ItemInfo> items, Action onComplete)
	{
		// Reuses the list's current sort class so a refresh keeps the chosen sort.
		UpdateItemList (items, selectMaterialItemList.currentSortClassCode, onComplete);
	}

	public void UpdateItemList(List<ItemInfo> items, eCLASS classcode, Action onComplete)
	{
		selectMaterialItemList.UpdateItemList (items, classcode, onComplete);
	}

	public void RepositionCheckMarks(List<ulong> materialIds)
	{
		selectMaterialItemList.RepositionCheckMarks (materialIds);
	}

	public void UpdateUI(ulong baseItemId, List<ulong> materialIds)
	{
		currentBaseItemId = baseItemId;
		selectMaterialItemList.UpdateUIData (currentBaseItemId, materialIds);
	}


	private void OnCanselAll()
	{
		// Gives the list a fresh empty list, which replaces its selection and clears every mark.
		selectMaterialItemList.UpdateUIData (currentBaseItemId, new List<ulong> ());
	}

	private void OnSelectionDone()
	{
		// Sends the list object the picker holds, not a copy, so the enhance task receives the
		// same instance that later taps modify.
		G.taskScheduler.PostMessage (
			LANRIVEX.Task.TaskType.ItemEnhance,
			ItemEnhanceTask.MessageID_SetMaterials,
			selectMaterialItemList.TemporarySelectedMaterialIds
		);
	}

	private void OnSelectAutoRecommendMaterialButton()
	{
		G.taskScheduler.PostMessage (
			LANRIVEX.Task.TaskType.ItemEnhance,
			ItemEnhanceTask.MessageID_SelectAutoMaterial,
			null
		);
	}

}
