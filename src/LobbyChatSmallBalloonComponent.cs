/*
 * Shows a short-lived chat balloon over a 3D model. Open activates it, records the sender's friend
 * code and pop time, places it in GUI space, tints the background from the message, and starts a
 * three-second coroutine that calls Close. Close clears the friend code, which is what IsBlank
 * uses to mark the balloon as free, and plays the close tween. UpdateDepth lets a parent restack
 * balloons by shifting the depths of all child widgets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LANRIVEX.Task;

/// <summary>
/// Each of this instances has lifetime.
/// </summary>
public class LobbyChatSmallBalloonComponent : GameObjectListComponentBase, LobbyChatBalloonController.IChatBalloonComponent {
    UIWidget balloonWidget;
    UISprite bgSprite;

    /// <summary>
    /// Handle of the pending WaitClose coroutine; set to null once Close has run.
    /// </summary>
    IEnumerator closeing;

    Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    public string FriendCode {
        get;
        private set;
    }
    public long PopTime {
        get;
        private set;
    }

    protected override void SetupByGameObjectData (GameObjectData obj) {
        switch(obj.name) {
            case "node0" :
                balloonWidget = obj.obj.GetComponent<UIWidget>();
                break;
            case "tween0" :
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1" :
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "icon0" :
                bgSprite = obj.obj.GetComponent<UISprite>();
                break;
        }
    }

    public virtual void Open(LobbyChatBalloonController.BalloonMessage data, Transform modelTransform) {
        gameObject.SetActive(true);

        PopTime = G.gameDateTime.Now.Ticks;
        FriendCode = data.FriendCode;

        LinkPosition(modelTransform);
        anim[eANIMATION.OPEN].Play();

        // Reopening a balloon that is still showing stops its old timer first, so it gets a fresh
        // three seconds instead of closing early.
        if(closeing != null) { StopCoroutine(closeing); }

        bgSprite.color = ChatUIUtils.GetMessageColor(data).color;

        closeing = WaitClose();
        StartCoroutine(closeing);
    }

    IEnumerator WaitClose() {        
        yield return new WaitForSeconds(3.0f);
        Close();
    }

    void LinkPosition(Transform target) {
        transform.position = GUICameraUtils.MainCameraPositionToGUICameraPosition(target,0f);
        GUICameraUtils.LockInGUIScreen(balloonWidget);
    }

    /// <summary>
    /// Offset last added to every child widget's depth, kept so the next UpdateDepth can undo it.
    /// Example: a widget at depth 10 becomes 15 after UpdateDepth(5), then 12 after UpdateDepth(2).
    /// </summary>
    int addDepth = 0;
    /// <summary>
    /// Needs request of parent!
    /// </summary>
    /// <param name="depth">Depth.</param>
    public void UpdateDepth(int depth) {
        UIWidget[] list = transform.GetComponentsInChildren<UIWidget>(true);
        foreach(UIWidget widget in list) {
            widget.depth -= addDepth; // rollback old adddepth;
            widget.depth += depth; // setup new adddepth;
        }
        addDepth = depth;
    }

    public void ForceClose() {
        StopCoroutine(closeing);
        Close();
    }

    public void Close() {
        FriendCode = string.Empty;
        PopTime = 0L;
        closeing = null;

        anim[eANIMATION.CLOSE].Play(() => {
            // The object is deactivated only after the close tween finishes, unless it was reopened meanwhile.
            if(IsBlank) { gameObject.SetActive(false); }
        });
    }

    public bool IsBlank {
        get {
            return string.IsNullOrEmpty(FriendCode);
        }
    }


    enum eANIMATION : byte {
        OPEN,
        CLOSE,
    }
}
