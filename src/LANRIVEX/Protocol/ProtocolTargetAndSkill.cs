/*
 * Pairs a target byte with a skill. The constructor creates the skill so Pack works on a fresh
 * instance, and Unpack replaces it with a newly read one.
 */
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
    public class ProtocolTargetAndSkill
    {
        public byte target;
        public ProtocolSkill skill;
        public ProtocolTargetAndSkill()
        {
            this.skill = new ProtocolSkill();
        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackU8(this.target);
            this.skill.Pack(pack);
        }
        public void Unpack(BinaryUnpacker unpack)
        {
            this.target = unpack.GetU8();
            this.skill = new ProtocolSkill();
            this.skill.Unpack(unpack);
        }
    }
}
