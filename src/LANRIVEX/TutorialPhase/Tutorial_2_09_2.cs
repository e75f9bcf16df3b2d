/*
 * Shows a single message with no background or clip. Awake adds a full-screen tap panel wired to
 * OnPushButton and a message panel at the top, then opens the message. When the open tween ends,
 * the state waits for a tap, which closes the message. The close callback sets END, and IsFinished
 * then removes both panels and returns true.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.Phase;

namespace LANRIVEX.TutorialPhase {
    public class Tutorial_2_09_2 : LANRIVEX.Phase.PhaseBase,TutorialPhaseBase {
		/// <summary>
		/// Four states in run order; only MESSAGE1WAIT waits for input.
		/// </summary>
		enum eSTATE : byte {
            MESSAGE1IN,
            MESSAGE1WAIT,
            MESSAGEOUT,
            END,
		};
        ushort m_uiclip;
        ushort m_uimessage;
        ushort m_uialltap;
        eSTATE m_state;
        private TutorialMessageComponent messageComponent;
        private TutorialClipComponent clipComponent;

        public void OnPlayTweenFinished()
        {
            // MESSAGE1WAIT and END ignore tween callbacks, so only the open and close tweens move
            // the state.
            switch (m_state)
            {
                case eSTATE.MESSAGE1IN:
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
            // Taps before the message has finished opening, or after it starts closing, are
            // ignored.
            switch (m_state)
            {
                case eSTATE.MESSAGE1WAIT:
                    {
                        this.messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.MESSAGEOUT;
                    }
                    break;
            }
        }

        public void OnClipPushButton()
        {

        }

        public void Awake(){

            this.m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
            var all = G.g_stageTask.m_uiManager.getGameObject(this.m_uialltap).AddComponent<TutorialTapAllComponent>();
            all.SetAction(OnPushButton);

            this.m_uimessage = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
            this.messageComponent = G.g_stageTask.m_uiManager.getGameObject(this.m_uimessage).AddComponent<TutorialMessageComponent>();
            // Position and text are set before the open tween starts, because this phase has no
            // background fade step to do it later.
            this.messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
            this.messageComponent.SetMessage(458768, true);
            this.messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, new System.Action(this.OnPlayTweenFinished));

            m_state = eSTATE.MESSAGE1IN;
        }

        public void LateUpdate()
        {

        }

        public bool IsFinished()
        {
            if (m_state == eSTATE.END)
            {
                G.g_stageTask.m_uiManager.remove(this.m_uimessage);
                G.g_stageTask.m_uiManager.remove(this.m_uialltap);
				return true;
			}
			return false;
		}
    }
}
