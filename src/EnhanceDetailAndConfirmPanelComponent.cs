/*
 * Drives the enhancement confirmation panel. SetupByGameObjectData finds labels, icons, buttons
 * and tweens by name in the prefab layout and caches them, so it must run before Open. Open reads
 * the base item from the inventory and shows its current stats. It previews the level and stats
 * reached after adding the summed material experience, fills the eight material slots, and sets
 * the price and the enhance button state. Taps on icons and the enhance button only post codes to
 * the ItemEnhance task. A 2-second timer alternates the skill outline between the skill text and
 * the level-up probability.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using UniLinq;
using UniRx;
using UnityEngine;

public class EnhanceDetailAndConfirmPanelComponent : GameObjectListComponentBase, IItemEnhanceStatePanelComponent
{
	public enum AnimationType
	{
		Open,
		Close
	}

	/// <summary>
	/// Filled from the "tween0" and "tween1" entries; Open and Close skip the animation when a key
	/// is absent.
	/// </summary>
	public Dictionary<AnimationType, Art_UIPlayTweens> animations = new Dictionary<AnimationType, Art_UIPlayTweens>();

	private UILabel itemName;

	private UILabel currentLevel;

	private UILabel itemLimitLevel;

	private UILabel itemEnhancedLevel;

	private ItemIconComponent baseItemIcon;

	private UILabel currentExp;

	private UISprite expBarSprite;

	private UILabel currentAttack;

	private UILabel currentDefense;

	private UILabel currentEvasion;

	private UILabel currentAccuracy;

	private UILabel enhancedAttack;

	private UILabel enhancedDefense;

	private UILabel enhancedEvasion;

	private UILabel enhancedAccuracy;

	private SkillOutlineComponent skillOutlineComponent;

	/// <summary>
	/// The four arrows between current and enhanced values, shown and hidden together with the
	/// enhanced labels.
	/// </summary>
	private List<UISprite> ArrowIcons = new List<UISprite>();

	private UIButton enhanceButton;

	/// <summary>
	/// Slot order matches the index into the material id list passed to Open.
	/// </summary>
	private List<ItemIconComponent> materialIcons = new List<ItemIconComponent>();

	private UILabel enhancePriceLabel;

	public static string PrefabPath => "UI/Common/Component/pre_Pnl_PowerUpMix_AddDetail";

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		// Base setup runs first; the switch then picks out only the named entries this panel
		// needs.
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "list0":
		{
			Art_GameObjectList component3 = obj.obj.GetComponent<Art_GameObjectList>();
			itemName = component3.FindByName("text0").GetComponent<UILabel>();
			currentLevel = component3.FindByName("text1").GetComponent<UILabel>();
			itemLimitLevel = component3.FindByName("text2").GetComponent<UILabel>();
			itemEnhancedLevel = component3.FindByName("text3").GetComponent<UILabel>();
			break;
		}
		case "list1":
		{
			Art_GameObjectList component = obj.obj.GetComponent<Art_GameObjectList>();
			currentExp = component.FindByName("text0").GetComponent<UILabel>();
			expBarSprite = component.FindByName("icon0").GetComponent<UISprite>();
			currentAttack = component.FindByName("text1").GetComponent<UILabel>();
			enhancedAttack = component.FindByName("text2").GetComponent<UILabel>();
			currentDefense = component.FindByName("text3").GetComponent<UILabel>();
			enhancedDefense = component.FindByName("text4").GetComponent<UILabel>();
			currentAccuracy = component.FindByName("text5").GetComponent<UILabel>();
			enhancedAccuracy = component.FindByName("text6").GetComponent<UILabel>();
			currentEvasion = component.FindByName("text7").GetComponent<UILabel>();
			enhancedEvasion = component.FindByName("text8").GetComponent<UILabel>();
			ArrowIcons.Add(component.FindByName("icon1").GetComponent<UISprite>());
			ArrowIcons.Add(component.FindByName("icon2").GetComponent<UISprite>());
			ArrowIcons.Add(component.FindByName("icon3").GetComponent<UISprite>());
			ArrowIcons.Add(component.FindByName("icon4").GetComponent<UISprite>());
			break;
		}
		case "list2":
		{
			Art_GameObjectList component2 = obj.obj.GetComponent<Art_GameObjectList>();
			// The outline component is added at runtime and given its sprites, labels and button
			// here.
			skillOutlineComponent = obj.obj.AddComponent<SkillOutlineComponent>();
			skillOutlineComponent.SelfSetupObjectData(component2.FindByName("icon1").GetComponent<UISprite>(), component2.FindByName("icon0").GetComponent<UISprite>(), component2.FindByName("text0").GetComponent<UILabel>(), component2.FindByName("text1").GetComponent<UILabel>(), component2.FindByName("button0").GetComponent<UIButton>());
			break;
		}
		case "list3":
		{
			Art_GameObjectList component4 = obj.GetComponent<Art_GameObjectList>();
			// Eight material slots are built from "button0" through "button7", each getting a
			// fresh item icon child.
			for (int i = 0; i < 8; i++)
			{
				GameObject gameObject = component4.FindByName("button" + i);
				ItemIconComponent itemIconComponent = NGUITools.AddChild(gameObject, ItemIconComponent.ItemIconPrefab).AddComponent<ItemIconComponent>();
				materialIcons.Add(itemIconComponent);
				itemIconComponent.OnTapItemButton = delegate
				{
					G.taskScheduler.PostMessage(TaskType.ItemEnhance, (ushort)10001);
				};
			}
			break;
		}
		case "list4":
			// The "list4" and "list5" groups are hidden as soon as setup runs.
			obj.obj.SetActive(value: false);
			break;
		case "list5":
			obj.obj.SetActive(value: false);
			break;
		case "node0":
		{
			GameObject gameObject2 = NGUITools.AddChild(obj.obj, ItemIconComponent.ItemIconPrefab);
			baseItemIcon = gameObject2.AddComponent<ItemIconComponent>();
			baseItemIcon.OnTapItemButton = OnBaseSelect;
			break;
		}
		case "button0":
			enhanceButton = obj.GetComponent<UIButton>();
			// ThrottleFirst lets one click through and ignores further clicks for the next second.
			enhanceButton.ClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(1000.0)).Subscribe(delegate
			{
				OnEnhance();
			})
				.AddTo(this);
			break;
		case "tween0":
			animations.Add(AnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			animations.Add(AnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "text0":
			enhancePriceLabel = obj.GetComponent<UILabel>();
			break;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Observable.Interval(TimeSpan.FromSeconds(2.0)).Subscribe(delegate(long l)
		{
			// Ticks arrive every 2 seconds, so even ticks (0, 2, …) try to show the probability
			// and odd ticks restore the skill text.
			UpdateSkillOutline(l % 2 == 0L);
		}).AddTo(this);
	}

	public void Open(ulong baseItemId, List<ulong> materialIds)
	{
		if (animations.ContainsKey(AnimationType.Open))
		{
			animations[AnimationType.Open].Play();
		}
		ItemInfo currentItem = G.ItemInventory.Inventory.GetItemInfoById(baseItemId);
		itemName.text = currentItem.Master.name_str_id;
		currentLevel.text = currentItem.Level.ToString();
		itemLimitLevel.text = "/ " + currentItem.GetMaxLevelCurrentEvolve().ToString();
		// Shows the experience still needed for the next level, e.g. 500 needed and 320 held shows
		// 180.
		currentExp.text = (currentItem.GetNeedNextLevelExp() - currentItem.Exp).ToString();
		expBarSprite.fillAmount = currentItem.GetCurrentExpRatio();
		ItemBattleStatus current = currentItem.CurrentLevelStatusWithJewelEffect();
		currentAttack.text = current.GetStatus(Item.eStatus.Attack).ToString();
		currentDefense.text = current.GetStatus(Item.eStatus.Defense).ToString();
		currentEvasion.text = current.GetStatus(Item.eStatus.Evasion).ToString();
		currentAccuracy.text = current.GetStatus(Item.eStatus.Accuracy).ToString();
		// Each material's experience toward the base item is summed as long, e.g. 120 and 80 give
		// 200; an empty or null list gives 0.
		long exp = ((materialIds == null || materialIds.Count <= 0) ? 0 : materialIds.Select((ulong id) => G.ItemInventory.Inventory.FirstOrDefault((ItemInfo item) => item.Id == id)).Select((ItemInfo material) => currentItem.GetExperience(material)).Sum((uint material) => (long)material));
		// The preview level comes from adding the summed experience to the base item.
		byte enhancedLevel = currentItem.CalcLevelAddExp((uint)exp);
		ItemBattleStatus status = currentItem.LevelStatus(enhancedLevel);
		UpdateEnhancedStatus(current, status);
		// Without materials, the enhanced column and arrows stay hidden and only current values
		// show.
		EnableEnhancedStatus(materialIds != null && materialIds.Count > 0);
		itemEnhancedLevel.text = enhancedLevel.ToString();
		baseItemIcon.Initialize(currentItem);
		Skill skill1 = new Skill(currentItem.Master.skill1);
		skillOutlineComponent.SetSkill(skill1, currentItem.Skill1Lv);
		// This also refreshes the skill outline, because the probability weight depends on the
		// material icons' items.
		UpdateMaterialIcons(materialIds);
		// The price depends on the base item and the material count, with the count taken as 0 for
		// a null list.
		uint needMoney = ItemTaskUtils.CalcItemEnhancePrice(currentItem, (uint)((materialIds != null) ? materialIds.Count : 0));
		enhancePriceLabel.text = needMoney.ToString();
		bool isEnoughPrice = G.UserInfo.gold > needMoney;
		// Red marks a price the player can't cover, but a zero price is never shown red.
		enhancePriceLabel.color = ((!isEnoughPrice && needMoney != 0) ? Color.red : Color.white);
		// Enhancing needs at least one material and gold strictly above the price.
		enhanceButton.isEnabled = isEnoughPrice && materialIds != null && materialIds.Count > 0;
	}

	private void UpdateEnhancedStatus(ItemBattleStatus current, ItemBattleStatus enhancedStatus)
	{
		ColorData plusColor = G.ArtParams.FindOtherColorData("STATUS_PLUS");
		Color normalColor = Color.white;
		enhancedAttack.text = enhancedStatus.GetStatus(Item.eStatus.Attack).ToString();
		enhancedDefense.text = enhancedStatus.GetStatus(Item.eStatus.Defense).ToString();
		enhancedEvasion.text = enhancedStatus.GetStatus(Item.eStatus.Evasion).ToString();
		enhancedAccuracy.text = enhancedStatus.GetStatus(Item.eStatus.Accuracy).ToString();
		Action<UILabel, Item.eStatus> action = delegate(UILabel label, Item.eStatus Type)
		{
			// An enhanced value gets the STATUS_PLUS color only when it exceeds the current value;
			// equal or lower values stay white.
			label.color = ((current.GetStatus(Type) >= enhancedStatus.GetStatus(Type)) ? normalColor : plusColor.color);
		};
		action(enhancedAttack, Item.eStatus.Attack);
		action(enhancedDefense, Item.eStatus.Defense);
		action(enhancedEvasion, Item.eStatus.Evasion);
		action(enhancedAccuracy, Item.eStatus.Accuracy);
	}

	private void EnableEnhancedStatus(bool isEnable)
	{
		enhancedAttack.gameObject.SetActive(isEnable);
		enhancedDefense.gameObject.SetActive(isEnable);
		enhancedEvasion.gameObject.SetActive(isEnable);
		enhancedAccuracy.gameObject.SetActive(isEnable);
		ArrowIcons.ForEach(delegate(UISprite icon)
		{
			icon.gameObject.SetActive(isEnable);
		});
	}

	private void UpdateMaterialIcons(List<ulong> materialIds)
	{
		for (int i = 0; i < materialIcons.Count; i++)
		{
			// Slots past the end of the id list are cleared, e.g. three ids leave slots 3 through
			// 7 empty.
			if (materialIds == null || materialIds.Count <= i)
			{
				materialIcons[i].Initialize(null);
				continue;
			}
			ItemInfo info = G.ItemInventory.Inventory.GetItemInfoById(materialIds[i]);
			materialIcons[i].Initialize(info);
		}
		UpdateSkillOutline();
	}

	private void UpdateSkillOutline(bool showWeight = false)
	{
		// The weight comes from the base icon's item together with every slot's item, empty slots
		// included; with no base item it is 0.
		int weight = ((baseItemIcon.currentItemInfo != null) ? baseItemIcon.currentItemInfo.GetEnhancedSkillLevelUpProbabilityWeight(materialIcons.Select((ItemIconComponent icon) => icon.currentItemInfo).ToList()) : 0);
		if (weight > 0 && showWeight)
		{
			string prefix = G.stringsParamHolder.Param<string>(105548u, 1);
			// The weight is in hundredths of a percent, e.g. 1250 gives 12.5.
			float percent = (float)weight / 100f;
			// Values of 1 or more are floored to whole numbers (12.5 shows "12"), and smaller ones
			// keep one decimal (50 shows "0.5").
			string percentText = ((!(percent < 1f)) ? Math.Floor(percent).ToString("###") : percent.ToString("0.0"));
			skillOutlineComponent.detailLabel.text = prefix + percentText + "%";
		}
		else if (baseItemIcon.currentItemInfo != null)
		{
			// With no positive weight, or on an odd tick, the base item's first skill is shown
			// again.
			Skill skill1 = new Skill(baseItemIcon.currentItemInfo.Master.skill1);
			skillOutlineComponent.SetSkill(skill1, baseItemIcon.currentItemInfo.Skill1Lv);
		}
	}

	public void Close()
	{
		if (animations.ContainsKey(AnimationType.Close))
		{
			animations[AnimationType.Close].Play();
		}
	}

	private void OnEnhance()
	{
		G.taskScheduler.PostMessage(TaskType.ItemEnhance, (ushort)10003);
	}

	private void OnBaseSelect(ItemInfo currentBaseItem)
	{
		G.taskScheduler.PostMessage(TaskType.ItemEnhance, (ushort)10000);
	}
}
