/*
 * Wraps server turn pushes into turn-state objects for two battle modes. NextUserInfos copies one
 * user summary. NextTurnInfo builds party, enemy, newcomer, damage and per-lane user data from a
 * push and writes them to the debug log. ArenaNextTurnInfo keeps both teams' data and an
 * ArenaDamageInfo. The parameterless constructors give zeroed placeholders.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Units;

namespace LANRIVEX.Task
{
public class NextUserInfos
{
	public byte Target { get; private set; }
	public string UserName { get; private set; }
	public byte Cost { get; private set; }
	public bool IsNpc { get; private set; }

	public NextUserInfos(ProtocolUserSummary data)
	{
		Target = data.targetLocalNpcId;
		UserName = data.name;
		Cost = data.cost;
		IsNpc = data.isNpc;
	}

	public override string ToString()
	{
		return string.Format("[NextUserInfos: Target={0}, UserName={1}, Cost={2}, IsNpc={3}]", Target, UserName, Cost, IsNpc);
	}
}

public class NextTurnInfo
{
	public byte m_CurrentTurn;
	public byte m_NextTurn;
	public byte m_ChargeTurn;
	public byte m_NextTierID;
	public byte m_NextSkillCost;
	public ProtocolCommandInfo m_NextCommandInfo;
	public PartyInfo m_PartyInfo;
	public EnemyInfo m_EnemyInfo;
	public NewComerInfo m_NewComer;
	public Dictionary<eLANETYPE, NextUserInfos> m_NextUserInfos;
	public DamageInfo tierCommands;

	/// <summary>
	/// Placeholder before any push: counters are zero, party, enemy and newcomer objects are empty,
	/// and commands and damage info are null.
	/// </summary>
	public NextTurnInfo()
	{
		m_CurrentTurn = 0;
		m_NextTurn = 0;
		m_ChargeTurn = 0;
		m_NextTierID = 0;
		m_NextSkillCost = 0;
		m_NextCommandInfo = null;
		m_PartyInfo = new PartyInfo ();
		m_EnemyInfo = new EnemyInfo ();
		m_NewComer = new NewComerInfo();
		m_NextUserInfos = new Dictionary<eLANETYPE, NextUserInfos> ();
		tierCommands = null;
	}

	public NextTurnInfo(ProtocolPushNextTurn protocol)
	{
		m_CurrentTurn = protocol.turn;
		m_NextTurn = protocol.nextTurn;
		m_NextTierID = protocol.tierId;
		m_NextSkillCost = protocol.cost;
		m_NextCommandInfo = protocol.commands;
		m_ChargeTurn = protocol.bossChargeTurn;
		m_PartyInfo = new PartyInfo(protocol.characterInfo.characters);
		m_EnemyInfo = new EnemyInfo(protocol.enemyInfo);
		m_NewComer = new NewComerInfo(protocol.newcomers, protocol.commands);
		m_NextUserInfos = new Dictionary<eLANETYPE, NextUserInfos> ();
		// Fixed slot mapping: user1 is the CENTER lane, user2 LEFT and user3 RIGHT. Add on this
		// fresh dictionary cannot hit a duplicate key.
		m_NextUserInfos.Add (eLANETYPE.CENTER, new NextUserInfos (protocol.user1));
		m_NextUserInfos.Add (eLANETYPE.LEFT, new NextUserInfos (protocol.user2));
		m_NextUserInfos.Add (eLANETYPE.RIGHT, new NextUserInfos (protocol.user3));
		tierCommands = new DamageInfo (protocol.damageInfo);

		// Logs the pushed turn number, the tier, and the ToString of the party, the enemy and each
		// lane's user, one line per call.
		G.AddDebugLog("-----" + protocol.turn + " info -----");
		G.AddDebugLog("- Tierid:" + protocol.tierId);
		G.AddDebugLog("- PartyInfo:" + m_PartyInfo.ToString());
		G.AddDebugLog("- BossInfo:" + m_EnemyInfo.ToString());
		G.AddDebugLog("- UserInfos:[");
		foreach (var userInfo in m_NextUserInfos.Values)
		{
			G.AddDebugLog(userInfo.ToString() + ",");
		}
		G.AddDebugLog("]");
		G.AddDebugLog("-----");
	}
}

public class ArenaNextTurnInfo
{
	public byte CurrentTurn;
	public byte NextTurn;
	public byte NextSkillCost;
	public ProtocolCommandInfo NextCommandInfo;
	public Dictionary<eTEAM, ProtocolTeamNextTurn> NextTeamInfo;

	public ArenaDamageInfo tierCommands;

	/// <summary>
	/// Placeholder with an empty team map; tierCommands stays null until a push or damage packet is
	/// used.
	/// </summary>
	public ArenaNextTurnInfo()
	{
		CurrentTurn = 0;
		NextTurn = 0;
		NextSkillCost = 0;
		NextCommandInfo = null;
		NextTeamInfo = new Dictionary<eTEAM, ProtocolTeamNextTurn>();
		tierCommands = null;
	}

	public ArenaNextTurnInfo(ProtocolArenaPushNextTurn protocol)
	{
		CurrentTurn = protocol.turn;
		NextTurn = protocol.nextTurn;
		NextSkillCost = protocol.cost;
		NextCommandInfo = protocol.commands;
		NextTeamInfo = new Dictionary<eTEAM, ProtocolTeamNextTurn> ();
		// Keyed by team, so callers look up eTEAM.A or eTEAM.B.
		NextTeamInfo.Add(eTEAM.A, protocol.teamA);
		NextTeamInfo.Add(eTEAM.B, protocol.teamB);
		tierCommands = new ArenaDamageInfo(protocol.damageInfo, true);
	}

	/// <summary>
	/// Built from a damage packet alone: the turn fields stay zero and the team map stays empty.
	/// Only tierCommands is filled, with the same true flag as the push constructor.
	/// </summary>
	public ArenaNextTurnInfo(ProtocolDamageInfoArena protocol)
	{
		CurrentTurn = 0;
		NextTurn = 0;
		NextSkillCost = 0;
		NextCommandInfo = null;
		NextTeamInfo = new Dictionary<eTEAM, ProtocolTeamNextTurn>();
		tierCommands = new ArenaDamageInfo(protocol, true);
	}
}
}
