using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiChangeGuildOwner : ApiBase
    {
        public ApiChangeGuildOwner(ChangeGuildOwnerRequest request)
        {
            Request     = request;

            Url         = "guild/change_owner";
            IsMsgPack   = true;
        }

        /// <summary>
        /// Assigned only in the constructor, so the same request object is encoded on every
        /// Serialize call.
        /// </summary>
        public ChangeGuildOwnerRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<ChangeGuildOwnerResponse>(bytes);
        }

        public ChangeGuildOwnerResponse ApiResponse
        {
            // A Response of another type throws InvalidCastException.
            get { return (ChangeGuildOwnerResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
