/*
 * Reads and writes one team: the center, left and right users, then the obelisk and front records,
 * in that fixed order. The constructor creates all five parts, but the users' character lists and
 * the obelisk's enemy are only filled by their Unpack. Pack therefore expects an instance that has
 * been unpacked or filled by hand.
 */
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
    public class ProtocolTeam
    {
        public ProtocolUserInfo centerUserInfo;
        public ProtocolUserInfo leftUserInfo;
        public ProtocolUserInfo rightUserInfo;
        public ProtocolObeliskInfo obelisk;
        public ProtocolFrontInfo front;
        public ProtocolTeam()
        {
            this.centerUserInfo = new ProtocolUserInfo();
            this.leftUserInfo = new ProtocolUserInfo();
            this.rightUserInfo = new ProtocolUserInfo();
            this.obelisk = new ProtocolObeliskInfo();
            this.front = new ProtocolFrontInfo();
        }
        public void Pack(BinaryPacker pack)
        {
            this.centerUserInfo.Pack(pack);
            this.leftUserInfo.Pack(pack);
            this.rightUserInfo.Pack(pack);
            this.obelisk.Pack(pack);
            this.front.Pack(pack);
        }
        public void Unpack(BinaryUnpacker unpack)
        {
            // Each part is replaced with a new object before reading, so no data from an earlier
            // unpack survives.
            this.centerUserInfo = new ProtocolUserInfo();
            this.centerUserInfo.Unpack(unpack);
            this.leftUserInfo = new ProtocolUserInfo();
            this.leftUserInfo.Unpack(unpack);
            this.rightUserInfo = new ProtocolUserInfo();
            this.rightUserInfo.Unpack(unpack);
            this.obelisk = new ProtocolObeliskInfo();
            this.obelisk.Unpack(unpack);
            this.front = new ProtocolFrontInfo();
            this.front.Unpack(unpack);
        }
    }
}
