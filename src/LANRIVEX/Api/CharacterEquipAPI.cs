/*
 * Wraps the character/equip endpoint. A caller builds a CharacterEquipRequest holding one
 * CharacterEquipment, and Serialize packs it with MessagePack. Deserialize decodes the reply into
 * a CharacterEquipResponse, stores it in the inherited Response, and ApiResponse exposes it typed.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiCharacterEquip : ApiBase
    {
        public ApiCharacterEquip(CharacterEquipRequest request)
        {
            // Request has a private setter and is assigned only here, so Serialize packs this same
            // instance on every call.
            Request = request;

            Url = "character/equip";

            IsMsgPack = true;
        }

        public CharacterEquipRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var s = new MsgPackSerializer();

            return s.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            Response = s.Deserialize<CharacterEquipResponse>(bytes);
        }

        public CharacterEquipResponse ApiResponse
        {
            get
            {
                // This is a direct cast. It throws InvalidCastException if Response holds another
                // type, and it gives null while Response is still null.
                return (CharacterEquipResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class CharacterEquipRequest
    {
        [SerializeInfo("character_equipment", false)]
        public CharacterEquipment CharacterEquipment { get; set; }
    }

    /// <summary>
    /// This class declares no members, so the decoded object under response carries no fields of
    /// its own.
    /// </summary>
    [Serializable]
    public class CharacterEquipResponseData
    {
    }

    [Serializable]
    public class CharacterEquipResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public CharacterEquipResponseData Value { get; set; }
    }
}
