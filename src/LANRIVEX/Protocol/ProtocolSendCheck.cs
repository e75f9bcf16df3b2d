/*
 * Sends a check whose meaning lies in its message id. The body is one bool, packed and unpacked
 * symmetrically, and nothing here reads its value.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolSendCheck : ProtocolBase
    {
        public bool dummy;

        public ProtocolSendCheck() { }
        public ProtocolSendCheck(byte[] pd) : base(pd) { }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.SendCheck;
            pack.PackBool(this.dummy);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.dummy = unpack.GetBool();
        }
    }
}
