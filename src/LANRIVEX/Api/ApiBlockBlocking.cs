using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBlockBlocking : ApiBase
    {
        public ApiBlockBlocking(BlockBlockingRequest request)
        {
            Request     = request;

            Url         = "blocking/block";
            IsMsgPack   = true;
        }

        public BlockBlockingRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // The decoded object replaces the inherited Response, so ApiResponse reflects the most
            // recent Deserialize call.
            Response    = serializer.Deserialize<BlockBlockingResponse>(bytes);
        }

        public BlockBlockingResponse ApiResponse
        {
            get { return (BlockBlockingResponse)Response; }
        }

        /// <summary>
        /// Empty: no values are read from the dictionary.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
