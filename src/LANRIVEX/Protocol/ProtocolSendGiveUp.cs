/*
 * Signals giving up by its message id. The body is one bool that both sides write and read, and
 * nothing here uses its value.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolSendGiveUp : ProtocolBase
    {
        public bool dummy;

        public ProtocolSendGiveUp() :base() { }
        public ProtocolSendGiveUp(byte[] pd) : base(pd) { }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.SendGiveUp;
            pack.PackBool(this.dummy);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.dummy = unpack.GetBool();
        }
    }
}
