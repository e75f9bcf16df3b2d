/*
 * Runs the timed target selection phase. Awake sets up the target lines, the enemy target buttons
 * and a provisional target, then starts an 11 s timer. LateUpdate counts the timer down and drives
 * the gauge until the last second, or until the turn info asks for TARGET_TO_COMMAND. At that
 * point it closes command input once and draws the player's line to the chosen target. IsFinished
 * reports completion once the timer reaches zero and switches the lines to their final arc
 * heights.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;
using LANRIVEX.Controller;
using System.Linq;

namespace LANRIVEX.Phase
{
    public class ArenaTargetSelect : PhaseBase
    {
        /// <summary>
        /// This is the total phase length; its last 1 s is the closing window, which leaves 10 s
        /// for selection.
        /// </summary>
        private const float WAIT_TIME = 11f;
        private float waitTime;
        private bool isShowCommand;

        public ArenaTargetSelect()
        {
        }

        public void Awake()
        {
            G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TARGET_SELECT;
            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

            // Sets the ground UI to half alpha for selection; ArenaTierChange sets it back to 1.
            G.g_stageTask.groundUIController.SetAlpha(0.5f);

            //プレイヤーHPバーを出す.
            G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), false);

            //ラインを出す.
            foreach (var battle_lane in G.g_stageTask.GetMyTeam().Members.Keys)
            {
                G.g_stageTask.TargetLine.SetStartNodeForArena(
                    battle_lane,
                    G.g_stageTask.GetMyTeamTargetNode(battle_lane)
                );
            }

            // For each enemy lane, the line starts at the body node of the unit listed in
            // FrontNpcIDs under that key.
            foreach (var team in G.g_stageTask.GetEnemyTeam().FrontNpcIDs)
            {
                G.g_stageTask.TargetLine.SetEnemyNode(
                    team.Key,
                    TargetLineComponent.eObject.START,
                    G.g_stageTask.m_units[team.Value].GetNodeTransform(eMODELNODES.BODY).gameObject
                );
            }

            foreach (var battle_lane in G.g_stageTask.GetEnemyTeam().Members.Keys)
            {
                G.g_stageTask.TargetLine.SetEnemyNode(
                    battle_lane,
                    TargetLineComponent.eObject.END,
                    G.g_stageTask.GetEnemyTeamTargetNode(battle_lane)
                );
            }

            G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.TARGET);

            waitTime = WAIT_TIME;
            // command_wait_time of 10 minus 1 gives 9 s for SetCommandInputTime.
            var command_wait_time = 10.0f;

            //未決定ターゲットアイコンを展開.
            G.g_stageTask.m_enemies.SetCommandInputTime(command_wait_time - 1.0f);
            G.g_stageTask.m_enemies.UpdatePartsButton(G.g_stageTask.GetEnemyTeam());

            isShowCommand = false;

            // The lines are set up above but hidden here; IsFinished shows only the player's own
            // lane again.
            G.g_stageTask.TargetLine.SetAllActive(false);
            G.g_stageTask.TargetLine.SetEnemyAllActive(false);

            //仮指示を与える.
            G.g_stageTask.GetMyPlayerController().setTarget(G.g_stageTask.GetEnemyTeam().Obelisk.NpcID);

            //ラインに矢印角度を設定(ターゲット決め完了時に変わる)
            G.g_stageTask.TargetLine.SetArcHeight(G.g_stageTask.myTeamTargetStartPos.arcHeight);
            G.g_stageTask.TargetLine.SetEnemyArcHeight(G.g_stageTask.enemyTeamTargetStartPos.arcHeight);

            //他プレイヤーのターゲットを表示する
            G.g_stageTask.SetOtherPlayerTarget();
        }

        public void LateUpdate()
        {
            // The timer keeps counting down below zero; IsFinished checks for that point.
            waitTime -= Time.deltaTime;

            //終了時間に達していたら処理しない.
            if (waitTime <= 0.0f) return;

            //1.準備中の処理.
            if (waitTime <= 1.0f || G.g_stageTask.m_CurrentTurnInfo.PhaseTransition == ePHASE_TRANSITION.TARGET_TO_COMMAND)
            {
                // Clamping to 1 s means an early TARGET_TO_COMMAND request still leaves one second
                // before IsFinished can succeed; a request with 6 s left cuts the timer to 1 s.
                if (waitTime > 1.0f) waitTime = 1.0f;

                //1回だけ実行.
                if (isShowCommand == false)
                {
                    // isShowCommand limits this block to one run per phase, even though the
                    // closing window lasts many frames.
                    G.g_stageTask.m_enemies.EndCommandInput();

                    //対象が存在しない場合のエラー回避.
                    if (G.g_stageTask.m_units.ContainsKey(G.g_stageTask.GetMyPlayerController().m_target))
                    {
                        //決定したターゲットへラインを伸ばす.
                        G.g_stageTask.TargetLine.SetNode(
                           G.g_stageTask.GetMyPlayerController().userinfo.lane,
                           TargetLineComponent.eObject.END,
                           G.g_stageTask.m_units[G.g_stageTask.GetMyPlayerController().m_target].GetNodeTransform(eMODELNODES.BODY).gameObject
                        );
                    }

                    // Set after both the input close and the line update, so neither repeats.
                    isShowCommand = true;
                }
                // The gauge is not updated during the closing window; before it, the gauge gets
                // the time left minus 1 s, for example 8 with 9 s left.
                return;
            }

            //未決定ターゲットアイコンのゲージを計算.
            G.g_stageTask.m_enemies.UpdateGauge(waitTime - 1.0f);
        }

        public bool IsFinished()
        {
            if (waitTime <= 0.0f)
            {
                // Clearing PhaseTransition keeps an early-close request from carrying over into
                // the next selection phase.
                G.g_stageTask.m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.NONE;
                G.g_stageTask.TargetLine.SetActive(G.g_stageTask.GetMyPlayerController().userinfo.lane, true);

                //ラインに矢印角度を設定
                G.g_stageTask.TargetLine.SetArcHeight(G.g_stageTask.myTeamTargetArcHeight);
                // The lines switch from the start arc heights set in Awake to the final ones held
                // by the stage task.
                G.g_stageTask.TargetLine.SetEnemyArcHeight(G.g_stageTask.enemyTeamTargetArcHeight);

                G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

                return true;
            }

            return false;
        }
    }
}
