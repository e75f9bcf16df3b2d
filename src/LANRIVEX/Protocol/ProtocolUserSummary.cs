/*
 * Short user record used in the next-turn list: target local NPC id, name, cost and NPC flag,
 * written and read in that order with no length of its own, so the two methods must change
 * together.
 */
using System.Text;
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
    public class ProtocolUserSummary
    {
        public byte targetLocalNpcId;
        public string name;
        public byte cost;
        public bool isNpc;
        public ProtocolUserSummary()
        {
        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackU8(this.targetLocalNpcId);
            pack.PackString(this.name);
            pack.PackU8(this.cost);
            pack.PackBool(this.isNpc);
        }
        public void Unpack(BinaryUnpacker unpack)
        {
            this.targetLocalNpcId = unpack.GetU8();
            this.name = unpack.GetString();
            this.cost = unpack.GetU8();
            this.isNpc = unpack.GetBool();

        }
    }
}
