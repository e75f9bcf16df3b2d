/*
 * Runs the command-input window of a raid turn: a 12 second countdown, lengthened on training
 * stages, in which the player or an auto selector picks a skill. Awake sets the timer, gauge limit
 * and training tips, and in auto mode pushes the chosen button at once. LateUpdate counts down the
 * timer, the auto delay and the footer shuffle close. IsFinished ends the phase only once the
 * timer is spent and the turn has reached the COMMAND_TO_CUTIN transition, confirming any reserved
 * command on the way.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using Debug = TriLogger;

namespace LANRIVEX.Phase
{
    public class RaidCommandInput : LANRIVEX.Phase.PhaseBase
    {
        private float waitTime;
        private bool isAuto;
        private float AutoWaitTime;
        /// <summary>
        /// Countdown to closing the footer shuffle, started 2.5 seconds short of waitTime and
        /// zeroed when the phase is cut short.
        /// </summary>
        private float shuffleCloseTime;

        // 初期化処理
        public void Awake()
        {
            G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.COMMAND_INPUT;
            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

            G.g_stageTask.CameraChange(LANRIVEX.Task.eCAMERAINDEX.COMMAND);

            // Both values get the same training extra, so gauge limit and countdown match, e.g. an
            // extra of 5 gives 17 for both.
            float limitTime = 12f;
            this.waitTime = 12f;
            if (G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING)
            {
                this.waitTime += G.g_stageTask.m_TrainingTimeMaster.GetTime(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID, eTIPSPHASE.COMMAND_INPUT);
                limitTime += G.g_stageTask.m_TrainingTimeMaster.GetTime(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID, eTIPSPHASE.COMMAND_INPUT);

                // 説明ポップアップ
                List<TrainingTipsDetail> tipsList = G.g_stageTask.m_TrainingTipsMaster.GetTips(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID, eTIPSPHASE.COMMAND_INPUT);

                if (tipsList.Count > 0)
                {
                    G.g_stageTask.m_BattleTipsController.SetMessages(tipsList);
                }
            }

            G.g_stageTask.CommandInput.SetCommandInputTime(G.g_stageTask.m_isAuto, limitTime);

            this.isAuto = false;
            this.AutoWaitTime = 0f;

            if (G.g_stageTask.m_isAuto)
            {
                this.isAuto = true;
                this.AutoWaitTime = 3f;

                CommandSelector auto = new CommandSelector();
                auto.RegisterEnemyMarkCategoryPriority(G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target, G.g_stageTask.m_units[G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target].GetMarkDamageScaleList());

                var autoParam = new CommandSelectorArgs();
                autoParam.TargetLocalNpcId = G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target;
                autoParam.BeforeNpcSkillMarkCategory = LANRIVEX.Tables.eMARKCATEGORY.NONE;
                autoParam.BeforeNpcSkillEffectType = eEFFECTTYPE.NONE;
                // Target ids are offset by 100, so target 102 reads caution_region[2]; a value of
                // 2 there sets IsTargetCounterRegion.
                int laneIndex = G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target - 100;
                autoParam.IsTargetCounterRegion = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[laneIndex] == 2 ? true : false;
                autoParam.IsTargetDifferentOtherUser = G.g_stageTask.IsTargetDifferentOtherUser();
                autoParam.HpRatios = G.g_stageTask.GetPlayerHpRatioWithoutNpc();
                autoParam.TierId = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID;
                // E.g. LimitTurn 20 and current turn 6 give 14.
                autoParam.RemainTurn = (byte)(G.g_stageTask.LimitTurn - G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
                autoParam.Tiredness =  G.g_stageTask.m_units[(byte)100].Param.NowTiredness;
                autoParam.BossHpRatio = G.g_stageTask.m_units[(byte)100].Param.LeftHpRatio();
                // This flag uses a charge counter of 0, unlike RaidChargeSkillReady, which
                // compares against charge_turn.
                autoParam.IsChargeAttackTurn = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id != 0 && G.g_stageTask.m_CurrentTurnInfo.m_CurrentChargeTurn == 0 ? true : false;
                autoParam.IsFaint = G.g_stageTask.m_units[(byte)100].IsFaint();

                CommandButton selectButton = auto.Select(autoParam, G.g_stageTask.CommandInput.GetActiveCommandButton());

                // The choice is pushed now; confirmation waits for AutoWaitTime in LateUpdate.
                selectButton.skillButtonComponent.OnPushButton();

                Debug.LogW("---- choice:" + selectButton.SetSkill.m_skillid + "," + selectButton.SetSkill.skillParam.oneLineSkillName);
            }

            // コマンド入力終了前にUI削除
            this.shuffleCloseTime = this.waitTime - 2.5f;

            if (!G.g_stageTask.m_isAuto && G.g_stageTask.m_stage.stage_type != eSTAGETYPE.TUTORIAL)
            {
                // シャッフル!
                G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.OPEN,null);
            }
        }

        public void LateUpdate()
        {
            // AUTOどうタイマー
            if(this.AutoWaitTime > 0f)
            {
                this.AutoWaitTime -= Time.deltaTime;
            }

            // After the auto delay a reserved command is confirmed; zeroing shuffleCloseTime
            // leaves the footer close to IsFinished.
            if(this.isAuto && this.AutoWaitTime <= 0f)
            {
                if (G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState == eSKILLBUTTONSTATE.RESERVED)
                {
                    G.g_stageTask.OnPushCommandDecided();
                }

                this.AutoWaitTime = 0f;
                this.shuffleCloseTime = 0f;
            }

            // Once the command is decided the timer is zeroed and the frame skipped, so IsFinished
            // need not wait out the countdown.
            if (G.g_stageTask.m_CurrentTurnInfo.PhaseTransition == ePHASE_TRANSITION.COMMAND_TO_CUTIN)
            {
                this.waitTime = 0f;
                this.shuffleCloseTime = 0f;

                return;
            }

            this.waitTime -= Time.deltaTime;

            // ゲージ処理
            G.g_stageTask.CommandInput.UpdateGauge(this.waitTime);

            if (this.shuffleCloseTime > 0f)
            {
                this.shuffleCloseTime -= Time.deltaTime;

                if (this.shuffleCloseTime <= 0f)
                {
                    // シャッフル!
                    G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE, null);
                    this.shuffleCloseTime = 0f;
                }
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        /// <returns></returns>
        public bool IsFinished()
        {
            if (this.waitTime > 0f)
            {
                return false;
            }

            // On timeout a reserved but undecided command is confirmed here.
            if (G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState == eSKILLBUTTONSTATE.RESERVED)
            {
                G.g_stageTask.OnPushCommandDecided();
            }

            // Without the COMMAND_TO_CUTIN transition the phase stays open and is checked again.
            if (G.g_stageTask.m_CurrentTurnInfo.PhaseTransition != ePHASE_TRANSITION.COMMAND_TO_CUTIN)
            {
                return false;
            }

            if (G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING)
            {
                G.g_stageTask.m_BattleTipsController.ResetMessages();
            }

            // コマンド入力終了前にUI削除
            // シャッフル!
            G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE, null);

            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

            return true;
        }
    }
}
