/*
 * Runs the reward step of the battle result: one box per reward is built into a scrolling grid,
 * and each box's light effect sits under a separate root. Open builds the boxes, then a chain of
 * coroutines plays the open tween, opens the boxes one by one and hands off to the pickup
 * component for a pickup reward. It then waits for the OK button and plays the collect tweens
 * before setting IsDone. Every wait also ends on IsSkip, and ShowPickup clears IsSkip first so a
 * single skip does not also pass the pickup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Controller;

public partial class BattleResultRewardComponent : BattleResultProgressComponent
{
    /// <summary>
    /// Factory for the pickup step; ShowPickup invokes it each time a pickup is shown, so it must
    /// be assigned before then, since invoking a null delegate throws.
    /// </summary>
    public Func<IResultProgressComponent> Pickup;

    GameObject itemCollector;
    UIScrollView itemScrollView;
    GameObject lightRoot;
    UIButton okButton;
    UIGrid itemGrid;
    /// <summary>
    /// Tweens keyed by role; each key is filled from its tweenN child, and Dictionary.Add throws if
    /// the same name arrives twice.
    /// </summary>
    Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    /// <summary>
    /// Reward boxes in grid order, which is also the order BoxOpen opens them in.
    /// </summary>
    List<BattleResultRewardItemComponent> boxList = new List<BattleResultRewardItemComponent>();

    /// <summary>
    /// Set by the OK button and polled by WaitOK.
    /// </summary>
    bool IsOk;

    /// <summary>
    /// Called once per named child object; each known name is bound to a field or a tween, and
    /// other names fall through untouched.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "text0":
                {
                    UILabel label = obj.obj.GetComponent<UILabel>();
                    label.text = LANRIVEX.Tables.String.ConvertString(328732u);
                }
                break;
            case "node0":
                {
                    Art_FieldToScreen fieldToScreen = obj.obj.GetComponent<Art_FieldToScreen>();
                    if (G.g_stageTask != null)
                    {
                        // The effect node follows the local player's lane; with no stage task its
                        // target is left as it was.
                        var myLane = G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane];
                        fieldToScreen.targetNode = myLane;
                    }
                }
                break;
            case "node2":
                itemCollector = obj.obj;
                break;
            case "scrollview0":
                {
                    itemScrollView = obj.obj.GetComponent<UIScrollView>();
                }
                break;
            case "scrollview1":
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween2":
                anim.Add(eANIMATION.POP_COLLECTOR, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween3":
                anim.Add(eANIMATION.COLLECTING, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween4":
                anim.Add(eANIMATION.MOVETOPLAYER, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "button0":
                {
                    okButton = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(okButton.onClick, onOk);
                }
                break;
            case "grid":
                {
                    itemGrid = obj.obj.GetComponent<UIGrid>();
                    // Template children are removed so the grid holds only boxes built by
                    // MakeItemBox.
                    itemGrid.gameObject.DestroyAllChildren();
                }
                break;
            case "node1":
                lightRoot = obj.obj;
                lightRoot.gameObject.DestroyAllChildren();
                break;
        }
    }

    /// <summary>
    /// The OK button is hidden here so it first appears in WaitOK.
    /// </summary>
    public override void Open(UIBattleResultData uiResult)
    {
        this.MakeItemBox(uiResult.Result);
        this.okButton.gameObject.SetActive(false);
        StartCoroutine(StartProgress(uiResult));
    }

    void onOk()
    {
        G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, eSOUNDPRIORITY.SYSTEM_SE);
        IsOk = true;
    }

    /// <summary>
    /// Builds boxes in a fixed order: items, stacked items, gems, break items, then break stacked
    /// items. Each box is flagged as the pickup when the result's pickup matches its reward. Old
    /// boxes and lights are destroyed first, so a second Open does not add to the first set.
    /// </summary>
    void MakeItemBox(ResultData resultData)
    {
        GameObject boxPrefab = Resources.Load("UI/Battle/Component/pre_Grp_rewardItemIcon") as GameObject;
        GameObject lightPrefab = Resources.Load("UI/Battle/Component/pre_Grp_get_Effects") as GameObject;
        lightRoot.DestroyAllChildren();
        itemGrid.gameObject.DestroyAllChildren();

        boxList.Clear();
        var pickupState = resultData.pickup;

        foreach (ItemInfo item in resultData.m_items)
        {
            var itemBox = MakeItemBox(boxPrefab, lightPrefab);
            itemBox.SetupReward(item, pickupState.IsEqual(item));
            boxList.Add(itemBox);
        }

        foreach (StackedItemInfo item in resultData.m_stackeditems)
        {
            var itemBox = MakeItemBox(boxPrefab, lightPrefab);
            itemBox.SetupReward(item, pickupState.IsEqual(item));
            boxList.Add(itemBox);
        }

        foreach (JewelInfo item in resultData.m_gems)
        {
            var itemBox = MakeItemBox(boxPrefab, lightPrefab);
            itemBox.SetupReward(item, pickupState.IsEqual(item));
            boxList.Add(itemBox);
        }

        foreach (ItemInfo item in resultData.m_breakItems)
        {
            var itemBox = MakeItemBox(boxPrefab, lightPrefab);
            itemBox.SetupBreakReward(item, pickupState.IsEqual(item));
            boxList.Add(itemBox);
        }

        foreach (StackedItemInfo item in resultData.m_breakStackedItems)
        {
            var itemBox = MakeItemBox(boxPrefab, lightPrefab);
            itemBox.SetupBreakReward(item, pickupState.IsEqual(item));
            boxList.Add(itemBox);
        }
    }

    /// <summary>
    /// The box goes under the grid and its light under lightRoot; AttachItemLight points the light
    /// at the box while it keeps its own parent.
    /// </summary>
    BattleResultRewardItemComponent MakeItemBox(GameObject boxPrefab, GameObject lightPrefab)
    {
        var boxObj = GameObject.Instantiate(boxPrefab);
        boxObj.transform.SetParentAndReset(itemGrid.transform);
        var itemComp = boxObj.AddComponent<BattleResultRewardItemComponent>();
        itemComp.AttachItemLight(lightPrefab, lightRoot);
        return itemComp;
    }

    /// <summary>
    /// Waits one fixed update so the new boxes are in place, then resets the scroll view and lays
    /// out the grid. The rest of the flow starts only when the open tween ends.
    /// </summary>
    IEnumerator StartProgress(UIBattleResultData resultData)
    {
        yield return new WaitForFixedUpdate();
        itemGrid.enabled = true;
        itemScrollView.SetDragAmount(0, 0, true);
        itemScrollView.ResetPosition();
        itemGrid.Reposition();
        anim[eANIMATION.OPEN].Play(() =>
        {
            StartCoroutine(Progress(resultData));
        });
    }

    protected override Art_UIPlayTweens CloseAnimation
    {
        get { return anim[eANIMATION.CLOSE]; }
    }

    /// <summary>
    /// Each stage is started and awaited in turn, so IsDone is raised only after the collect
    /// tweens.
    /// </summary>
    IEnumerator Progress(UIBattleResultData resultData)
    {
        this.OnTapValid();
        yield return StartCoroutine(BoxOpen(resultData));

        yield return StartCoroutine(WaitOK());

        yield return StartCoroutine(CollectItems());

        IsDone = true;
    }

    /// <summary>
    /// Opens each box and waits until its open callback fires or a skip arrives. A pickup box
    /// pauses the loop for ShowPickup. Once the loop ends, every box is shown opened and its long
    /// tap unlocked.
    /// </summary>
    IEnumerator BoxOpen(UIBattleResultData uiResult)
    {
        bool isShowPickup = false;
        foreach (var itemBox in boxList)
        {
            bool isOpened = false;
            // The callback runs when the box's light tween ends; isOpened is a fresh local for
            // each box, so each wait sees only its own box.
            itemBox.OpenBox(() =>
            {
                G.audioManager.PlaySE(1003, eSOUNDPRIORITY.SYSTEM_SE);
                itemBox.LockLongTap(true);
                isOpened = true;
            });
            yield return StartCoroutine(WaitOneFrameOrSkip(() => { return isOpened; }));

            if (itemBox.IsPickup)
            {
                isShowPickup = true;
                yield return StartCoroutine(ShowPickup(uiResult));
            }

            // Checked after ShowPickup, which clears IsSkip, so a skip used inside the pickup does
            // not also stop the remaining boxes.
            if (IsSkip)
                break;
        }

        foreach (var itemBox in boxList)
        {
            itemBox.LockLongTap(false);
            itemBox.SetOpened();
        }

        // If no opened box was the pickup, for example because a skip ended the loop first, the
        // pickup is still shown once at the end.
        if (!isShowPickup && uiResult.Result.pickup.IsExist())
        {
            yield return StartCoroutine(ShowPickup(uiResult));
        }
    }

    /// <summary>
    /// Each skip during the pickup is forwarded as a tap and then cleared, and IsDone is polled
    /// once per frame before the pickup is closed. Afterwards every box is locked again.
    /// </summary>
    IEnumerator ShowPickup(UIBattleResultData resultData)
    {
        G.audioManager.PlaySE(3001, eSOUNDPRIORITY.SYSTEM_SE);
        IsSkip = false;

        IResultProgressComponent pickupProgress = Pickup();
        pickupProgress.Open(resultData);
        while (!pickupProgress.IsDone)
        {
            if (IsSkip)
            {
                pickupProgress.OnTap();
                IsSkip = false;
            }
            yield return null;
        }
        pickupProgress.Close();

        foreach (var itemBox in boxList)
        {
            itemBox.LockLongTap(true);
        }
    }

    /// <summary>
    /// Pops the collector, gathers the opened items into it and moves it to the player, each tween
    /// in turn; a skip ends every remaining wait.
    /// </summary>
    IEnumerator CollectItems()
    {
        foreach (var step in new[] { eANIMATION.POP_COLLECTOR, eANIMATION.COLLECTING, eANIMATION.MOVETOPLAYER })
        {
            bool isEnd = false;
            anim[step].Play(() => { isEnd = true; });
            yield return StartCoroutine(WaitOneFrameOrSkip(() => { return isEnd; }));
        }
    }

    /// <summary>
    /// The button is shown only for this wait, which ends on an OK tap or on IsSkip.
    /// </summary>
    IEnumerator WaitOK()
    {
        this.okButton.gameObject.SetActive(true);
        yield return StartCoroutine(WaitOneFrameOrSkip(() => { return IsOk; }));
        this.okButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts down by each frame's deltaTime; at 60 frames per second a 0.5 wait ends after about
    /// 30 frames, or at once on a skip.
    /// </summary>
    IEnumerator WaitForSecondOrSkip(float waitTime)
    {
        while (0 < waitTime && !IsSkip)
        {
            yield return null;
            waitTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Polls isEnd once per frame and also returns as soon as IsSkip is set, even while isEnd is
    /// still false.
    /// </summary>
    IEnumerator WaitOneFrameOrSkip(Func<bool> isEnd)
    {
        while (!isEnd() && !IsSkip)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Tween roles; the indexer lookups throw if the matching tweenN child was never bound.
    /// </summary>
    enum eANIMATION
    {
        OPEN,
        CLOSE,
        POP_COLLECTOR,
        COLLECTING,
        MOVETOPLAYER,
    }
}
