/*
 * Builds one preset player from a row of the global G.playerPresetDataHolder, which must be loaded
 * before any instance is made. The row holds group and variation ids, class, level, name and hair
 * and face codes. After those come eight equipment blocks: four weapons, head, body and two
 * accessories. Each block has an item id followed by the item level and two skill levels. All
 * values are set once in the constructor, and the setters are protected, so only this class or a
 * subclass can change them later.
 */
using UnityEngine;

namespace LANRIVEX
{
	namespace Tables {
		public class PlayerPresetData {
            /// <summary>
            /// Unlike the other row readers in these tables, reading starts at column 0 here.
            /// group_id is column 0 and variation_id column 1, and the fields then follow in order.
            /// </summary>
            public PlayerPresetData(byte key)
            {
                int i = 0;

                this.group_id = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.variation_id = G.playerPresetDataHolder.Param<byte>(key, i++);
                // The class byte from column 2 is cast to eCLASS without a range check, so a value
                // that is not a defined member is kept as is.
                this.job_code = (eCLASS)G.playerPresetDataHolder.Param<byte>(key, i++);
                this.player_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                // player_lv is column 3 and name is column 4, read as a string, while hair_code
                // and face_code take columns 5 and 6.
                this.name = G.playerPresetDataHolder.Param<string>(key, i++);
                this.hair_code = G.playerPresetDataHolder.Param<uint>(key, i++);
                this.face_code = G.playerPresetDataHolder.Param<uint>(key, i++);

                // Each equipment slot is a four-column block: a uint item id, then the item level,
                // skill 1 level and skill 2 level as bytes. weapon1 covers columns 7 to 10, so
                // adding a column inside any block shifts every slot after it.
                this.weapon1 = G.playerPresetDataHolder.Param<uint>(key, i++);
                this.weapon1_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.weapon1_skill1_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.weapon1_skill2_lv = G.playerPresetDataHolder.Param<byte>(key, i++);

                // weapon2 covers columns 11 to 14.
                this.weapon2 = G.playerPresetDataHolder.Param<uint>(key, i++);
                this.weapon2_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.weapon2_skill1_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.weapon2_skill2_lv = G.playerPresetDataHolder.Param<byte>(key, i++);

                // weapon3 covers columns 15 to 18.
                this.weapon3 = G.playerPresetDataHolder.Param<uint>(key, i++);
                this.weapon3_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.weapon3_skill1_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.weapon3_skill2_lv = G.playerPresetDataHolder.Param<byte>(key, i++);

                // weapon4 covers columns 19 to 22.
                this.weapon4 = G.playerPresetDataHolder.Param<uint>(key, i++);
                this.weapon4_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.weapon4_skill1_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.weapon4_skill2_lv = G.playerPresetDataHolder.Param<byte>(key, i++);

                // The head armour block covers columns 23 to 26.
                this.head = G.playerPresetDataHolder.Param<uint>(key, i++);
                this.head_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.head_skill1_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.head_skill2_lv = G.playerPresetDataHolder.Param<byte>(key, i++);

                // The body armour block covers columns 27 to 30.
                this.body = G.playerPresetDataHolder.Param<uint>(key, i++);
                this.body_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.body_skill1_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.body_skill2_lv = G.playerPresetDataHolder.Param<byte>(key, i++);

                // accessory1 covers columns 31 to 34 and accessory2 covers columns 35 to 38, the
                // last column read.
                this.accessory1 = G.playerPresetDataHolder.Param<uint>(key, i++);
                this.accessory1_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.accessory1_skill1_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.accessory1_skill2_lv = G.playerPresetDataHolder.Param<byte>(key, i++);

                this.accessory2 = G.playerPresetDataHolder.Param<uint>(key, i++);
                this.accessory2_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.accessory2_skill1_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
                this.accessory2_skill2_lv = G.playerPresetDataHolder.Param<byte>(key, i++);
            }

            public byte group_id
            {
                get;
                protected set;
            }
			public byte variation_id
            {
                get;
                protected set;
            }
			public eCLASS job_code
            {
                get;
                protected set;
            }
			public byte player_lv
            {
                get;
                protected set;
            }
			public string name
            {
                get;
                protected set;
            }
			public uint hair_code
            {
                get;
                protected set;
            }
			public uint face_code
            {
                get;
                protected set;
            }
			/// <summary>
			/// This is the item id of the first weapon slot. Its level and two skill levels are the
			/// next three properties, and the other slots follow the same four-property shape.
			/// </summary>
			public uint weapon1
            {
                get;
                protected set;
            }
            public byte weapon1_lv
            {
                get;
                protected set;
            }
            public byte weapon1_skill1_lv
            {
                get;
                protected set;
            }
            public byte weapon1_skill2_lv
            {
                get;
                protected set;
            }
            public uint weapon2
            {
                get;
                protected set;
            }
            public byte weapon2_lv
            {
                get;
                protected set;
            }
            public byte weapon2_skill1_lv
            {
                get;
                protected set;
            }
            public byte weapon2_skill2_lv
            {
                get;
                protected set;
            }
            public uint weapon3
            {
                get;
                protected set;
            }
			public byte weapon3_lv
            {
                get;
                protected set;
            }
			public byte weapon3_skill1_lv
            {
                get;
                protected set;
            }
			public byte weapon3_skill2_lv
            {
                get;
                protected set;
            }
			public uint weapon4
            {
                get;
                protected set;
            }
			public byte weapon4_lv
            {
                get;
                protected set;
            }
			public byte weapon4_skill1_lv
            {
                get;
                protected set;
            }
			public byte weapon4_skill2_lv
            {
                get;
                protected set;
            }
			public uint head
            {
                get;
                protected set;
            }
			public byte head_lv
            {
                get;
                protected set;
            }
			public byte head_skill1_lv
            {
                get;
                protected set;
            }
			public byte head_skill2_lv
            {
                get;
                protected set;
            }
            public uint body
            {
                get;
                protected set;
            }
			public byte body_lv
            {
                get;
                protected set;
            }
			public byte body_skill1_lv
            {
                get;
                protected set;
            }
			public byte body_skill2_lv
            {
                get;
                protected set;
            }
			public uint accessory1
            {
                get;
                protected set;
            }
			public byte accessory1_lv
            {
                get;
                protected set;
            }
			public byte accessory1_skill1_lv
            {
                get;
                protected set;
            }
			public byte accessory1_skill2_lv
            {
                get;
                protected set;
            }
			public uint accessory2
            {
                get;
                protected set;
            }
			public byte accessory2_lv
            {
                get;
                protected set;
            }
			public byte accessory2_skill1_lv
            {
                get;
                protected set;
            }
			public byte accessory2_skill2_lv
            {
                get;
                protected set;
            }
		};
	}
}
