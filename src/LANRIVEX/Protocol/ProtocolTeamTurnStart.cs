/*
 * Three per-lane flags for the start of a turn, written and read as center, left, right; swapping
 * the order would assign each flag to the wrong lane.
 */
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
    public class ProtocolTeamTurnStart
    {
        public bool center;
        public bool left;
        public bool right;
        public ProtocolTeamTurnStart()
        {
        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackBool(this.center);
            pack.PackBool(this.left);
            pack.PackBool(this.right);
        }
        public void Unpack(BinaryUnpacker unpack)
        {
            this.center = unpack.GetBool();
            this.left = unpack.GetBool();
            this.right = unpack.GetBool();
        }
    }
}
