/*
 * Runs a tutorial phase that aims the local player at a target, waits three seconds, then shows a
 * message that a tap dismisses. Awake moves the player's lane to the target-centre position, hides
 * the gauges and target line, and adds a full-screen tap panel and a message panel. LateUpdate
 * counts down, then ends enemy command input, points the target line and opens the message. Tween
 * finishes and the tap step through the states, and at END IsFinished restores the lane and
 * removes both panels.
 */
using System.Linq;
using LANRIVEX.Tables;
using LANRIVEX.Controller;

namespace LANRIVEX.TutorialPhase
{
    /// <summary>
    /// チュートリアルフェーズ3_02
    /// </summary>
    public class Tutorial_3_02 : LANRIVEX.Phase.PhaseBase, LANRIVEX.TutorialPhase.TutorialPhaseBase
    {
        /// <summary>
        /// 状態
        /// </summary>
        private enum eSTATE : byte
        {
            /// <summary>
            /// States only move forward: the open and close tween finishes advance MESSAGEIN and
            /// MESSAGEOUT, and a tap advances MESSAGE1WAIT.
            /// </summary>
            MESSAGEIN,
            MESSAGE1WAIT,
            MESSAGEOUT,
            END,
        }

        /// <summary>
        /// Panel ids returned by addPanel, kept so IsFinished can remove both panels.
        /// </summary>
        private ushort m_uimessage;
        private ushort m_uialltap;
        private eSTATE m_state;

        private TutorialMessageComponent messageComponent = null;
        /// <summary>
        /// Seconds left before the message opens; 0 means the countdown is over and LateUpdate does
        /// nothing.
        /// </summary>
        private float waitTime = 0f;

        /// <summary>
        /// 演出終了
        /// </summary>
        public void OnPlayTweenFinished()
        {
            // Finishes in MESSAGE1WAIT or END are ignored, so only the open and close tweens
            // advance the state.
            switch (m_state)
            {
                case eSTATE.MESSAGEIN:
                    m_state = eSTATE.MESSAGE1WAIT;
                    break;
                case eSTATE.MESSAGEOUT:
                    m_state = eSTATE.END;
                    break;
            }
        }

        /// <summary>
        /// ボタンプッシュ
        /// </summary>
        public void OnPushButton()
        {
            // Taps outside MESSAGE1WAIT are ignored, so tapping before the message has opened or
            // while it is closing changes nothing.
            if (m_state == eSTATE.MESSAGE1WAIT) {
                messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
                m_state = eSTATE.MESSAGEOUT;
            }
        }

        /// <summary>
        /// 統合ボタンプッシュ
        /// </summary>
        public void OnClipPushButton()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Awake()
        {
            G.g_stageTask.CameraChange(LANRIVEX.Task.eCAMERAINDEX.TARGET);
            G.g_stageTask.m_enemies.UpdatePartsButton();

            var positionInfo = G.g_stageTask.m_laneGroup.getLaneGroupPosInfo(LANRIVEX.Task.eLANEINDEX.TARGET_CENTER);
            // The lane root takes both position and rotation from the "center" entry of the
            // TARGET_CENTER group; IsFinished sets them back from the NORMAL group.
            G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.localPosition = positionInfo.getLanePosInfo("center").pos;
            G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.eulerAngles = positionInfo.getLanePosInfo("center").angle;

            // This phase does not show these gauges again.
            G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList( ), false);
            G.g_stageTask.m_enemies.SetCommandInputTime(8);
            G.g_stageTask.TargetLine.SetActive(G.g_stageTask.m_myLane, false);
            // Re-applies the player's current target and confirms it; LateUpdate later points the
            // target line at that unit.
            G.g_stageTask.OnChangeTarget(G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target);
            G.g_stageTask.OnDecidedTarget();
            waitTime = 3f;

            m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
            var tapAll = G.g_stageTask.m_uiManager.getGameObject(m_uialltap).AddComponent<TutorialTapAllComponent>();
            // Any tap on the full-screen panel reaches OnPushButton.
            tapAll.SetAction(OnPushButton);

            m_uimessage = G.g_stageTask.m_uiManager.addPanel( "UI/Tutorial/Component/pre_Pnl_Tutorial_Message" );
            messageComponent = G.g_stageTask.m_uiManager.getGameObject(m_uimessage).AddComponent<TutorialMessageComponent>();
            messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
            messageComponent.SetMessage(458853u, true);

            m_state = eSTATE.MESSAGEIN;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void LateUpdate()
        {
            if (waitTime > 0f)
            {
                waitTime -= UnityEngine.Time.deltaTime;
                if (waitTime <= 0f)
                {
                    // Clamped to 0 when the countdown crosses zero, so this block runs only once.
                    waitTime = 0f;
                    G.g_stageTask.m_enemies.EndCommandInput();
                    // The target line's END node is attached to the BODY node of the unit the
                    // local player is targeting.
                    G.g_stageTask.TargetLine.SetNode(G.g_stageTask.m_myLane, TargetLineComponent.eObject.END, G.g_stageTask.m_units[G.g_stageTask.GetMyPlayerController().m_target].GetNodeTransform(LANRIVEX.Units.eMODELNODES.BODY).gameObject );
                    messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);
                }
            }
        }

        /// <summary>
        /// 正常終了チェック
        /// </summary>
        /// <returns>True:正常終了 False:非正常終了</returns>
        public bool IsFinished()
        {
            if (m_state == eSTATE.END)
            {
                // Runs on every call once END is reached: it restores the NORMAL lane position,
                // shows the target line and removes both panels before returning true.
                var positionInfo = G.g_stageTask.m_laneGroup.getLaneGroupPosInfo(LANRIVEX.Task.eLANEINDEX.NORMAL);
                G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.localPosition = positionInfo.getLanePosInfo("center").pos;
                G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.eulerAngles = positionInfo.getLanePosInfo("center").angle;

                G.g_stageTask.TargetLine.SetActive(G.g_stageTask.m_myLane, true);



                G.g_stageTask.m_uiManager.remove(m_uimessage);
                G.g_stageTask.m_uiManager.remove(m_uialltap);


                return true;
            }

            return false;
        }
    }
}
