/*
 * Shows one message with a single clip panel aimed at a unit. Awake adds the background, a
 * full-screen tap panel wired to OnPushButton and the message panel, then opens the background.
 * Each tween end calls OnPlayTweenFinished, which moves m_state one step along the declared
 * states. The only player input is a tap in MESSAGE1WAIT, which closes the clip. After the message
 * and background close, m_state reaches END, and IsFinished removes the three remaining panels and
 * returns true.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.Phase;

namespace LANRIVEX.TutorialPhase {
    public class Tutorial_2_09_1 : LANRIVEX.Phase.PhaseBase,TutorialPhaseBase {
        /// <summary>
        /// States run in declared order. Only MESSAGE1WAIT waits for a tap; every other step ends
        /// on a tween callback.
        /// </summary>
        enum eSTATE : byte {
            FADEIN,
            MESSAGEIN,
            MESSAGE1IN,
            MESSAGE1WAIT,
            MESSAGE1OUT,
            MESSAGEOUT,
            FADEOUT,
            END,
        };
        /// <summary>
        /// These are addPanel handles. m_uiclip is removed in MESSAGE1OUT and the other three in
        /// IsFinished.
        /// </summary>
        ushort m_uibg;
        ushort m_uiclip;
        ushort m_uimessage;
        ushort m_uialltap;
        eSTATE m_state;
        private TutorialBgComponent bgComponent;
        private TutorialMessageComponent messageComponent;
        private TutorialClipComponent clipComponent;
        public void OnPlayTweenFinished()
        {
            // WAIT and END are not handled, so a tween finishing in those states changes nothing.
            switch (m_state)
            {
                case eSTATE.FADEIN:
                    {
                        this.messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
                        this.messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.MESSAGEIN;
                    }
                    break;
                case eSTATE.MESSAGEIN:
                    {
                        this.m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_09_01");
                        this.clipComponent = G.g_stageTask.m_uiManager.getGameObject(this.m_uiclip).AddComponent<TutorialClipComponent>();
                        // The clip is pinned to the FOOT node of the unit stored under key 1 in
                        // m_units, so that key must be present when the message finishes opening.
                        this.clipComponent.SetTargetObject(G.g_stageTask.m_units[1].GetNodeTransform(eMODELNODES.FOOT).gameObject);
                        this.clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.MESSAGE1IN;
                    }
                    break;
                case eSTATE.MESSAGE1IN:
                    {
                        m_state = eSTATE.MESSAGE1WAIT;
                    }
                    break;
                case eSTATE.MESSAGE1OUT:
                    {
                        // Removes the clip panel immediately, then closes the message; the close
                        // callback moves on to the background.
                        G.g_stageTask.m_uiManager.remove(this.m_uiclip);
                        this.messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.MESSAGEOUT;
                    }
                    break;
                case eSTATE.MESSAGEOUT:
                    {
                        this.bgComponent.PlayTween(TutorialBgComponent.eAnimationType.CLOSE, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.FADEOUT;
                    }
                    break;
                case eSTATE.FADEOUT:
                    {
                        m_state = eSTATE.END;
                    }
                    break;
            }
        }

        public void OnPushButton()
        {
            // A tap outside MESSAGE1WAIT, such as during a tween, is ignored.
            switch (m_state)
            {
                case eSTATE.MESSAGE1WAIT:
                    {
                        this.clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.MESSAGE1OUT;
                    }
                    break;
            }
        }

        public void OnClipPushButton()
        {

        }

        public void Awake(){
            // Panels are added in background, tap, message order. The background tween starts
            // last, after every component the callbacks use exists.
            this.m_uibg = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Black");
            this.bgComponent = G.g_stageTask.m_uiManager.getGameObject(this.m_uibg).AddComponent<TutorialBgComponent>();

            this.m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
            var all = G.g_stageTask.m_uiManager.getGameObject(this.m_uialltap).AddComponent<TutorialTapAllComponent>();
            all.SetAction(OnPushButton);

            this.m_uimessage = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
            this.messageComponent = G.g_stageTask.m_uiManager.getGameObject(this.m_uimessage).AddComponent<TutorialMessageComponent>();
            this.messageComponent.SetMessage(458767, true);

            this.bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN, new System.Action(this.OnPlayTweenFinished));
            m_state = eSTATE.FADEIN;
        }

        public void LateUpdate()
        {

        }

        public bool IsFinished()
        {
            // This runs once m_state is END, after the background close tween has finished.
            if (m_state == eSTATE.END)
            {
                G.g_stageTask.m_uiManager.remove(this.m_uibg);
                G.g_stageTask.m_uiManager.remove(this.m_uimessage);
                G.g_stageTask.m_uiManager.remove(this.m_uialltap);
                return true;
            }
            return false;
        }
    }
}
