/*
 * Drives the item-enhancement animation as a state machine held in a ReactiveProperty. The states
 * run Ready, Open, Finished, End, and Skip can be entered from any of them. Screen taps advance
 * the state one step, and the skip button jumps straight to Skip. The animation controller's own
 * callbacks also advance Ready to Open and Open to Finished, so either a tap or the animation
 * reaching that point moves things on. StateChanged is the only place that reacts to a new state,
 * and both End and Skip raise their callback and then Close.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.ItemUI;
using UniRx;
using UnityEngine;

public class EnhanceAnimationPanelComponent : GameObjectListComponentBase, IItemEnhanceStatePanelComponent
{
    ItemEnhanceAnimationController animationController;
    CommonSkipButtonPanelComponent skipButtonPanel;
    ItemInfo currentItemInfo;
    List<ItemInfo> materialItems;

    public Action OnSkipAnimation;
    public Action OnEndAnimation;
    
    public enum AnimationStateType
    {
        Ready,
        Open,
        Finished,
        End,
        Skip,
    }
    
    /// <summary>
    /// Open uses SetValueAndForceNotify because a plain assignment of Ready would not notify if the
    /// property already held Ready.
    /// </summary>
    ReactiveProperty<AnimationStateType> animationState = new ReactiveProperty<AnimationStateType>();
    
	protected override void Awake ()
    {
        base.Awake();

        skipButtonPanel = gameObject.AddComponent<CommonSkipButtonPanelComponent>();
        animationController = gameObject.AddComponent<ItemEnhanceAnimationController>();

        // ThrottleFirstFrame lets the first click through and drops any further clicks for the
        // next 10 update frames, so a quick double tap advances only one state.
        skipButtonPanel.ScreenButton.ClickAsObservable()
            .ThrottleFirstFrame(10, FrameCountType.Update)
            .Subscribe(_ => OnNextAnimationButton())
            .AddTo(this);

        skipButtonPanel.SkipButton.ClickAsObservable()
            .ThrottleFirstFrame(10, FrameCountType.Update)
            .Subscribe(_ => OnSkipButton())
            .AddTo(this);

        // Once the controller finishes a phase, the state is set to the next one, exactly as a
        // screen tap would.
        animationController.OnFinishReady = () => { animationState.Value = AnimationStateType.Open; };
        animationController.OnFinishStart = () => { animationState.Value = AnimationStateType.Finished; };

        animationState.Subscribe(StateChanged).AddTo(this);
    }

    public void Initialize(UICompositionResultController composition)
    {
        animationController.Initialize(composition);
    }

    public void OnNextAnimationButton()
    {
        // Each tap moves forward one step, and it has no effect once the state is End or Skip.
        if (animationState.Value == AnimationStateType.Ready)
        {
            animationState.Value = AnimationStateType.Open;
        }
        else if (animationState.Value == AnimationStateType.Open)
        {
            animationState.Value = AnimationStateType.Finished;
        }
        else if (animationState.Value == AnimationStateType.Finished)
        {
            animationState.Value = AnimationStateType.End;
        }
    }

    public void OnSkipButton()
    {
        animationState.Value = AnimationStateType.Skip;
    }

    /// <summary>
    /// Stores the items that the Open state later passes to the controller's Play.
    /// </summary>
    public void Open
        (ItemInfo baseItem, List<ItemInfo> materials)
    {
        currentItemInfo = baseItem;
        materialItems = materials;

        animationState.SetValueAndForceNotify(AnimationStateType.Ready);
    }
    
    /// <summary>
    /// Ignores both id arguments, so Play later receives whatever item and materials the other
    /// overload last stored, or null if it never ran.
    /// </summary>
    public void Open(ulong baseItemId, List<ulong> materialIds)
    {
        animationState.SetValueAndForceNotify(AnimationStateType.Ready);
    }
    
    public void Close()
    {
        animationController.Stop();
        skipButtonPanel.Close();
    }
    
    void StateChanged(AnimationStateType state)
    {
        switch (state)
        {
            case AnimationStateType.Ready:
                skipButtonPanel.Open();
                animationController.Ready();
                break;
            case AnimationStateType.Open:
                animationController.Play(currentItemInfo, materialItems);
                break;
            case AnimationStateType.Finished:
                animationController.Result();
                break;
            // Raises the callback before Close stops the controller and hides the skip panel.
            case AnimationStateType.End:
                if (OnEndAnimation != null)
                    OnEndAnimation();
                    
                Close();
                break;
            case AnimationStateType.Skip:
                if (OnSkipAnimation != null)
                    OnSkipAnimation();
                    
                Close();
                break;
        }
    }
}
