using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleRoomList : ApiBase
    {
        public ApiBattleRoomList(BattleRoomListRequest request)
        {
            Request     = request;

            Url         = "battle/room_list";
            IsMsgPack   = true;
        }

        public BattleRoomListRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // The SerializeInfo tags sit on the request's nullable properties, not on the RoomCode
            // and MasterStageId fallback getters, so unset values reach the serializer as null
            // rather than as string.Empty or 0.
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BattleRoomListResponse>(bytes);
        }

        public BattleRoomListResponse ApiResponse
        {
            get { return (BattleRoomListResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
