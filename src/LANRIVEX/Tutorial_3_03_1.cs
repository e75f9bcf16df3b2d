/*
 * Drives a scripted step as a state machine that advances on tween-completion and button
 * callbacks. Awake builds a tap-all layer, a black background and a message panel, then fades the
 * background in. Each finished tween moves m_state one step, and two clip panels are swapped in
 * one after the other. Pressing the first clip issues a push command and pressing the second
 * confirms it, after which the message and the background close. IsFinished reports completion
 * once m_state reaches END and removes the panels Awake added.
 */
using UnityEngine;

namespace LANRIVEX
{
	namespace TutorialPhase
	{
		public class Tutorial_3_03_1 : Phase.PhaseBase, TutorialPhaseBase
		{
			/// <summary>
			/// Steps run in declaration order. The IN, OUT and FADE states wait on a tween, and the
			/// WAIT states wait on a clip press.
			/// </summary>
			private enum eSTATE : byte
			{
				FADEIN,
				MESSAGEIN,
				MESSAGE1IN,
				MESSAGE1WAIT,
				MESSAGE1OUT,
				MESSAGE2IN,
				MESSAGE2WAIT,
				MESSAGE2OUT,
				MESSAGEOUT,
				FADEOUT,
				END
			}

			/// <summary>
			/// Panel handles from addPanel hold ushort.MaxValue until assigned. m_uiclip is reused
			/// for each clip panel in turn.
			/// </summary>
			private ushort m_uiclip = ushort.MaxValue;
			private ushort m_uimessage = ushort.MaxValue;
			private ushort m_uialltap = ushort.MaxValue;
			private ushort m_uibg = ushort.MaxValue;
			private eSTATE m_state;

			private TutorialBgComponent bgComponent;
			private TutorialMessageComponent messageComponent;
			private TutorialClipComponent clipComponent;


			public Tutorial_3_03_1()
			{
				
			}


			/// <summary>
			/// Bound to the tap-all panel in Awake, but it takes no action, so only clip presses
			/// advance this step.
			/// </summary>
			public void OnPushButton()
			{
				
			}


			public void OnClipPushButton()
			{
				// Presses outside the two WAIT states are ignored, so a tap during an open or
				// close tween cannot skip a step.
				switch (m_state)
				{
					case eSTATE.MESSAGE1WAIT:
						{
							G.g_stageTask.OnPushCommand(1, Damage.eSKILL_POSITION.RIGHT);

							// Closing the clip hands control back to OnPlayTweenFinished, which
							// swaps in the second clip once the close ends.
							clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
							m_state = eSTATE.MESSAGE1OUT;
						}
						break;

						case eSTATE.MESSAGE2WAIT:
						{
							// OK
							G.g_stageTask.OnPushCommandDecided();
							
							clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
							m_state = eSTATE.MESSAGE2OUT;
						}
						break;
				}
			}


			public void OnPlayTweenFinished()
			{
				// The background, message and clip tweens all report through this one callback, so
				// m_state alone decides which tween just ended. Only one tween carrying this
				// callback may be pending at a time.
				switch (m_state)
				{
					case eSTATE.FADEIN:
						messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
						messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);
						m_state = eSTATE.MESSAGEIN;
						break;

					case eSTATE.MESSAGEIN:
						{
							m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_3_03_01");
							clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
							clipComponent.SetAction(OnClipPushButton);
							clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);
							m_state = eSTATE.MESSAGE1IN;
						}
						break;

					case eSTATE.MESSAGE1IN:
						m_state = eSTATE.MESSAGE1WAIT;
						break;

					case eSTATE.MESSAGE1OUT:
						{
							G.g_stageTask.m_uiManager.remove(m_uiclip);

							m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_3_03_02");
							clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
							clipComponent.SetAction(OnClipPushButton);
							clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);

							m_state = eSTATE.MESSAGE2IN;
						}
						break;

					case eSTATE.MESSAGE2IN:
						{
							// 458854 + 1 gives message 458855. The CHANGE tween passes no
							// callback, so the state moves to MESSAGE2WAIT at once and the clip
							// accepts presses while the text is still changing.
							messageComponent.SetMessage(458854 + 1, false);
							messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE, null);
							
							m_state = eSTATE.MESSAGE2WAIT;
						}
						break;

					case eSTATE.MESSAGE2OUT:
						{
							G.g_stageTask.m_uiManager.remove(m_uiclip);

							messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
							m_state = eSTATE.MESSAGEOUT;
						}
						break;

					case eSTATE.MESSAGEOUT:
						bgComponent.PlayTween(TutorialBgComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
						m_state = eSTATE.FADEOUT;
						break;

					case eSTATE.FADEOUT:
						m_state = eSTATE.END;
						break;
				}
			}


			public void Awake()
			{
				G.g_stageTask.CameraChange(Task.eCAMERAINDEX.COMMAND);
				G.g_stageTask.CommandInput.SetCommandInputTime(false, 12f);

				m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
				G.g_stageTask.m_uiManager.getGameObject(m_uialltap).AddComponent<TutorialTapAllComponent>().SetAction(OnPushButton);

				m_uibg = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Black");
				bgComponent = G.g_stageTask.m_uiManager.getGameObject(m_uibg).AddComponent<TutorialBgComponent>();

				m_uimessage = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
				messageComponent = G.g_stageTask.m_uiManager.getGameObject(m_uimessage).AddComponent<TutorialMessageComponent>();
				messageComponent.SetMessage(458854, false);

				bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN, OnPlayTweenFinished);
				m_state = eSTATE.FADEIN;
			}


			public void LateUpdate()
			{
				
			}


			public bool IsFinished()
			{
				if (m_state == eSTATE.END)
				{
					G.g_stageTask.m_uiManager.remove(m_uialltap);
					G.g_stageTask.m_uiManager.remove(m_uimessage);
					G.g_stageTask.m_uiManager.remove(m_uibg);

					return true;
				}
				return false;
			}
		}
	}
}
