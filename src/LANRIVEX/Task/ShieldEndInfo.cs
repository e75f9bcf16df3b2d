/*
 * Records which shields ended, grouped by a byte key, with each group a list of unit id and effect
 * type pairs. ShieldEndDetail decodes one pair from a two-element array or a ProtocolShieldEnd.
 * ShieldEndInfo builds the groups from a string-keyed or byte-keyed dictionary, and both paths
 * remap most keys the same way.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// シールド削除詳細
    /// </summary>
    public class ShieldEndDetail
    {
        public byte m_npcid;
        public eEFFECTTYPE m_effecttype;

        /// <summary>
        /// 受信
        /// </summary>
        /// <param name="detail"></param>
        public ShieldEndDetail(IList detail)
        {
            m_npcid = (byte)((long)detail[0]);
            // [0] is the unit id and [1] the effect type, both boxed longs. The effect value goes
            // through byte before the enum cast.
            m_effecttype = (eEFFECTTYPE)((byte)((long)detail[1]));
        }

        /// <summary>
        /// Proto変換
        /// </summary>
        /// <param name="detail"></param>
        public ShieldEndDetail(ProtocolShieldEnd detail)
        {
            m_npcid = detail.localNpcId;
            m_effecttype = (eEFFECTTYPE)detail.effectType;
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            string str = string.Empty;
            str += m_npcid + ",";
            str += m_effecttype;
            return str;
        }
    }

    /// <summary>
    /// シールド削除情報
    /// </summary>
    public class ShieldEndInfo
    {
        /// <summary>
        /// Created at declaration, so both constructors add to an existing map, which stays empty
        /// when no groups arrive.
        /// </summary>
        public Dictionary<byte, List<ShieldEndDetail>> m_shieldEnds = new Dictionary<byte, List<ShieldEndDetail>>();

        /// <summary>
        /// 受信
        /// </summary>
        /// <param name="data"></param>
        public ShieldEndInfo(IDictionary data)
        {
            foreach (string key in data.Keys)
            {
                IList details = (IList)data[key];
                List<ShieldEndDetail> info = new List<ShieldEndDetail>();
                foreach (IList detail in details)
                {
                    info.Add(new ShieldEndDetail(detail));
                }

                // Keys above 164 are kept as they are; others become 100 + key - 8. So key 9 maps
                // to 101 and key 165 stays 165. ushort.Parse accepts keys up to 65535, but
                // byte.Parse then throws OverflowException for any key above 255.
                if (ushort.Parse(key) > 164)
                {
                    m_shieldEnds.Add(byte.Parse(key), info);
                }
                else
                {
                    // If a remapped key equals one already added, Add throws ArgumentException.
                    // For example, 73 becomes 165, which clashes with an original 165.
                    m_shieldEnds.Add((byte)(100 + byte.Parse(key) - 8), info);
                }
            }
        }

        /// <summary>
        /// Proto変換
        /// </summary>
        /// <param name="data"></param>
        public ShieldEndInfo(Dictionary<byte, List<ProtocolShieldEnd>> data)
        {
            foreach (KeyValuePair<byte, List<ProtocolShieldEnd>> group in data)
            {
                List<ShieldEndDetail> info = new List<ShieldEndDetail>();
                foreach (ProtocolShieldEnd detail in group.Value)
                {
                    info.Add(new ShieldEndDetail(detail));
                }

                if (group.Key > 164)
                {
                    m_shieldEnds.Add(group.Key, info);
                }
                else
                {
                    m_shieldEnds.Add((byte)(100 + group.Key - 8), info);
                }
            }
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // Each group prints as "key,[npcid,effect,...,]", with every detail followed by a
            // comma and no separator between groups.
            string str = string.Empty;
            foreach (KeyValuePair<byte, List<ShieldEndDetail>> iter in m_shieldEnds)
            {
                str += iter.Key + ",";
                str += "[";
                foreach (ShieldEndDetail detail in iter.Value)
                {
                    str += detail.ToString() + ",";
                }

                str += "]";
            }

            return str;
        }
    }
}
