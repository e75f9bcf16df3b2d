/*
 * Carries a single lane byte for the shuffle push and exposes it through Lane as an eLANETYPE.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolPushShuffle : ProtocolBase
    {
        public byte lane;

        #region GetSet
        /// <summary>
        /// The cast does not validate, so a byte outside the enum's members passes through as an
        /// unnamed value.
        /// </summary>
        public LANRIVEX.Units.eLANETYPE Lane { get { return (LANRIVEX.Units.eLANETYPE)this.lane; } }
        #endregion

        #region コンストラクタ
        public ProtocolPushShuffle() :base() { }
        public ProtocolPushShuffle(byte[] pd) : base(pd) { }
        #endregion

        #region Override
        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.PushShuffle;
            pack.PackU8(lane);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.lane = unpack.GetU8();
        }
        #endregion
    }
}
