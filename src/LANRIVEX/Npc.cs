/*
 * Builds a byte-keyed table of NPC combat records from a CSV read through ParamHolder. LoadFromCsv
 * walks every row of the loaded table and reads the fields in a fixed order with one running
 * column index. Along the way it splits the model id into type, model and colour bytes, then
 * stores each record under its row key. The order of the reads is the contract with the CSV
 * layout, so inserting, removing or reordering a read shifts every later field onto the wrong
 * column.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Units;

namespace LANRIVEX
{
    namespace Tables
    {
        public class Npc
        {
            /// <summary>
            /// localNpcID is the row key. nType, nModel and nColor are bytes 0, 1 and 2 of what
            /// NyIDParser.PcNpcBytesFromID returns for modelid.
            /// </summary>
            public byte localNpcID, nType, nModel, nColor;
            public uint modelid;
            public eNPCTYPE npcType;
            public Tables.eSUBATTRIBUTE element;

            public uint maxHP, atk, def;
            public ushort accuracy, evasion, critical, critical_damage_probability;
            public ushort technique, technique_accuracy;
            public ushort fire, water, tree, light, dark;

            public byte scaleType;
            /// <summary>
            /// scaleType is treated as one-based, so scaleType 1 reads the first entry of
            /// C.MODELSCALETYPE.
            /// </summary>
            public float scaleFloat { get { return C.MODELSCALETYPE[scaleType - 1]; } }
            /// <summary>
            /// Stays null until LoadFromCsv fills it with exactly four skill ids.
            /// </summary>
            public ushort[] skills = null;

            public byte regionGroup;
            public eREACHLANE reachLane;

            public byte damage_sync_ratio;

            public Damage.DamageScale damageScale;
            public byte faintRecover;

            public byte fixed_tiredness_value;
            public ushort tiredness_ratio;

            public eBREAK_CONDITION break_condition;

            //ステータス
            public byte target_disable, bleed, poison, taunt, conversion, sleep, stun, vaporize;
            public byte tiredness;
            public byte status_down, element_down;
            public byte tiredness_of_time;
            public byte block_heal;
            public byte lowering_weakess;

            public eSPECIES species;
            public byte vector_tolerance;
            public string region_name_str_id;

            /// <summary>
            /// Rows come from table.lineDict, which is itself keyed by byte. Each key therefore
            /// appears once, and result.Add never meets a duplicate.
            /// </summary>
            public static Dictionary<byte, Npc> LoadFromCsv(string filename)
            {
                ParamHolder<byte> table = new ParamHolder<byte>();
                table.LoadFromCSV("Data/", filename, (byte)0);

                Dictionary<byte, Npc> result = new Dictionary<byte, Npc>();
                foreach (KeyValuePair<byte, string> keyval in table.lineDict)
                {
                    Npc npc = new Npc();

                    // Column 0 is not read here; the key comes from keyval.Key instead. Reads
                    // start at column 1, and index advances once per field, so modelid is column
                    // 1, npcType column 2, element column 3 and maxHP column 4.
                    int index = 1;
                    npc.localNpcID = keyval.Key;
                    npc.modelid = table.Param<uint>(keyval.Key, index++);
                    // The NPC type, model and colour are derived from the model id rather than
                    // stored as separate columns.
                    byte[] ids = NyIDParser.PcNpcBytesFromID(npc.modelid);
                    npc.nType = ids[0];
                    npc.nModel = ids[1];
                    npc.nColor = ids[2];
                    npc.npcType = (eNPCTYPE)table.Param<byte>(keyval.Key, index++);
                    npc.element = (eSUBATTRIBUTE)table.Param<byte>(keyval.Key, index++);

                    npc.maxHP = table.Param<uint>(keyval.Key, index++);
                    npc.atk = table.Param<uint>(keyval.Key, index++);
                    npc.def = table.Param<uint>(keyval.Key, index++);
                    npc.accuracy = table.Param<ushort>(keyval.Key, index++);
                    npc.evasion = table.Param<ushort>(keyval.Key, index++);
                    npc.critical = table.Param<ushort>(keyval.Key, index++);
                    npc.critical_damage_probability = table.Param<ushort>(keyval.Key, index++);
                    npc.technique = table.Param<ushort>(keyval.Key, index++);
                    npc.technique_accuracy = table.Param<ushort>(keyval.Key, index++);

                    npc.fire = table.Param<ushort>(keyval.Key, index++);
                    npc.water = table.Param<ushort>(keyval.Key, index++);
                    npc.tree = table.Param<ushort>(keyval.Key, index++);
                    npc.light = table.Param<ushort>(keyval.Key, index++);
                    npc.dark = table.Param<ushort>(keyval.Key, index++);

                    // Counting from modelid at column 1, scaleType lands on column 18.
                    npc.scaleType = table.Param<byte>(keyval.Key, index++);
                    // The four skill slots take columns 19 to 22, in slot order.
                    npc.skills = new ushort[4];
                    for (byte i = 0; i < 4; ++i)
                    {
                        npc.skills[i] = table.Param<ushort>(keyval.Key, index++);
                    }

                    npc.regionGroup = table.Param<byte>(keyval.Key, index++);
                    npc.reachLane = (eREACHLANE)table.Param<byte>(keyval.Key, index++);

                    npc.damage_sync_ratio = table.Param<byte>(keyval.Key, index++);

                    // The sword, smash and spear scales take columns 26, 27 and 28 and are cast
                    // straight to Damage.eDAMAGESCALE without range checks.
                    npc.damageScale.sword = (Damage.eDAMAGESCALE)table.Param<byte>(keyval.Key, index++);
                    npc.damageScale.smash = (Damage.eDAMAGESCALE)table.Param<byte>(keyval.Key, index++);
                    npc.damageScale.spear = (Damage.eDAMAGESCALE)table.Param<byte>(keyval.Key, index++);

                    npc.faintRecover = table.Param<byte>(keyval.Key, index++);

                    npc.fixed_tiredness_value = table.Param<byte>(keyval.Key, index++);
                    npc.tiredness_ratio = table.Param<ushort>(keyval.Key, index++);

                    npc.break_condition = (eBREAK_CONDITION)table.Param<byte>(keyval.Key, index++);

                    // The status bytes run from target_disable at column 33 through
                    // lowering_weakess at column 46.
                    npc.target_disable = table.Param<byte>(keyval.Key, index++);
                    npc.bleed = table.Param<byte>(keyval.Key, index++);
                    npc.poison = table.Param<byte>(keyval.Key, index++);
                    npc.taunt = table.Param<byte>(keyval.Key, index++);
                    npc.conversion = table.Param<byte>(keyval.Key, index++);
                    npc.sleep = table.Param<byte>(keyval.Key, index++);
                    npc.stun = table.Param<byte>(keyval.Key, index++);
                    npc.vaporize = table.Param<byte>(keyval.Key, index++);
                    npc.tiredness = table.Param<byte>(keyval.Key, index++);
                    npc.status_down = table.Param<byte>(keyval.Key, index++);
                    npc.element_down = table.Param<byte>(keyval.Key, index++);
                    npc.tiredness_of_time = table.Param<byte>(keyval.Key, index++);
                    npc.block_heal = table.Param<byte>(keyval.Key, index++);
                    npc.lowering_weakess = table.Param<byte>(keyval.Key, index++);

                    npc.species = (eSPECIES)table.Param<byte>(keyval.Key, index++);
                    npc.vector_tolerance = table.Param<byte>(keyval.Key, index++);

                    // This is the last field, read as a string from column 49. A row must
                    // therefore carry columns 0 through 49.
                    npc.region_name_str_id = table.Param<string>(keyval.Key, index++);

                    result.Add(npc.localNpcID, npc);
                }

                return result;
            }
        }
    }
}
