/*
 * Sends a bet request as two bytes, turn then lane, and Unpack reads them back in the same order.
 */
namespace LANRIVEX.Protocol
{
    /// <summary>
    /// REQUEST_BET依頼
    /// </summary>
    public class ProtocolRequestBet : ProtocolBase
    {

        public byte turn;

        /// <summary>
        /// A raw lane byte with no enum conversion here, unlike the ToLane property of the bet
        /// response.
        /// </summary>
        public byte lane;

        public ProtocolRequestBet() { }
        public ProtocolRequestBet(byte[] pd) : base(pd) { }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.RequestBet;
            pack.PackU8(this.turn);
            pack.PackU8(this.lane);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.turn = unpack.GetU8();
            this.lane = unpack.GetU8();
        }
    }
}
