/*
 * Confirmation panel for setting a jewel into an item's socket. AddPanel loads the panel prefab
 * through UIManager and attaches this component, and SetupByGameObjectData binds the labels,
 * buttons, detail widgets, blocking collider and open/close tweens by child name. Open fills the
 * item detail and the before and after jewel views, and chooses the message by whether the socket
 * is already occupied. Close plays the closing tween and hides the collider again.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;

public class Pnl_GemChangeComponent : GameObjectListComponentBase {
  public enum eAnimationType {
    Open = 0,
    Close,
  }

  public ItemJewelDetailComponent JewelDetail;
  public GrpGemCurrentComponent   beforeJewelCurrentDetail;
  public GrpGemCurrentComponent   afterJewelCurrentDetail;
  public UIButton BackButton;
  public UIButton OkButton;

  private Collider                             collider;
  private UILabel                              titleText;
  private UILabel                              confirmMessage;
  /// <summary>
  /// Filled from tween0 and tween1. Dictionary.Add throws if either name appears twice, and Open or
  /// Close throws KeyNotFoundException if its tween was never bound.
  /// </summary>
  public  Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

  public static Pnl_GemChangeComponent AddPanel(UIManager uimanager) {
    var prefabName = "UI/Common/Component/pre_Pnl_GemChange";
    var panelId    = uimanager.addPanel( prefabName );
    return uimanager.getTransform( panelId ).gameObject.AddComponent<Pnl_GemChangeComponent>();
  }

  protected override void SetupByGameObjectData( GameObjectData obj ) {
    base.SetupByGameObjectData( obj );
    switch( obj.name ) {
    case "text0":
      titleText      = obj.GetComponent<UILabel>();
      titleText.text = G.stringsParamHolder.Param<string>(328790, 1);
      break;
    case "text1":
      confirmMessage = obj.GetComponent<UILabel>();
      break;
    case "button0":
      BackButton       = obj.GetComponent<UIButton>();
      break;
    case "button1":
      OkButton       = obj.GetComponent<UIButton>();
      break;
    case "node0":
      JewelDetail = ItemJewelDetailComponent.Instantiate( obj.obj );
      JewelDetail.Initialize(ItemJewelDetailComponent.eUIType.SocketInfo);
      break;
    case "node1":
      beforeJewelCurrentDetail = GrpGemCurrentComponent.InstantiateComponent( obj.obj );
      break;
    case "node2":
      afterJewelCurrentDetail = GrpGemCurrentComponent.InstantiateComponent( obj.obj );
      break;
    case "collision":
      collider = obj.GetComponent<Collider>();
      break;
    case "tween0":
      animations.Add( eAnimationType.Open,  obj.GetComponent<Art_UIPlayTweens>() );
      break;
    case "tween1":
      animations.Add( eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>() );
      break;
    }
  }

  protected override void Awake() {
    base.Awake();
    // collider must already be bound from the collision child at this point, or this line throws;
    // it stays hidden until Open.
    collider.gameObject.SetActive(false);
  }

  public void Open(ItemInfo baseItem, JewelInfo after) {
    animations[eAnimationType.Open].Play();
    collider.gameObject.SetActive(true);
    JewelDetail.UpdateUI(baseItem);
    // Socket numbers are 1-based while JewelIds is 0-based, so for socket 1 the jewel currently
    // held is read from JewelIds[0].
    JewelInfo beforeJewel = G.JewelInventory.Inventory.GetItemInfoById(baseItem.JewelIds[after.Master.socket - 1]);
    beforeJewelCurrentDetail.UpdateUI(beforeJewel);
    afterJewelCurrentDetail.UpdateUI(after);
    // A non-null beforeJewel means the socket already holds a jewel, which selects the first
    // string id; an empty socket selects the second.
    confirmMessage.text = beforeJewel != null ? G.stringsParamHolder.Param<string>(394331, 1) : G.stringsParamHolder.Param<string>(394330, 1);
  }

  public void Close() {
    animations[eAnimationType.Close].Play();
    collider.gameObject.SetActive(false);
  }
}
