/*
 * Runs the raid target-select step for the local player. Awake picks a target automatically when
 * auto mode is on, at most one part can be selected, or the local player's IsAllCharacterAction
 * returns false. Otherwise it opens a timed manual selection with the target camera and the lane
 * moved to the target position. In manual mode LateUpdate counts down, drives the gauge and, in
 * the last second or on a TARGET_TO_COMMAND transition, hands over to command input. IsFinished
 * ends auto mode on that transition, and manual mode when the timer runs out.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using Controller.Judge;
using LANRIVEX.Units;

namespace LANRIVEX.Phase {
	/// <summary>
	/// レイド:ターゲット選択
	/// </summary>
	public class RaidTargetSelect : PhaseBase {

		/// <summary>
		/// Manual selection length in seconds; the last second is reserved for the hand-over to
		/// command input.
		/// </summary>
		const float WAIT_TIME = 9f;

		float waitTime;
		bool isShowCommand;
		bool isAuto;	// 一体の場合や、コマンドが全員発行し終わった場合に入るフラグ

		public RaidTargetSelect() {
		}

		// アップデート前の前処理
		[Judge( eJUDGE_TYPE.PHASE_BATTLE_RAID_TARGETSELECT, Order:0 )]
		public void Awake() {

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TARGET_SELECT;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake" );

			// バフデバフのアイテムの非表示
			G.g_stageTask.PlayerHpBuffGauge.SetActive( G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), false );

			int num = G.g_stageTask.m_enemies.GetSelectPartsNum();

			// 選択tipを更新
			G.g_stageTask.m_enemies.UpdatePartsButton();

			//オートモードセット
			isAuto = G.g_stageTask.m_isAuto;

			// 戦う対象が一つの場合はオート
			// コマンドを全員が選択している状態の場合はオート
			if ( num <= 1 || !G.g_stageTask.m_players[G.g_stageTask.m_myLane].IsAllCharacterAction() ) {
				isAuto = true;
			}

			if ( isAuto ) {
				// ターゲットオートにすり替え
				var targetSelector = new TargetSelector();
				// Picks one npc id from the boss and zako id lists and applies it as both the
				// changed and the decided target.
				byte targetNpcid = targetSelector.Select( G.g_stageTask.m_enemies.GetBossNpcidList(), G.g_stageTask.m_enemies.GetZakoNpcidList() );

				G.g_stageTask.OnChangeTarget( targetNpcid );
				G.g_stageTask.OnDecidedTarget();

				// ターゲットの転送
				G.g_stageTask.TargetLine.SetNode( G.g_stageTask.m_myLane, TargetLineComponent.eObject.END,
					G.g_stageTask.m_units[G.g_stageTask.GetMyPlayerController().m_target].GetNodeTransform( eMODELNODES.BODY ).gameObject );

				// コマンドはなるべく出す
				foreach ( var player in G.g_stageTask.m_players.Values ) {
					player.clearCommands();
				}

				G.g_stageTask.TargetLine.SetActive( G.g_stageTask.m_myLane, true );

			} else {
				if ( num > 1 ) {
					// Default timing is 9 s for the phase and 8 - 1 = 7 s for command input. In
					// training the tier's extra time is added to both, so 3 extra seconds give 12
					// s and 10 s.
					waitTime = WAIT_TIME;
					float wait = 8f;
					// 訓練所のみ可変時間
					if ( G.g_stageTask.m_stage.stage_type == LANRIVEX.Tables.eSTAGETYPE.TRAINING ) {
						waitTime += G.g_stageTask.m_TrainingTimeMaster.GetTime( G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID,
							eTIPSPHASE.TARGET_SELECT );
						wait += G.g_stageTask.m_TrainingTimeMaster.GetTime( G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID,
							eTIPSPHASE.TARGET_SELECT );

						List<TrainingTipsDetail> trainingTipsDetail = G.g_stageTask.m_TrainingTipsMaster.GetTips( G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID,
							eTIPSPHASE.TARGET_SELECT );

						if ( trainingTipsDetail.Count > 0 ) {
							G.g_stageTask.m_BattleTipsController.SetMessages( trainingTipsDetail );
						}
					}
					G.g_stageTask.m_enemies.SetCommandInputTime( wait - 1f );
				}
				LaneGroupPosInfo lanegroup = G.g_stageTask.m_laneGroup.getLaneGroupPosInfo( eLANEINDEX.TARGET_CENTER );
				G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.localPosition = lanegroup.getLanePosInfo( "center" ).pos;
				G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.eulerAngles = lanegroup.getLanePosInfo( "center" ).angle;

				G.g_stageTask.CameraChange( eCAMERAINDEX.TARGET );

				isShowCommand = false;
				G.g_stageTask.SetOtherPlayerTarget();

				G.g_stageTask.TargetLine.SetActive( G.g_stageTask.m_myLane, false );
			}
		}

		// コマンド選択でアップデート
		public void LateUpdate() {
			if ( isAuto ) {
				return;
			}

			waitTime -= Time.deltaTime;

			// Once the timer is spent, LateUpdate does nothing more and IsFinished ends the phase.
			// Above one second the gauge is drawn with the time left before the hand-over, so 5 s
			// remaining gives 4.
			if ( waitTime <= 0f ) {
				return;
			}

			// 1秒でコマンドが出る（1秒間にネスト内は早くなる）
			if ( waitTime <= 1f || G.g_stageTask.m_CurrentTurnInfo.PhaseTransition == ePHASE_TRANSITION.TARGET_TO_COMMAND ) {

				// 1秒でターゲットフェーズを終了させる処理
				if ( waitTime > 1f ) {
					// Clamps the timer so an early transition still leaves exactly one second
					// before the phase ends.
					waitTime = 1f;
				}

				// コマンド入力開始
				if ( !isShowCommand ) {

					// isShowCommand makes this hand-over run once, on the first frame inside the
					// last second.
					G.g_stageTask.m_enemies.EndCommandInput();
					// ターゲットの転送
					G.g_stageTask.TargetLine.SetNode( G.g_stageTask.m_myLane, TargetLineComponent.eObject.END,
						G.g_stageTask.m_units[G.g_stageTask.GetMyPlayerController().m_target].GetNodeTransform( eMODELNODES.BODY ).gameObject );

					// コマンドはなるべく出す
					foreach ( var player in G.g_stageTask.m_players.Values ) {
						player.clearCommands();
					}

					isShowCommand = true;
				}
				return;
			}

			// ゲージの描らぎ描画
			G.g_stageTask.m_enemies.UpdateGauge( waitTime - 1f );
		}

		public bool IsFinished() {
			if ( isAuto ) {
				if ( G.g_stageTask.m_CurrentTurnInfo.PhaseTransition != ePHASE_TRANSITION.TARGET_TO_COMMAND ) {
					return false;
				}

				// The transition flag is reset so it does not carry into the next turn's
				// selection.
				G.g_stageTask.m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.NONE;
				return true;
			}

			// 経過したら終了
			if ( waitTime <= 0f ) {
				G.g_stageTask.m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.NONE;

				if ( G.g_stageTask.m_stage.stage_type == LANRIVEX.Tables.eSTAGETYPE.TRAINING ) {
					G.g_stageTask.m_BattleTipsController.ResetMessages();
				}

				// ターゲット配置
				LaneGroupPosInfo target = G.g_stageTask.m_laneGroup.getLaneGroupPosInfo( eLANEINDEX.NORMAL );
				G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.localPosition = target.getLanePosInfo( "center" ).pos;
				G.g_stageTask.m_playerLaneRoot[G.g_stageTask.m_myLane].transform.eulerAngles = target.getLanePosInfo( "center" ).angle;
				G.g_stageTask.TargetLine.SetActive( G.g_stageTask.m_myLane, true );

				G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished" );
				return true;
			}
			return false;
		}
	}
}
