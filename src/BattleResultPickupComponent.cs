/*
 * Shows the item picked up in a battle, with the non-leader party models posed beside it, and
 * finishes after two seconds or on a tap. Open fills the item widgets bound during setup, places
 * the models, turns the collision object on and plays the open tween. Progress starts when that
 * tween ends and turns the collision object off before setting IsDone.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Units;

public class BattleResultPickupComponent : BattleResultProgressComponent
{
#region override

  protected override void SetupByGameObjectData(GameObjectData obj)
  {
    base.SetupByGameObjectData(obj);
    switch(obj.name)
    {
      case "text0"://ゲット
        var label0 = obj.obj.GetComponent<UILabel>();
        label0.text = LANRIVEX.Tables.String.ConvertString(328734);
        break;
      case "label0"://名前
        itemNameLabel = obj.obj.GetComponent<UILabel>();
        break;
      case "icon0"://OFF[] / ON(もってるBATUの数]
        itemBatuIcon = obj.obj;
        break;
      case "label1"://個数
        itemCountLabel = obj.obj.GetComponent<UILabel>();
        break;
      case "node0"://マネキン（LEADER以外）
        nonLeaderRoot0 = obj.obj;
        break;
      case "node1"://マネキン（LEADER以外）
        nonLeaderRoot1 = obj.obj;
        break;
      case "node2":
        iconRoot = obj.obj;
        iconRoot.DestroyAllChildren();
        // The slot is emptied before the icon component is added, so it holds only what
        // itemIconComponent draws.
        itemIconComponent = iconRoot.AddComponent<MultipleItemIconComponent>();
        break;
      case "tween0"://アニメ（デバッグ）
        anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
        break;
      case "tween1"://アニメ（デバッグ）
        anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
        break;
      case "collision":
        collisionObject = obj.obj;
        break;
    }
  }

  public override void Open(UIBattleResultData uiResult)
  {
    var pickup = uiResult.Result.pickup;

    // Only one item kind is shown, checked in the order equip, jewel, stack; if all three are null
    // the widgets keep their previous contents.
    EtcItemData stackMaster;
    if(pickup.equip != null)
    {
      itemNameLabel.text = pickup.equip.Master.name_str_id;
      itemBatuIcon.SetActive(false);
      itemCountLabel.text = string.Empty;
      itemIconComponent.Setup(pickup.equip);
    }
    else if(pickup.jewel != null)
    {
      itemNameLabel.text = pickup.jewel.Master.name;
      itemBatuIcon.SetActive(false);
      itemCountLabel.text = string.Empty;
      itemIconComponent.Setup(pickup.jewel);
    }
    else if(pickup.stack != null)
    {
      stackMaster = EtcItemData.Get(pickup.stack.MasterStackedItemId);
      itemNameLabel.text = stackMaster.name_str_id;
      // Only stacked items show this icon and a count; equip and jewel hide it and clear the count
      // text.
      itemBatuIcon.SetActive(true);
      itemCountLabel.text = pickup.stack.Count.ToString();
      itemIconComponent.Setup(pickup.stack);
    }

    if(uiResult.nonLeaderModels != null)
    {
      // The first model goes under nonLeaderRoot0 and every later one under nonLeaderRoot1, so
      // with three models two share nonLeaderRoot1. All of them take nonLeaderRoot0's layer.
      var isFirst = false;
      foreach(var model in uiResult.nonLeaderModels)
      {
        // These clones are not tracked, so this component never destroys them.
        var modelObject = Object.Instantiate(model.UnitObject) as GameObject;
        ChangeLayer.Change(modelObject, (ChangeLayer.eLAYER)nonLeaderRoot0.layer, true);
        if(!isFirst)
        {
          modelObject.transform.SetParentAndReset(nonLeaderRoot0.transform);
          isFirst = true;
        }
        else
        {
          modelObject.transform.SetParentAndReset(nonLeaderRoot1.transform);
        }
        var modelAnim = modelObject.GetComponent<Animation>();
        PlayerModel.CloneAnimationPlay(model, modelAnim, eUNITMOTION.WIN_IDLE);
      }
    }

    collisionObject.SetActive(true);

    anim[eANIMATION.OPEN].Play(() => StartCoroutine(Progress()));
  }

  private enum eANIMATION
  {
    OPEN,
    CLOSE
  }

  private System.Collections.IEnumerator Progress()
  {
    OnTapValid();

    // Counts down by frame time: at 60 fps the loop ends after about 120 frames unless a tap sets
    // IsSkip first.
    float waitTime = 2f;
    while(0f < waitTime && !IsSkip)
    {
      waitTime -= Time.deltaTime;
      yield return null;
    }

    collisionObject.SetActive(false);

    IsDone = true;
  }

  protected override Art_UIPlayTweens CloseAnimation
  {
    get
    {
      return anim[eANIMATION.CLOSE];
    }
  }

#endregion

#region Property

  Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
  UILabel itemNameLabel;
  GameObject itemBatuIcon;
  UILabel itemCountLabel;
  GameObject nonLeaderRoot0;
  GameObject nonLeaderRoot1;
  GameObject iconRoot;
  GameObject collisionObject;
  MultipleItemIconComponent itemIconComponent;

#endregion
}
