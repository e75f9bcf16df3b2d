/*
 * Rebuilds room state from a rejoin response: the tier, the first-turn flag and the enemy, plus
 * one initialized PlayerController per user. Each player's target is chosen by lane, and skills
 * are set only for the local player.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Protocol;
using LANRIVEX.Units;

namespace LANRIVEX.Task
{
public class RejoinRoomInfo
{
	public bool m_IsMineNewComer;
	public bool m_IsFirstTurn;
	public byte m_TierID;
	public EnemyInfo m_EnemyInfo;
	public List<PlayerController> m_Players;

	public RejoinRoomInfo(ProtocolResponseRejoinRoom protocol)
	{
		m_IsFirstTurn = protocol.isFirstTurn;
		m_TierID = protocol.tierId;
		m_EnemyInfo = new EnemyInfo(protocol.enemyInfo);

		m_Players = new List<PlayerController>();
		foreach (var userInfo in protocol.UserInfos)
		{
			PlayerController player = new PlayerController();
			player.Initialize(userInfo, true);
			// Lanes other than CENTER, LEFT and RIGHT keep whatever target Initialize left.
			switch (player.userinfo.lane)
			{
			case eLANETYPE.CENTER:
				player.m_target = protocol.laneCenterTarget;
				break;
			case eLANETYPE.LEFT:
				player.m_target = protocol.laneLeftTarget;
				break;
			case eLANETYPE.RIGHT:
				player.m_target = protocol.laneRightTarget;
				break;
			}
			if (player.userinfo.isMine)
			{
				player.setSkills(protocol.commandInfo);
			}
			m_Players.Add(player);
		}
	}
}
}
