/*
 * Reads and writes one user: profile fields followed by that user's characters. The character
 * block has no count on the wire: Unpack reads exactly three, and Pack writes whatever the list
 * holds. The list must therefore keep three entries for the record to read back correctly.
 */
using System.Collections.Generic;
using System.Text;
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
    public class ProtocolUserInfo
    {
        public string name;
        public byte classCode;
        public ushort level;
        public uint totalPower;
        public string friendCode;
        public bool npc;
        public byte lane;
        public List<ProtocolCharacter> characters;

        public ProtocolUserInfo()
        {
        }

		public void Unpack(BinaryUnpacker unpack)
		{
			this.name = unpack.GetString();
            this.classCode = unpack.GetU8();
            this.level = unpack.GetU16();
            this.totalPower = unpack.GetU32();
            this.friendCode = unpack.GetString();
            this.npc = unpack.GetBool();
            this.lane = unpack.GetU8();

            this.characters = new List<ProtocolCharacter>();
            // Fixed at three. Each character is logged as it is read, and the user summary is
            // logged once at the end.
            for (int i = 0; i < 3; ++i)
            {
                var character = new ProtocolCharacter();
				character.Unpack(unpack);
                this.characters.Add(character);
                TriLogger.Log("character:" + character.ToString());
            }

			TriLogger.LogW(this.ToString());
		}
		public void Pack(BinaryPacker pack)
		{
		    pack.PackString(this.name);
		    pack.PackU8(this.classCode);
		    pack.PackU16(this.level);
		    pack.PackU32(this.totalPower);
		    pack.PackString(this.friendCode);
		    pack.PackBool(this.npc);
		    pack.PackU8(this.lane);
		    // No count precedes the characters, matching Unpack's fixed three.
		    foreach (var character in this.characters)
		    {
		        character.Pack(pack);
		    }
		}

		public override string ToString()
		{
			return string.Format("[ProtocolUser: name={0}, level={1}, friendCode={2}, npc={3}, lane={4}]", this.name, this.level, this.friendCode, this.npc, this.lane);
		}
	}
}
