/*
 * Sends readiness for a given turn as one byte after stamping the SendReady id. Unpack reads that
 * byte back.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolSendReady : ProtocolBase
    {
        public byte turn;

        public ProtocolSendReady () {}
        public ProtocolSendReady (byte[] pd) : base(pd) {}

        public override void Pack (LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.SendReady;
            pack.PackU8(turn);
        }

        public override void Unpack (LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.turn = unpack.GetU8();
        }
    }
}
