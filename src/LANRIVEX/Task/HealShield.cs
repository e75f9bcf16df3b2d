/*
 * Turns shield heal results into a list of per-unit heal entries, built from either decoded arrays
 * or ProtocolShieldHeal objects. Both constructors set the scene and the SHIELD_HEAL effect type
 * on ShieldBase and add one HealInfo per element in order. ToString flattens the group into one
 * comma-separated line.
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
    public class HealShield : ShieldBase
    {
        /// <summary>
        /// 回復詳細情報
        /// </summary>
        public class HealInfo : ShieldInfoBase
        {
            /// <summary>
            /// Amount healed, filled from the protocol's damage field.
            /// </summary>
            public uint m_heal;

            /// <summary>
            /// 受信
            /// </summary>
            /// <param name="data"></param>
            public HealInfo(IList data)
            {
                // This reads only two elements: [0] unit id and [1] heal amount. It does not use
                // the array constructor of ShieldInfoBase, so m_targetid stays 0 in both the array
                // and protocol forms.
                m_actionid = (byte)((long)data[0]);
                m_heal = (uint)((long)data[1]);
            }

            /// <summary>
            /// Proto変換
            /// </summary>
            /// <param name="data"></param>
            public HealInfo(ProtocolShieldHeal data)
            {
                m_actionid = data.localNpcId;
                m_heal = data.damage;
            }

            /// <summary>
            /// 文字列化
            /// </summary>
            /// <returns>文字列</returns>
            public override string ToString()
            {
                // Produces "actionid,heal", such as "4,250".
                string str = string.Empty;
                str += m_actionid + ",";
                str += m_heal;

                return str;
            }
        }

        public List<HealInfo> m_infos;

        /// <summary>
        /// 受信
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="data"></param>
        public HealShield(byte scene, IList data)
        {
            m_scene = scene;
            m_seffecttype = eEFFECTTYPE.SHIELD_HEAL;
            m_infos = new List<HealInfo>();

            foreach (IList info in data)
            {
                m_infos.Add(new HealInfo(info));
            }
        }

        /// <summary>
        /// Proto変換
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="damages"></param>
        public HealShield(byte scene, List<ProtocolShieldHeal> damages)
        {
            m_scene = scene;
            m_seffecttype = eEFFECTTYPE.SHIELD_HEAL;
            m_infos = new List<HealInfo>();

            foreach (ProtocolShieldHeal damage in damages)
            {
                m_infos.Add(new HealInfo(damage));
            }
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            string str = string.Empty;

            // Example: scene 2 with one entry for unit 4 healing 250 gives "2,SHIELD_HEAL,4,250,".
            str += (int)m_scene + ",";
            str += m_seffecttype + ",";
            foreach (HealInfo info in m_infos)
            {
                str += info.ToString() + ",";
            }

            return str;
        }
    }
}
