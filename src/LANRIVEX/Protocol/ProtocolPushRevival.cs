/*
 * Carries a lane byte and a revived flag for the revival push. Pack stamps the id and writes them
 * in that order, and Unpack reads them in the same order.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolPushRevival : ProtocolBase
    {
        public byte lane;

        public bool isRevived;

        #region GetSet
        /// <summary>
        /// The cast does not check the range, so an unknown byte still yields an eLANETYPE value
        /// that matches no named member.
        /// </summary>
        public LANRIVEX.Units.eLANETYPE Lane { get { return (LANRIVEX.Units.eLANETYPE)this.lane; } }
        #endregion

        #region コンストラクタ
        public ProtocolPushRevival() :base() { }
        public ProtocolPushRevival(byte[] pd) : base(pd) { }
        #endregion

        #region Override
        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.PushRevival;
            pack.PackU8(lane);
            pack.PackBool(isRevived);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.lane = unpack.GetU8();
            this.isRevived = unpack.GetBool();
        }

        public override string ToString()
        {
            return string.Format("[PushRevival Lane={0}, isRevived={1}]",
                Lane,
                isRevived);
        }
        #endregion
    }
}
