/*
 * Shows a popup with a skill's details. Awake caches ten per-level labels and wires the close
 * button. Show fills in the name, level and description and lists each level's effect from the
 * level-up table keyed by growparam_id. It also enables the box collider and tells the enhance
 * task to play the popup animation. Close disables the collider and posts the closing message.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using UniLinq;

public class ItemEnhanceSkillDetailComponent : MonoBehaviour
{
  Dictionary<int, UILabel> levelDetailLabels = new Dictionary<int, UILabel>();

  void Awake()
  {
    Art_GameObjectList objectList = GetComponent<Art_GameObjectList>();
    EventDelegate.Add(objectList.FindByName("Btn_close").GetComponent<UIButton>().onClick, Close);

    // Labels are keyed by level number 1 to 10, matching the loop in SetLevelUpDetail.
    for(int i=1; i <= 10; i++)
    {
      levelDetailLabels[i] = objectList.FindByName("level "+ i + " detail").GetComponent<UILabel>();
    }
  }

  public void Initialize(Dictionary<OldItemEnhanceTaskView.EnhanceTaskAnimationType, Art_UIPlayTweens> animations)
  {
  }
  
  public void Show(LANRIVEX.Tables.Skill master, byte level)
  {
    Art_GameObjectList objectList = GetComponent<Art_GameObjectList>();
    objectList.FindByName("skill name").GetComponent<UILabel>().text = master.oneLineSkillName;
    objectList.FindByName("skill level").GetComponent<UILabel>().text = level.ToString();
    objectList.FindByName("skill detail").GetComponent<UILabel>().text = master.skill_desc_str_id;
    objectList.FindByName("skill icon A");
    objectList.FindByName("skill icon B");
    objectList.FindByName("skill icon C");

    // The collider is enabled only while the popup is open; Close disables it again.
    GetComponent<BoxCollider>().enabled = true;

    // The level-up rows are looked up by the skill's growparam_id as a string.
    List<SkillLevelUpData> datas = G.SkillLevelUpDataHolder.GetListByKey(master.growparam_id.ToString());
    SetLevelUpDetail(datas);
    G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.EnhanceTask, EnhanceTask.eMessageType.Common.ShowSkillLevelUpAnimation);
  }

  void SetLevelUpDetail(List<SkillLevelUpData> data)
  {
    const string DisplayFormat = "Lv{0} {1}";
    for (int i = 1; i <= 10; i++)
    {
      // Takes the row whose Level equals i; a level with no row shows " - ", for example "Lv4  -
      // ".
      var ItemData = data.FirstOrDefault((SkillLevelUpData item) => { return item.Level == i; });
      string skillDetail = ItemData != null ? ItemData.Discription : " - ";
      levelDetailLabels[i].text = string.Format(DisplayFormat, i.ToString(), skillDetail);
    }
  }

  public void Close()
  {
    GetComponent<BoxCollider>().enabled = false;
    G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.EnhanceTask, EnhanceTask.eMessageType.Common.CloseSkillLevelUpAnimation);
  }
}
