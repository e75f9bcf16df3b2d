/*
 * Drives one unit's HP gauge and status-effect icons. SetupByGameObjectData takes the gauge list
 * and three tweens from named children, and InitializeAfterSetupGameObjectList gathers up to eight
 * icon slots. UpdateStatus sets the gauge straight from the model's remaining HP ratio and redraws
 * the icons. UpdateBuffs lays out buffs, then debuffs, and picks a blink tween by their count.
 * UpdateHp moves the two gauge layers differently for heal and damage.
 */
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using UnityEngine;

public class PlayerHpBuffComponent : GameObjectListComponentBase
{
  private enum eAnimationType : byte
  {
    BLINKON = 0, 
    BLINKOFF, 
    DAMAGE, 
  }

  private class HpGauge
  {
    public GameObject origin;

    public UISprite color1;

    public UISprite color2;

    /// <summary>
    /// Both fill layers start full; these are the two layers UpdateHp moves.
    /// </summary>
    public HpGauge(Art_GameObjectList objlist)
    {
      this.origin = objlist.gameObject;
      this.color1 = objlist.FindByName("icon0").GetComponent<UISprite>();
      this.color2 = objlist.FindByName("icon1").GetComponent<UISprite>();
      this.color1.fillAmount = 1f;
      this.color2.fillAmount = 1f;
    }
  }

  private class BuffIcon
  {
    public UISprite icon;

    public UISprite turn;
  }

  private GameObject origin;

  private PlayerHpBuffComponent.HpGauge gauges;

  private List<StatusIcon> icons = new List<StatusIcon>();

  private Dictionary<PlayerHpBuffComponent.eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<PlayerHpBuffComponent.eAnimationType, Art_UIPlayTweens>();

  protected override void Awake()
  {
    base.Awake();
    this.origin = base.gameObject;
  }

  protected override void SetupByGameObjectData(GameObjectData obj)
  {
    switch (obj.name)
    {
      case "list0":
        this.gauges = new PlayerHpBuffComponent.HpGauge(obj.obj.GetComponent<Art_GameObjectList>());
        break;
      case "tween0":
        this.Tweens.Add(PlayerHpBuffComponent.eAnimationType.BLINKON, obj.obj.GetComponent<Art_UIPlayTweens>());
        break;
      case "tween1":
        this.Tweens.Add(PlayerHpBuffComponent.eAnimationType.BLINKOFF, obj.obj.GetComponent<Art_UIPlayTweens>());
        break;
      case "tween2":
        this.Tweens.Add(PlayerHpBuffComponent.eAnimationType.DAMAGE, obj.obj.GetComponent<Art_UIPlayTweens>());
        break;
    }
  }

  protected override void InitializeAfterSetupGameObjectList()
  {
    // Slots icon1 to icon8 are optional, and missing names are skipped, so the list holds 0 to 8
    // icons in name order. Each slot's turn sprite is its child named "count", and both start
    // hidden.
    for (int i = 1; i <= 8; i++)
    {
      if (this.CurrentGameObjectList.FindByName("icon" + i) == null)
      {
        continue;
      }
      StatusIcon icon = new StatusIcon();
      icon.m_icon = this.CurrentGameObjectList.FindByName("icon" + i).GetComponent<UISprite>();
      icon.m_turn = this.CurrentGameObjectList.FindByName("icon" + i).FindChild("count").GetComponent<UISprite>();
      icon.m_icon.gameObject.SetActive(false);
      icon.m_turn.gameObject.SetActive(false);
      this.icons.Add(icon);
    }
  }

  public void UpdateBuffs(UnitModel model)
  {
    // Every slot is hidden first, so slots left from an earlier, longer list don't stay visible.
    foreach (StatusIcon current in this.icons)
    {
      current.m_icon.gameObject.SetActive(false);
      current.m_turn.gameObject.SetActive(false);
    }
    int num = 0;
    // Buffs fill slots first and debuffs follow; effects beyond the last slot are not shown.
    foreach (Buff current2 in model.Param.Buffs)
    {
      if (num >= this.icons.Count)
      {
        break;
      }
      this.icons[num].m_icon.gameObject.SetActive(true);
      byte effectType = (byte)current2.m_effecttype;
      // Pads the effect type to three digits and appends 1 for non-cancelable or 0 for cancelable.
      // For example, effect type 7, not cancelable, gives "ico_status_007_1", and a turn count of
      // 3 gives "ico_status_nums_3".
      this.icons[num].m_icon.spriteName = "ico_status_" + effectType.ToString("D3") + "_" + ((!current2.m_cancelable) ? "1" : "0");
      this.icons[num].m_turn.gameObject.SetActive(true);
      this.icons[num].m_turn.spriteName = "ico_status_nums_" + current2.m_turn;
      num++;
    }
    foreach (DeBuff current3 in model.Param.Debuffs)
    {
      if (num >= this.icons.Count)
      {
        break;
      }
      this.icons[num].m_icon.gameObject.SetActive(true);
      byte effectType2 = (byte)current3.m_effecttype;
      this.icons[num].m_icon.spriteName = "ico_status_" + effectType2.ToString("D3") + "_" + ((!current3.m_cancelable) ? "1" : "0");
      this.icons[num].m_turn.gameObject.SetActive(true);
      this.icons[num].m_turn.spriteName = "ico_status_nums_" + current3.m_turn;
      num++;
    }
    // More than four shown effects plays BLINKON, otherwise BLINKOFF. Five effects choose BLINKON;
    // four or none choose BLINKOFF.
    if (num > 4)
    {
      this.Tweens[PlayerHpBuffComponent.eAnimationType.BLINKON].Play();
    }
    else
    {
      this.Tweens[PlayerHpBuffComponent.eAnimationType.BLINKOFF].Play();
    }
  }

  /// <summary>
  /// Sets the gauge without the UI manager: color1 to the remaining HP ratio and color2 to 0.
  /// </summary>
  public void UpdateStatus(UnitModel model)
  {
    this.gauges.color1.fillAmount = model.Param.LeftHpRatio();
    this.gauges.color2.fillAmount = 0f;
    this.UpdateBuffs(model);
  }

  public void UpdateHp(float before, float after, bool IsHeal)
  {
    // On a heal, both layers are set to before with 0, then color1 is set to after with 0.5. On
    // damage, the damage tween plays and color1 goes to after with 0. color2 is set to before and
    // then to after with 0.5, so color2 is the layer given the 0.5 call.
    if (IsHeal)
    {
      G.g_stageTask.m_uiManager.setFillAmount(this.gauges.color1, before, 0f);
      G.g_stageTask.m_uiManager.setFillAmount(this.gauges.color2, before, 0f);
      G.g_stageTask.m_uiManager.setFillAmount(this.gauges.color1, after, 0.5f);
    }
    else
    {
      this.Tweens[PlayerHpBuffComponent.eAnimationType.DAMAGE].GetComponent<Art_UIPlayTweens>().Play();
      G.g_stageTask.m_uiManager.setFillAmount(this.gauges.color1, after, 0f);
      G.g_stageTask.m_uiManager.setFillAmount(this.gauges.color2, before, 0f);
      G.g_stageTask.m_uiManager.setFillAmount(this.gauges.color2, after, 0.5f);
    }
  }

  /// <summary>
  /// Toggles only the gauge; SetActive below toggles the whole object captured in Awake.
  /// </summary>
  public void SetHpActive(bool flag)
  {
    this.gauges.origin.SetActive(flag);
  }

  public void SetActive(bool flag)
  {
    this.origin.SetActive(flag);
  }
}
