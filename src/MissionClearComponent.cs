/*
 * Shows the mission-cleared dialog. It binds the background, navigator sprites, title, item roots,
 * buttons, a tap area and four tweens from named children, and raises OnTapToNext, OnClickClose
 * and OnClickGotoMissionList from them. Setup fills the dialog for one mission and UpdateNavigator
 * sets the character art. The animation calls expect an order: FirstOpen shows the tap area and
 * plays the full open, NextClose and NextOpen swap only the dialog between missions, and EndClose
 * plays the full close and hides the tap area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;

public class MissionClearComponent : GameObjectListComponentBase
{
    enum eANIMATION
    {
        OPEN,
        CLOSE,
        OPEN_DIALOGONLY,
        CLOSE_DIALOGONLY,
    }

    private UISprite bgSprite = null;
    private UI2DSprite faceSprite = null;
    private UI2DSprite bodySprite = null;
    private UILabel titleLabel = null;
    private GameObject lastItemRoot = null;
    private GameObject nextItemRoot = null;
    private GameObject backCollisionObject = null;
    private GameObject tapToSkipRoot = null;
    private UIEventTrigger tapToSkipTrigger = null;
    /// <summary>
    /// Tweens keyed by animation, filled from tween0 to tween3; the play methods index it directly,
    /// so a tween missing from the prefab makes them throw KeyNotFoundException.
    /// </summary>
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    #region delegate
    public Action OnTapToNext { private get; set; }
    private void onTapToNext()
    {
        if (OnTapToNext != null) {
            OnTapToNext();
        }
    }

    public Action OnClickClose { private get; set; }
    private void onClickCloseClose()
    {
        if (OnClickClose != null) {
            OnClickClose();
        }
    }

    public Action OnClickGotoMissionList { private get; set; }
    private void onClickGotoMissionList()
    {
        if (OnClickGotoMissionList != null) {
            OnClickGotoMissionList();
        }
    }
    #endregion


    protected override void SetupByGameObjectData(GameObjectData obj) {
        base.SetupByGameObjectData(obj);

        switch (obj.name) {
            case "icon0":
                bgSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "sprite0":
                bodySprite = obj.obj.GetComponent<UI2DSprite>();
                break;
            case "sprite1":
                faceSprite = obj.obj.GetComponent<UI2DSprite>();
                break;
            case "text0":
                titleLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "button0":             // ミッションボタン
                UIButton btn0 = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(btn0.onClick, new EventDelegate.Callback(onClickGotoMissionList));
                break;
            case "button1":
                UIButton btn1 = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(btn1.onClick, new EventDelegate.Callback(onClickCloseClose));
                break;
            case "node0":
                lastItemRoot = obj.obj;
                break;
            case "node1":
                nextItemRoot = obj.obj;
                break;
            case "node2":
                tapToSkipRoot = obj.obj;
                break;
            // A UIEventTrigger is added at bind time so that a tap on the background raises
            // OnTapToNext.
            case "collision":
                backCollisionObject = obj.obj;
                tapToSkipTrigger = obj.obj.AddComponent<UIEventTrigger>();
                EventDelegate.Add(tapToSkipTrigger.onClick, new EventDelegate.Callback(onTapToNext));
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween2":
                anim.Add(eANIMATION.OPEN_DIALOGONLY, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween3":
                anim.Add(eANIMATION.CLOSE_DIALOGONLY, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    /// <summary>
    /// For the last mission, the last-item block shows and both the next-item block and the
    /// tap-to-skip hint are hidden; otherwise the reverse.
    /// </summary>
    public void Setup(LANRIVEX.Tables.Mission mission, bool isLastMission) {
        titleLabel.text = mission.title;
        lastItemRoot.SetActive(isLastMission);
        nextItemRoot.SetActive(!isLastMission);
        tapToSkipRoot.SetActive(!isLastMission);
        SetBGColor(mission.mission_type_for_tab);
    }

    public void UpdateNavigator(uint id, ScenarioCharacter character) {
        Vector2 faceOffset;
        Sprite face;
        Sprite body;
        // Fills the body sprite, face offset and face sprite for the given id through out
        // parameters.
        character.GetCharacterSpriteSet(id, out body, out faceOffset, out face);

        bodySprite.sprite2D = body;
        faceSprite.sprite2D = face;
        // Sizes come from the sprites just assigned, so the assignments must come first.
        bodySprite.MakePixelPerfect();
        faceSprite.MakePixelPerfect();
        // The face is placed at the offset in its parent's local space, with z at zero.
        faceSprite.transform.localPosition = new Vector3(faceOffset.x, faceOffset.y, 0f);
    }

    private void SetBGColor(LANRIVEX.Tables.Mission.eTYPE type)
    {
        // Uses the same background choice as the mission banner for the tab type.
        bgSprite.spriteName = MissionBannerComponent.GetMissionBGSpriteName(type);
    }

    public void FirstOpen()
    {
        backCollisionObject.SetActive(true);
        anim[eANIMATION.OPEN].Play();
    }

    public void NextOpen(Action onTweenEnd)
    {
        anim[eANIMATION.OPEN_DIALOGONLY].Play(onTweenEnd);
    }

    public void NextClose(Action onClosed)
    {
        // The completion callback is replaced on every call, so only the latest onClosed runs; a
        // null onClosed is allowed.
        anim[eANIMATION.CLOSE_DIALOGONLY].OnAnimationComplete = new Action(() => { if (onClosed != null) onClosed(); });
        anim[eANIMATION.CLOSE_DIALOGONLY].Play();
    }

    public void EndClose()
    {
        anim[eANIMATION.CLOSE].Play();
        // Turning the tap area off stops further OnTapToNext calls after the dialog closes.
        backCollisionObject.SetActive(false);
    }
}
