/*
 * Carries a revived flag and an opaque byte array. The Response property decodes that array with
 * MsgPackSerializer into a BattleRevivalResponse.
 */
using LANRIVEX.Api;
using Belterio.Serialization;

namespace LANRIVEX.Protocol
{
    public class ProtocolResponseRevival : ProtocolBase
    {
        public bool isRevived;

        public byte[] apiResponse;

        #region GetSet
        /// <summary>
        /// Deserializes anew with a new serializer on every read. Each access therefore returns a
        /// separate object and repeats the decoding work.
        /// </summary>
        public BattleRevivalResponse Response
        {
            get
            {
                MsgPackSerializer serializer = new MsgPackSerializer();
                return serializer.Deserialize<BattleRevivalResponse>(this.apiResponse);
            }
        }
        #endregion

        public ProtocolResponseRevival() : base() { }
        public ProtocolResponseRevival(byte[] pd) : base(pd) { }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.ResponseRevival;
            pack.PackBool(isRevived);
            // The array is packed as-is after the flag. Its contents are interpreted only by
            // Response.
            pack.PackArray(apiResponse);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.isRevived = unpack.GetBool();
            this.apiResponse = unpack.GetArrayByte();
        }

        #region ユーティリティ
        public override string ToString()
        {
            return string.Format("[ResponseRevival isRevived={0}]", isRevived);
        }
        #endregion
    }
}
