/*
 * Sends a decided command as three bytes, turn, localNpcId and position, written and read in that
 * order. The layout matches the reserved-command message, so only the stamped id tells the two
 * apart.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolSendDecidedCommand : ProtocolBase
    {
        public byte turn;
        public byte localNpcId;
        public byte position;

        public ProtocolSendDecidedCommand() { }
        public ProtocolSendDecidedCommand(byte[] pd) : base(pd) { }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.SendDecidedCommand;
            pack.PackU8(turn);
            pack.PackU8(localNpcId);
            pack.PackU8(position);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.turn = unpack.GetU8();
            this.localNpcId = unpack.GetU8();
            this.position = unpack.GetU8();
        }
    }
}
