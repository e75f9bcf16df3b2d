/*
 * Animates the experience gauge from a before item to an after item, one frame at a time. Play
 * subscribes to the per-frame update stream and raises the before item's Exp each frame, wrapping
 * into the next level when the gauge is full. Once the after item's level and Exp are reached,
 * Skip shows the final values, runs the callback and ends the subscription. Initialize must supply
 * the widgets before Play is called.
 */
using UnityEngine;
using System;
using UniRx;

public class ItemEnhanceLevelUpAnimation : ObservableMonoBehaviour
{
  ItemInfo beforeItem;
  ItemInfo afterItem;
  UISprite expGaugeSprite;
  UILabel expLabel;
  UILabel beforeLevelLabel;
  UILabel afterLevelLabel;

  Art_UIPlayTweens levelUpAnimation;
  Action OnComplete;

  IDisposable animationDisposable;

  public void Initialize(UISprite gauge, UILabel label, Art_UIPlayTweens animation, UILabel beforeLevelLabel, UILabel afterLevelLabel)
  {
    expGaugeSprite = gauge;
    expLabel = label;
    levelUpAnimation = animation;
    this.beforeLevelLabel = beforeLevelLabel;
    this.afterLevelLabel = afterLevelLabel;
  }

  public void Play(ItemInfo before, ItemInfo after, Action onComplete)
  {
    beforeItem = before;
    afterItem = after;
    afterLevelLabel.text = after.Level.ToString();
    OnComplete = onComplete;

    // Ends any earlier run so that only one subscription drives the gauge.
    if (animationDisposable != null)
    {
      animationDisposable.Dispose();
    }

    animationDisposable = UpdateAsObservable().Subscribe(_ =>
    {
      var needExp = beforeItem.GetNeedNextLevelExp();
      // Each frame adds 5% of the experience the current level needs, rounded up; a need of 250
      // adds 13 per frame. The caller's item object is changed in place.
      beforeItem.Exp += (ushort)Math.Ceiling(needExp * 0.05f);
      G.audioManager.PlaySE(1005, eSOUNDPRIORITY.SYSTEM_SE);
      // Tests the fill drawn on the previous frame, so the level wraps one frame after the gauge
      // reaches full.
      if (expGaugeSprite.fillAmount >= 1d)
      {
        beforeItem.Exp = 0;
        beforeItem.Level += 1;
        levelUpAnimation.Play();
        G.audioManager.PlaySE(1004, eSOUNDPRIORITY.SYSTEM_SE);
      }

      var currentItem = beforeItem;
      // Finishes only when both the level and the Exp have reached the after item's values.
      if (beforeItem.Level >= afterItem.Level && beforeItem.Exp >= afterItem.Exp)
      {
        Skip(OnComplete);
        return;
      }
      UpdateUI(currentItem);
    }).AddTo(this);
  }

  void UpdateUI(ItemInfo itemInfo)
  {
    var needExp = itemInfo.GetNeedNextLevelExp();
    expGaugeSprite.fillAmount = itemInfo.Exp / (float)itemInfo.GetNeedNextLevelExp();
    expLabel.text = (needExp - itemInfo.Exp).ToString();
    beforeLevelLabel.text = itemInfo.Level.ToString();
  }

  /// <summary>
  /// Also callable from outside to jump to the end; it needs Play to have set afterItem first.
  /// </summary>
  public void Skip(Action onComplete)
  {
    UpdateUI(afterItem);
    if(onComplete != null)
    { 
      onComplete();
    }
    if (animationDisposable != null)
    {
      animationDisposable.Dispose();
    }
  }
}
