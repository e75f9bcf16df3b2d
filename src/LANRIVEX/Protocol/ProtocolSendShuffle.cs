/*
 * Sends a shuffle request carrying only the turn number as one byte, stamped with the SendShuffle
 * id. No lane is sent, unlike the shuffle push, which carries only a lane.
 */
namespace LANRIVEX.Protocol
{
    /// <summary>
    /// REQUEST_SHUFFLE送信
    /// </summary>
    public class ProtocolSendShuffle : ProtocolBase
    {

        public byte turn;

        public ProtocolSendShuffle() { }
        public ProtocolSendShuffle(byte[] pd) : base(pd) { }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.SendShuffle;

            pack.PackU8(this.turn);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.turn = unpack.GetU8();
        }
    }
}
