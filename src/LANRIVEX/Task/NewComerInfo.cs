/*
 * Converts the users who have just entered a room into PlayerControllers keyed by lane, without
 * adding them to G.g_stageTask.m_players. If one of them is the local user, m_myLane is set to
 * that user's lane and that user gets the given commands as skills.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Units;
using LANRIVEX.Controller;

namespace LANRIVEX.Task
{
    //--------------------------------------------------------------------------------
    //  新規にルームに入ってきた人情報クラス
    //--------------------------------------------------------------------------------
    public class NewComerInfo
    {
        //--------------------------------------
        //  変数宣言
        //--------------------------------------
        public Dictionary<eLANETYPE, PlayerController> m_newcomers;

        //--------------------------------------
        //  コンストラクタ
        //--------------------------------------
        public NewComerInfo()
        {
            m_newcomers = new Dictionary<eLANETYPE, PlayerController> ();
        }
        public NewComerInfo(List<ProtocolUserInfo> newcomers, ProtocolCommandInfo commands)
        {
            m_newcomers = new Dictionary<eLANETYPE, PlayerController>();

            // Keys come from each user's lane field, and two users sharing a lane make
            // Dictionary.Add throw.
            foreach (ProtocolUserInfo user in newcomers)
            {
                //プレイヤー生成
                PlayerController player = new PlayerController();
                player.Initialize(user, true);

                //自分ならば
                if (player.userinfo.isMine)
                {
                    //レーン情報を保存
                    G.g_stageTask.m_myLane = player.userinfo.lane;

                    //コマンドをセット
                    player.setSkills(commands);
                }

                //保存
                m_newcomers.Add((eLANETYPE)user.lane, player);
            }
        }
    }
}
