using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiCharacterChangeLeader : ApiBase
    {
        public ApiCharacterChangeLeader(CharacterChangeLeaderRequest request)
        {
            Request     = request;

            Url         = "character/change_leader";
            IsMsgPack   = true;
        }

        public CharacterChangeLeaderRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // Each call makes its own serializer and overwrites the inherited Response with the
            // new result.
            Response    = serializer.Deserialize<CharacterChangeLeaderResponse>(bytes);
        }

        public CharacterChangeLeaderResponse ApiResponse
        {
            // A null Response gives null, and another type throws InvalidCastException.
            get { return (CharacterChangeLeaderResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
