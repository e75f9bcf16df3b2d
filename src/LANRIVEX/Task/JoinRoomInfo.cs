/*
 * Builds the client's player list from a join or rejoin room response. Each listed user becomes a
 * PlayerController registered in G.g_stageTask.m_players by lane, and the local player's lane,
 * friend code and skills are then fixed up. Both constructors run the same steps.
 * CurrentTurnInfo.Initialize(JoinRoomInfo) reads the resulting first turn flag, tier ID and new
 * comer flag, and m_Targets keeps the per-lane target bytes.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Controller;
using LANRIVEX.Units;

namespace LANRIVEX.Task
{
    //--------------------------------------------------------------------------------
    //  途中参加者情報クラス
    //--------------------------------------------------------------------------------
    public class JoinRoomInfo
    {
        //--------------------------------------
        //  変数宣言
        //--------------------------------------
        public bool m_IsMineNewComer;
        public bool m_IsFirstTurn;
        public byte m_TierID;
        public EnemyInfo m_EnemyInfo;

        /// <summary>
        /// Always holds exactly three entries, one each for CENTER, LEFT and RIGHT, each holding
        /// the byte sent for that lane.
        /// </summary>
        public Dictionary<eLANETYPE, byte> m_Targets;

        //--------------------------------------
        //  コンストラクタ
        //--------------------------------------
        public JoinRoomInfo(ProtocolResponseJoinRoom protocol)
        {
            m_IsFirstTurn = protocol.isFirstTurn;
            m_TierID = protocol.tierId;

            //フレンドコードをいれる。
            m_EnemyInfo = new EnemyInfo(protocol.enemyInfo);

            // isJoinMe stays true unless the local user appears in the list. In that case the
            // local player is taken from m_players at protocol.lane, so that lane must already be
            // registered, either by this loop or earlier.
            bool isJoinMe = true;
            m_IsMineNewComer = false;
            //ユーザー情報 (自分のもあり)
            foreach (ProtocolUserInfo user in protocol.UserInfos)
            {
                PlayerController player = new PlayerController();
                player.Initialize(user, false);
                G.g_stageTask.m_players.Add(player.userinfo.lane, player);

                // When the local user is listed, its own lane wins over protocol.lane and
                // m_IsMineNewComer becomes true.
                if (player.userinfo.isMine)
                {
                    m_IsMineNewComer = true;
                    G.g_stageTask.m_myLane = player.userinfo.lane;

                    player.setSkills(protocol.commandInfo);

                    isJoinMe = false;
                }
            }

            if (isJoinMe)
            {
                // Fallback path: marks the player already at protocol.lane as local, then gives it
                // the signed-in user's friend code and the response's skills.
                G.g_stageTask.m_myLane = (eLANETYPE)protocol.lane;
                G.g_stageTask.m_players[G.g_stageTask.m_myLane].userinfo.isMine = true;
                G.g_stageTask.m_players[G.g_stageTask.m_myLane].userinfo.friendcode = G.UserInfo.FriendCode;

                G.g_stageTask.m_players[G.g_stageTask.m_myLane].setSkills(protocol.commandInfo);
            }

            //対象
            m_Targets = new Dictionary<eLANETYPE, byte>();
            m_Targets.Add(eLANETYPE.CENTER, protocol.laneCenterTarget);
            m_Targets.Add(eLANETYPE.LEFT, protocol.laneLeftTarget);
            m_Targets.Add(eLANETYPE.RIGHT, protocol.laneRightTarget);

        }

        public JoinRoomInfo(ProtocolResponseRejoinRoom protocol)
        {
            // Runs the same steps as the join constructor, this time reading the rejoin response.
            m_IsFirstTurn = protocol.isFirstTurn;
            m_TierID = protocol.tierId;

            //フレンドコードをいれる。
            m_EnemyInfo = new EnemyInfo(protocol.enemyInfo);

            bool isJoinMe = true;
            m_IsMineNewComer = false;
            //ユーザー情報 (自分のもあり)
            foreach (ProtocolUserInfo user in protocol.UserInfos)
            {
                PlayerController player = new PlayerController();
                player.Initialize(user, false);
                G.g_stageTask.m_players.Add(player.userinfo.lane, player);

                if (player.userinfo.isMine)
                {
                    m_IsMineNewComer = true;
                    G.g_stageTask.m_myLane = player.userinfo.lane;

                    player.setSkills(protocol.commandInfo);

                    isJoinMe = false;
                }
            }

            if (isJoinMe)
            {
                G.g_stageTask.m_myLane = (eLANETYPE)protocol.lane;
                G.g_stageTask.m_players[G.g_stageTask.m_myLane].userinfo.isMine = true;
                G.g_stageTask.m_players[G.g_stageTask.m_myLane].userinfo.friendcode = G.UserInfo.FriendCode;

                G.g_stageTask.m_players[G.g_stageTask.m_myLane].setSkills(protocol.commandInfo);
            }

            //対象
            m_Targets = new Dictionary<eLANETYPE, byte>();
            m_Targets.Add(eLANETYPE.CENTER, protocol.laneCenterTarget);
            m_Targets.Add(eLANETYPE.LEFT, protocol.laneLeftTarget);
            m_Targets.Add(eLANETYPE.RIGHT, protocol.laneRightTarget);

        }
    }
}
