/*
 * Loads base combat stats per class and level from the text asset Data/Tables/playerbasedata into
 * nested dictionaries, keyed by class and then by level. The PlayerBase constructor runs the load
 * at once. Each usable line becomes a PlayerBaseParam parsed from its fields. getPlayerBase looks
 * up one entry, and ToItemBattleStatus copies its stats into an ItemBattleStatus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX
{
    namespace Tables
    {
        public class PlayerBaseParam
        {
            public ushort max_hp;
            public ushort atk;
            public ushort def;
            public ushort accuracy;
            public ushort evasion;
            public ushort critical;
            public byte critical_damage_probability;
            public ushort technique;
            public ushort technique_accuracy;
            public ushort fire;
            public ushort water;
            public ushort tree;
            public ushort light;
            public ushort dark;
            public byte weapon_slot;

            /// <summary>
            /// Field 0 is the class and field 1 the level; the stats start at index 2, so a row
            /// needs at least 17 fields. UInt16.Parse and Byte.Parse throw on text that is not a
            /// number or is out of range, such as "70000" for a ushort.
            /// </summary>
            public PlayerBaseParam(string[] data)
            {
                int head = 2;
                max_hp = UInt16.Parse(data[head++]);
                atk = UInt16.Parse(data[head++]);
                def = UInt16.Parse(data[head++]);
                accuracy = UInt16.Parse(data[head++]);
                evasion = UInt16.Parse(data[head++]);
                critical = UInt16.Parse(data[head++]);
                critical_damage_probability = Byte.Parse(data[head++]);
                technique = UInt16.Parse(data[head++]);
                technique_accuracy = UInt16.Parse(data[head++]);
                fire = UInt16.Parse(data[head++]);
                water = UInt16.Parse(data[head++]);
                tree = UInt16.Parse(data[head++]);
                light = UInt16.Parse(data[head++]);
                dark = UInt16.Parse(data[head++]);
                weapon_slot = Byte.Parse(data[head++]);
            }

            /// <summary>
            /// Only the shared stats are copied. critical_damage_probability, technique_accuracy
            /// and weapon_slot have no counterpart set here.
            /// </summary>
            public ItemBattleStatus ToItemBattleStatus()
            {
                ItemBattleStatus status = new ItemBattleStatus();
                status.hp = max_hp;
                status.atk = atk;
                status.def = def;
                status.accuracy = accuracy;
                status.evasion = evasion;
                status.critical = critical;
                status.technique = technique;
                status.element_fire = fire;
                status.element_water = water;
                status.element_tree = tree;
                status.element_light = light;
                status.element_dark = dark;

                return status;
            }
        }

        public class PlayerBase
        {
            public Dictionary<eCLASS, Dictionary<ushort, PlayerBaseParam>> m_datas = new Dictionary<eCLASS, Dictionary<ushort, PlayerBaseParam>>();

            public PlayerBase()
            {
                LoadFromCSV();
            }

            /// <summary>
            /// A missing class or level is reported through Debug.Assert and then returns null, so
            /// callers must handle null.
            /// </summary>
            public PlayerBaseParam getPlayerBase(eCLASS klass, ushort level)
            {
                if (!m_datas.ContainsKey(klass))
                {
                    Debug.Assert(false, string.Format("Key is Not Found  = {0}", klass));
                    return null;
                }

                if (!m_datas[klass].ContainsKey(level))
                {
                    Debug.Assert(false, string.Format("Level is Not Found  = {0}", level));
                    return null;
                }

                Dictionary<ushort, PlayerBaseParam> klasstable = m_datas[klass];
                return klasstable[level];
            }

            /// <summary>
            /// Called from the constructor. A second call on the same instance would hit
            /// m_datas.Add with a class key that already exists, and Dictionary.Add throws on that.
            /// </summary>
            public void LoadFromCSV()
            {
                Dictionary<ushort, PlayerBaseParam> knight_table = new Dictionary<ushort, PlayerBaseParam>();
                Dictionary<ushort, PlayerBaseParam> doctor_table = new Dictionary<ushort, PlayerBaseParam>();
                Dictionary<ushort, PlayerBaseParam> archer_table = new Dictionary<ushort, PlayerBaseParam>();
                TextAsset asset = DataloadManager.LoadAsTextAsset("Data/Tables/playerbasedata", false);
                // If the asset fails to load, m_datas stays empty and every later lookup returns
                // null.
                if (asset != null)
                {
                    string[] lines = asset.text.Split("\n" [0]);
                    foreach (string l in lines)
                    {
                        // Carriage returns, tabs and spaces are stripped from the whole line, so "
                        // 1, 5, 100" becomes "1,5,100". No field can keep an inner space.
                        string data = l.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty).Replace(" ", string.Empty);
                        string[] datas = data.Split("," [0]);
                        // Lines with fewer than two fields, such as blank lines, are skipped.
                        if (datas.Length >= 2)
                        {
                            // A line is taken as a comment only when its whole first field is "//"
                            // or "+"; those two markers skip the line.
                            if (datas[0] == "//")
                            { // コメント行はさようなら
                                continue;
                            }
                            if (datas[0] == "+")
                            { // 解析バイパス
                                continue;
                            }
                            // The first field must parse as a byte. Class values other than
                            // KNIGHT, HEALER and HUNTER match no case and are dropped silently.
                            eCLASS job = (eCLASS)Byte.Parse(datas[0]);
                            switch (job)
                            {
                                case eCLASS.KNIGHT:
                                    // Dictionary.Add throws if the same level appears twice for
                                    // one class.
                                    knight_table.Add(UInt16.Parse(datas[1]), new PlayerBaseParam(datas));
                                    break;
                                case eCLASS.HEALER:
                                    doctor_table.Add(UInt16.Parse(datas[1]), new PlayerBaseParam(datas));
                                    break;
                                case eCLASS.HUNTER:
                                    archer_table.Add(UInt16.Parse(datas[1]), new PlayerBaseParam(datas));
                                    break;
                            }
                        }
                    }
                    // Only classes that received rows are registered, so a class with no rows
                    // shows up as a missing key in getPlayerBase.
                    if (knight_table.Count > 0)
                    {
                        m_datas.Add(eCLASS.KNIGHT, knight_table);
                    }
                    if (doctor_table.Count > 0)
                    {
                        m_datas.Add(eCLASS.HEALER, doctor_table);
                    }
                    if (archer_table.Count > 0)
                    {
                        m_datas.Add(eCLASS.HUNTER, archer_table);
                    }
                }
            }
        }
    }
}
