/*
 * Drives one reward box in the result grid. Setup picks a title sprite for the reward kind and
 * fills an item icon that stays hidden behind the box sprite until the box is opened. The light
 * effect lives under a separate root, and its tween, found by AttachItemLight, must be attached
 * before OpenBox is called. After opening, the icon can be flown to a collect point, which raises
 * IsCollectDone when it arrives.
 */
using System.Collections;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using System;
public class BattleResultRewardItemComponent : GameObjectListComponentBase
{
    public bool IsPickup { get; private set; }

    UISprite titleSprite;
    GameObject iconRoot;
    GameObject boxIcon;
    MultipleItemIconComponent itemIconComponent;
    Art_UIPlayTweens openLightAnim;

    /// <summary>
    /// node0 is emptied and given a fresh icon component, which every Setup overload writes into.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "icon0":
                titleSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "icon1":
                boxIcon = obj.obj;
                break;
            case "node0":
                iconRoot = obj.obj;
                iconRoot.DestroyAllChildren();
                itemIconComponent = iconRoot.AddComponent<MultipleItemIconComponent>();
                break;
        }
    }

    /// <summary>
    /// Normal rewards get the clear title and break rewards the break title; each overload also
    /// stores the pickup flag read by the reward flow.
    /// </summary>
    public void SetupReward(ItemInfo item, bool isPickup)
    {
        IsPickup = isPickup;
        SetBreak(false);
        this.Setup(item);
    }

    public void SetupBreakReward(ItemInfo item, bool isPickup)
    {
        IsPickup = isPickup;
        SetBreak(true);
        this.Setup(item);
    }

    public void SetupReward(StackedItemInfo item, bool isPickup)
    {
        IsPickup = isPickup;
        SetBreak(false);
        this.Setup(item);
    }

    public void SetupBreakReward(StackedItemInfo item, bool isPickup)
    {
        IsPickup = isPickup;
        SetBreak(true);
        this.Setup(item);
    }

    public void SetupReward(JewelInfo item, bool isPickup)
    {
        IsPickup = isPickup;
        SetBreak(false);
        this.Setup(item);
    }

    /// <summary>
    /// Arena rewards set their title directly and are never the pickup.
    /// </summary>
    public void SetupArenaEntryReward(StackedItemInfo item)
    {
        IsPickup = false;
        this.titleSprite.spriteName = "txt_rewardItemLabel_take";
        this.Setup(item);
    }

    public void SetupArenaWinReward(StackedItemInfo item)
    {
        IsPickup = false;
        this.titleSprite.spriteName = "txt_rewardItemLabel_win";
        this.Setup(item);
    }

    public void SetupArenaMVPReward(StackedItemInfo item)
    {
        IsPickup = false;
        this.titleSprite.spriteName = "txt_rewardItemLabel_mvp";
        this.Setup(item);
    }

    /// <summary>
    /// The icon is filled now but kept hidden until SetOpened.
    /// </summary>
    void Setup(ItemInfo item)
    {
        itemIconComponent.Setup(item);
        iconRoot.SetActive(false);
    }

    void Setup(StackedItemInfo item)
    {
        itemIconComponent.Setup(item);
        iconRoot.SetActive(false);
    }

    void Setup(JewelInfo item)
    {
        itemIconComponent.Setup(item);
        iconRoot.SetActive(false);
    }

    void SetBreak(bool isBreak)
    {
        if (isBreak)
            titleSprite.spriteName = "txt_rewardItemLabel_break";
        else
            titleSprite.spriteName = "txt_rewardItemLabel_clear";
    }

    /// <summary>
    /// The callback fires after the light tween ends, with the box already shown opened.
    /// </summary>
    public void OpenBox(Action onOpened)
    {
        openLightAnim.Play(() =>
        {
            SetOpened();
            onOpened();
        });
    }

    public void AttachItemLight(GameObject lightPrefab, GameObject lightRoot)
    {
        var lightObj = GameObject.Instantiate(lightPrefab);
        lightObj.transform.SetParentAndReset(lightRoot.transform);
        var constraint = lightObj.GetComponent<Art_Constraint>();
        constraint.targetTransform = this.transform;
        openLightAnim = lightObj.GetComponent<Art_GameObjectList>().FindByName("tween0").GetComponent<Art_UIPlayTweens>();
    }

    /// <summary>
    /// Calling it again repeats the same state, so the reward flow can safely call it on boxes that
    /// are already open.
    /// </summary>
    public void SetOpened()
    {
        boxIcon.SetActive(false);
        iconRoot.SetActive(true);
    }

    /// <summary>
    /// Passes the negated flag on to the icon component.
    /// </summary>
    public void LockLongTap(bool isLock)
    {
        itemIconComponent.LockLongTap(!isLock);
    }

    public bool IsCollectDone { get; private set; }

    public void StartCollectionMove(Vector3 pos, Action onCollectEnd)
    {
        IsCollectDone = false;
        StartCoroutine(MoveToCollectPosition(pos, onCollectEnd));
    }

    /// <summary>
    /// Moves the icon toward the target at 2 units per second for distance / 2 seconds, which is
    /// the time that speed needs to cover the gap; a 3-unit gap takes 1.5 seconds. The icon is then
    /// hidden, IsCollectDone is set and the callback runs, in that order.
    /// </summary>
    IEnumerator MoveToCollectPosition(Vector3 collectTargetPosition, Action onCollectEnd)
    {
        Vector3 def = iconRoot.transform.position - collectTargetPosition;
        float delayTime = def.magnitude / 2f;

        while (0 < delayTime)
        {
            Vector3 moveVector = (collectTargetPosition - iconRoot.transform.position).normalized;
            iconRoot.transform.position += moveVector * (2f * Time.deltaTime);
            delayTime -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }

        iconRoot.SetActive(false);
        IsCollectDone = true;
        onCollectEnd();
    }
}
