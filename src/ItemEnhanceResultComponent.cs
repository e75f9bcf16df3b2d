/*
 * Drives the result screen after an enhancement as a state machine over eItemEnhanceResultState.
 * Play copies the before item, fills the before and after stats, and waits in
 * ReadyEnhanceAnimation. Each press on the skip panel moves the state forward: it starts the
 * material animation, then cuts to its end, then runs the level-up and skill-up sequences or jumps
 * past them. The shown paths end in ShowConfirmModal, which sets ConfirmContinue and shows a
 * max-level or a can-level-up message. Initialize must provide the animation table and the skip
 * panel before Play.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UniRx;

public class ItemEnhanceResultComponent : MonoBehaviour
{
  /// <summary>
  /// The current state decides what a skip press does next.
  /// </summary>
  public enum eItemEnhanceResultState
  {
    None,
    ReadyEnhanceAnimation,
    StartEnhanceAnimation,
    FinishEnhanceAnimation,
    LevelUpAnimation,
    SkillUpAnimation,
    ConfirmContinue,
    EndCurrentEnhance,
    ContinueCurrentEnhance
  }
  eItemEnhanceResultState currentState;

  GameObject _itemIconPrefab;
  GameObject ItemIconPrefab
  {
    get
    {
      if (_itemIconPrefab == null)
      {
        _itemIconPrefab = Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Equip") as GameObject;
      }
      return _itemIconPrefab;
    }
  }

  ItemIconComponent resultIcon;

  public Dictionary<OldItemEnhanceTaskView.EnhanceTaskAnimationType, Art_UIPlayTweens> uiAnimations;
  Art_GameObjectList GameObjectList;
  /// <summary>
  /// Replaced with a copy on every Play, so the level-up animation can change its Exp and Level
  /// without touching the item passed in.
  /// </summary>
  ItemInfo beforeItemInfo = new ItemInfo();
  ItemInfo afterItemInfo;
  List<ItemInfo> materialItems = new List<ItemInfo>();

  UILabel skill1LevelLabel;
  UILabel infomationLabel;
  public UICompositionResultController compositionResultController;

  ItemEnhanceAnimationController animationController;
  CommonSkipButtonPanelComponent skipButtonPanel;
  ItemEnhanceLevelUpAnimation levelupAnimationComponent;

  /// <summary>
  /// Counter shared by the item-level and skill-level sequences; it starts at the before level and
  /// is reset to the before skill level before skill steps are counted.
  /// </summary>
  byte tempLevel;

  void Awake()
  {
    GameObjectList = GetComponent<Art_GameObjectList>();
    GameObject okButton = gameObject.FindChild("Grp_Right_Anim/Grp_button/Btn_OK");
    EventDelegate.Add(okButton.GetComponent<UIButton>().onClick, OnContinue);

    GameObject closeButton = gameObject.FindChild("Grp_Left_Anim/Grp_button/Btn_return");
    EventDelegate.Add(closeButton.GetComponent<UIButton>().onClick, OnClose);

    animationController = gameObject.AddComponent<ItemEnhanceAnimationController>();
    levelupAnimationComponent = gameObject.AddComponent<ItemEnhanceLevelUpAnimation>();
  }

  public void Initialize(Dictionary<OldItemEnhanceTaskView.EnhanceTaskAnimationType, Art_UIPlayTweens> animations,  UICompositionResultController composition, CommonSkipButtonPanelComponent commonSkippButtonPanel)
  {
    uiAnimations = animations;
    compositionResultController = composition;
    animationController.Initialize(compositionResultController);
    skipButtonPanel = commonSkippButtonPanel;
    skipButtonPanel.Close();
    // The screen tap and the skip button both go to OnSkipButton, so any tap moves the state
    // forward.
    EventDelegate.Add(skipButtonPanel.ScreenButton.onClick, OnSkipButton);
    EventDelegate.Add(skipButtonPanel.SkipButton.onClick, OnSkipButton);
  }

  public void Play(ItemInfo before, ItemInfo after, List<ItemInfo> materials)
  {
    beforeItemInfo = new ItemInfo(before);
    tempLevel = before.Level;
    afterItemInfo = after;
    currentState = eItemEnhanceResultState.ReadyEnhanceAnimation;
    PlayAnimation(OldItemEnhanceTaskView.EnhanceTaskAnimationType.StartEnhanceAnimation);
    G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.Sound, SoundTask.eMessageType.Common.ItemEnhanceSequence);
    // Must run before any skip press, because it initializes the level-up animation component that
    // later steps use.
    SetStatus();
    G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.EnhanceTask, EnhanceTask.eMessageType.Enhance.EnhanceStart);
    skipButtonPanel.Open();
    // Used only when the first skip press starts the material animation.
    materialItems = materials;
    animationController.Ready();
  }

  void SetStatus()
  {
    ItemInfo move = beforeItemInfo;
    LANRIVEX.Tables.ItemBattleStatus beforeStatus = move.CurrentLevelStatus(false);
    LANRIVEX.Tables.ItemBattleStatus afterStatus = afterItemInfo.CurrentLevelStatus(false);
    LANRIVEX.Tables.Item master = new LANRIVEX.Tables.Item(move.MasterItemId);

    GameObjectList.FindByName("item level").GetComponent<UILabel>().text = move.Level.ToString();
    GameObjectList.FindByName("item max level").GetComponent<UILabel>().text = "/" + move.GetMaxLevelCurrentEvolve().ToString();
    GameObjectList.FindByName("itam powerup level").GetComponent<UILabel>().text = afterItemInfo.Level.ToString();
    GameObjectList.FindByName("item name").GetComponent<UILabel>().text = master.name_str_id;
    GameObjectList.FindByName("offense param").GetComponent<UILabel>().text = beforeStatus.atk.ToString();
    GameObjectList.FindByName("offens powerup").GetComponent<UILabel>().text = afterStatus.atk.ToString();
    GameObjectList.FindByName("defense param").GetComponent<UILabel>().text = beforeStatus.def.ToString();
    GameObjectList.FindByName("defense powerup").GetComponent<UILabel>().text = afterStatus.def.ToString();
    GameObjectList.FindByName("hit param").GetComponent<UILabel>().text = beforeStatus.accuracy.ToString();
    GameObjectList.FindByName("hit powerup").GetComponent<UILabel>().text = afterStatus.accuracy.ToString();
    GameObjectList.FindByName("dodge param").GetComponent<UILabel>().text = beforeStatus.evasion.ToString();
    GameObjectList.FindByName("dodge powerup").GetComponent<UILabel>().text = afterStatus.evasion.ToString();

    //Skill Detail and Level
    var master1 = new LANRIVEX.Tables.Skill(master.skill1);
    GameObjectList.FindByName("skill A name").GetComponent<UILabel>().text = master1.oneLineSkillName;
    GameObjectList.FindByName("skill A detail").GetComponent<UILabel>().text = master1.skill_desc_str_id;

    if (resultIcon == null)
    {
      GameObject itemIconGameObject = NGUITools.AddChild(GameObjectList.FindByName("item icon positon"), ItemIconPrefab);
      resultIcon = itemIconGameObject.AddComponent<ItemIconComponent>();
    }
    var resultItemInfo = move;
    resultIcon.Initialize(resultItemInfo);
    // The gauge and the remaining-experience label start from the before item; the level-up
    // animation later moves them toward the after values.
    GameObjectList.FindByName("exp_gauge").GetComponent<UISprite>().fillAmount = resultItemInfo.GetCurrentExpRatio();
    GameObjectList.FindByName("exp parcent").GetComponent<UILabel>().text = (resultItemInfo.GetNeedNextLevelExp() - resultItemInfo.Exp).ToString();

    skill1LevelLabel = GameObjectList.FindByName("skill A level").GetComponent<UILabel>();
    skill1LevelLabel.text = move.Skill1Lv.ToString();

    infomationLabel = GameObjectList.FindByName("lbl_message").GetComponent<UILabel>();

    // Re-initialized on every Play with the same widgets and the ItemLevelUp tween.
    levelupAnimationComponent.Initialize(
      GameObjectList.FindByName("exp_gauge").GetComponent<UISprite>(),
      GameObjectList.FindByName("exp parcent").GetComponent<UILabel>(),
      uiAnimations[OldItemEnhanceTaskView.EnhanceTaskAnimationType.ItemLevelUp],
      GameObjectList.FindByName("item level").GetComponent<UILabel>(),
      GameObjectList.FindByName("itam powerup level").GetComponent<UILabel>()
    );
  }

  public void OnSkipButton()
  {
    // First press: starts the material animation with the result item.
    if(currentState == eItemEnhanceResultState.ReadyEnhanceAnimation)
    {
      currentState = eItemEnhanceResultState.StartEnhanceAnimation;
      animationController.Play(afterItemInfo, materialItems);
    }
    else if(currentState == eItemEnhanceResultState.StartEnhanceAnimation)
    {
      // Second press: stops the material animation and the looping sound, then plays the skip
      // tween and picks the next step when it completes.
      animationController.Stop();
      currentState = eItemEnhanceResultState.FinishEnhanceAnimation;
      G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.Sound, SoundTask.eMessageType.Common.SeLoopStop);

      PlayAnimation(
        OldItemEnhanceTaskView.EnhanceTaskAnimationType.SkipEnhanceAnimation,
        () =>
        {
          // tempLevel still holds the before level from Play here, so a difference means the item
          // leveled up.
          if (tempLevel != afterItemInfo.Level)
          {
            currentState = eItemEnhanceResultState.LevelUpAnimation;
            // Reset to the skill level before the gauge runs, because Skill1LevelUp counts it up
            // once the gauge finishes.
            tempLevel = beforeItemInfo.Skill1Lv;
            levelupAnimationComponent.Play(beforeItemInfo, afterItemInfo, Skill1LevelUp);
          }
          else if (beforeItemInfo.Skill1Lv < afterItemInfo.Skill1Lv)
          {
            currentState = eItemEnhanceResultState.SkillUpAnimation;
            tempLevel = beforeItemInfo.Skill1Lv;
            Skill1LevelUp();
          }
          else
          {
            ShowConfirmModal();
          }
        });
    }
    else if(currentState == eItemEnhanceResultState.LevelUpAnimation || currentState == eItemEnhanceResultState.SkillUpAnimation)
    {
      // Third press: passing null keeps Skill1LevelUp from running, and the final skill level and
      // the confirm view are shown at once.
      levelupAnimationComponent.Skip(null);
      skill1LevelLabel.text = afterItemInfo.Skill1Lv.ToString();
      ShowConfirmModal();
    }
  }

  /// <summary>
  /// Plays one ItemLevelUp tween per level gained, chaining itself as the completion callback;
  /// going from 3 to 5 plays two tweens, then moves to the skill sequence or to the confirm view.
  /// </summary>
  void LevelUpAnimation()
  {
    // Stops the chain once a skip has reached the confirm view, so a late tween callback does not
    // restart it.
    if (currentState == eItemEnhanceResultState.ConfirmContinue)
    {
      return;
    }

    if (tempLevel < afterItemInfo.Level)
    {
      tempLevel++;
      PlayAnimation(OldItemEnhanceTaskView.EnhanceTaskAnimationType.ItemLevelUp, LevelUpAnimation);
    }
    else if(beforeItemInfo.Skill1Lv < afterItemInfo.Skill1Lv)
    {
      currentState = eItemEnhanceResultState.SkillUpAnimation;
      
      tempLevel = beforeItemInfo.Skill1Lv;
      PlayAnimation(OldItemEnhanceTaskView.EnhanceTaskAnimationType.ItemLevelUp, Skill1LevelUp);
    }
    else
    {
      ShowConfirmModal();
    }
  }

  void Skill1LevelUp()
  {
    if(currentState == eItemEnhanceResultState.ConfirmContinue)
    {
      return;
    }

    // Counts the skill level up one tween at a time; from 1 to 3 the label shows 2, then 3, and
    // then the confirm view opens.
    if (tempLevel < afterItemInfo.Skill1Lv)
    {
      tempLevel++;
      skill1LevelLabel.text = tempLevel.ToString();
      PlayAnimation(OldItemEnhanceTaskView.EnhanceTaskAnimationType.SkillLevelUp, Skill1LevelUp);
    }
    else
    {
      skill1LevelLabel.text = afterItemInfo.Skill1Lv.ToString();
      ShowConfirmModal();
    }
  }

  void ShowConfirmModal()
  {
    currentState = eItemEnhanceResultState.ConfirmContinue;
    // The message depends on whether the after item is at its maximum level; the strings come from
    // the parameter table by id.
    bool isMaxLevel = afterItemInfo.IsLevelMax();

    string maxLevelMessage = G.stringsParamHolder.Param<string>(327692, 1);
    string canLevelUpMessage = G.stringsParamHolder.Param<string>(327691, 1);
    infomationLabel.text = isMaxLevel ? maxLevelMessage : canLevelUpMessage;
    PlayAnimation(OldItemEnhanceTaskView.EnhanceTaskAnimationType.ConfirmContinue);
    skipButtonPanel.Close();
  }

  public void OnContinue()
  {
    var move = afterItemInfo;
    // At max level OK returns to the base screen, since the item cannot be enhanced further;
    // otherwise enhancing continues in this window.
    if (move.IsLevelMax())
    {
      G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.EnhanceTask, EnhanceTask.eMessageType.Enhance.BackToBase);
    }
    else
    {
      G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.EnhanceTask, EnhanceTask.eMessageType.Enhance.ContinueInThisWindow);
    }
  }

  public void OnClose()
  {
    G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.EnhanceTask, EnhanceTask.eMessageType.Enhance.BackToBase);
  }

  void PlayAnimation(OldItemEnhanceTaskView.EnhanceTaskAnimationType type)
  {
    // The Dictionary indexer throws if the table has no tween for this type.
    var animation = uiAnimations[type];
    animation.Play();
  }

  void PlayAnimation(OldItemEnhanceTaskView.EnhanceTaskAnimationType type, Action onComplete)
  {
    var animation = uiAnimations[type];
    animation.Play(onComplete);
  }
}
