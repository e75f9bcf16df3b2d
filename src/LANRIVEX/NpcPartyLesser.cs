/*
 * Reads one party pattern row from a ParamHolder: a choice_type byte, three parties of three local
 * NPC ids, a three-slot final list and nine random slots. All fields come from fixed column
 * positions that start at column 1.
 */
using UnityEngine;

namespace LANRIVEX
{
    namespace Tables
    {
        public class NpcPartyLesser
        {
            public const byte PARTY_MAX = 3;
            public const byte PARTY_RANDOM_MAX = 9;
            public const byte PARTY_RANDOM = 255;
            //------------------------------
            public byte[] party_local_npc_id1;
            public byte[] party_local_npc_id2;
            public byte[] party_local_npc_id3;
            public byte[] final_local_npc_id;
            public byte[] random_local_npc_id;

            public byte lesser_pattern_id
            {
                get;
                protected set;
            }

            public byte choice_type
            {
                get;
                protected set;
            }

            public NpcPartyLesser(ParamHolder<byte> table, byte id)
            {
                int index = 1;
                this.lesser_pattern_id = id;

				// choice_type is column 1.
				this.choice_type = table.Param<byte>(id, index++);

				party_local_npc_id1= new byte[PARTY_MAX];
                party_local_npc_id2 = new byte[PARTY_MAX];
                party_local_npc_id3 = new byte[PARTY_MAX];
                // The reads interleave the three parties slot by slot. Columns 2, 3 and 4 hold
                // slot 0 of party 1, 2 and 3, then columns 5 to 7 hold slot 1 and columns 8 to 10
                // hold slot 2.
                for (int i = 0; i < PARTY_MAX; ++i)
                {
                    this.party_local_npc_id1[i] = table.Param<byte>(id, index++);
                    this.party_local_npc_id2[i] = table.Param<byte>(id, index++);
                    this.party_local_npc_id3[i] = table.Param<byte>(id, index++);
                }

                // The final ids follow in columns 11 to 13.
                final_local_npc_id = new byte[PARTY_MAX];
                for (int i = 0; i < PARTY_MAX; ++i)
                {
                    this.final_local_npc_id[i] = table.Param<byte>(id, index++);
                }

                // The nine random ids take columns 14 to 22.
                random_local_npc_id = new byte[PARTY_RANDOM_MAX];
                for( int i = 0; i < PARTY_RANDOM_MAX; ++i )
                {
                    this.random_local_npc_id[i] = table.Param<byte>(id, index++);
                }
            }
        }
    }
}
