/*
 * Carries the turn number and one flag per lane position. It is packed as one byte followed by
 * three bools in center, left, right order, and read back in that order.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolPushTurnStart : ProtocolBase
    {
        public byte turn;
        public bool centerNpc;
        public bool leftNpc;
        public bool rightNpc;

        public ProtocolPushTurnStart() { }

        public ProtocolPushTurnStart(byte[] pd) : base(pd) { }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.PushTurnStart;
            pack.PackU8(turn);
            pack.PackBool(centerNpc);
            pack.PackBool(leftNpc);
            pack.PackBool(rightNpc);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.turn = unpack.GetU8();
            this.centerNpc = unpack.GetBool();
            this.leftNpc = unpack.GetBool();
            this.rightNpc = unpack.GetBool();
        }
    }
}
