/*
 * Groups damage-over-time and heal-over-time entries into two maps keyed by a byte slot number:
 * one for the player side and one for the enemy side. The received constructor takes a dictionary
 * with optional "player" and "enemy" sub-dictionaries, whose string keys are parsed as bytes. The
 * protocol constructor takes a single byte-keyed map and splits it by key value. Each value
 * becomes a list of DotDamageInfo in input order, and ToString prints both maps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// DOTとHOT
    /// </summary>
    public class DotAndHotInfo
    {
        /// <summary>
        /// Player-side lists by slot key; m_enemy holds the enemy side. Both maps are always
        /// created, so they are empty rather than null when nothing arrives.
        /// </summary>
        public Dictionary<byte, List<DotDamageInfo>> m_player;
        public Dictionary<byte, List<DotDamageInfo>> m_enemy;

        /// <summary>
        /// 受信
        /// </summary>
        /// <param name="data"></param>
        public DotAndHotInfo(IDictionary data)
        {
            m_player = new Dictionary<byte, List<DotDamageInfo>>();
            m_enemy = new Dictionary<byte, List<DotDamageInfo>>();

            // A missing section is skipped and leaves its map empty.
            if (data.Contains("player"))
            {
                IDictionary player = (IDictionary)data["player"];
                foreach (string key in player.Keys)
                {
                    IList datas = (IList)player[key];
                    List<DotDamageInfo> im = new List<DotDamageInfo>();
                    foreach (IList info in datas)
                    {
                        DotDamageInfo temp = new DotDamageInfo(info);
                        im.Add(temp);
                    }

                    // byte.Parse throws FormatException on a non-numeric key and OverflowException
                    // on keys above 255. Keys that parse to the same byte, such as "1" and "01",
                    // make Add throw ArgumentException.
                    m_player.Add(byte.Parse(key), im);
                }
            }

            if (data.Contains("enemy"))
            {
                IDictionary enemy = (IDictionary)data["enemy"];
                foreach (string key in enemy.Keys)
                {
                    IList datas = (IList)enemy[key];
                    List<DotDamageInfo> em = new List<DotDamageInfo>();
                    foreach (IList info in datas)
                    {
                        DotDamageInfo temp = new DotDamageInfo(info);
                        em.Add(temp);
                    }

                    m_enemy.Add(byte.Parse(key), em);
                }
            }
        }

        /// <summary>
        /// Proto変換
        /// </summary>
        /// <param name="data"></param>
        public DotAndHotInfo(Dictionary<byte, List<ProtocolDotAndHotDamage>> data)
        {
            m_player = new Dictionary<byte, List<DotDamageInfo>>();
            m_enemy = new Dictionary<byte, List<DotDamageInfo>>();

            foreach (KeyValuePair<byte, List<ProtocolDotAndHotDamage>> iter in data)
            {
                // Keys 0 to 9 go to the player map, and keys 10 and up go to the enemy map. For
                // example, key 3 lands in m_player and key 12 in m_enemy, each keeping its
                // original key.
                if (iter.Key < 10)
                {
                    List<DotDamageInfo> im = new List<DotDamageInfo>();
                    foreach (ProtocolDotAndHotDamage info in iter.Value)
                    {
                        DotDamageInfo temp = new DotDamageInfo(info);
                        im.Add(temp);
                    }

                    m_player.Add(iter.Key, im);
                }
                else
                {
                    List<DotDamageInfo> em = new List<DotDamageInfo>();
                    foreach (ProtocolDotAndHotDamage info in iter.Value)
                    {
                        DotDamageInfo temp = new DotDamageInfo(info);
                        em.Add(temp);
                    }

                    m_enemy.Add(iter.Key, em);
                }
            }
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            string str = string.Empty;

            // Output is "Player:" followed by each slot key and its entries, every item followed
            // by a comma. After that comes a newline and the same layout for "Enemy:". An empty
            // map prints only its label.
            str += "Player:";
            foreach (KeyValuePair<byte, List<DotDamageInfo>> iter in m_player)
            {
                str += iter.Key + ",";
                foreach (DotDamageInfo info in iter.Value)
                {
                    str += info.ToString() + ",";
                }
            }

            str += "\nEnemy:";
            foreach (KeyValuePair<byte, List<DotDamageInfo>> iter in m_enemy)
            {
                str += iter.Key + ",";
                foreach (DotDamageInfo info in iter.Value)
                {
                    str += info.ToString() + ",";
                }
            }

            return str;
        }
    }
}
