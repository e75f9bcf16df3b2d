/*
 * Turns shield counterattack results into a list of per-target entries, built either from a
 * decoded list of arrays or from a list of protocol objects. Both CounterShield constructors set
 * the scene and the SHIELD_COUNTER effect type from ShieldBase, then add one CounterInfo per
 * element, keeping input order. ToString flattens the whole group into one comma-separated line.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// シールド反撃
    /// </summary>
    public class CounterShield : ShieldBase
    {
        /// <summary>
        /// 反撃詳細情報
        /// </summary>
        public class CounterInfo : ShieldInfoBase
        {
            /// <summary>
            /// Damage dealt to the target. m_bossdamage holds the value carried as bossBodyDamage
            /// in the protocol form.
            /// </summary>
            public uint m_damage;
            public uint m_bossdamage;
            public eEFFECTTYPE m_effecttype;

            /// <summary>
            /// 受信
            /// </summary>
            /// <param name="data"></param>
            public CounterInfo(IList data)
                : base(data)
            {
                // The base constructor has already read indexes 0 and 1 as action and target ids,
                // so the array needs at least four elements. Indexes 2 and 3 must be boxed longs;
                // any other boxed type throws InvalidCastException at the unbox.
                m_damage = (uint)((long)data[2]);
                m_bossdamage = (uint)((long)data[3]);
                // The array form carries no effect type, so every entry decoded this way is
                // recorded as DIRECT_DAMAGE. The protocol form copies effectType instead.
                m_effecttype = eEFFECTTYPE.DIRECT_DAMAGE;
            }

            /// <summary>
            /// Proto変換
            /// </summary>
            /// <param name="data"></param>
            public CounterInfo(ProtocolShieldCounter data)
            {
                m_actionid = data.casterLocalNpcId;
                m_targetid = data.targetLocalNpcId;
                m_damage = data.damage;
                m_bossdamage = data.bossBodyDamage;
                m_effecttype = (eEFFECTTYPE)data.effectType;
            }

            /// <summary>
            /// 文字列化
            /// </summary>
            /// <returns>文字列</returns>
            public override string ToString()
            {
                // Produces "actionid,targetid,damage,bossdamage,effecttype" with no trailing
                // comma. The enum prints by name when the value is a defined member.
                string str = string.Empty;

                str += m_actionid + ",";
                str += m_targetid + ",";
                str += m_damage + ",";
                str += m_bossdamage + ",";
                str += m_effecttype;

                return str;
            }
        }

        public List<CounterInfo> m_infos;

        /// <summary>
        /// 受信
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="data"></param>
        public CounterShield(byte scene, IList data)
        {
            m_scene = scene;
            m_seffecttype = eEFFECTTYPE.SHIELD_COUNTER;
            m_infos = new List<CounterInfo>();

            // Each element of data must itself be an IList, or the foreach cast throws.
            foreach (IList info in data)
            {
                m_infos.Add(new CounterInfo(info));
            }
        }

        /// <summary>
        /// Proto変換
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="damages"></param>
        public CounterShield(byte scene, List<ProtocolShieldCounter> damages)
        {
            m_scene = scene;
            m_seffecttype = eEFFECTTYPE.SHIELD_COUNTER;
            m_infos = new List<CounterInfo>();

            foreach (ProtocolShieldCounter damage in damages)
            {
                m_infos.Add(new CounterInfo(damage));
            }
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // Example: scene 1 with two entries gives "1,SHIELD_COUNTER,<entry>,<entry>,". Every
            // entry is followed by a comma, so the result ends with one even when the list is
            // empty.
            string str = string.Empty;

            str += (int)m_scene + ",";
            str += m_seffecttype + ",";
            foreach (CounterInfo info in m_infos)
            {
                str += info.ToString() + ",";
            }

            return str;
        }
    }
}
