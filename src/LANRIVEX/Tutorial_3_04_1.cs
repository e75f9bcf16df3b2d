/*
 * Two single-message steps that differ only in the message shown, 458856 and 458857. Awake adds a
 * tap-all layer and a top-positioned message panel and opens the message. Once the open tween
 * ends, a tap anywhere closes the message, and the end of the close tween sets END. IsFinished
 * then removes both panels and returns true.
 */
using UnityEngine;

namespace LANRIVEX
{
	namespace TutorialPhase
	{
		public class Tutorial_3_04_1 : Phase.PhaseBase, TutorialPhaseBase
		{
			/// <summary>
			/// MESSAGEIN and MESSAGEOUT wait on the message tween, and MESSAGE1WAIT waits on a tap.
			/// </summary>
			private enum eSTATE : byte
			{
				MESSAGEIN,
				MESSAGE1WAIT,
				MESSAGEOUT,
				END
			}
			
			private ushort m_uimessage = ushort.MaxValue;
			private ushort m_uialltap = ushort.MaxValue;
			private eSTATE m_state;
			
			private TutorialMessageComponent messageComponent;
			
			
			public Tutorial_3_04_1()
			{
				
			}
			
			
			/// <summary>
			/// Shared completion callback for the open and close tweens. m_state tells them apart,
			/// and any other state is left unchanged.
			/// </summary>
			public void OnPlayTweenFinished()
			{
				switch (m_state)
				{
					case eSTATE.MESSAGEIN:
						{
							m_state = eSTATE.MESSAGE1WAIT;
						}
						break;
						
					case eSTATE.MESSAGEOUT:
						{
							m_state = eSTATE.END;
						}
						break;
				}
			}
			
			
			public void OnPushButton()
			{
				// Taps count only in MESSAGE1WAIT, so tapping while the message is still opening
				// or already closing does nothing, and a second tap cannot restart the close.
				switch (m_state)
				{
					case eSTATE.MESSAGE1WAIT:
						{
							messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
							m_state = eSTATE.MESSAGEOUT;
						}
						break;
				}
			}
			
			
			public void OnClipPushButton()
			{
				
			}
			
			
			public void Awake()
			{
				m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
				G.g_stageTask.m_uiManager.getGameObject(m_uialltap).AddComponent<TutorialTapAllComponent>().SetAction(OnPushButton);
				
				m_uimessage = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
				messageComponent = G.g_stageTask.m_uiManager.getGameObject(m_uimessage).AddComponent<TutorialMessageComponent>();
				messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
				messageComponent.SetMessage(458856, true);
				
				messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);
				m_state = eSTATE.MESSAGEIN;
			}
			
			
			public void LateUpdate()
			{
				
			}
			
			
			/// <summary>
			/// Panel removal happens in the same call that first sees END. Until then both panels
			/// stay on screen.
			/// </summary>
			public bool IsFinished()
			{
				if (m_state == eSTATE.END)
				{
					G.g_stageTask.m_uiManager.remove(m_uimessage);
					G.g_stageTask.m_uiManager.remove(m_uialltap);
					
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Same flow as Tutorial_3_04_1, with its own enum and fields, showing message 458857.
		/// </summary>
		public class Tutorial_3_04_2 : Phase.PhaseBase, TutorialPhaseBase
		{
			private enum eSTATE : byte
			{
				MESSAGEIN,
				MESSAGE1WAIT,
				MESSAGEOUT,
				END
			}
			
			private ushort m_uimessage = ushort.MaxValue;
			private ushort m_uialltap = ushort.MaxValue;
			private eSTATE m_state;
			
			private TutorialMessageComponent messageComponent;
			
			
			public Tutorial_3_04_2()
			{
				
			}
			
			
			public void OnPlayTweenFinished()
			{
				switch (m_state)
				{
					case eSTATE.MESSAGEIN:
						{
							m_state = eSTATE.MESSAGE1WAIT;
						}
						break;
						
					case eSTATE.MESSAGEOUT:
						{
							m_state = eSTATE.END;
						}
						break;
				}
			}
			
			
			public void OnPushButton()
			{
				// As in Tutorial_3_04_1, only a tap in MESSAGE1WAIT starts the close tween and
				// moves to MESSAGEOUT.
				switch (m_state)
				{
					case eSTATE.MESSAGE1WAIT:
					{
						messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
						m_state = eSTATE.MESSAGEOUT;
					}
					break;
				}
			}
			
			
			public void OnClipPushButton()
			{
				
			}
			
			
			public void Awake()
			{
				m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
				G.g_stageTask.m_uiManager.getGameObject(m_uialltap).AddComponent<TutorialTapAllComponent>().SetAction(OnPushButton);
				
				m_uimessage = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
				messageComponent = G.g_stageTask.m_uiManager.getGameObject(m_uimessage).AddComponent<TutorialMessageComponent>();
				messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
				messageComponent.SetMessage(458857, true);
				
				messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);
				m_state = eSTATE.MESSAGEIN;
			}
			
			
			public void LateUpdate()
			{
				
			}
			
			
			/// <summary>
			/// Returns false until the close tween has ended, then removes the message and tap-all
			/// panels.
			/// </summary>
			public bool IsFinished()
			{
				if (m_state == eSTATE.END)
				{
					G.g_stageTask.m_uiManager.remove(m_uimessage);
					G.g_stageTask.m_uiManager.remove(m_uialltap);
					
					return true;
				}
				return false;
			}
		}
	}
}
