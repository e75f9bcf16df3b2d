using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBlockingList : ApiBase
    {
        public ApiBlockingList()
        {
            Url         = "blocking/list";
            IsMsgPack   = true;
        }

        public override byte[] Serialize()
        {
            // No request type exists for this call, so null is returned.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BlockingListResponse>(bytes);
        }

        public BlockingListResponse ApiResponse
        {
            // A null Response yields null, and another type throws InvalidCastException.
            get { return (BlockingListResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
