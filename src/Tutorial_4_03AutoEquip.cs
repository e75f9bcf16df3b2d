/*
 * Runs the auto-equip tutorial as a chain of state objects that share one UIManager created in
 * Awake. Awake adds the tap, overlay and message panels and builds the first state, which looks up
 * their components through that UIManager. LateUpdate cleans up a finished state and moves on to
 * its next one. The phase is done when no state remains, or when the current one is finished and
 * has no successor.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Phase;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using LANRIVEX.TutorialPhase;
using LANRIVEX.Controller;
using LANRIVEX.Task;

public class Tutorial_4_03AutoEquip : PhaseBase, TutorialPhaseBase
{
	private ushort m_uiclip;
	private ushort m_uimessage;
	private ushort m_uialltap;
	private ushort m_uibg;
	
	private TutorialBgComponent bgComponent;
	private TutorialMessageComponent messageComponent;
	private TutorialClipComponent clipComponent;
    private TutorialTapAllComponent tapComponent;

	private UIManager m_uiManager;

	private IPhaseBaseState currentState;
	
	public Tutorial_4_03AutoEquip()
	{
	}
	
	public void Awake()
	{
		m_uiManager = new UIManager ();
		m_uialltap = m_uiManager.addPanel( "UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll" );
		tapComponent = m_uiManager.getGameObject( m_uialltap ).AddComponent<TutorialTapAllComponent>();
		tapComponent.SetAction( this.OnPushButton );
		m_uibg = m_uiManager.addPanel( "UI/Tutorial/Component/pre_Pnl_Tutorial_Black" );
		this.bgComponent = m_uiManager.getGameObject( m_uibg ).AddComponent<TutorialBgComponent>();
		m_uimessage = m_uiManager.addPanel( "UI/Tutorial/Component/pre_Pnl_Tutorial_Message" );
		this.messageComponent = m_uiManager.getGameObject( m_uimessage ).AddComponent<TutorialMessageComponent>();
		messageComponent.PlayTween( TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished );

		this.currentState = new Tutorial4_03SelectAutoEquipButtonState (m_uiManager);
	}
	
	public void LateUpdate()
	{
        // Clean runs before the swap because it removes the clip panel of the state being left.
        if (this.currentState != null && this.currentState.IsFinish())
        {
            this.currentState.Clean();
            this.currentState = this.currentState.GetNextState();
        }
	}
	
	public bool IsFinished()
	{
		// GetNextState is reached only when IsFinish is true. In the states shown it builds the
		// next state on its first call, so this check can create the state that LateUpdate then
		// picks up.
		return this.currentState == null || (this.currentState.IsFinish () && this.currentState.GetNextState () == null);
	}

	public void OnPlayTweenFinished()
	{}
	
	public void OnClipPushButton()
	{}
	
	public void OnPushButton()
	{}
}
