/*
 * Brings players who joined mid-raid into the battle. Awake runs only when the next turn lists
 * newcomers, and for each one it replaces the lane's old characters and player controller with the
 * new ones. It then refreshes the gauge and status header, and either logs the arrival or, for the
 * local player, rebuilds command input. LateUpdate waits until every newcomer's model is
 * initialised, starts their fighting motion, shows names and total power, and sets isFinished.
 * IsFinished skips the phase when there are no newcomers.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Units;
using Controller.Judge;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;

namespace LANRIVEX.Phase {
	// 新人1:出現の演出     の後に、新人2:滞り無く戦うphaseを挟む。 
	public class RaidNewComer : PhaseBase {

		/// <summary>
		/// Set by LateUpdate only after every newcomer's model is ready; Awake clears it.
		/// </summary>
		bool isFinished;

		public RaidNewComer() {
		}

		[Judge( eJUDGE_TYPE.PHASE_BATTLE_RAID_NEWCOMER, Order:0 )]
		public void Awake() {
			if ( G.g_stageTask.m_NextTurnInfo.m_NewComer.m_newcomers.Count <= 0 ) {
				return;
			}

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.NEWCOMER;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake" );

			isFinished = false;

			G.g_stageTask.CameraChange( eCAMERAINDEX.DEFAULT );

			G.g_stageTask.m_enemies.SetActiveHp( false );

			// 既にいる参加者を削除する
			foreach ( var newcomer in G.g_stageTask.m_NextTurnInfo.m_NewComer.m_newcomers.Values ) {
				foreach ( var deleteplayer in G.g_stageTask.m_players[newcomer.userinfo.lane].characters.Values ) {
					TriLogger.Log( "Remove Player: " + deleteplayer.LocalNpcID );
					deleteplayer.Delete();
					G.g_stageTask.m_units.Remove( deleteplayer.LocalNpcID );
				}
				TriLogger.Log( "Remove Player lane: " + newcomer.userinfo.lane );
				// The old lane entry is removed before the Add below, so the lane key is free for
				// the newcomer.
				G.g_stageTask.m_players.Remove( newcomer.userinfo.lane );

				foreach ( var character in newcomer.characters.Values ) {
					G.g_stageTask.m_units.Add( character.LocalNpcID, character );
					TriLogger.Log( "Add Player: " + character.LocalNpcID );
				}
				G.g_stageTask.m_players.Add( newcomer.userinfo.lane, newcomer );

				newcomer.InitializeUILane( G.g_stageTask.m_myLane );
				G.g_stageTask.PlayerHpBuffGauge.ReplaceStatus( newcomer );
				G.g_stageTask.BattleHeader.BattleStatus.UpdatePlayerStatus( newcomer );

				if ( !newcomer.userinfo.isMine ) {
					string log = G.g_stageTask.CreateNameStr(
						newcomer.userinfo.username, newcomer.userinfo.uilane )
						+ " " + Tables.String.ConvertString( 75737 );
					G.g_stageTask.m_LeadLog.Add( new LeadLogArgs( log, null ) );
				}
				else {
					// For the local player the previous input controller is cleaned up, and a new
					// one is bound to the controller now stored at my lane.
					G.g_stageTask.CommandInput.CleanUp();
					G.g_stageTask.CommandInput = new CommandInputController();
					G.g_stageTask.CommandInput.Initialize( G.g_stageTask.m_players[G.g_stageTask.m_myLane], G.g_stageTask.OnPushCommand, G.g_stageTask.OnPushCommandDecided );
				}
			}
		}

		public void LateUpdate() {
			if ( isFinished ) {
				return;
			}

			foreach ( var newcomer in G.g_stageTask.m_NextTurnInfo.m_NewComer.m_newcomers.Values ) {
				// 初期化して、1枚でも認識してなければ待機
				if ( !newcomer.initModel() ) {
					return;
				}

				foreach ( var character in newcomer.characters.Values ) {
					character.Fighting();
				}
				// 名前表示
				G.g_stageTask.m_pnameobjs[newcomer.userinfo.lane].SetUserName( newcomer.userinfo.username );
				// 総戦力更新
				G.g_stageTask.DispTotalPower( newcomer.userinfo, G.g_stageTask.m_pnameobjs[newcomer.userinfo.lane].TextObject );
			}

			isFinished = true;
		}

		public bool IsFinished() {
			// 新人がいないならスキップする
			if ( G.g_stageTask.m_NextTurnInfo.m_NewComer.m_newcomers.Count <= 0 ) {
				return true;
			}

			if ( isFinished ) {
				G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished" );
				return true;
			}
			return false;
		}
	}
}
