/*
 * Guides the player through entering a command. Awake limits command input to the HUNTER and
 * HEALER classes, builds the tap, background and message panels, and opens the background. Each
 * tween end calls OnPlayTweenFinished to step m_state. Progress past the two wait points comes
 * only from the clip panels' own button, wired to OnClipPushButton, because the full-screen tap
 * panel's OnPushButton is empty. The first press issues a command and the second confirms input.
 * At END, IsFinished enters a normal-attack skill for the lane's second character, ends command
 * input, restores the HP buff gauges and removes the panels.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using LANRIVEX.Phase;

namespace LANRIVEX.TutorialPhase {
	public class Tutorial_2_08_3 : LANRIVEX.Phase.PhaseBase,TutorialPhaseBase {
		/// <summary>
		/// The states run in this order. There is no DEAL step, because Awake enters FADEIN
		/// directly.
		/// </summary>
		enum eSTATE : byte {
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
            END,
		};
        ushort m_uiclip;
        ushort m_uimessage;
        ushort m_uialltap;
        ushort m_uibg;
        eSTATE m_state;
        private TutorialBgComponent bgComponent;
        private TutorialMessageComponent messageComponent;
        private TutorialClipComponent clipComponent;

        public void OnPushButton()
        {

        }

        public void OnClipPushButton()
        {
            // Presses in other states do nothing, so the clip button has no effect while a panel
            // is still opening or closing.
            switch (m_state)
            {
                case eSTATE.MESSAGE1WAIT:
                    {
                        // Pushes a command with argument 2 at the RIGHT skill position for the
                        // player before the first clip closes.
                        G.g_stageTask.OnPushCommand(2, Damage.eSKILL_POSITION.RIGHT);
                        this.clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.MESSAGE1OUT;
                    }
                    break;

                case eSTATE.MESSAGE2WAIT:
                    {
                        //コマンド入力決定
                        G.g_stageTask.OnPushCommandDecided();

                        this.clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.MESSAGE2OUT;
                    }
                    break;
            }
        }

        public void OnPlayTweenFinished()
        {
            // Tween ends in the WAIT states and in END are ignored.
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
                        // The clip panel gets its own button wired to OnClipPushButton. Each new
                        // clip panel needs SetAction again, as the second one below does.
                        this.m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_08_01");
                        this.clipComponent = G.g_stageTask.m_uiManager.getGameObject(this.m_uiclip).AddComponent<TutorialClipComponent>();

                        this.clipComponent.SetAction(OnClipPushButton);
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
                        // The first clip panel is removed before its handle is reused for the
                        // second.
                        G.g_stageTask.m_uiManager.remove(this.m_uiclip);
                        this.m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_08_02");
                        this.clipComponent = G.g_stageTask.m_uiManager.getGameObject(this.m_uiclip).AddComponent<TutorialClipComponent>();

                        this.clipComponent.SetAction(OnClipPushButton);
                        this.clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.MESSAGE2IN;
                    }
                    break;
                // The CHANGE tween has a null callback, so the state moves to MESSAGE2WAIT
                // immediately and waits for the clip press.
                case eSTATE.MESSAGE2IN:
                    {
                        this.messageComponent.SetMessage(458766, false);
                        this.messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE, null);
                        m_state = eSTATE.MESSAGE2WAIT;
                    }
                    break;
                case eSTATE.MESSAGE2OUT:
                    {
                        // Only the clip panel is removed here; the tap, message and background
                        // panels stay until IsFinished.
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
		

		public void Awake() {
            G.g_stageTask.CameraChange(Task.eCAMERAINDEX.COMMAND);
            CommandInputController c = G.g_stageTask.CommandInput;
            List<eCLASS> classList = new List<eCLASS>();
            classList.Add(eCLASS.HUNTER);
            classList.Add(eCLASS.HEALER);
            // Command input is limited to the HUNTER and HEALER classes, with 12 seconds of input time.
            c.SetCommandInputTimeForTutorial(classList, 12.0f);//コマンド入力時間設定

            // The tap panel is wired to the empty OnPushButton, so taps on it do not advance the
            // sequence.
            this.m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
            var all = G.g_stageTask.m_uiManager.getGameObject(this.m_uialltap).AddComponent<TutorialTapAllComponent>();
            all.SetAction(OnPushButton);

            this.m_uibg = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Black");
            this.bgComponent = G.g_stageTask.m_uiManager.getGameObject(this.m_uibg).AddComponent<TutorialBgComponent>();

            this.m_uimessage = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
            this.messageComponent = G.g_stageTask.m_uiManager.getGameObject(this.m_uimessage).AddComponent<TutorialMessageComponent>();
            // The text is set now. FADEIN moves the message to the top and opens it once the
            // background tween ends.
            this.messageComponent.SetMessage(458765, false);

            this.bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN, new System.Action(this.OnPlayTweenFinished));
            m_state = eSTATE.FADEIN;
        }

        public void LateUpdate()
        {

        }

        public bool IsFinished()
        {
            // At END the phase finishes input for the lane. characters[1] gets a normal-attack
            // skill with its current weapon, aimed at m_target on the CENTER lane, and then
            // command input ends.
            if (m_state == eSTATE.END)
            {
                //ドミニクがコマンドを入れたことにする
                G.g_stageTask.m_offlineBattleController.InputPlayerSkill(G.g_stageTask.m_players[G.g_stageTask.m_myLane].characters[1].LocalNpcID, G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target,
                    new PlayerSkill(
                        G.g_stageTask.m_players[G.g_stageTask.m_myLane].characters[1].GetNormalAttackSkillId(),
                        G.g_stageTask.m_players[G.g_stageTask.m_myLane].characters[1].NowWeaponId, 0,0, 1),
                    eLANETYPE.CENTER);


                G.g_stageTask.CommandInput.EndCommandInput(null);

                // HP buff gauges 1 and 2 were hidden in Tutorial_2_08_2's Awake and are shown
                // again here.
                G.g_stageTask.PlayerHpBuffGauge.SetActive(1, true);
                G.g_stageTask.PlayerHpBuffGauge.SetActive(2, true);

                G.g_stageTask.m_uiManager.remove(this.m_uialltap);
                G.g_stageTask.m_uiManager.remove(this.m_uimessage);
                G.g_stageTask.m_uiManager.remove(this.m_uibg);
				return true;
			}
			return false;
		}
    }
}
