/*
 * Detail view for one item chosen for evolution. SetupByGameObjectData must run first: it maps
 * named child objects to labels, sprites, tweens and the small helper classes below. Open looks up
 * the item by id and fills in the name, levels, stats, skill, material slots and price. It enables
 * the evolve button only when level, gold and materials all suffice. Pressing the button posts the
 * id stored by Open to the item-evolve task.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class EvolveMixDetailComponent : GameObjectListComponentBase
{
	public enum eAnimationType : byte
	{
		Open, Close
	}

	/// <summary>
	/// Holder node for the item icon; the icon is created once under it during setup and then
	/// reinitialized by each Open.
	/// </summary>
	private GameObject itemIconNode; 
	private ItemIconComponent itemIconComponent;

	private ItemLevels itemLevels;
	private ItemParams itemParams;
	private SkillDetail skillDetail;
	private Materials materials;
	private UIGrid materialGrid;
	
	private UIButton evolveButton;
	private BoxCollider evolveCollider;

	private UILabel goldLabel;
	private UILabel messageLabel;

	/// <summary>
	/// Filled from "tween0" and "tween1" during setup. Each name must appear only once, since
	/// Dictionary.Add throws on a duplicate key.
	/// </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	/// <summary>
	/// Open sets this before checking the inventory, so it keeps the last requested id even when
	/// that lookup returns null.
	/// </summary>
	private ulong selectEvolveItemId;

	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		// Children are matched by exact name. Unknown names are ignored, and "list4" is only
		// hidden.
		switch (obj.name) {
		case "list0":
			itemLevels = new ItemLevels(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list1":
			itemParams = new ItemParams(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list2":
			skillDetail = new SkillDetail(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list3":
			materials = new Materials(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list4":
			obj.obj.SetActive(false);
			break;
		case "node0":
			itemIconNode = obj.obj;
			// The icon is a fresh instance parented under the node and given the node's layer, so
			// it renders with the rest of this view.
			GameObject iconObj = UnityEngine.Object.Instantiate (ItemIconComponent.ItemIconPrefab);
			itemIconComponent = iconObj.AddComponent<ItemIconComponent> ();
			iconObj.transform.SetParentAndReset(itemIconNode.transform);
			iconObj.layer = itemIconNode.layer;
			break;
		case "button0":
			evolveButton = obj.obj.GetComponent<UIButton>();
			evolveCollider = obj.obj.GetComponent<BoxCollider>();
			// Registered once here; the handler reads selectEvolveItemId at click time, not at
			// setup.
			EventDelegate.Add(evolveButton.onClick ,OnPushEvolve);
			break;
		case "text0":
			goldLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text1":
			messageLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "grid":
			materialGrid = obj.obj.GetComponent<UIGrid>();
			break;
		case "tween0":
			Tweens.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			Tweens.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		default:
			break;
		}
	}

	public void Open(ulong id)
	{
		selectEvolveItemId = id;
		ItemInfo info = G.ItemInventory.Inventory.GetItemInfoById(selectEvolveItemId);
		// An unknown id returns before any UI change, so the labels keep the previous item's
		// values and the open tween does not play.
		if (info == null) {
			return;
		}
		
		// Item Icon
		itemIconComponent.Initialize (info,info.IsLocked());

		// The level flag is passed in so the current-level label turns to the warning color when
		// the item cannot evolve yet.
		itemLevels.Set(info, IsEnoghLevel(info));
		itemParams.Set(info);
		skillDetail.Set(info);

		SetRequiredItemsUI(info);

		// The "#,0" format adds group separators and drops decimals, e.g. a price of 12345 shows
		// as "12,345".
		goldLabel.text = info.CalcEvolvePrice().ToString("#,0");
		// The warning color is looked up by name in the art parameters and used only when gold is
		// short.
		goldLabel.color = HaveEnoghGold(info) ? Color.white : G.ArtParams.OtherColor.Where(item => item.name == "SCORE_WARNING").FirstOrDefault().color;
		messageLabel.text = G.ArtParams.FindOtherColorData("DIALOG_DEFALUT").ToNGUILabelColorCode + LANRIVEX.Tables.String.ConvertString((UInt32)85587);
		
		// All three checks must pass: evolve level reached, gold at least the price, and no
		// material short.
		SetActiveButton(IsEnoghLevel(info) && HaveEnoghGold(info) && !G.StackedItemInventory.HaveNotEnoghMaterial(info));
		// The open animation plays last, after every label and slot has been filled.
		PlayTween (eAnimationType.Open, null);
	}

	public void PlayTween(eAnimationType type, Action action = null)
	{
		// A tween type that was never registered is a silent no-op; the callback is then never
		// invoked.
		if (!Tweens.ContainsKey (type))
			return;
		Tweens[type].Play(action);
	}

	private bool HaveEnoghGold(ItemInfo info)
	{
		// The comparison is inclusive: gold exactly equal to the price counts as enough.
		return G.UserInfo.gold >= info.CalcEvolvePrice();
	}

	private bool IsEnoghLevel(ItemInfo info)
	{
		return info.CanEvolve();
	}

	private void SetRequiredItemsUI(ItemInfo itemInfo)
	{
		// The loop runs once per material slot (four) and indexes this array directly. It
		// therefore needs at least that many entries; slots with ItemId 0 are hidden by
		// Materials.Set.
		EvolveItemData[] requiredItems = itemInfo.GetRequiredEvolveItem().ToArray();
		StackedItemInfo stackedInfo;
		for (int i = 0; i < materials.Count(); i++) {
			// Gives null when the user owns none of that material; MaterialIcon.SetCount then
			// shows "0" in the warning color.
			stackedInfo = G.StackedItemInventory.Inventory.FirstOrDefault(stackItem => stackItem.MasterStackedItemId == requiredItems[i].ItemId);
			materials.Set(requiredItems[i], stackedInfo, i);
		}
		// The grid is repositioned after slots have been shown or hidden, so the visible ones
		// close up.
		materialGrid.Reposition();
	}

	private void OnPushEvolve()
	{
		G.taskScheduler.PostMessage (TaskType.ItemEvolve, BackgroundTaskType.GetEvolveItemInfo, selectEvolveItemId);
	}

	private void SetActiveButton(bool flag)
	{
		// Both the button and its collider are toggled, so a disabled button also stops receiving
		// taps. The state is then set instantly so its color matches.
		evolveButton.enabled = flag;
		evolveCollider.enabled = flag;
		if (flag) {
			evolveButton.SetState(UIButtonColor.State.Normal,true);
		}
		else {
			evolveButton.SetState(UIButtonColor.State.Disabled,true);
		}
	}
	
	/// <summary>
	/// Wraps the name and level labels. The current level is compared against the evolve
	/// requirement, and both max levels come from the item.
	/// </summary>
	private class ItemLevels
	{
		private UILabel itemNameLabel;
		private UILabel nowLevelLabel;
		private UILabel maxLevelLabel;
		private UILabel afterLevelLabel;

		public ItemLevels(Art_GameObjectList objlist)
		{
			itemNameLabel = objlist.FindByName("text0").GetComponent<UILabel>();
			nowLevelLabel = objlist.FindByName("text1").GetComponent<UILabel>();
			// Labels are bound by name, not position: "text3" holds the current max level and
			// "text2" the max level after evolving.
			maxLevelLabel = objlist.FindByName("text3").GetComponent<UILabel>();
			afterLevelLabel = objlist.FindByName("text2").GetComponent<UILabel>();
		}

		public void Set(ItemInfo itemInfo, bool isEnoghLevel)
		{
			itemNameLabel.text = itemInfo.GetItemMaster().name_str_id;
			nowLevelLabel.text = itemInfo.Level.ToString();
			// White when the level is sufficient, otherwise the named warning color.
			nowLevelLabel.color = isEnoghLevel ? Color.white : G.ArtParams.OtherColor.Where(item => item.name == "SCORE_WARNING").FirstOrDefault().color;
			maxLevelLabel.text = itemInfo.GetMaxLevelCurrentEvolve().ToString();
			afterLevelLabel.text = itemInfo.GetMaxLevelNextEvolve().ToString();
		}
	}

	private class ItemParams
	{
		private UILabel atkLabel;
		private UILabel defLabel;
		private UILabel hitLabel;
		private UILabel avoidLabel;

		public ItemParams(Art_GameObjectList objlist)
		{
			atkLabel = objlist.FindByName("text0").GetComponent<UILabel>();
			defLabel = objlist.FindByName("text1").GetComponent<UILabel>();
			hitLabel = objlist.FindByName("text2").GetComponent<UILabel>();
			avoidLabel = objlist.FindByName("text3").GetComponent<UILabel>();
		}

		public void Set(ItemInfo itemInfo)
		{
			// Each stat reads CurrentLevelStatus(false) for the item's current level.
			atkLabel.text = itemInfo.CurrentLevelStatus(false).atk.ToString();
			defLabel.text = itemInfo.CurrentLevelStatus(false).def.ToString();
			hitLabel.text = itemInfo.CurrentLevelStatus(false).accuracy.ToString();
			avoidLabel.text = itemInfo.CurrentLevelStatus(false).evasion.ToString();
		}
	}
	
	/// <summary>
	/// Skill panel for the item's first skill; its button opens a skill detail window for whichever
	/// item was set last.
	/// </summary>
	private class SkillDetail
	{
		private UISprite elementSprite;
		private UISprite skillSprite;
		private UILabel skillNameLabel;
		private UILabel skillInfoLabel;
		private UILabel skillCostLabel;
		private Action PushSkill;
		private UIButton skillButton;

		public SkillDetail(Art_GameObjectList objlist)
		{
			elementSprite = objlist.FindByName("icon0").GetComponent<UISprite>();
			skillSprite = objlist.FindByName("icon1").GetComponent<UISprite>();
			skillNameLabel = objlist.FindByName("text0").GetComponent<UILabel>();
			skillInfoLabel = objlist.FindByName("text1").GetComponent<UILabel>();
			skillCostLabel = objlist.FindByName("text2").GetComponent<UILabel>();
			skillButton = objlist.FindByName("button0").GetComponent<UIButton>();
			// The click handler is bound once here and goes through the PushSkill field, so later
			// Set calls can change the action without rebinding.
			EventDelegate.Add(skillButton.onClick,OnPushSkill);
		}

		private void OnPushSkill()
		{
			if (PushSkill != null) {
				PushSkill();
			}
		}

		public void Set(ItemInfo itemInfo)
		{
			Skill skillParam = new Skill(itemInfo.Master.skill1);
			// Sprite names append the enum's byte value, e.g. a sub_attribute of 3 gives
			// "ico_skills_element_3".
			elementSprite.spriteName = "ico_skills_element_" + (byte)skillParam.sub_attribute;
			skillSprite.spriteName = "ico_skills_mark_" + (byte)skillParam.mark_category;
			skillNameLabel.text = skillParam.oneLineSkillName;
			skillInfoLabel.text = skillParam.skill_simple_str_id;
			skillCostLabel.text = skillParam.skill_cost.ToString();

			// The closure captures this call's skill and item, so each Set replaces the action.
			// Until the first Set, a tap does nothing.
			PushSkill = () => {
				CommonUITask.OpenSkillDetail(
					new SkillDetailWindowData() {
						skill = skillParam,
						level = itemInfo.Skill1Lv,
					}
				);
			};
		}
	}

	/// <summary>
	/// Four material slots from children "list0" to "list3". Icons and objs share indexes, so slot
	/// i uses Icons[i] and objs[i].
	/// </summary>
	private class Materials
	{
		private List<MaterialIcon> Icons = new List<MaterialIcon>();
		private List<GameObject> objs = new List<GameObject>();
		
		public Materials(Art_GameObjectList objlist)
		{
			Icons.Add(new MaterialIcon(objlist.FindByName("list0").GetComponent<Art_GameObjectList>()));
			Icons.Add(new MaterialIcon(objlist.FindByName("list1").GetComponent<Art_GameObjectList>()));
			Icons.Add(new MaterialIcon(objlist.FindByName("list2").GetComponent<Art_GameObjectList>()));
			Icons.Add(new MaterialIcon(objlist.FindByName("list3").GetComponent<Art_GameObjectList>()));
			objs.Add(objlist.FindByName("list0"));
			objs.Add(objlist.FindByName("list1"));
			objs.Add(objlist.FindByName("list2"));
			objs.Add(objlist.FindByName("list3"));
		}

		public int Count()
		{
			return Icons.Count;
		}

		public void Set(EvolveItemData evolveItem, StackedItemInfo stackedItem, int index)
		{
			// An index past the four slots is ignored instead of throwing.
			if (index >= Count())
				return;
			Icons[index].SetIcon(evolveItem);
			Icons[index].SetCount(evolveItem, stackedItem);
			// A required item with ItemId 0 marks an empty slot, so its whole object is hidden.
			objs[index].SetActive(evolveItem.ItemId == 0 ? false : true);
		}
	}

	/// <summary>
	/// One material slot: an icon plus owned and required counts.
	/// </summary>
	private class MaterialIcon
	{
		private UIButton nodeButton;
		private UILabel nowNumLabel;
		private UILabel maxNumLabel;
		private EvolveItemIcomComponent itemComponent;

		public MaterialIcon(Art_GameObjectList objlist)
		{
			nodeButton = objlist.FindByName("button0").GetComponent<UIButton>();
			// The slot's button is disabled, so the icon only displays and does not respond to
			// taps.
			nodeButton.enabled = false;
			nowNumLabel = objlist.FindByName("text0").GetComponent<UILabel>();
			maxNumLabel = objlist.FindByName("text1").GetComponent<UILabel>();
			GameObject iconObj = NGUITools.AddChild(nodeButton.gameObject, EvolveItemCountIconComponent.ItemIconPrefab);
			itemComponent = iconObj.AddComponent<EvolveItemIcomComponent>();
		}

		public void SetIcon(EvolveItemData evolveItem)
		{
			itemComponent.SetData(evolveItem.ItemId);
		}

		public void SetCount(EvolveItemData evolveItem, StackedItemInfo stackedItem)
		{
			maxNumLabel.text = evolveItem.ItemId != 0 ? evolveItem.Count.ToString() : string.Empty;
			// For an empty slot (ItemId 0) both labels are cleared. Otherwise the owned count is
			// shown, or "0" when the user has no stack of it.
			nowNumLabel.text = evolveItem.ItemId != 0 ? (stackedItem != null ? stackedItem.Count.ToString() : "0") : string.Empty;
			// Owned minus required, e.g. 3 owned and 5 required gives -2 (warning color); 5 owned
			// gives 0 (white).
			int diffCount = (int)(stackedItem == null ? 0 : stackedItem.Count) - evolveItem.Count;
			Color warning = G.ArtParams.OtherColor.Where(item => item.name == "SCORE_WARNING").FirstOrDefault().color;
			// A missing stack always gets the warning color, whatever the required count.
			nowNumLabel.color = (stackedItem != null && diffCount >= 0) ? Color.white : warning;
		}
	}
}
