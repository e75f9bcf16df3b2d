/*
 * Builds the join-room request as a friend code string, a 32-bit room id, a one-byte
 * lesserBattleCount and a nested inheritance block, serialized in that order.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolRequestJoinRoom : ProtocolBase
    {
        public string friendCode;
        public uint roomId;
        public byte lesserBattleCount;
        public ProtocolInheritance inheritance;

        /// <summary>
        /// Allocates inheritance so Pack can hand off to it immediately. friendCode stays null
        /// until a caller sets it.
        /// </summary>
        public ProtocolRequestJoinRoom()
        {
            inheritance = new ProtocolInheritance();
        }
        public ProtocolRequestJoinRoom(byte[] pd) : base(pd) { }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.RequestJoinRoom;
            pack.PackString(this.friendCode);
            pack.PackU32(this.roomId);
            pack.PackU8(this.lesserBattleCount);
            inheritance.Pack(pack);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.friendCode = unpack.GetString();
            this.roomId = unpack.GetU32();
            this.lesserBattleCount = unpack.GetU8();
            // A fresh inheritance object replaces any existing one, so nothing from a previous
            // unpack carries over.
            this.inheritance = new ProtocolInheritance();
            this.inheritance.Unpack(unpack);
        }
    }
}
