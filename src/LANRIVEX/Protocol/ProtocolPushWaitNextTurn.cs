/*
 * Carries the current and next turn numbers as two bytes, written and read current first. ToString
 * prints both for logging.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolPushWaitNextTurn : ProtocolBase
    {

        public byte currentTurn;
        public byte nextTurn;

        public ProtocolPushWaitNextTurn() { }
        public ProtocolPushWaitNextTurn(byte[] pd) : base(pd) { }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.PushWaitNextTurn;

            // Each turn number is a single byte, so it can only range from 0 to 255 on the wire.
            pack.PackU8(this.currentTurn);

            pack.PackU8(this.nextTurn);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.currentTurn = unpack.GetU8();

            this.nextTurn = unpack.GetU8();
        }

        public override string ToString()
        {
            return string.Format("[PushWaitNextTurn currentTurn={0},nextTurn={1}]",
                currentTurn,
                nextTurn);
        }
    }
}
