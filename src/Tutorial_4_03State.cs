/*
 * Steps of the auto-equip tutorial. Each step moves through In, Wait, Out and End: tween callbacks
 * move In to Wait and Out to End, and the step's own button handler moves Wait to Out.
 * GetNextState in each subclass creates the following step on first call. This gives the order
 * SelectAutoEquipButton, ConfirmEquip, ConfirmRecommendEquip, EquipedRecommendEquipment, then
 * Tutorial4_03GoHomeState.
 */
using System;
using LANRIVEX.Task;

internal class Tutorial4_03State : IPhaseBaseState
{
	public enum eState : int
	{
		In,
		Wait,
		Out,
		End
	}
	protected TutorialBgComponent bgComponent;
	protected TutorialMessageComponent messageComponent;
    protected TutorialTapAllComponent tapAllComponent;
	protected TutorialClipComponent clipComponent;
	protected UIManager uiManager;
	
	protected ushort uiClipId;
	protected eState currentState;
	protected IPhaseBaseState nextState;
	
	/// <summary>
	/// The overlay, message and tap components are looked up from the UIManager the phase filled.
	/// Binding OnPushButton here calls the subclass override, since a delegate to a virtual method
	/// dispatches virtually.
	/// </summary>
	public Tutorial4_03State (UIManager uimanager)
	{
		uiManager = uimanager;
		bgComponent = uimanager.getComponent<TutorialBgComponent>();
		messageComponent = uimanager.getComponent<TutorialMessageComponent>();
        tapAllComponent = uimanager.getComponent<TutorialTapAllComponent>();
		tapAllComponent.SetAction(OnPushButton);
		currentState = eState.In;
	}

	/// <summary>
	/// Adds a clip panel, keeps its id for Clean and routes its button to OnClipPushButton;
	/// subclass constructors that show a clip call this.
	/// </summary>
	protected void InitializeClip (string clipPath)
	{
        this.uiClipId = this.uiManager.addPanel(clipPath);
        this.clipComponent = this.uiManager.getGameObject(uiClipId).AddComponent<TutorialClipComponent>();
        this.clipComponent.SetAction(this.OnClipPushButton);
	}

    protected virtual void OnPlayTweenFinished()
    {
        // Wait is left unchanged, so a tween that ends during Wait does not advance the step. On
        // reaching End, the clip panel is removed at once.
        switch (this.currentState)
        {
            case eState.In:
                this.currentState = eState.Wait;
                break;
            case eState.Wait:
                break;
            case eState.Out:
                this.currentState = eState.End;
                this.Clean();
                break;
        }
    }

    protected virtual void OnClipPushButton()
    {}

    protected virtual void OnPushButton()
    {}

    public virtual IPhaseBaseState GetNextState()
    {
        return this.nextState;
    }

    public virtual bool IsFinish()
    {
        return this.currentState == eState.End;
    }

    /// <summary>
    /// Removes the panel whose id is in uiClipId; the phase's LateUpdate also calls this once the
    /// step is finished.
    /// </summary>
    public void Clean()
    {
        this.uiManager.remove(uiClipId);
    }
}

internal class Tutorial4_03SelectAutoEquipButtonState : Tutorial4_03State
{
	public Tutorial4_03SelectAutoEquipButtonState(UIManager uimanager) : base(uimanager)
	{
		this.InitializeClip("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_03_01");
        // The clip's open tween moves the step to Wait; the overlay opens with no callback.
        this.clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);
		this.bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN,null);
		this.messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
		this.messageComponent.SetMessage( 524299, true );
	}
	
	public override IPhaseBaseState GetNextState ()
	{
		if (this.nextState == null)
		{
			this.nextState = new Tutorial4_03ConfirmEquipState (this.uiManager);
		}
		return this.nextState;
	}
	
	protected override void OnClipPushButton ()
	{
		if(this.currentState == eState.Wait)
		{
			this.currentState = eState.Out;
			// Message 102 is sent to the character menu task when the highlighted button is
			// tapped.
			G.taskScheduler.SendMessage( TaskType.CharacterMenuTask, 102, null );
			// The clip's close tween ends the step through OnPlayTweenFinished.
			this.clipComponent.PlayTween( TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished );
		}
	}
}

internal class Tutorial4_03ConfirmEquipState : Tutorial4_03State
{
	public Tutorial4_03ConfirmEquipState(UIManager uimanager) : base(uimanager)
	{
		this.InitializeClip("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_03_02");

		clipComponent.PlayTween( TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished );
		this.messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
		// The message box is not reopened here; it plays a CHANGE tween, with no callback, to the
		// new text.
		messageComponent.PlayTween( TutorialMessageLabelComponent.eAnimationType.CHANGE, null );
		this.messageComponent.SetMessage( 524300, true );
	}
	
	public override IPhaseBaseState GetNextState()
	{
		if(this.nextState == null)
		{
			this.nextState = new Tutorial4_03ConfirmRecommendEquip( uiManager );
		}
		return this.nextState;
	}
	
	protected override void OnClipPushButton ()
	{
		if(this.currentState == eState.Wait)
		{
			this.currentState = eState.Out;
            // Overlay, clip and message close one after another. None of those tweens calls
            // OnPlayTweenFinished, so the step can reach End only through the Action sent to
            // CharacterMenuTask with message 10011.
            this.bgComponent.PlayTween(TutorialBgComponent.eAnimationType.CLOSE, () =>
            {
                this.clipComponent.PlayTween( TutorialClipComponent.eAnimationType.CLOSE, () =>
                {
                    this.messageComponent.PlayTween( TutorialMessageLabelComponent.eAnimationType.CLOSE, null );
                    CommonUITask.CloseModalDialog();
					Action act = OnPlayTweenFinished;
                    G.taskScheduler.SendMessage( TaskType.CharacterMenuTask, 10011, act );
                });
            });
		}
	}
}

internal class Tutorial4_03ConfirmRecommendEquip : Tutorial4_03State
{
	public Tutorial4_03ConfirmRecommendEquip(UIManager uimanager) : base(uimanager)
	{
		this.messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
		this.messageComponent.SetMessage( 524301, true );
			
		// There is no clip here: the message box opens after the overlay's open tween, and the
		// message's own open tween moves the step to Wait.
		this.bgComponent.PlayTween( TutorialBgComponent.eAnimationType.OPEN, ()=>
		{
			this.messageComponent.PlayTween( TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished );
		} );
	}
	
	public override IPhaseBaseState GetNextState()
	{
		if(this.nextState == null)
		{
			this.nextState = new Tutorial4_03EquipedRecommendEquipmentState( uiManager );
		}
		return this.nextState;
	}
	
	/// <summary>
	/// Driven by the full-screen tap rather than by a clip button; the CHANGE tween to the new text
	/// ends the step.
	/// </summary>
	protected override void OnPushButton ()
	{
		if(this.currentState == eState.Wait)
		{
			this.currentState = eState.Out;
			this.messageComponent.SetMessage( 524310, true );
			messageComponent.PlayTween( TutorialMessageLabelComponent.eAnimationType.CHANGE, OnPlayTweenFinished );
		}
	}
}

internal class Tutorial4_03EquipedRecommendEquipmentState : Tutorial4_03State
{
	public Tutorial4_03EquipedRecommendEquipmentState(UIManager uimanager) : base(uimanager)
	{
		this.InitializeClip("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_03_03");

		clipComponent.PlayTween( TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished );
	}

	public override IPhaseBaseState GetNextState()
	{
		if(this.nextState == null)
		{
			this.nextState = new Tutorial4_03GoHomeState( uiManager );
		}
		return this.nextState;
	}
	
	protected override void OnClipPushButton ()
	{
		if(this.currentState == eState.Wait)
		{
			this.currentState = eState.Out;
			// The modal dialog is closed as the clip closes, and the close tween ends the step.
			CommonUITask.CloseModalDialog();
			clipComponent.PlayTween( TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished );
		}
	}
}
