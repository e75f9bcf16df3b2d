/*
 * Fills the enhancement preview panel for one base item and its chosen materials. Awake builds
 * eight material icon slots, the done button and two skill-info buttons under fixed child paths.
 * UpdateDetail then looks up the base item and materials in the inventory and writes the current
 * stats, the level and stats the materials would reach, the price, the skill text, the material
 * icons and the experience gauge. The button handlers only post messages to the enhance task
 * through the scheduler. Awake must run before UpdateDetail, because SetAfterItemStatus uses the
 * done button that Awake creates.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using UniLinq;
using System;

public class ItemEnhanceDetailComponent : MonoBehaviour
{
  const string DoneButtonPath = "UI/Common/Component/pre_Btn_Done";
  const string ExpLabelName = "exp percent";
  const string ExpGaugeName = "exp_gauge";

  /// <summary>
  /// Slot index (0 to 7, in NameList order) mapped to its icon object; SetMaterialIcons indexes it
  /// by position, so the keys must run from 0 without gaps.
  /// </summary>
  Dictionary<byte, GameObject> MaterialIcons = new Dictionary<byte, GameObject>();
  GameObject _itemIconPrefab;
  /// <summary>
  /// Loads the equip icon prefab on first use and then reuses it for the material slots and the
  /// base item icon.
  /// </summary>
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

  ItemIconComponent ItemIcon;
  UIButton enhanceDoneButton;
  ItemInfo baseItemInfo;
  
  /// <summary>
  /// Looked up with GetComponent on every access instead of being cached.
  /// </summary>
  Art_GameObjectList GameObjectList
  {
    get
    {
      return GetComponent<Art_GameObjectList>();
    }
  }

  void Awake()
  {
    var itemIconRoot = gameObject.FindChild("Grp_Bottom_Anim/Spr_window/Grp_ItemIcon");
    string[] NameList = new string[8]{"A", "B", "C", "D", "E", "F", "G", "H"};
        
    for (byte i = 0; i < NameList.Length; i++)
    {
      // Keeps a slot from being created twice if its key is already present.
      if (MaterialIcons.ContainsKey(i))
      {
        continue;
      }

      // Slot i goes under the child named "Spr_Icon_" plus its letter, so slot 2 is placed under
      // Spr_Icon_C.
      GameObject itemIconParent = itemIconRoot.gameObject.FindChild("Spr_Icon_" + NameList[i]);
      GameObject itemIcon = NGUITools.AddChild(itemIconParent, ItemIconPrefab) as GameObject;
      MaterialIcons.Add(i, itemIcon);
      itemIcon.AddComponent<EnhanceDetailItemIconComponent>();
    }

    GameObject doneButtonRoot = gameObject.FindChild("Grp_Bottom_Anim/Btn_Done");
    GameObject doneButton = NGUITools.AddChild(doneButtonRoot, Resources.Load(DoneButtonPath) as GameObject);
    enhanceDoneButton = doneButton.GetComponent<UIButton>();
    EventDelegate.Add(enhanceDoneButton.onClick, OnDoneButton);

    UIButton skill1Button = gameObject.FindChild("Grp_Bottom_Anim/Grp_ItemStatus/Spr_Item_bg/Grp_Skill_A/Btn_more_info").gameObject.GetComponent<UIButton>();
    // Each skill button passes its own fixed number (1 or 2) to OnSkillDetailButton.
    EventDelegate.Add(skill1Button.onClick, () => { OnSkillDetailButton(1); });

    UIButton skill2Button = gameObject.FindChild("Grp_Bottom_Anim/Grp_ItemStatus/Spr_Item_bg/Grp_Skill_B/Btn_more_info").gameObject.GetComponent<UIButton>();
    EventDelegate.Add(skill2Button.onClick, () => { OnSkillDetailButton(2); });
  }

  public void OnSkillDetailButton(byte number)
  {
    G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.EnhanceTask,EnhanceTask.eMessageType.Common.ShowSkillDetail, number);
  }

  public void UpdateDetail(ItemEnhanceData data)
  {
    // Stored in a field because SetSkillDetail and OnBaseItemButton read it later, so it must be
    // set before SetBaseItemInfo runs.
    baseItemInfo = G.ItemInventory.Inventory.GetItemInfoById(data.BaseItemId);
    // The Select is lazy and maps each id to the first inventory item with that id, or to null if
    // none matches; the ToList below evaluates it once.
    var materials = data.MaterialIds.Select((id) => G.ItemInventory.Inventory.FirstOrDefault(item => item.Id == id));

    SetBaseItemInfo(baseItemInfo, materials.ToList());
    SetMaterialIcons(data.MaterialIds);
    UpdateExpGauge(baseItemInfo);
  }

  void SetMaterialIcons(List<ulong> materialIds)
  {
    if(materialIds == null)
    {
      // A null list clears every slot by initializing its icon with null.
      MaterialIcons.Values.ToList().ForEach((item) =>
      {
        item.GetComponent<EnhanceDetailItemIconComponent>().Initialize(null);
      });
      return;
    }

    ulong[] Ids = materialIds.ToArray();
    // Slots past the number of ids are cleared, and ids past the eighth are ignored; with 3 ids,
    // slots 0 to 2 show items and slots 3 to 7 are emptied.
    for (byte i = 0; i < MaterialIcons.Count; i++)
    {
      if (i < Ids.Length)
      {
        ItemInfo matrialInfo = G.ItemInventory.Inventory.FirstOrDefault(item => item.Id == Ids[i]);
        MaterialIcons[i].gameObject.GetComponent<EnhanceDetailItemIconComponent>().Initialize(matrialInfo);
      }
      else
      {
        MaterialIcons[i].GetComponent<EnhanceDetailItemIconComponent>().Initialize(null);
      }
    }
  }

  void UpdateExpGauge(ItemInfo info)
  {
    var master = new LANRIVEX.Tables.Item(info.MasterItemId);
    // The experience table is keyed by the master's rarity as a string.
    var expDataList = G.itemExpDataHolder.GetListByKey(master.rarity.ToString());

    uint needExp = 0;
    float nextExp = 0f;
    if (expDataList != null)
    {
      // Picks the row for the item's current level; baseItemInfo and info are the same object when
      // this is reached from UpdateDetail.
      var expData = expDataList.FirstOrDefault(item => item.Level == baseItemInfo.Level);
      // A NextExp of 0 gives a label of 0. Example: NextExp 500 and Exp 120 give a label of 380
      // and a gauge of 0.24.
      needExp = expData.NextExp == 0 ? 0 : (uint)(expData.NextExp - info.Exp);
      nextExp = expData.NextExp;
    }
    var artObjects = GetComponent<Art_GameObjectList>();
    artObjects.FindByName(ExpLabelName).GetComponent<UILabel>().text = needExp.ToString();

    // The gauge shows progress through the current level; a NextExp of 0 shows a full gauge.
    float fillAmount = nextExp == 0f ? 1f : info.Exp / nextExp;
    // Clamped so Exp above NextExp cannot overfill the sprite.
    artObjects.FindByName(ExpGaugeName).GetComponent<UISprite>().fillAmount = fillAmount > 1f ? 1f : fillAmount;
  }

  void SetBaseItemInfo(ItemInfo info, List<ItemInfo> materials)
  {
    SetBeforeItemStatus(info);
    SetAfterItemStatus(info, materials);
    SetSkillDetail();
  }

  /// <summary>
  /// Shows the base item's stats at its current level, plus its level against the maximum for its
  /// current evolve stage.
  /// </summary>
  void SetBeforeItemStatus(ItemInfo baseItem)
  {
    const string StatusRoot = "Grp_Bottom_Anim/Grp_ItemStatus/Spr_Item_bg/";
    var objectList = GameObjectList;
    var master = new LANRIVEX.Tables.Item(baseItem.MasterItemId);
    objectList.FindByName("item nane").GetComponent<UILabel>().text = master.name_str_id;

    LANRIVEX.Tables.ItemBattleStatus baseItemstatus = baseItem.CurrentLevelStatus(false);
    objectList.FindByName("offense param").GetComponent<UILabel>().text = baseItemstatus.atk.ToString();
    objectList.FindByName("defense param").GetComponent<UILabel>().text = baseItemstatus.def.ToString();
    objectList.FindByName("hit param").GetComponent<UILabel>().text = baseItemstatus.accuracy.ToString();
    objectList.FindByName("dodge param").GetComponent<UILabel>().text = baseItemstatus.evasion.ToString();
    objectList.FindByName("item level").GetComponent<UILabel>().text = baseItem.Level.ToString();
    objectList.FindByName("item max levl").GetComponent<UILabel>().text = "/" + baseItem.GetMaxLevelCurrentEvolve().ToString();

    // The base icon and its click handler are created only on the first call, so later calls only
    // reinitialize the icon.
    if(ItemIcon == null)
    {
      GameObject itemIconParent = gameObject.FindChild(StatusRoot + "Spr_Icon");
      GameObject itemIconGameObject = NGUITools.AddChild(itemIconParent, ItemIconPrefab);
      ItemIcon = itemIconGameObject.AddComponent<ItemIconComponent>();
      EventDelegate.Add(ItemIcon.GetComponent<UIButton>().onClick, OnBaseItemButton);
    }
    ItemIcon.Initialize(baseItem);
  }

  public void OnBaseItemButton()
  {
    // Does nothing until UpdateDetail has set the base item.
    if(baseItemInfo != null)
    {
      G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.EnhanceTask, EnhanceTask.eMessageType.Common.ShowItemDetail);
    }
  }

  void SetAfterItemStatus(ItemInfo baseItem, List<ItemInfo> materials)
  {
    var objectList = GameObjectList;
    var master = new LANRIVEX.Tables.Item(baseItem.MasterItemId);
    // Writes the same name label with the same value as SetBeforeItemStatus.
    objectList.FindByName("item nane").GetComponent<UILabel>().text = master.name_str_id;

    // Sums the experience each material gives the base item; materials worth 100, 150 and 250 give
    // 500, and CalcLevelAddExp turns that total into the level shown as the result.
    long TotalExp = materials.Select(material => baseItem.GetExperience(material)).Sum((material) => material);

    byte calculateLevel = baseItem.CalcLevelAddExp((uint)TotalExp);

    LANRIVEX.Tables.ItemBattleStatus status = baseItem.LevelStatus(calculateLevel);
    objectList.FindByName("offense paowerup").GetComponent<UILabel>().text = status.atk.ToString();
    objectList.FindByName("defense pawerup").GetComponent<UILabel>().text = status.def.ToString();
    objectList.FindByName("hit powerup").GetComponent<UILabel>().text = status.accuracy.ToString();
    objectList.FindByName("dodge powerup").GetComponent<UILabel>().text = status.evasion.ToString();
    objectList.FindByName("item powerup level").GetComponent<UILabel>().text = calculateLevel.ToString();

    // The price depends on the base item and on how many materials are chosen.
    uint calculatePrice = ItemTaskUtils.CalcItemEnhancePrice(baseItem, (uint)materials.Count);
    UILabel moneyLabel = objectList.FindByName("money needs").GetComponent<UILabel>();
    moneyLabel.text = calculatePrice.ToString();

    // The comparison is strict, so gold exactly equal to the price shows the price in red and
    // disables the done button.
    bool isPriceEnogh = G.UserInfo.gold > calculatePrice;
    moneyLabel.color = isPriceEnogh ? Color.white : Color.red;
    enhanceDoneButton.isEnabled = isPriceEnogh;
  }

  /// <summary>
  /// Only skill slot A is filled here; the slot B button wired in Awake is left as it is.
  /// </summary>
  void SetSkillDetail()
  {
    const string SmallSkillIconNameFormat = "ico_skills_small_{0}_{1}";
    var objectList = GameObjectList;
    var itemMaster = new LANRIVEX.Tables.Item(baseItemInfo.MasterItemId);
    var skill1Master = new LANRIVEX.Tables.Skill(itemMaster.skill1);
    Action<string, ItemInfo, LANRIVEX.Tables.Skill> setDetail = (name, info, master) =>
    {
      TriLogger.Log("---SetSkillDetail: " + master.skill_id);
      var skillName = objectList.FindByName("skill " + name + " name").GetComponent<UILabel>();
      var skillLevel = objectList.FindByName("skill " + name + " level").GetComponent<UILabel>();
      var skillDetail = objectList.FindByName("skill " + name + " detail").GetComponent<UILabel>();
      var skillIcon = objectList.FindByName("skill "+ name +" icon").GetComponent<UISprite>();
      // A skill id of 0 hides the name, level, detail and icon, and deactivates the slot's
      // more-info button.
      bool isActive = master.skill_id != 0;

      skillName.enabled = isActive;
      skillLevel.enabled = isActive;
      skillDetail.enabled = isActive;
      skillIcon.enabled = isActive;

      UIButton skillDetailButton = gameObject.FindChild("Grp_Bottom_Anim/Grp_ItemStatus/Spr_Item_bg/Grp_Skill_" + name + "/Btn_more_info").gameObject.GetComponent<UIButton>();
      skillDetailButton.gameObject.SetActive(isActive);
      if(isActive)
      {
        skillName.text = master.oneLineSkillName;
        // The level shown always comes from Skill1Lv, whatever slot name is passed.
        skillLevel.text = info.Skill1Lv.ToString();
        skillDetail.text = master.skill_desc_str_id;
        // The sprite name is built from the byte values of sub_attribute and mark_category; 3 and
        // 1 give "ico_skills_small_3_1".
        skillIcon.spriteName = string.Format(SmallSkillIconNameFormat, (byte)master.sub_attribute, (byte)master.mark_category);
      }
    };
    setDetail("A", baseItemInfo, skill1Master);
  }

  public void OnDoneButton()
  {
    G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.EnhanceTask, EnhanceTask.eMessageType.Common.DoneButton);
  }
}
