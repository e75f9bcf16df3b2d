/*
 * One tiredness entry of three bytes, read and written in the same order. It implements
 * IUnpackable so the generic map reader in ProtocolDamageInfoArena can construct and fill it.
 */
using LANRIVEX.Units;
using Damage;

namespace LANRIVEX.Protocol
{
    public class ProtocolTirednessRecord : IUnpackable
    {
        public byte dead;
        public byte increment;
        public byte after;
        public ProtocolTirednessRecord()
        {
        }
        public void Unpack(BinaryUnpacker unpack)
        {
            this.dead = unpack.GetU8();
            this.increment = unpack.GetU8();
            this.after = unpack.GetU8();
        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackU8(this.dead);
            pack.PackU8(this.increment);
            pack.PackU8(this.after);
        }
    }
}
