/*
 * Drives the enhancement result panel. It binds named child objects to labels, buttons and tweens.
 * When opened it fills in the item's current stats and the stats predicted from the chosen
 * materials. It then steps a small state machine through level-up and skill-up animations. Open
 * previews the outcome, and PlayResultAnimation stores the before and after items and sets the
 * state that starts the sequence. Each value uiState emits toggles the buttons; for the two
 * animation states it also starts the matching animation, whose completion callback sets the next
 * state. The skip, close and next buttons post task messages or push the state forward.
 */
using UnityEngine;
using System;
using UniLinq;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;
using UniRx;

public class EnhanceResultPanelComponent : GameObjectListComponentBase, IItemEnhanceStatePanelComponent
{
	public enum AnimationType
	{
		Open,
		Close,
		LevelUp,
		StopLevelUp,
		SkillUp,
		StopSkillUp
	}

	public enum UIStateType
	{
		Open,
		LevelUpAnimation,
		SkillUpAnimation,
		Finished
	}

	private ItemInfo beforeItemInfo;
	private ItemInfo afterItemInfo;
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
	private ItemInfo currentItemInfo;
	private ItemInfo enhancedItemInfo;
	private UIButton skipButton;
	private UIButton closeButton;
	private UIButton nextEnhanceButton;
	private GameObject onemoreMessageNode;
	/// <summary>
	/// Filled from tween0 to tween5 during setup; Add throws if a tween name repeats, and Awake,
	/// Open and Close read entries by indexer, which throws KeyNotFoundException when one is
	/// absent.
	/// </summary>
	public Dictionary<AnimationType, Art_UIPlayTweens> animations = new Dictionary<AnimationType, Art_UIPlayTweens>();

	private ItemEnhanceLevelUpAnimation levelupAnimationComponent;
	private EnhanceSkillLevelupAnimation skillLevelupAnimationComponent;
	/// <summary>
	/// Starts at Open; a UniRx ReactiveProperty does not notify subscribers when set to the value
	/// it already holds, so setting Open again while in Open starts nothing new.
	/// </summary>
	private ReactiveProperty<UIStateType> uiState = new ReactiveProperty<UIStateType>(UIStateType.Open);

	public static string PrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Pnl_PowerUpMix_Result";
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		// Each case matches one named child of the prefab; other names get only the base handling.
		switch (obj.name) {
		case "list0":
			var iteminfo = obj.obj.GetComponent<Art_GameObjectList>();
			itemName = iteminfo.FindByName("text0").GetComponent<UILabel>();
			currentLevel = iteminfo.FindByName ("text1").GetComponent<UILabel> ();
			itemLimitLevel = iteminfo.FindByName ("text2").GetComponent<UILabel> ();
			itemEnhancedLevel = iteminfo.FindByName ("text3").GetComponent<UILabel> ();
			break;
		case "list1":
			var parameterarea = obj.obj.GetComponent<Art_GameObjectList> ();
			currentExp = parameterarea.FindByName ("text0").GetComponent<UILabel> ();
			expBarSprite = parameterarea.FindByName ("icon0").GetComponent<UISprite> ();
			currentAttack = parameterarea.FindByName ("text1").GetComponent<UILabel> ();
			enhancedAttack = parameterarea.FindByName ("text2").GetComponent<UILabel> ();
			currentDefense = parameterarea.FindByName ("text3").GetComponent<UILabel> ();
			enhancedDefense = parameterarea.FindByName ("text4").GetComponent<UILabel> ();
			currentAccuracy = parameterarea.FindByName ("text5").GetComponent<UILabel> ();
			enhancedAccuracy = parameterarea.FindByName ("text6").GetComponent<UILabel> ();
			currentEvasion = parameterarea.FindByName ("text7").GetComponent<UILabel> ();
			enhancedEvasion = parameterarea.FindByName ("text8").GetComponent<UILabel> ();
			break;
		case "list2":
			var skillarea = obj.obj.GetComponent<Art_GameObjectList> ();
			// The skill area gets a SkillOutlineComponent added at runtime and wired to its two
			// icons, two labels and button.
			skillOutlineComponent = obj.obj.AddComponent<SkillOutlineComponent> ();
			skillOutlineComponent.SelfSetupObjectData (
				skillarea.FindByName ("icon1").GetComponent<UISprite> (),
				skillarea.FindByName ("icon0").GetComponent<UISprite> (),
				skillarea.FindByName ("text0").GetComponent<UILabel> (),
				skillarea.FindByName ("text1").GetComponent<UILabel> (),
				skillarea.FindByName ("button0").GetComponent<UIButton> ());
			break;
		case "list3":
			// The list3 group is hidden and no reference to it is kept.
			obj.obj.SetActive (false);
			break;
		case "node0":
			// Instantiates the shared item icon prefab under node0 so the base item is drawn
			// there.
			var iconObj = NGUITools.AddChild (obj.obj, ItemIconComponent.ItemIconPrefab);
			baseItemIcon = iconObj.AddComponent<ItemIconComponent> ();
			break;
		case "node1":
			onemoreMessageNode = obj.obj;
			break;
		case "button0":
			skipButton = obj.GetComponent<UIButton> ();
			skipButton.onClick.Add (new EventDelegate (OnSkipButton));
			break;
		case "button1":
			closeButton = obj.GetComponent<UIButton> ();
			closeButton.onClick.Add (new EventDelegate (OnCloseButton));
			break;
		case "button2":
			nextEnhanceButton = obj.GetComponent<UIButton> ();
			nextEnhanceButton.onClick.Add (new EventDelegate (OnNextEnhanceButton));
			break;
		case "tween0":
			animations.Add (AnimationType.Open, obj.GetComponent<Art_UIPlayTweens> ());
			break;
		case "tween1":
			animations.Add (AnimationType.Close, obj.GetComponent<Art_UIPlayTweens> ());
			break;
		case "tween2":
			animations.Add (AnimationType.LevelUp, obj.GetComponent<Art_UIPlayTweens> ());
			break;
		case "tween3":
			animations.Add (AnimationType.StopLevelUp, obj.GetComponent<Art_UIPlayTweens> ());
			break;
		case "tween4":
			animations.Add (AnimationType.SkillUp, obj.GetComponent<Art_UIPlayTweens> ());
			break;
		case "tween5":
			animations.Add (AnimationType.StopSkillUp, obj.GetComponent<Art_UIPlayTweens> ());
			break;
		}
	}

	protected override void Awake ()
	{
		// Everything read below (labels, tweens, skill outline, buttons) is assigned in
		// SetupByGameObjectData, so those children must already have been processed when this code
		// runs.
		base.Awake ();
		// The level-up animation is wired to the exp bar, the remaining-exp label, both level
		// labels and the LevelUp tween.
		levelupAnimationComponent = gameObject.AddComponent<ItemEnhanceLevelUpAnimation> ();
		levelupAnimationComponent.Initialize (
			expBarSprite,
			currentExp,
			animations [AnimationType.LevelUp],
			currentLevel,
			itemEnhancedLevel);

		skillLevelupAnimationComponent = gameObject.AddComponent<EnhanceSkillLevelupAnimation> ();
		skillLevelupAnimationComponent.Initialize (
			skillOutlineComponent.nameLabel,
			animations[AnimationType.SkillUp],
			animations[AnimationType.StopSkillUp]
		);

		// UniRx calls this at once with the current value and again on every change; AddTo(this)
		// ends the subscription when this component's object is destroyed. Only Finished shows
		// close, next and the one-more message, and every other state shows skip instead.
		uiState.Subscribe (state => {
			bool isFinished = state == UIStateType.Finished;
			closeButton.gameObject.SetActive (isFinished);
			nextEnhanceButton.gameObject.SetActive(isFinished);
			skipButton.gameObject.SetActive (isFinished == false);
			onemoreMessageNode.SetActive (isFinished);
			if (state == UIStateType.LevelUpAnimation) {
				// When the level-up play completes, setting SkillUpAnimation re-enters this
				// handler.
				levelupAnimationComponent.Play (beforeItemInfo, afterItemInfo, () => {
					uiState.Value = UIStateType.SkillUpAnimation;
				});
			}
			if (state == UIStateType.SkillUpAnimation) {
				// Calls the level-up component's Skip and waits for its callback before the skill
				// step, whether this state came from the natural level-up end or the skip button.
				// The skill animation runs only when Skill1Lv rose, e.g. 2 to 4 plays two steps,
				// while equal levels go straight to Finished.
				levelupAnimationComponent.Skip (() => {
					if (beforeItemInfo.Skill1Lv < afterItemInfo.Skill1Lv) {
						skillLevelupAnimationComponent.Play (beforeItemInfo.Skill1Lv, afterItemInfo, () => {
							uiState.Value = UIStateType.Finished;
						});
					} else {
						uiState.Value = UIStateType.Finished;
					}
				});
			}
		}).AddTo (this);
	}

	public void Initialize () {}
	/// <summary>
	/// Resets to Open, shows the item's present values, and fills the enhanced column with the
	/// stats predicted for the level reached after adding all material experience.
	/// </summary>
	public void Open(ulong baseItemId, List<ulong> materialIds)
	{
		animations[AnimationType.Open].Play();
		uiState.Value = UIStateType.Open;

		var currentItem = G.ItemInventory.Inventory.GetItemInfoById(baseItemId);
		SetBeforeItemInfoUI (currentItem);
		// Null or empty materials add 0 exp; otherwise each id is looked up in the inventory and
		// its experience for this base item is summed, e.g. materials worth 300 and 500 give 800.
		long addExp = materialIds == null || materialIds.Count <= 0 ?
			0
			: materialIds
				.Select (id => G.ItemInventory.Inventory.FirstOrDefault (item => item.Id == id))
				.Select (material => currentItem.GetExperience (material))
				.Sum ((material) => material);

		// The predicted level feeds only the status preview; the level labels keep the current
		// level until PlayResultAnimation.
		byte afterLvlel = currentItem.CalcLevelAddExp ((uint)addExp);
		var expectedStatus = currentItem.LevelStatus (afterLvlel);
		SetAfterItemInfoUI (expectedStatus);

		baseItemIcon.Initialize (currentItem);
		Skill skillMaster = new Skill (currentItem.Master.skill1);
		SetSkillUI (skillMaster, currentItem.Skill1Lv);

		// Tells the item facility task SetOutGame with false while the result panel opens.
		G.taskScheduler.PostMessage(
			LANRIVEX.Task.TaskType.ItemFacility,
			(ushort)ItemFacilityMenu.ItemFacilityUIMessage.SetOutGame,
			false
		);
	}
		
	/// <summary>
	/// Also records the item as currentItemInfo, whose id the next-enhance button posts, so this
	/// must run before that button is used.
	/// </summary>
	public void SetBeforeItemInfoUI(ItemInfo item)
	{
		currentItemInfo = item;
		itemName.text = item.Master.name_str_id;
		currentLevel.text = item.Level.ToString ();
		itemLimitLevel.text = "/ " + item.GetMaxLevelCurrentEvolve ();
		// The enhanced level starts equal to the current level; PlayResultAnimation overwrites it
		// with the after level.
		itemEnhancedLevel.text = item.Level.ToString ();
		// Shows exp still needed rather than exp held: a need of 1000 with 750 held displays 250.
		currentExp.text = (item.GetNeedNextLevelExp () - item.Exp).ToString ();
		expBarSprite.fillAmount = (float)item.GetCurrentExpRatio ();
		// Stats include jewel effects, matching what PlayResultAnimation shows for the after item.
		var currentStatus = item.CurrentLevelStatusWithJewelEffect ();
		currentAttack.text = currentStatus.GetStatus (Item.eStatus.Attack).ToString ();
		currentDefense.text = currentStatus.GetStatus (Item.eStatus.Defense).ToString ();
		currentEvasion.text = currentStatus.GetStatus (Item.eStatus.Evasion).ToString ();
		currentAccuracy.text = currentStatus.GetStatus (Item.eStatus.Accuracy).ToString ();
	}

	public void SetAfterItemInfoUI(ItemBattleStatus enhancedStatus)
	{
		enhancedAttack.text = enhancedStatus.GetStatus (Item.eStatus.Attack).ToString ();
		enhancedDefense.text = enhancedStatus.GetStatus (Item.eStatus.Defense).ToString ();
		enhancedEvasion.text = enhancedStatus.GetStatus (Item.eStatus.Evasion).ToString ();
		enhancedAccuracy.text = enhancedStatus.GetStatus (Item.eStatus.Accuracy).ToString ();
	}

	public void SetSkillUI(Skill skill, byte level)
	{
		skillOutlineComponent.SetSkill (skill, level);
	}

	/// <summary>
	/// Stores both items for the state handler, shows before values beside the after item's level
	/// and stats, then sets the state; the default LevelUpAnimation starts the animation chain,
	/// while Finished shows the end state at once.
	/// </summary>
	public void PlayResultAnimation(
		ItemInfo beforeItem,
		ItemInfo afterItem,
		UIStateType animationState = UIStateType.LevelUpAnimation)
	{
		beforeItemInfo = beforeItem;
		afterItemInfo = afterItem;
		this.SetBeforeItemInfoUI (beforeItem);
		itemEnhancedLevel.text = afterItem.Level.ToString ();
		SetAfterItemInfoUI (afterItem.CurrentLevelStatusWithJewelEffect());
		uiState.Value = animationState;
	}

	public void SkipAnimationAndShowResult(ItemInfo beforeItem, ItemInfo afterItem)
	{
		// Passes Finished, so no animation starts and the close and next buttons appear
		// immediately.
		PlayResultAnimation (afterItem, afterItem, UIStateType.Finished);
	}

	public void PlayLevelupAnimation(ItemInfo beforeItem, ItemInfo afterItem){}
	public void Close()
	{
		// Also plays the skill animation's stop tween.
		animations[AnimationType.Close].Play();
		skillLevelupAnimationComponent.Close();
	}

	private void OnCloseButton()
	{
		G.taskScheduler.PostMessage (
			LANRIVEX.Task.TaskType.ItemEnhance,
			ItemEnhanceTask.MessageID_ShowBaseSelect,
			null
		);
	}

	/// <summary>
	/// Posts the shown item's id so it becomes the base for another round.
	/// </summary>
	private void OnNextEnhanceButton()
	{
		G.taskScheduler.PostMessage (
			LANRIVEX.Task.TaskType.ItemEnhance,
			ItemEnhanceTask.MessageID_SetEnhanceBase,
			currentItemInfo.Id
		);
	}

	private void OnSkipButton()
	{
		// Skip advances one state per tap: from level-up to the skill-up step, and from skill-up
		// to Finished; in Open or Finished it does nothing.
		if (uiState.Value == UIStateType.LevelUpAnimation) {
			uiState.Value = UIStateType.SkillUpAnimation;
		} else if (uiState.Value == UIStateType.SkillUpAnimation) {
			uiState.Value = UIStateType.Finished;
		}
	}
}
