/*
 * Shows a two-button search menu that chooses between listing all rooms and searching by stage ID,
 * raising a parameterless Action for each choice. Tweens and the collision object are cached by
 * child name. Open shows the collision and then plays the open tween; Close hides it and then
 * plays the close tween, each passing on the completion callback.
 */
using System;
using System.Collections.Generic;

public class QuestRoomSearchMenuComponent : GameObjectListComponentBase
{
    private enum eANIMATION : int { OPEN, CLOSE }
    public Action OnSelectedAllRoom;
    public Action OnSelectedStageId;

    /// <summary>
    /// Open and Close index this dictionary directly, so a missing "tween0" or "tween1" throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    private UnityEngine.GameObject uiCollision;

    /// <summary>
    /// Null-checked, so a button with no subscriber does nothing.
    /// </summary>
    private void selectedAllRoom()
    {
        if(this.OnSelectedAllRoom != null){
            this.OnSelectedAllRoom();
        }
    }

    private void selectedStageId()
    {
        if(this.OnSelectedStageId != null){
            this.OnSelectedStageId();
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch(obj.name) {
            case "button0" :
                UIButton allRoomSearchButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(allRoomSearchButton.onClick, this.selectedAllRoom);
                break;
            case "button1" :
                UIButton stageIdSearchButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(stageIdSearchButton.onClick, this.selectedStageId);
                break;
            case "tween0":
                this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "collision":
                this.uiCollision = obj.obj;
                break;
            default :
                break;
        }
    }

    public void Open(Action onTweenEnd)
    {
        // The collision is activated before the tween so the menu blocks input from its first
        // frame.
        this.uiCollision.SetActive(true);
        this.anim[eANIMATION.OPEN].Play(onTweenEnd);
    }

    public void Close(Action onTweenEnd)
    {
        this.uiCollision.SetActive(false);
        this.anim[eANIMATION.CLOSE].Play(onTweenEnd);
    }
}
