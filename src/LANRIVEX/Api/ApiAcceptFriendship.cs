/*
 * Wraps the friendship/accept call. The constructor stores the request and sets the relative Url
 * and the MessagePack flag. Serialize turns the request into MessagePack bytes, and Deserialize
 * parses the reply into an AcceptFriendshipResponse, kept in Response for ApiResponse to return.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiAcceptFriendship : LANRIVEX.Api.ApiBase
    {
        public ApiAcceptFriendship(LANRIVEX.Api.AcceptFriendshipRequest request)
            : base()
        {
            Request = request;

            Url = "friendship/accept";

            IsMsgPack = true;
        }

        public LANRIVEX.Api.AcceptFriendshipRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<LANRIVEX.Api.AcceptFriendshipResponse>(bytes);
        }

        public LANRIVEX.Api.AcceptFriendshipResponse ApiResponse
        {
            get
            {
                // Casts the stored Response: this yields null if Response is null and throws
                // InvalidCastException if it holds another type.
                return (LANRIVEX.Api.AcceptFriendshipResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
