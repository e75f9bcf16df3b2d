/*
 * Pairs a local NPC id with an effect damage record, read and written as the id byte followed by
 * the record; Pack expects damage to be set, as Unpack does.
 */
using LANRIVEX.Units;
using Damage;

namespace LANRIVEX.Protocol
{
    public class ProtocolLocalNpcIdAndEffectDamage
    {
        public byte localNpcId;
        public ProtocolEffectDamage damage;
        public ProtocolLocalNpcIdAndEffectDamage()
        {
        }
        public void Unpack(BinaryUnpacker unpack)
        {
            this.localNpcId = unpack.GetU8();
            this.damage = new ProtocolEffectDamage();
            this.damage.Unpack(unpack);
        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackU8(this.localNpcId);
            this.damage.Pack(pack);
        }
    }
}
