/*
 * Confirmation popup for a room found by search. It shows that room's stage in an embedded stage
 * banner with a message, then hands back the stored room through OnDecide or signals OnCancel.
 * SetupByGameObjectData builds the stage banner under "node0" after clearing that node's children.
 * Setup must run after that pass, because it stores the room that onDecide later passes out.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class QuestRoomSearchResultComponent : GameObjectListComponentBase
{
    private enum eANIMATION { OPEN, CLOSE }

    private QuestStageBannerComponent stageBanner;
    private UILabel messageLabel;
    private GameObject collision;
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    public Action<LANRIVEX.Api.Room> OnDecide;
    public Action OnCancel;
    /// <summary>
    /// Assigned in Setup; deciding before any Setup passes null.
    /// </summary>
    private LANRIVEX.Api.Room selectedRoom;

    private void onDecide()
    {
        if(this.OnDecide != null){
            this.OnDecide(this.selectedRoom);
        }
    }

    private void onCancel()
    {
        if(this.OnCancel != null){
            this.OnCancel();
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch(obj.name){
            case "collision":
                this.collision = obj.obj;
                break;
            case "node0" :
                // Existing children are removed first so the node holds only the newly made
                // banner.
                obj.obj.DestroyAllChildren();
                GameObject banner = GameObject.Instantiate(QuestStageBannerComponent.LoadBannerPrefab()) as GameObject;
                banner.transform.SetParentAndReset(obj.obj.transform);
                // The banner component is added at runtime to the instantiated prefab rather than
                // coming from it.
                this.stageBanner = banner.AddComponent<QuestStageBannerComponent>();
                break;
            case "text0" :
                this.messageLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "button0" :
                UIButton decideButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(decideButton.onClick, this.onDecide);
                break;
            case "button1":
                UIButton cancelButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(cancelButton.onClick, this.onCancel);
                break;
            case "tween0" :
                this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            default:
                break;
        }
    }

    public void Setup(LANRIVEX.Api.Room room, QuestListController.StageInfo info)
    {
        this.selectedRoom = room;
        this.stageBanner.Setup(info,true);
        // The message text is read from the strings parameter table by numeric id.
        this.messageLabel.text = G.stringsParamHolder.Param<string>(86538);
    }

    public void Open()
    {
        // Open plays its tween without a completion callback, unlike Close.
        this.collision.SetActive(true);
        this.anim[eANIMATION.OPEN].Play();
    }

    public void Close(Action onTweenEnd)
    {
        this.collision.SetActive(false);
        this.anim[eANIMATION.CLOSE].Play(onTweenEnd);
    }
}
