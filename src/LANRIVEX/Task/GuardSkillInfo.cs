/*
 * Collects the guard results triggered by one attacking skill: the attacker id, its skill id, and
 * GuardDamageInfo lists for main and sub effects. It can be built empty, from a four-element
 * decoded array, or from a ProtocolGuardDamage. Each nested entry is built by GuardDamageInfo's
 * matching constructor.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// ガード情報
    /// </summary>
    public class GuardSkillInfo
    {
        public byte m_attackid;
        public ushort m_attackskillid;
        public List<GuardDamageInfo> m_main;
        public List<GuardDamageInfo> m_sub;

        /// <summary>
        /// Creates an empty instance with zero ids and empty lists, so m_main and m_sub can be read
        /// without null checks.
        /// </summary>
        public GuardSkillInfo()
        {
            m_attackid = 0;
            m_attackskillid = (ushort)0;
            m_main = new List<GuardDamageInfo>();
            m_sub = new List<GuardDamageInfo>();
        }

        /// <summary>
        /// 受信
        /// </summary>
        /// <param name="data"></param>
        public GuardSkillInfo(IList data)
        {
            // Layout: [0] attacker id and [1] skill id as boxed longs, then [2] a list of main
            // entries and [3] a list of sub entries. Each nested entry is a six-element array as
            // read by GuardDamageInfo.
            m_attackid = (byte)((long)data[0]);
            m_attackskillid = (ushort)((long)data[1]);
            m_main = new List<GuardDamageInfo>();

            IList mains = (IList)data[2];
            foreach (IList main in mains)
            {
                GuardDamageInfo info = new GuardDamageInfo(main);
                m_main.Add(info);
            }

            m_sub = new List<GuardDamageInfo>();

            IList subs = (IList)data[3];
            foreach (IList sub in subs)
            {
                GuardDamageInfo info = new GuardDamageInfo(sub);
                m_sub.Add(info);
            }
        }

        /// <summary>
        /// Proto変換
        /// </summary>
        /// <param name="damage"></param>
        public GuardSkillInfo(ProtocolGuardDamage damage)
        {
            m_attackid = damage.casterLocalNpcId;
            // The protocol's masterSkillId fills m_attackskillid.
            m_attackskillid = damage.masterSkillId;
            m_main = new List<GuardDamageInfo>();

            foreach (ProtocolGuardDamagePerEffect main in damage.mains)
            {
                GuardDamageInfo info = new GuardDamageInfo(main);
                m_main.Add(info);
            }

            m_sub = new List<GuardDamageInfo>();

            foreach (ProtocolGuardDamagePerEffect sub in damage.subs)
            {
                GuardDamageInfo info = new GuardDamageInfo(sub);
                m_sub.Add(info);
            }
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            string str = string.Empty;

            // Main entries are each followed by a comma, while sub entries are appended back to
            // back with nothing between them.
            str += m_attackid + ",";
            str += m_attackskillid + ",";
            foreach (GuardDamageInfo main in m_main)
            {
                str += main.ToString() + ",";
            }

            foreach (GuardDamageInfo sub in m_sub)
            {
                str += sub.ToString();
            }

            return str;
        }
    }
}
