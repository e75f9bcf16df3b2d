/*
 * Carries a turn byte and a revived flag. Pack stamps the id and writes them in that order, and
 * Unpack reads them in the same order.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolRequestRevival : ProtocolBase
    {
        public byte turn;

        public bool isRevived;

        public ProtocolRequestRevival() :base() { }
        public ProtocolRequestRevival(byte[] pd) : base(pd) { }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.RequestRevival;
            pack.PackU8(turn);
            pack.PackBool(isRevived);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.turn = unpack.GetU8();
            this.isRevived = unpack.GetBool();
        }
    }
}
