/*
 * Signals room deletion by its message id. The only body is one bool, packed and unpacked
 * symmetrically, and nothing here reads its value.
 */
namespace LANRIVEX.Protocol
{

    public class ProtocolPushRoomDeleted : ProtocolBase
    {
        public bool dummy;

        public ProtocolPushRoomDeleted() { }
        public ProtocolPushRoomDeleted(byte[] pd) : base(pd) { }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.PushRoomDeleted;
            pack.PackBool(this.dummy);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.dummy = unpack.GetBool();
        }
    }
}
