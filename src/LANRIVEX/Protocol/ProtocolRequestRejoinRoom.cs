/*
 * Builds the rejoin request with the same leading fields as the join request: friend code, room id
 * and lesserBattleCount. It has no inheritance block, so the two bodies differ in length and
 * cannot be read with each other's Unpack.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolRequestRejoinRoom : ProtocolBase
    {
        public string friendCode;
        public uint roomId;
        public byte lesserBattleCount;

        public ProtocolRequestRejoinRoom() { }
        public ProtocolRequestRejoinRoom(byte[] pd) : base(pd) { }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.RequestRejoinRoom;
            pack.PackString(this.friendCode);
            pack.PackU32(this.roomId);
            pack.PackU8(this.lesserBattleCount);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.friendCode = unpack.GetString();
            this.roomId = unpack.GetU32();
            this.lesserBattleCount = unpack.GetU8();
        }
    }
}
