/*
 * Carries three flags for the push that starts revival, one per lane position. Pack writes center,
 * left and right, and Unpack must read them in that same order, since nothing on the wire tells
 * the three bools apart.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolPushRevivalStart : ProtocolBase
    {
        public bool isCenter;

        public bool isLeft;

        public bool isRight;

        public ProtocolPushRevivalStart() { }

        public ProtocolPushRevivalStart(byte[] pd) : base(pd) { }


        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.PushRevivalStart;

            pack.PackBool(isCenter);
            pack.PackBool(isLeft);
            pack.PackBool(isRight);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.isCenter = unpack.GetBool();
            this.isLeft = unpack.GetBool();
            this.isRight = unpack.GetBool();
        }

        public override string ToString()
        {
            return string.Format("[PushRevivalStart isCenter={0}, isLeft={1}, isRight={2}]",
                isCenter,
                isLeft,
                isRight);
        }
    }
}
