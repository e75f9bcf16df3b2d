/*
 * Turns shield rebirth results into per-unit entries carrying the restored amount and maximum HP,
 * built from either decoded arrays or ProtocolShieldRebirth objects. Both constructors set the
 * scene and the SHIELD_REBIRTH effect type on ShieldBase and add one RebirthInfo per element in
 * input order. ToString flattens the group into one comma-separated line.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// シールド回復
    /// </summary>
    public class RebirthShield : ShieldBase
    {
        /// <summary>
        /// 回復詳細情報
        /// </summary>
        public class RebirthInfo : ShieldInfoBase
        {
            /// <summary>
            /// Amount restored, taken from the protocol's damage field. m_maxhp is the maximum HP
            /// sent with it.
            /// </summary>
            public uint m_heal;
            public uint m_maxhp;

            /// <summary>
            /// 受信
            /// </summary>
            /// <param name="data"></param>
            public RebirthInfo(IList data)
                : base(data)
            {
                // Indexes 0 and 1 are read by ShieldInfoBase as action and target ids. Indexes 2
                // and 3 must be boxed longs and are narrowed to uint.
                m_heal = (uint)((long)data[2]);
                m_maxhp = (uint)((long)data[3]);
            }

            /// <summary>
            /// Proto変換
            /// </summary>
            /// <param name="data"></param>
            public RebirthInfo(ProtocolShieldRebirth data)
            {
                m_actionid = data.localNpcId;
                // The protocol carries a single unit id, so it fills both the action and target
                // ids.
                m_targetid = data.localNpcId;
                m_heal = data.damage;
                m_maxhp = data.maxHp;
            }

            /// <summary>
            /// 文字列化
            /// </summary>
            /// <returns>文字列</returns>
            public override string ToString()
            {
                // Produces "actionid,targetid,heal,maxhp", such as "3,3,500,1200".
                string str = string.Empty;

                str += m_actionid + ",";
                str += m_targetid + ",";
                str += m_heal + ",";
                str += m_maxhp;

                return str;
            }
        }

        public List<RebirthInfo> m_infos;

        /// <summary>
        /// 受信
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="data"></param>
        public RebirthShield(byte scene, IList data)
        {
            m_scene = scene;
            m_seffecttype = eEFFECTTYPE.SHIELD_REBIRTH;
            m_infos = new List<RebirthInfo>();

            foreach (IList info in data)
            {
                m_infos.Add(new RebirthInfo(info));
            }
        }

        /// <summary>
        /// Proto変換
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="damages"></param>
        public RebirthShield(byte scene, List<ProtocolShieldRebirth> damages)
        {
            m_scene = scene;
            m_seffecttype = eEFFECTTYPE.SHIELD_REBIRTH;
            m_infos = new List<RebirthInfo>();

            foreach (ProtocolShieldRebirth damage in damages)
            {
                m_infos.Add(new RebirthInfo(damage));
            }
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            string str = string.Empty;

            // Example: scene 1 with that one entry gives "1,SHIELD_REBIRTH,3,3,500,1200,".
            str += (int)m_scene + ",";
            str += m_seffecttype + ",";
            foreach (RebirthInfo info in m_infos)
            {
                str += info.ToString() + ",";
            }

            return str;
        }
    }
}
