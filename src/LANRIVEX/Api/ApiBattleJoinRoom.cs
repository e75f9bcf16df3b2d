using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleJoinRoom : ApiBase
    {
        public ApiBattleJoinRoom(BattleJoinRoomRequest request)
        {
            Request     = request;

            Url         = "battle/join_room";
            IsMsgPack   = true;
        }

        /// <summary>
        /// Only the constructor assigns the request, but its own properties stay settable after
        /// construction.
        /// </summary>
        public BattleJoinRoomRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // Encodes the request as it is at call time, so changes made after construction are
            // sent.
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BattleJoinRoomResponse>(bytes);
        }

        public BattleJoinRoomResponse ApiResponse
        {
            get { return (BattleJoinRoomResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
