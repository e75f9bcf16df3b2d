/*
 * Sends a target choice as a turn byte followed by a localNpcId byte, packed and unpacked in that
 * order. The layout is the same as the decided-target message.
 */
namespace LANRIVEX.Protocol
{
	public class ProtocolSendSetTarget : ProtocolBase
	{

		public byte turn;

        public byte localNpcId;

        public ProtocolSendSetTarget () {}
		public ProtocolSendSetTarget (byte[] pd) : base(pd) {}

		public override void Pack (LANRIVEX.Units.BinaryPacker pack)
		{
			this.pid = (ushort)PID.SendSetTarget;
			pack.PackU8 (this.turn);
            pack.PackU8(this.localNpcId);
		}

		public override void Unpack (LANRIVEX.Units.BinaryUnpacker unpack)
		{
			this.turn = unpack.GetU8();
            this.localNpcId = unpack.GetU8();
		}
		

	}
}
