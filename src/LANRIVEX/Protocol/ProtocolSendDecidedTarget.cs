/*
 * Sends a decided target as two bytes, turn then localNpcId. The body layout is the same as the
 * set-target message, so only the stamped id distinguishes them.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolSendDecidedTarget : ProtocolBase
    {
        public byte turn;

        public byte localNpcId;

        public ProtocolSendDecidedTarget():base()
        {

        }
        public ProtocolSendDecidedTarget (byte[] pd) : base(pd) {}

        public override void Pack (LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.SendDecidedTarget;
            pack.PackU8(turn);
            pack.PackU8(localNpcId);
        }

        public override void Unpack (LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.turn = unpack.GetU8();
            this.localNpcId = unpack.GetU8();
        }
		

	}
}
