/*
 * Creates a guild from a name. The constructor stores a CreateGuildRequest, and Serialize packs
 * its Name with MessagePack. Deserialize decodes the reply into a CreateGuildResponse whose data
 * carries a Guild, exposed typed through ApiResponse.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiCreateGuild : ApiBase
    {
        public ApiCreateGuild(CreateGuildRequest request)
        {
            // Stored as given. This class does not check the name, so any string, including null,
            // reaches the serializer.
            Request = request;

            Url = "guild/create";

            IsMsgPack = true;
        }

        public CreateGuildRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var s = new MsgPackSerializer();

            return s.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            Response = s.Deserialize<CreateGuildResponse>(bytes);
        }

        public CreateGuildResponse ApiResponse
        {
            get
            {
                // Throws InvalidCastException if Response holds anything other than a
                // CreateGuildResponse.
                return (CreateGuildResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class CreateGuildRequest
    {
        [SerializeInfo("name", false)]
        public string Name { get; set; }
    }

    [Serializable]
    public class CreateGuildResponseData
    {
        /// <summary>
        /// Decoded from the key guild as a single Guild object.
        /// </summary>
        [SerializeInfo("guild", false)]
        public Guild Guild { get; set; }
    }

    [Serializable]
    public class CreateGuildResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public CreateGuildResponseData Value { get; set; }
    }
}
