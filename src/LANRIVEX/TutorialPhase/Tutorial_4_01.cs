/*
 * Runs a tap-driven tutorial as a state machine. Awake builds a full-screen tap panel, a black
 * background and a message box. Three callbacks then advance m_state: OnPushButton handles taps on
 * the full-screen panel, OnClipPushButton handles the clip panel's button, and OnPlayTweenFinished
 * fires when a tween started with it as callback ends. Each callback ignores any state it doesn't
 * list. The path runs through two messages, a background fade-in, a clip with a third message, the
 * clip closing and a fade-out. It ends by messaging QuestTask, marking QUEST_TO_CHARACTER visited
 * and cleaning up the UI.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.TutorialPhase
{
	public class Tutorial_4_01 : LANRIVEX.Phase.PhaseBase, TutorialPhaseBase
	{
		/// <summary>
		/// Handles returned by uiManager.addPanel; getGameObject maps each handle back to its
		/// panel's GameObject.
		/// </summary>
		private ushort m_uiclip;
		private ushort m_uimessage;
		private ushort m_uialltap;
		private ushort m_uibg;

		/// <summary>
		/// States in the order they are visited. MESSAGE1IN is 0, so an unset m_state already
		/// equals the state Awake assigns.
		/// </summary>
		private enum eSTATE : System.Byte
		{
			MESSAGE1IN = 0,
			MESSAGE1WAIT,
			MESSAGE2WAIT,
			FADEIN,
			MESSAGE3IN,
			MESSAGE3WAIT,
			MESSAGEOUT,
			FADEOUT,
			END,
		};
		private eSTATE m_state;

		private TutorialBgComponent bgComponent;
		private TutorialMessageComponent messageComponent;
		private TutorialClipComponent clipComponent;

		private UIManager uiManager;
		public Tutorial_4_01 ()
		{

		}
		public void OnPlayTweenFinished()
		{
			switch (m_state) {
			case eSTATE.MESSAGE1IN:m_state = eSTATE.MESSAGE1WAIT;break;
			case eSTATE.FADEIN:
				m_uiclip = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_01_01");
				clipComponent = uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
				clipComponent.SetAction(OnClipPushButton);
				clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, this.OnPlayTweenFinished);
				m_state = eSTATE.MESSAGE3IN;break;
			// Reached when the clip's OPEN tween ends. The CHANGE tween has no callback, so
			// MESSAGE3WAIT is left only through the clip button.
			case eSTATE.MESSAGE3IN:
				messageComponent.SetMessage( 524291, false );
				messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);
				m_state = eSTATE.MESSAGE3WAIT;break;
			case eSTATE.MESSAGEOUT: 
				bgComponent.PlayTween(TutorialBgComponent.eAnimationType.CLOSE, this.OnPlayTweenFinished);
				m_state = eSTATE.FADEOUT;break;
			case eSTATE.FADEOUT:
				G.taskScheduler.SendMessage( TaskType.QuestTask, 10005, null );
				G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER);
				uiManager.cleanUp();
				m_state = eSTATE.END; break;
			}
		}
		public void OnPushButton()
		{
			switch (m_state) {
			// The second message swaps in with no tween callback, so only the next tap moves on.
			// Each transition sets m_state after starting its tween, so completion callbacks must
			// arrive after PlayTween returns.
			case eSTATE.MESSAGE1WAIT:
				messageComponent.SetMessage( 524290, false );
				messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);
				m_state = eSTATE.MESSAGE2WAIT;break;
			case eSTATE.MESSAGE2WAIT:
				bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN, this.OnPlayTweenFinished);
				m_state = eSTATE.FADEIN;break;
			}
		}
		public void OnClipPushButton()
		{
			switch (m_state) {
			case eSTATE.MESSAGE3WAIT:
				clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, this.OnPlayTweenFinished);
				m_state = eSTATE.MESSAGEOUT;break;
			}
		}

		public void Awake()
		{
			uiManager = new UIManager();
			m_uialltap = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
			TutorialTapAllComponent component = uiManager.getGameObject(m_uialltap).AddComponent<TutorialTapAllComponent>();
			component.SetAction(OnPushButton);

			m_uibg = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Black");
			bgComponent = uiManager.getGameObject(m_uibg).AddComponent<TutorialBgComponent>();

			m_uimessage = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
			messageComponent = uiManager.getGameObject(m_uimessage).AddComponent<TutorialMessageComponent>();
			messageComponent.SetMessagePos( TutorialMessageComponent.eMessagePos.BOTTOM );
			messageComponent.SetMessage( 524289, true );
			messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);

			m_state = eSTATE.MESSAGE1IN;
		}
		public void LateUpdate() { }
		/// <summary>
		/// Returns false in every state, END included.
		/// </summary>
		public bool IsFinished() { return false; }
	}
}
