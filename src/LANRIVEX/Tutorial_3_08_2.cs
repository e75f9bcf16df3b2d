/*
 * Shows message 458862 at the top and closes it on a tap anywhere once it has opened. The
 * message's open and close tweens report to OnPlayTweenFinished, which moves to MESSAGE1WAIT and
 * then to END. OnPushButton starts the close only in MESSAGE1WAIT, and IsFinished removes both
 * panels when END is reached.
 */
using UnityEngine;

namespace LANRIVEX
{
	namespace TutorialPhase
	{
		public class Tutorial_3_08_2 : Phase.PhaseBase, TutorialPhaseBase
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
			
			
			public Tutorial_3_08_2()
			{
				
			}
			
			
			/// <summary>
			/// m_state tells the end of the open tween from the end of the close tween, since both
			/// use this callback.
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
				// A tap before the open finishes, or during the close, leaves the state unchanged.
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
				messageComponent.SetMessage(458862, true);
				
				messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);
				m_state = eSTATE.MESSAGEIN;
			}
			
			
			public void LateUpdate()
			{
				
			}
			
			
			/// <summary>
			/// Reports true only after the close tween has ended, removing the message and tap-all
			/// panels on that call.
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
