/*
 * Walks the player through five clip panels as a state machine, with a QuestTask round trip
 * between the clips. Awake builds a full-screen tap panel, a black background and a message box,
 * and stores OnQuestTweenFinished in action. A tap after the first message fades the background
 * in. Each later step opens a clip panel and then changes the message. For the first four clips,
 * the clip button closes the clip and sends QuestTask a message carrying action; the state moves
 * on only when action is invoked. The fifth clip's button leads to the fade-out, a final QuestTask
 * message, the QUEST_TO_TRAINING flag and UI cleanup.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.TutorialPhase
{
	public class Tutorial_4_05 : LANRIVEX.Phase.PhaseBase, TutorialPhaseBase
	{
		/// <summary>
		/// m_uiclip always holds the handle of the clip panel currently shown; it is overwritten at
		/// each clip swap.
		/// </summary>
		private ushort m_uiclip;
		private ushort m_uimessage;
		private ushort m_uialltap;
		private ushort m_uibg;
		/// <summary>
		/// Set once in Awake to OnQuestTweenFinished, so the same delegate instance goes out with
		/// each of the four clip messages.
		/// </summary>
		private System.Action action;

		/// <summary>
		/// Each of clips one to four passes through an IN state (open tween), a WAIT state (clip
		/// button) and an OUT state (clip swap). MESSAGE6 has no OUT state because its button leads
		/// straight to MESSAGEOUT. END appears in no handler, so callbacks after the end do
		/// nothing.
		/// </summary>
		private enum eSTATE : System.Byte
		{
			MESSAGE1IN = 0,
			MESSAGE1WAIT,
			FADEIN,
			MESSAGE2IN,
			MESSAGE2WAIT,
			MESSAGE2OUT,
			MESSAGE3IN,
			MESSAGE3WAIT,
			MESSAGE3OUT,
			MESSAGE4IN,
			MESSAGE4WAIT,
			MESSAGE4OUT,
			MESSAGE5IN,
			MESSAGE5WAIT,
			MESSAGE5OUT,
			MESSAGE6IN,
			MESSAGE6WAIT,
			MESSAGEOUT,
			FADEOUT,
			END,
		};
		private eSTATE m_state;

		private TutorialBgComponent bgComponent;
		private TutorialMessageComponent messageComponent;
		private TutorialClipComponent clipComponent;

		private UIManager uiManager;

		public Tutorial_4_05 ()
		{

		}
		public void OnPlayTweenFinished()
		{
			switch (m_state) {
			case eSTATE.MESSAGE1IN:m_state = eSTATE.MESSAGE1WAIT;break;
			// Reached when the background fade-in ends. Opening the first clip with
			// OnPlayTweenFinished as its callback leads into MESSAGE2IN's message change.
			case eSTATE.FADEIN:
				m_uiclip = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_05_01");
				clipComponent = uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
				clipComponent.SetAction(OnClipPushButton);
				clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, this.OnPlayTweenFinished);
				m_state = eSTATE.MESSAGE2IN;break;
			case eSTATE.MESSAGE2IN:
				messageComponent.SetMessage( 524304, false );
				messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);
				m_state = eSTATE.MESSAGE2WAIT;break;
			// Entered from OnQuestTweenFinished rather than from a tween. The previous clip is
			// removed before m_uiclip is overwritten, so only one clip panel exists at a time.
			case eSTATE.MESSAGE2OUT:
				uiManager.remove(m_uiclip);
				m_uiclip = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_05_02");
				clipComponent = uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
				clipComponent.SetAction(OnClipPushButton);
				clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, this.OnPlayTweenFinished);
				m_state = eSTATE.MESSAGE3IN;break;
			case eSTATE.MESSAGE3IN:
				messageComponent.SetMessage( 524305, false );
				messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);
				m_state = eSTATE.MESSAGE3WAIT;break;
			case eSTATE.MESSAGE3OUT:
				uiManager.remove(m_uiclip);
				m_uiclip = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_05_03");
				clipComponent = uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
				clipComponent.SetAction(OnClipPushButton);
				clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, this.OnPlayTweenFinished);
				m_state = eSTATE.MESSAGE4IN;break;
			case eSTATE.MESSAGE4IN:
				messageComponent.SetMessage( 524306, false );
				messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);
				m_state = eSTATE.MESSAGE4WAIT;break;
			case eSTATE.MESSAGE4OUT:
				uiManager.remove(m_uiclip);
				m_uiclip = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_05_04");
				clipComponent = uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
				clipComponent.SetAction(OnClipPushButton);
				clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, this.OnPlayTweenFinished);
				m_state = eSTATE.MESSAGE5IN;break;
			case eSTATE.MESSAGE5IN:
				messageComponent.SetMessage( 524307, false );
				messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);
				m_state = eSTATE.MESSAGE5WAIT;break;
			case eSTATE.MESSAGE5OUT:
				uiManager.remove(m_uiclip);
				m_uiclip = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_05_05");
				clipComponent = uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
				clipComponent.SetAction(OnClipPushButton);
				clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, this.OnPlayTweenFinished);
				m_state = eSTATE.MESSAGE6IN;break;
			case eSTATE.MESSAGE6IN:
				messageComponent.SetMessage( 524308, false );
				messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);
				m_state = eSTATE.MESSAGE6WAIT;break;
			case eSTATE.MESSAGEOUT: 
				bgComponent.PlayTween(TutorialBgComponent.eAnimationType.CLOSE, this.OnPlayTweenFinished);
				m_state = eSTATE.FADEOUT;break;
			// Final step, run once the background close tween ends; the uiManager panels are
			// cleaned up after QuestTask is messaged and the flag is set.
			case eSTATE.FADEOUT:
				G.taskScheduler.SendMessage( TaskType.QuestTask, 10004, null );
				G.TutorialFlagControl.SetVisited( G.eTUTORIALFLAG.QUEST_TO_TRAINING);
				uiManager.cleanUp();
				m_state = eSTATE.END; break;
			}
		}
		/// <summary>
		/// Moves a WAIT state to its OUT state and calls OnPlayTweenFinished at once to swap clips.
		/// Example: in MESSAGE3WAIT it sets MESSAGE3OUT, which removes clip 4_05_02, opens 4_05_03
		/// and sets MESSAGE4IN. When that open tween ends, message 524306 is shown and the state
		/// becomes MESSAGE4WAIT. Any other state, MESSAGE6WAIT included, is ignored.
		/// </summary>
		public void OnQuestTweenFinished()
		{
			switch (m_state) {
			case eSTATE.MESSAGE2WAIT:
				m_state = eSTATE.MESSAGE2OUT;
				OnPlayTweenFinished();
				break;
			case eSTATE.MESSAGE3WAIT:
				m_state = eSTATE.MESSAGE3OUT;
				OnPlayTweenFinished();
				break;
			case eSTATE.MESSAGE4WAIT:
				m_state = eSTATE.MESSAGE4OUT;
				OnPlayTweenFinished();
				break;
			case eSTATE.MESSAGE5WAIT:
				m_state = eSTATE.MESSAGE5OUT;
				OnPlayTweenFinished();
				break;
			}
		}
		/// <summary>
		/// Taps on the full-screen panel matter only in MESSAGE1WAIT. Every later step advances
		/// through the clip button, action or tween callbacks.
		/// </summary>
		public void OnPushButton()
		{
			switch (m_state) {
			case eSTATE.MESSAGE1WAIT:
				bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN, this.OnPlayTweenFinished);
				m_state = eSTATE.FADEIN;break;
			}
		}
		/// <summary>
		/// For clips one to four, the close tween has no callback and m_state stays in its WAIT
		/// state; the next step waits for action. Messages 10000 to 10003 match MESSAGE2WAIT to
		/// MESSAGE5WAIT in order.
		/// </summary>
		public void OnClipPushButton()
		{
			switch (m_state) {
			case eSTATE.MESSAGE2WAIT:
				clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE);
				G.taskScheduler.SendMessage( TaskType.QuestTask, 10000, action );
				break;
			case eSTATE.MESSAGE3WAIT:
				clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE);
				G.taskScheduler.SendMessage( TaskType.QuestTask, 10001, action );
				break;
			case eSTATE.MESSAGE4WAIT:
				clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE);
				G.taskScheduler.SendMessage( TaskType.QuestTask, 10002, action );
				break;
			case eSTATE.MESSAGE5WAIT:
				clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE);
				G.taskScheduler.SendMessage( TaskType.QuestTask, 10003, action );
				break;
			// Only the last clip closes with a callback, which leads into the background fade-out.
			case eSTATE.MESSAGE6WAIT:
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
			messageComponent.SetMessage( 524303, true );
			messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);
			
			action = OnQuestTweenFinished;
			m_state = eSTATE.MESSAGE1IN;
		}
		public void LateUpdate() { }
		/// <summary>
		/// Returns false in every state, END included.
		/// </summary>
		public bool IsFinished() { return false; }
	}
}
