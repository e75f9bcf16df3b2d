/*
 * Sends a reserved command as turn, localNpcId and position bytes in that order. The layout is the
 * same as the decided-command message, so only the stamped id separates the two.
 */
namespace LANRIVEX.Protocol{
	public class ProtocolSendReservedCommand : ProtocolBase
    {
        public byte turn;
        public byte localNpcId;
        public byte position;

        public ProtocolSendReservedCommand () {}
		public ProtocolSendReservedCommand (byte[] pd) : base(pd) {}

		public override void Pack (LANRIVEX.Units.BinaryPacker pack)
		{
			this.pid = (ushort)PID.SendReservedCommand;
			pack.PackU8(turn);
            pack.PackU8(localNpcId);
			pack.PackU8(position);
		}

		public override void Unpack (LANRIVEX.Units.BinaryUnpacker unpack)
		{
			this.turn = unpack.GetU8();
            this.localNpcId = unpack.GetU8();
            this.position = unpack.GetU8();
		}
	}
}
