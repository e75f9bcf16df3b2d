/*
 * Wraps the character/equip_all endpoint, which takes a list where character/equip takes one item.
 * The constructor keeps a CharacterEquipAllRequest and Serialize packs its CharacterEquipments
 * with MessagePack. Deserialize stores the decoded CharacterEquipAllResponse in the inherited
 * Response, and ApiResponse casts it back.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiCharacterEquipAll : ApiBase
    {
        public ApiCharacterEquipAll(CharacterEquipAllRequest request)
        {
            Request = request;

            Url = "character/equip_all";

            IsMsgPack = true;
        }

        public CharacterEquipAllRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            // A new serializer is made on each call, so no serializer state is shared between
            // calls or with Deserialize.
            var s = new MsgPackSerializer();

            return s.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            Response = s.Deserialize<CharacterEquipAllResponse>(bytes);
        }

        public CharacterEquipAllResponse ApiResponse
        {
            get
            {
                // The cast throws InvalidCastException if Response was set to anything other than
                // a CharacterEquipAllResponse.
                return (CharacterEquipAllResponse)Response;
            }
        }

        /// <summary>
        /// This override has an empty body, so a call with the response dictionary changes nothing
        /// on this object.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class CharacterEquipAllRequest
    {
        /// <summary>
        /// Sent under the key character_equipments, with one CharacterEquipment per list entry.
        /// </summary>
        [SerializeInfo("character_equipments", false)]
        public List<CharacterEquipment> CharacterEquipments { get; set; }
    }

    [Serializable]
    public class CharacterEquipAllResponseData
    {
    }

    [Serializable]
    public class CharacterEquipAllResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public CharacterEquipAllResponseData Value { get; set; }
    }
}
