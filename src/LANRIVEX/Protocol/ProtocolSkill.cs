/*
 * Carries one skill choice as a skill master id, an item master id, an item level, an evolution
 * stage and a skill level. These are written and read in that order as one 16-bit, one 32-bit and
 * three 8-bit values.
 */
using UnityEngine;
using LANRIVEX.Units;
using LANRIVEX.Protocol;

namespace LANRIVEX.Protocol
{
    //技
    public class ProtocolSkill
    {
        //スキルマスターID
        public ushort masterSkillId;
        //アイテムマスターID
        public uint masterItemId;
        //アイテムレベル
        public byte itemLevel;
        //進化ステージ
        public byte evolutionStage;
        //スキルレベル
        public byte skillLevel;
        public ProtocolSkill()
        {
        }
        /// <summary>
        /// Pack and Unpack must keep the same field order and widths, since neither writes any
        /// length or tag.
        /// </summary>
        public void Pack(BinaryPacker pack)
        {
            pack.PackU16(this.masterSkillId);
            pack.PackU32(this.masterItemId);
            pack.PackU8(this.itemLevel);
            pack.PackU8(this.evolutionStage);
            pack.PackU8(this.skillLevel);
        }
        public void Unpack(BinaryUnpacker unpack)
        {
            this.masterSkillId = unpack.GetU16();
            this.masterItemId = unpack.GetU32();
            this.itemLevel = unpack.GetU8();
            this.evolutionStage = unpack.GetU8();
            this.skillLevel = unpack.GetU8();
        }
        public override string ToString()
        {
            return string.Format("[ProtocolCommand: masterSkillId={0}, masterItemId={1}, evolutionStage={2} skillLv={3}]", this.masterSkillId, this.masterItemId, this.evolutionStage, this.skillLevel);
        }
    }
}
