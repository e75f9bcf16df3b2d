/*
 * Plays a two-step explanation over the command screen after refreshing the turn. Awake tops up
 * the lane's cost from the current turn and deals skills. It builds a full-screen tap panel, a
 * dark background and a message panel, and starts a coroutine that waits for the command deal.
 * m_state drives everything: each tween-completion call to OnPlayTweenFinished advances it one
 * step, while OnPushButton, wired to the tap panel, moves on only from the two WAIT states.
 * IsFinished returns true at END, after lowering the skill commands, clearing every player's
 * commands and removing the three panels Awake added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.Phase;

namespace LANRIVEX.TutorialPhase {
    public class Tutorial_2_06 : LANRIVEX.Phase.PhaseBase,TutorialPhaseBase {
        /// <summary>
        /// States advance in declaration order. DEAL waits for the command deal, and FADEIN through
        /// MESSAGEIN open the background and the message. MESSAGE1 and MESSAGE2 each show a clip
        /// panel and wait for a tap, and then the message and background close before END.
        /// </summary>
        enum eSTATE : byte {
			DEAL,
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
        /// <summary>
        /// These hold handles from addPanel, which are later passed to getGameObject and remove.
        /// m_uiclip is reused for both clip panels.
        /// </summary>
        ushort m_uiclip;
        ushort m_uimessage;
        ushort m_uialltap;
        ushort m_uibg;
        eSTATE m_state;
        private TutorialBgComponent bgComponent;
        private TutorialMessageComponent messageComponent;
        private TutorialClipComponent clipComponent;
        public void OnPlayTweenFinished()
        {
            // States not listed here, such as the two WAIT states, ignore the callback, so a stray
            // tween completion cannot skip past a tap.
            switch (m_state)
            {
                // This case is reached once, from the end of AfterSecondTurnDirection rather than
                // from a tween.
                case eSTATE.DEAL:
                    {
                        this.bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.FADEIN;
                    }
                    break;
                case eSTATE.FADEIN:
                    {
                        this.messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
                        this.messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.MESSAGEIN;
                    }
                    break;
                case eSTATE.MESSAGEIN:
                    {
                        this.m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_06_01");
                        this.clipComponent = G.g_stageTask.m_uiManager.getGameObject(this.m_uiclip).AddComponent<TutorialClipComponent>();
                        this.clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.MESSAGE1IN;
                    }
                    break;
                // The first clip has finished opening, and progress now waits for OnPushButton.
                case eSTATE.MESSAGE1IN:
                    {
                        m_state = eSTATE.MESSAGE1WAIT;
                    }
                    break;
                // The first clip has closed, and it is removed before the second clip panel is
                // loaded into the same handle.
                case eSTATE.MESSAGE1OUT:
                    {
                        G.g_stageTask.m_uiManager.remove(this.m_uiclip);
                        this.m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_06_02");
                        this.clipComponent = G.g_stageTask.m_uiManager.getGameObject(this.m_uiclip).AddComponent<TutorialClipComponent>();
                        this.clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.MESSAGE2IN;
                    }
                    break;
                // The message text is swapped with a CHANGE tween whose callback is null, so the
                // state moves to MESSAGE2WAIT here rather than when the tween ends.
                case eSTATE.MESSAGE2IN:
                    {
                        this.messageComponent.SetMessage(458764, true);
                        this.messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE, null);
                        m_state = eSTATE.MESSAGE2WAIT;
                    }
                    break;
                // The clip panel is removed at once; the message, tap and background panels stay
                // until IsFinished.
                case eSTATE.MESSAGE2OUT:
                    {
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

        /// <summary>
        /// Tap handler for the full-screen panel. Taps in any other state are ignored, so tapping
        /// during a tween does nothing.
        /// </summary>
        public void OnPushButton()
        {
            switch (m_state)
            {
                case eSTATE.MESSAGE1WAIT:
                    {
                        this.clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.MESSAGE1OUT;
                    }
                    break;

                case eSTATE.MESSAGE2WAIT:
                    {
                        this.clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, new System.Action(this.OnPlayTweenFinished));
                        m_state = eSTATE.MESSAGE2OUT;
                    }
                    break;
            }
        }

        public void OnClipPushButton()
        {

        }

        public void Awake()
        {
            G.g_stageTask.CameraChange(Task.eCAMERAINDEX.COMMAND);

            //敵情報を最新の状態にしておく
            G.g_stageTask.m_enemies.SetActiveHp(true);
            G.g_stageTask.m_enemies.SetActivePartsSelect(false);

            //ターゲット情報を最新の状態にしておく
            if(G.g_stageTask.m_units.ContainsKey(G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target)==false){
                G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target = G.g_stageTask.m_enemyGroupList[0].LocalNpcID;
            }

            // Cost is topped up by the turn's skill cost before the footer reads NowCost, so the
            // footer shows the updated value; addRandSkill follows.
            G.g_stageTask.m_players[G.g_stageTask.m_myLane].SupplementationCost(G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost);
            G.g_stageTask.BattleFooter.UpdateCost(G.g_stageTask.m_players[G.g_stageTask.m_myLane].NowCost);
            G.g_stageTask.m_players[G.g_stageTask.m_myLane].addRandSkill();

            // The coroutine starts before the panels exist. Its final OnPlayTweenFinished call
            // relies on bgComponent and on m_state being DEAL, and both are set further down in
            // this method.
            G.dataloadManager.StartCoroutine(this.AfterSecondTurnDirection());

            this.m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
            var all = G.g_stageTask.m_uiManager.getGameObject(this.m_uialltap).AddComponent<TutorialTapAllComponent>();
            all.SetAction(OnPushButton);

            this.m_uibg = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Black");
            this.bgComponent = G.g_stageTask.m_uiManager.getGameObject(this.m_uibg).AddComponent<TutorialBgComponent>();

            this.m_uimessage = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
            this.messageComponent = G.g_stageTask.m_uiManager.getGameObject(this.m_uimessage).AddComponent<TutorialMessageComponent>();
            // The first message text is set before any tween plays; FADEIN later positions the
            // message and opens it.
            this.messageComponent.SetMessage(458763, true);

            m_state = eSTATE.DEAL;
        }

        public void LateUpdate()
        {

        }

        public bool IsFinished()
        {
            // Removes the message, tap and background panels; the clip panel was already removed
            // in MESSAGE2OUT.
            if (m_state == eSTATE.END)
            {
                G.g_stageTask.CommandInput.PlaySkillCommandsTween(Controller.CommandInputController.eSKILLCOMMAND_TWEEN.DOWN, null);
                foreach(var player in G.g_stageTask.m_players.Values){
                    player.clearCommands();
                }

                G.g_stageTask.m_uiManager.remove(this.m_uimessage);
                G.g_stageTask.m_uiManager.remove(this.m_uialltap);
                G.g_stageTask.m_uiManager.remove(this.m_uibg);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hands control to the tutorial sequence only when the deal effect ends. The last call
        /// enters OnPlayTweenFinished in the DEAL state, which opens the background.
        /// </summary>
        IEnumerator AfterSecondTurnDirection()
        {
            /////////////////////////////////////////////////////////////
            //２回目以降のターン開始時の演出
            /////////////////////////////////////////////////////////////
            //Footerのボタンをすべて非活性にする
            G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);

            //まずは無条件でヘッダーボタンとコマンドボタンを消しちゃう
            G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);

            //コマンドを配る演出を待つ
            yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.AfterSecondTurnDealRendition());

            //コマンドが配り終わったら出す
            G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);

            this.OnPlayTweenFinished();
        }
    }
}
