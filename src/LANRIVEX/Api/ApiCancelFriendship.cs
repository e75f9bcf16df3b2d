using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiCancelFriendship : ApiBase
    {
        public ApiCancelFriendship(CancelFriendshipRequest request)
        {
            Request     = request;

            Url         = "friendship/cancel";
            IsMsgPack   = true;
        }

        public CancelFriendshipRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // Several friend codes travel in one request, and the list is read at call time, so
            // codes added after construction are sent too.
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<CancelFriendshipResponse>(bytes);
        }

        public CancelFriendshipResponse ApiResponse
        {
            get { return (CancelFriendshipResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
