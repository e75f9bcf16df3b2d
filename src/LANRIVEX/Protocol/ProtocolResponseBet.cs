/*
 * Returns the outcome of a bet as a success flag followed by a lane byte. The lane is exposed as
 * an eLANETYPE through ToLane.
 */
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
    /// <summary>
    /// RESPONSE_BET通知
    /// </summary>
    public class ProtocolResponseBet : ProtocolBase
    {

        public bool success;

        public byte lane;

        #region GetSet
        /// <summary>
        /// Casts without checking, so a lane byte outside the enum's members passes through as an
        /// unnamed value.
        /// </summary>
        public LANRIVEX.Units.eLANETYPE ToLane { get { return (LANRIVEX.Units.eLANETYPE)this.lane; } }
		#endregion

		#region コンストラクタ
		public ProtocolResponseBet () : base() {}
		public ProtocolResponseBet (byte[] pd) : base(pd) {}
		#endregion

		#region Override
		public override void Pack (LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.ResponseBet;
            pack.PackBool(this.success);
            pack.PackU8(this.lane);
        }

        public override void Unpack (LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.success = unpack.GetBool();
            this.lane = unpack.GetU8();
        }

		#endregion

		#region ユーティリティ
		public override string ToString()
		{
			// Prints the raw lane byte rather than the enum name; lane 2 appears as toLane=2.
			return "ResponseBet receive. success=" + success + ", toLane=" + lane;
		}
		#endregion

	}
}
