/*
 * Runs three tutorial steps as small state machines over UI panels created through
 * G.g_stageTask.m_uiManager. In Tutorial_2_11, Awake opens the background, message and tap-all
 * panels, and each finished tween calls OnPlayTweenFinished, which starts the next tween and moves
 * the state on. Presses on the clip panel are accepted only in the two wait states; they send
 * commands to the stage task and close the clip. Tutorial_2_12_1 shows one message that a tap
 * anywhere closes. Tutorial_2_12_2 chains two direction coroutines through OnEndDirection and then
 * requests a stage change. IsFinished reports completion, and in the first two classes it also
 * removes their panels in that same call.
 */
using UnityEngine;
using LANRIVEX.UITemplate.View;
using LANRIVEX.Phase;
using LANRIVEX.Task;

namespace LANRIVEX.TutorialPhase
{
    //チュートリアル(第1章 反撃時　2_11〜)
    public class Tutorial_2_11 : PhaseBase, TutorialPhaseBase
    {
        /// <summary>
        /// States follow the order in which the tutorial plays them; most advance only from a
        /// tween-finished callback, and the two WAIT states advance only from a clip press.
        /// </summary>
        private enum eSTATE : byte
        {
            FADEIN = 0,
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
        /// Handles returned by addPanel, kept so the same panels can be removed later.
        /// </summary>
        private ushort m_uiclip;
        private ushort m_uimessage;
        private ushort m_uialltap;
        private ushort m_uibg;

        private eSTATE m_state;

        private TutorialBgComponent bgComponent;
        private TutorialMessageComponent messageComponent;
        private TutorialClipComponent clipComponent;

        /// <summary>
        /// The tap-all panel is wired to this method, but here it does nothing, so only the clip
        /// panel moves this tutorial forward.
        /// </summary>
        public void OnPushButton()
        {
            //アクションなし
        }
        public void OnClipPushButton()
        {
            // Presses in any other state are ignored, so a press while a clip is still opening or
            // closing sends no command.
            switch (m_state)
            {
                case eSTATE.MESSAGE1WAIT:
                    //止め帯の取得
                    G.g_stageTask.OnPushCommand(3, Damage.eSKILL_POSITION.RIGHT);
                    // The close tween's callback continues the sequence in OnPlayTweenFinished, in
                    // the OUT state set just below.
                    clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
                    m_state = eSTATE.MESSAGE1OUT;
                    break;
                case eSTATE.MESSAGE2WAIT:
                    //攻撃帯の取得
                    G.g_stageTask.OnPushCommandDecided();
                    clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
                    m_state = eSTATE.MESSAGE2OUT;
                    break;
            }
        }
        public void OnPlayTweenFinished()
        {
            // Most cases start the next tween with this method as its callback and record the
            // state that the tween's end should handle.
            switch (m_state)
            {
                case eSTATE.FADEIN:
                    messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
					messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);
                    m_state = eSTATE.MESSAGEIN;
                    break;
                case eSTATE.MESSAGEIN:
					//クリップの生成
					m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_11_01");
					clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
					clipComponent.SetAction(OnClipPushButton);
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);
                    m_state = eSTATE.MESSAGE1IN;
                    break;
                // The first clip has finished opening; from here only OnClipPushButton moves the
                // sequence on.
                case eSTATE.MESSAGE1IN:
                    m_state = eSTATE.MESSAGE1WAIT;
                    break;
                // m_uiclip is overwritten by the next addPanel, so the first clip's panel must be
                // removed before that call.
                case eSTATE.MESSAGE1OUT:
                    //「こかす」クリップ
					G.g_stageTask.m_uiManager.remove(m_uiclip);
					//クリップの生成
					m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_11_02");
					clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
					clipComponent.SetAction(OnClipPushButton);
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);
                    m_state = eSTATE.MESSAGE2IN;
                    break;
                // The change tween gets no callback, so the state goes straight to MESSAGE2WAIT,
                // and the next step waits for the second clip to be pressed.
                case eSTATE.MESSAGE2IN:
                    //第２メッセージ
                    messageComponent.SetMessage(458770, false);
                    messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE, null);
                    m_state = eSTATE.MESSAGE2WAIT;
                    break;
                case eSTATE.MESSAGE2OUT:
					G.g_stageTask.m_uiManager.remove(m_uiclip);
                    messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
                    m_state = eSTATE.MESSAGEOUT;
                    break;
                case eSTATE.MESSAGEOUT:
                    bgComponent.PlayTween(TutorialBgComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
                    m_state = eSTATE.FADEOUT;
                    break;
                // The background has faded out; END lets IsFinished complete the phase.
                case eSTATE.FADEOUT:
                    m_state = eSTATE.END;
                    break;
            }
        }


        public void Awake()
        {
            G.g_stageTask.CameraChange(LANRIVEX.Task.eCAMERAINDEX.COMMAND);
            G.g_stageTask.CommandInput.SetCommandInputTime(false, 12.0f);
			//すべて押させるコンポーネントの生成
			m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
			TutorialTapAllComponent tutorialTapAllComponent = G.g_stageTask.m_uiManager.getGameObject(m_uialltap).AddComponent<TutorialTapAllComponent>();
			tutorialTapAllComponent.SetAction(OnPushButton);
            //ビューの生成
            m_uibg = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Black");
            bgComponent = G.g_stageTask.m_uiManager.getGameObject(m_uibg).AddComponent<TutorialBgComponent>();
            m_uimessage = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
            messageComponent = G.g_stageTask.m_uiManager.getGameObject(m_uimessage).AddComponent<TutorialMessageComponent>();
			//テキストの生成
			messageComponent.SetMessage(458769, false);
			//オープン
			bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN, OnPlayTweenFinished);
            // Set after all panels exist, so the background open tween's callback begins at the
            // FADEIN case.
            m_state = eSTATE.FADEIN;
        }

        public void LateUpdate()
        {
        }

        /// <summary>
        /// The cleanup below runs on the call that first sees END: it restores command input and
        /// the HP and buff gauges for all three lanes and removes the three panels still held.
        /// </summary>
        public bool IsFinished()
        {
            if (m_state == eSTATE.END)
            {
				//チュートリアルが消えたタイミングでコマンド入力画面が開く
				G.g_stageTask.m_players[G.g_stageTask.m_myLane].ExecGeneralCommand();
				G.g_stageTask.CommandInput.EndCommandInput();
				G.g_stageTask.PlayerHpBuffGauge.SetActive((byte)Units.eLANETYPE.LEFT, true);
				G.g_stageTask.PlayerHpBuffGauge.SetActive((byte)Units.eLANETYPE.CENTER, true);
				G.g_stageTask.PlayerHpBuffGauge.SetActive((byte)Units.eLANETYPE.RIGHT, true);
				G.g_stageTask.m_uiManager.remove(m_uialltap);
                G.g_stageTask.m_uiManager.remove(m_uimessage);
                G.g_stageTask.m_uiManager.remove(m_uibg);
                return true;
            }
            return false;
        }
    }

    //チュートリアル(第1章 反撃時　2_12〜)
    public class Tutorial_2_12_1 : PhaseBase, TutorialPhaseBase
    {
        /// <summary>
        /// Three-step sequence: message opening, waiting for a tap, message closing.
        /// </summary>
        private enum eSTATE : byte
        {
            MESSAGE1IN = 0,
            MESSAGE1WAIT,
            MESSAGEOUT,

            END
        }

		private ushort m_uiclip;
		private ushort m_uimessage;
        private ushort m_uialltap;

		private eSTATE m_state;

        private TutorialMessageComponent messageComponent;
        private TutorialClipComponent clipComponent;

        /// <summary>
        /// Only the open and close tweens report back here, and the end of each moves the state on.
        /// </summary>
        public void OnPlayTweenFinished()
        {
            switch (m_state)
            {
                case eSTATE.MESSAGE1IN:
                    m_state = eSTATE.MESSAGE1WAIT;
                    break;
                case eSTATE.MESSAGEOUT:
                    m_state = eSTATE.END;
                    break;
            }
        }
        public void OnPushButton()
        {
            switch (m_state)
            {
                // A tap is accepted only after the message has finished opening.
                case eSTATE.MESSAGE1WAIT:
                    messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
                    m_state = eSTATE.MESSAGEOUT;
                    break;
            }
        }
        public void OnClipPushButton()
        {
        }
        public void Awake()
        {
			//すべて押させるコンポーネントの生成
			m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
			TutorialTapAllComponent tutorialTapAllComponent = G.g_stageTask.m_uiManager.getGameObject(m_uialltap).AddComponent<TutorialTapAllComponent>();
			tutorialTapAllComponent.SetAction(OnPushButton);
            //ビューの生成
            m_uimessage = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
            messageComponent = G.g_stageTask.m_uiManager.getGameObject(m_uimessage).AddComponent<TutorialMessageComponent>();
			messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
			messageComponent.SetMessage(458771, true);
			//オープン
			messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);
			m_state = eSTATE.MESSAGE1IN;
        }

        public void LateUpdate()
        {
        }

        /// <summary>
        /// Returns true once the close tween has finished, and removes the message and tap-all
        /// panels in that call.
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

    //チュートリアル(第1章 反撃時　2_12〜)
    public class Tutorial_2_12_2 : PhaseBase, TutorialPhaseBase
    { 
		/// <summary>
		/// Becomes true only when StageChangeStart runs, and that is what IsFinished reports.
		/// </summary>
		private bool IsWarningDirection = false;

        public void OnPushButton()
        {
        }

        public void OnPlayTweenFinished()
        {
        }

		/// <summary>
		/// Called at the end of each direction coroutine and branches on m_directionState: after
		/// the standby warning it switches to STAGE_CHANGE and starts MoveDirection with itself as
		/// callback, and after that coroutine it starts the stage change.
		/// </summary>
		private void OnEndDirection()
		{
			switch (G.g_stageTask.m_directionState)
			{
				case eDIRECTIONSTATE.MAP_MOVE_STANDBY:
					G.g_stageTask.StageChangeStandbyDirection(false);
					// The state is set before the coroutine starts, so its callback lands in the
					// STAGE_CHANGE case.
					G.g_stageTask.m_directionState = eDIRECTIONSTATE.STAGE_CHANGE;
					G.dataloadManager.StartCoroutine(G.g_stageTask.MoveDirection(OnEndDirection));
                    break;
                case eDIRECTIONSTATE.STAGE_CHANGE:
					StageChangeStart();
					break;
			}
		}

		public void Awake()
		{
			//演出フラグの初期化
			IsWarningDirection = false;

			//①マップ移動前の警告ウォーニング
			G.g_stageTask.m_directionState = eDIRECTIONSTATE.MAP_MOVE_STANDBY;
			// The end of the standby direction calls OnEndDirection, which continues the chain.
			G.dataloadManager.StartCoroutine(G.g_stageTask.MoveStandbyDirection(OnEndDirection));
		}

		public void LateUpdate()
		{
        }

        private void StageChangeStart()
        {
            IsWarningDirection = true;

            G.g_stageTask.m_stageState = eSTAGESTATE.NONE;
            // Reloads with the current stage id and the room id from the stored stage arguments,
            // after clearing the stage state to NONE.
            G.g_stageTask.ChangeStageTask(
                new StageChangeArgs(
                    G.g_stageTask.m_stageid,
                    G.g_stageTask.m_args.m_roomid
                )
            );
        }

        public bool IsFinished()
        {
            if (!IsWarningDirection)
            {
                return false;
            }
            return true;
        }
    }
}
