/*
 * Plays back the attack commands of an arena turn, with PrivaVan formation effects. Awake hides
 * the friend obelisk and sets the camera. For each team whose formation passes
 * IsFormationPrivaVanForTeam, it plays a magic-square effect on the opposing obelisk and records
 * its id. LateUpdate walks the command list by index, one command every 2.5 seconds. Once the last
 * command has run and no action plays, it repeats faint-ball clearance with 0.7 second pauses
 * while any ball is dropped, then sets m_end. IsFinished waits for m_end before restoring the
 * obelisk layers.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;
using System.Collections.Generic;

namespace LANRIVEX.Phase
{
	public class ArenaAttack : PhaseBase
    {
		byte m_key = StageTaskBase.ACTION_ATTACK;

		float m_commandWaitTime = 0f;
		float m_directionWaitTime = 0f;

		static readonly ushort playerSphereEffectId = NyIDParser.EffectIDFromString("01_090_0_2");
		static readonly ushort magicSquareEffectId = NyIDParser.EffectIDFromString("01_104_2_2");
		
		/// <summary>
		/// Set only by LateUpdate, once commands, actions and faint-ball clearance are all done.
		/// </summary>
		bool m_end = false;

		/// <summary>
		/// Index of the next command. Unlike the debuff and heal phases, the list is read here, not
		/// emptied, so Awake must reset this to zero.
		/// </summary>
		int m_index = 0;

		public void Awake()
		{
            if (!G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key))	// 不発？
			{
				return;
			}
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.ATTACK;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			ChangeLayer.Change(G.g_stageTask.m_units[G.g_stageTask.GetFriendObelisk()].UnitObject, ChangeLayer.eLAYER.OBJECTHIDE);

			G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.ATTACKSKILL);

			// Recreated each attack phase so the Add calls below start from an empty map. The
			// sound plays once even when both teams qualify.
			G.g_stageTask.privavanComboEffectID = new Dictionary<byte,ushort>();
			if(G.g_stageTask.IsFormationPrivaVanForTeam( G.g_stageTask.GetMyTeamID())
				|| G.g_stageTask.IsFormationPrivaVanForTeam( G.g_stageTask.GetEnemyTeamID())
				){
				G.audioManager.PlaySE(2055,eSOUNDPRIORITY.BATTLE_SE);
			}
			if(G.g_stageTask.IsFormationPrivaVanForTeam( G.g_stageTask.GetMyTeamID()))
			{
				ushort effectID = G.g_stageTask.PlayPrivavanComboEffectCenterForArena(G.g_stageTask.GetEnemyObelisk(), magicSquareEffectId);
				// 後始末用に記録
				G.g_stageTask.privavanComboEffectID.Add(G.g_stageTask.GetEnemyObelisk(), effectID) ;
			}
			if(G.g_stageTask.IsFormationPrivaVanForTeam( G.g_stageTask.GetEnemyTeamID()))
			{
				ushort effectID = G.g_stageTask.PlayPrivavanComboEffectCenterForArena( G.g_stageTask.GetFriendObelisk(), magicSquareEffectId );
				// 後始末用に記録
				G.g_stageTask.privavanComboEffectID.Add(G.g_stageTask.GetFriendObelisk(), effectID) ;
			}

			m_commandWaitTime = 0f;
			m_directionWaitTime = 0f;

			m_end = false;
			m_index = 0;
		}

		public void LateUpdate()
		{
            if (!G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key))	// 不発？
			{
				return;
			}
			// The clearance pause takes priority over the command gap, so no new step starts while
			// a clearance is showing.
			if(m_directionWaitTime > 0f)
			{
				m_directionWaitTime -= Time.deltaTime;
				return;
			}
			if(m_commandWaitTime > 0f)
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}
			if(m_index >=  G.g_stageTask.arenaDamageInfo.arenaCommands[m_key].Count)
			{
				if(G.g_stageTask.IsAction())
				{
					return;
				}
				// Clearance repeats after each 0.7 second pause while any controller still reports
				// a dropped ball.
				if(IsFaintBallClearance())
				{
					FaintBallClearanceDirection();
					m_directionWaitTime = 0.7f;
					return;
				}
				m_end = true;
				return;
			}

			Command command = G.g_stageTask.arenaDamageInfo.arenaCommands[m_key][m_index++];
		    G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
				
			// トリリンク演出
			eTEAM team = eTEAM.NONE;
			// The caster's team decides whether the sphere is shown; any caster not in my team is
			// treated as the enemy's.
			if(G.g_stageTask.IsMyTeamMember(command.m_casterid))
			{
				team = G.g_stageTask.GetMyTeamID();
			}
			else
			{
				team = G.g_stageTask.GetEnemyTeamID();
			}
			if(G.g_stageTask.IsFormationPrivaVanForTeam(team) )
			{
				// プレイヤーキャラならキャラクターにSphere
				PlayerModel player = G.g_stageTask.m_units[command.m_casterid] as PlayerModel;
				// Units that are not a PlayerModel use the command without the sphere effect.
				if(player != null)
				{
					player.SetPrivavanMode();
					G.g_stageTask.PlayPrivavanComboEffectForCharacter(playerSphereEffectId, command.m_casterid);
				}
			}

			m_commandWaitTime = 2.5f;
		}

		public bool IsFinished()
		{
			if(!G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key))	// 不発？
			{
				return true;
			}
			if(!m_end)
			{
				return false;
			}
			// A clearance started after m_end was set keeps the phase open until its pause ends.
			if(m_directionWaitTime > 0f)
			{
				return false;
			}

			G.g_stageTask.m_units[G.g_stageTask.GetFriendObelisk()].SetLayerForArena(ChangeLayer.eLAYER.CUTIN, ChangeLayer.eLAYER.ENEMY);

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			
			return true;
		}

		private bool IsFaintBallClearance()
		{
		 	// True as soon as one controller reports a dropped ball; an empty controller map gives
		 	// false.
		 	foreach(FaintBallController controller in G.g_stageTask.ArenaFaintBallController.Values)
		    {
		 		if(controller.IsDropedBall())
		        {
		 			return true;
		        }
		 	}
		 	return false;
		}

		private void FaintBallClearanceDirection()
		{
			foreach(KeyValuePair<byte,FaintBallController> keyValue in G.g_stageTask.ArenaFaintBallController)
			{
				keyValue.Value.ClearanceBallForArena(keyValue.Key);
			}
		}

    }
}
