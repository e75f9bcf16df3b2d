/*
 * Drives an item detail dialog built from named child objects: SetupByGameObjectData binds each
 * known name to a field, a button action or a label. SetData fills the item banner and equipment
 * detail for one item, scrolls back to the top and enables the action buttons according to that
 * item. The jewel and enhance buttons send the item to HeaderFooterTask and close the dialog,
 * while the skill and jewel detail buttons open further windows. PlayAnimation runs the open or
 * close tween and shows the node0 collider only while open.
 */
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using Random = UnityEngine.Random;

public class CommonItemDetailComponent : GameObjectListComponentBase
{

	private ItemOutlineBannerComponent currentItemBanner;
	private UIScrollView scrollView;
	private UIButton okButton;
	
	private EquipDetailComponent equipDetailComponent;

	public ItemInfo CurrentItemInfo;
	Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
	private UIButton jewelButton;
	private UIButton enhanceButton;
	private UIButton jewelDetailButton;
	private UIButton lockButton;
	private UIButton skillDetailButton;

	public enum eAnimationType
	{
		Open,
		Close
	}

	UnityEngine.Collider uiCollider;

	/// <summary>
	/// Called per named child; unknown names are ignored. Every action button except button4 starts
	/// disabled until SetData decides its state.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		GameObject child;
		switch (obj.name)
		{
			case "node0":
				uiCollider = obj.obj.GetComponent<Collider>();
				break;
			case "tween0":
				animations[eAnimationType.Open] = obj.obj.GetComponent<Art_UIPlayTweens>() ;
				break;
			case "tween1":
				animations[eAnimationType.Close] = obj.obj.GetComponent<Art_UIPlayTweens>();
				break;
			case "btn_item_now":
				currentItemBanner = ItemOutlineBannerComponent.InstantiateComponent(obj.obj);
				break;
			case "itemList_scrollView":
				scrollView = obj.obj.GetComponent<UIScrollView>();
				break;
			case "node1":
					// Adds the equipment detail prefab as a child and attaches its component
					// there.
					child = NGUITools.AddChild(obj.obj, EquipDetailComponent.Prefab);
					equipDetailComponent = child.AddComponent<EquipDetailComponent>();
				
				break;
			case "sprite":
			case "text1":
				obj.obj.SetActive(false);
				break;
			
			case "button0":
				jewelButton = obj.obj.GetComponent<UIButton>();
				ButtonSetting(obj.obj.GetComponent<UIButton>(), GoToJewelTask, SoundTriggerComponent.eSoundType.SE_OK);
				jewelButton.isEnabled = false;
				break;
			case "button1":
				enhanceButton = obj.obj.GetComponent<UIButton>();
				ButtonSetting(obj.obj.GetComponent<UIButton>(), GoToEnhanceTask, SoundTriggerComponent.eSoundType.SE_OK);
				enhanceButton.isEnabled = false;
				break;
			case "button2":
				lockButton = obj.obj.GetComponent<UIButton>();
				ButtonSetting(obj.obj.GetComponent<UIButton>(), LockCurrentItem, SoundTriggerComponent.eSoundType.SE_PUSH);
				lockButton.isEnabled = false;
				break;
			case "button3":
				skillDetailButton = obj.obj.GetComponent<UIButton>();
				ButtonSetting(obj.obj.GetComponent<UIButton>(), OpenSkillDetail, SoundTriggerComponent.eSoundType.SE_PUSH);
				skillDetailButton.isEnabled = false;
				break;
			case "button4":
				jewelDetailButton = obj.obj.GetComponent<UIButton>();
				ButtonSetting(jewelDetailButton, OpenJewelDetail, SoundTriggerComponent.eSoundType.SE_PUSH);
				break;
			case "text2":
				// The label text comes from the string table by id.
				obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(105560);
				break;
		}
	}

	private void ButtonSetting(UIButton button, EventDelegate.Callback onClick, SoundTriggerComponent.eSoundType soundType)
	{
		EventDelegate.Add(button.onClick, onClick);
		SoundTriggerComponent.AddSoundComponent(button.gameObject, soundType);
	}

	protected override void Awake()
	{
		base.Awake();
		// The OK button is found by a fixed path, so the dialog hierarchy must contain it;
		// pressing it only closes the dialog.
		okButton = GameObjectExtensions.FindChild(gameObject, "Grp_equipChangeDetailDialog/Grp_bottom/Btn_ok").GetComponent<UIButton>();
		ButtonSetting(okButton,OnOkButton,SoundTriggerComponent.eSoundType.SE_PUSH);
	}

	public void PlayAnimation(eAnimationType type)
	{
		// The node0 collider is active only for Open; a type with no tween registered is skipped
		// without error.
		uiCollider.gameObject.SetActive(type == eAnimationType.Open);
		if (animations.ContainsKey(type))
		{
			animations[type].Play();
		}
	}

	
	/// <summary>
	/// Needs the banner, equipment detail, scroll view and all five buttons bound during setup
	/// before it is called.
	/// </summary>
	public void SetData(ItemInfo currentItemInfo)
	{
		CurrentItemInfo = currentItemInfo;
		currentItemBanner.SetData(currentItemInfo,null);
		currentItemBanner.itemIcon.SetActiveButton(false);
		equipDetailComponent.SetData(currentItemInfo);
		// Each newly shown item starts scrolled to the top.
		scrollView.verticalScrollBar.value = 0;
		skillDetailButton.isEnabled = isSkillDetailEnable;
		jewelDetailButton.isEnabled = isJewelDetailEnable;
		jewelButton.isEnabled = isJewelButtonEnable;
		enhanceButton.isEnabled = isEnhanceButtonEnable;
	}

	/// <summary>
	/// Material items get none of the actions below.
	/// </summary>
	bool isSkillDetailEnable
	{
		get
		{
			return !CurrentItemInfo.Master.IsMaterial;
		}
	}

	/// <summary>
	/// Jewel detail needs the item to be found in the inventory by id.
	/// </summary>
	bool isJewelDetailEnable
	{
		get
		{
			if (CurrentItemInfo.Master.IsMaterial)
			{
				return false;
			}
			var targetItem = ItemInfoExtentions.GetItemInfoById(G.ItemInventory.Inventory,CurrentItemInfo.Id);
			return targetItem != null;
		}
	}

	bool isJewelButtonEnable
	{
		get
		{
			if (CurrentItemInfo.Master.IsMaterial)
			{
				return false;
			}

			// Jewel and enhance both need the item in the inventory by id and no StageTask
			// currently scheduled.
			return G.ItemInventory.Inventory.Any(item => item.Id == CurrentItemInfo.Id) 
				&& !G.taskScheduler.IsTask(TaskType.StageTask)
				;
		}
	}

	bool isEnhanceButtonEnable
	{
		get
		{
			if (CurrentItemInfo.Master.IsMaterial)
			{
				return false;
			}

			return G.ItemInventory.Inventory.Any(item => item.Id == CurrentItemInfo.Id) 
				&& !G.taskScheduler.IsTask(TaskType.StageTask)
				
				;
		}
	}

	void OnOkButton()
	{
		PlayAnimation(eAnimationType.Close);
	}

	void LockCurrentItem()
	{
		
	}

	/// <summary>
	/// Passes the item to HeaderFooterTask with the GoToJewelTop message, then closes this dialog.
	/// </summary>
	void GoToJewelTask()
	{
		G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToJewelTop, CurrentItemInfo);
		PlayAnimation(eAnimationType.Close);
	}

	void GoToEnhanceTask()
	{
		G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToItemEnhance, CurrentItemInfo);
		PlayAnimation(eAnimationType.Close);
	}

	void OpenSkillDetail()
	{
		var data = new SkillDetailWindowData();
		// The skill comes from the item master's skill1 and the level from the item's own
		// Skill1Lv.
		data.skill= new LANRIVEX.Tables.Skill(CurrentItemInfo.Master.skill1);
		data.level = CurrentItemInfo.Skill1Lv;
		CommonUITask.OpenSkillDetail(data);
	}

	void OpenJewelDetail()
	{
		
		
		// Opens the socket detail window for the current item.
		LANRIVEX.Task.CommonUITask.OpenItemSocketDetail(CurrentItemInfo);
	}
}
