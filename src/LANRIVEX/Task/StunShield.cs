/*
 * Turns shield stun results into per-target entries carrying an effect type and a turn count,
 * built from either decoded arrays or ProtocolShieldStun objects. Both constructors set the scene
 * and the SHIELD_STUN effect type on ShieldBase and add one StunInfo per element in input order.
 * ToString flattens the group into one comma-separated line.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// シールド行動不可
    /// </summary>
    public class StunShield : ShieldBase
    {
        /// <summary>
        /// 行動不可詳細情報
        /// </summary>
        public class StunInfo : ShieldInfoBase
        {
            public eEFFECTTYPE m_effecttype;
            /// <summary>
            /// Turn count, copied from actionCount in the protocol form.
            /// </summary>
            public byte m_turn;

            /// <summary>
            /// 受信
            /// </summary>
            /// <param name="data"></param>
            public StunInfo(IList data)
                : base(data)
            {
                // Indexes 0 and 1 were already read by ShieldInfoBase. [2] effect type and [3]
                // turn count must be boxed longs; both go through byte, so only values up to 255
                // survive unchanged.
                m_effecttype = (eEFFECTTYPE)((byte)((long)data[2]));
                m_turn = (byte)((long)data[3]);
            }

            /// <summary>
            /// Proto変換
            /// </summary>
            /// <param name="data"></param>
            public StunInfo(ProtocolShieldStun data)
            {
                m_actionid = data.casterLocalNpcId;
                m_targetid = data.targetLocalNpcId;
                m_effecttype = (eEFFECTTYPE)data.effectType;
                m_turn = data.actionCount;
            }

            /// <summary>
            /// 文字列化
            /// </summary>
            /// <returns>文字列</returns>
            public override string ToString()
            {
                // Produces "actionid,targetid,effecttype,turn", such as "2,11,<effect>,1".
                string str = string.Empty;
                str += m_actionid + ",";
                str += m_targetid + ",";
                str += m_effecttype + ",";
                str += m_turn;

                return str;
            }
        }

        public List<StunInfo> m_infos;

        /// <summary>
        /// 受信
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="data"></param>
        public StunShield(byte scene, IList data)
        {
            m_scene = scene;
            m_seffecttype = eEFFECTTYPE.SHIELD_STUN;
            m_infos = new List<StunInfo>();

            // Each element must be an IList of at least four items, or the cast or an index read
            // throws.
            foreach (IList info in data)
            {
                m_infos.Add(new StunInfo(info));
            }
        }

        /// <summary>
        /// Proto変換
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="damages"></param>
        public StunShield(byte scene, List<ProtocolShieldStun> damages)
        {
            m_scene = scene;
            m_seffecttype = eEFFECTTYPE.SHIELD_STUN;
            m_infos = new List<StunInfo>();

            foreach (ProtocolShieldStun damage in damages)
            {
                m_infos.Add(new StunInfo(damage));
            }
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            string str = string.Empty;

            // Example: scene 0 with that entry gives "0,SHIELD_STUN,2,11,<effect>,1,".
            str += (int)m_scene + ",";
            str += m_seffecttype + ",";
            foreach (StunInfo info in m_infos)
            {
                str += info.ToString() + ",";
            }

            return str;
        }
    }
}
