/*
 * Reads and writes one party character as a flat binary record: fixed fields, then the nested
 * attribute and equipment blocks, then two counted lists of buff and debuff parameters. Pack
 * writes the fields in the same order Unpack reads them, so the two must change together.
 * ProtocolUserInfo reads three of these in a row with no count between them.
 */
using System.Collections.Generic;
using System.Text;
using LANRIVEX.Units;
using Damage;

namespace LANRIVEX.Protocol
{
    /// <summary>
    /// One party character's full data.
    /// </summary>
    public class ProtocolCharacter
    {
        public byte localNpcId;
        public string name;
        public byte classCode;
        public uint hairCode;
        public uint faceCode;
        public uint hp;
        public AttributeInfo attributeInfo;
        public ProtocolEquipment equipment;
        public List<BuffAndDebuffParameter> buffs;
        public List<BuffAndDebuffParameter> debuffs;
        public ProtocolCharacter()
        {
        }

        /// <summary>
        /// Fills every field from the stream in wire order. The nested AttributeInfo and
        /// ProtocolEquipment consume their own bytes inline, so any change to their layouts shifts
        /// everything read after them.
        /// </summary>
        public void Unpack(BinaryUnpacker unpack)
        {
            this.localNpcId = unpack.GetU8();
            this.name = unpack.GetString();
            this.classCode = unpack.GetU8();
            this.hairCode = unpack.GetU32();
            this.faceCode = unpack.GetU32();
            this.hp = unpack.GetU32();
            this.attributeInfo = new AttributeInfo();
            this.attributeInfo.Unpack(unpack);
            this.equipment = new ProtocolEquipment();
            this.equipment.Unpack(unpack);
            // Both lists are recreated on each call, so unpacking into a reused instance drops
            // earlier buffs rather than appending to them.
            buffs = new List<BuffAndDebuffParameter>();
            debuffs = new List<BuffAndDebuffParameter>();
            // A count of 0 leaves the list empty; the same variable is reused for the debuff count
            // below.
            var num = unpack.GetVVal();
            for (var i = 0; i < num; i += 1)
            {
                var buff = new BuffAndDebuffParameter(null);
                buff.Unpack(unpack);
                buffs.Add(buff);
            }
            num = unpack.GetVVal();
            for (var i = 0; i < num; i += 1)
            {
                var debuff = new BuffAndDebuffParameter(null);
                debuff.Unpack(unpack);
                debuffs.Add(debuff);
            }

        }
        /// <summary>
        /// Expects attributeInfo, equipment, buffs and debuffs to be set, as Unpack leaves them;
        /// each list count goes out as a ushort before its items.
        /// </summary>
        public void Pack(BinaryPacker pack)
        {
            pack.PackU8(this.localNpcId);
            pack.PackString(this.name);
            pack.PackU8(this.classCode);
            pack.PackU32(this.hairCode);
            pack.PackU32(this.faceCode);
            pack.PackU32(this.hp);
            this.attributeInfo.Pack(pack);
            this.equipment.Pack(pack);
            pack.PackVVal((ushort)this.buffs.Count);
            foreach (var buff in this.buffs)
            {
                buff.Pack(pack);
            }
            pack.PackVVal((ushort)this.debuffs.Count);
            foreach (var debuff in this.debuffs)
            {
                debuff.Pack(pack);
            }
        }
        public override string ToString()
        {
            var strBld = new System.Text.StringBuilder();
            strBld.Append("[ProtocolEnemyInfo: characters={");
            strBld.Append("localNpcId=" + this.localNpcId);
            strBld.Append("name=" + this.name);
            return strBld.ToString();
        }
    }
}
