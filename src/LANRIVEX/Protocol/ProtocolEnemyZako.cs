/*
 * Extends the enemy record with one trailing position byte, read and written after all base
 * fields, including the buff lists.
 */
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
    public class ProtocolEnemyZako : ProtocolEnemy
    {
        public byte position;

        public ProtocolEnemyZako()
        {
        }

        public override void Unpack(BinaryUnpacker unpack)
        {
            base.Unpack(unpack);
            this.position = unpack.GetU8();
        }
        public override void Pack(BinaryPacker pack)
        {
            base.Pack(pack);
            pack.PackU8(this.position);
        }
    }
}
