/*
 * Sends a name, together with a character id and group number, to equipment_set/name, packing the
 * request with MessagePack. The decoded EquipmentSetNameResponse has an empty data class, so the
 * call yields no data fields of its own.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiEquipmentSetName : ApiBase
    {
        public ApiEquipmentSetName(EquipmentSetNameRequest request)
        {
            Request = request;

            Url = "equipment_set/name";

            IsMsgPack = true;
        }

        public EquipmentSetNameRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var s = new MsgPackSerializer();

            // Packs all three request fields; this class makes no check on any of them before
            // encoding.
            return s.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            Response = s.Deserialize<EquipmentSetNameResponse>(bytes);
        }

        public EquipmentSetNameResponse ApiResponse
        {
            get
            {
                // The cast throws InvalidCastException if Response holds another type.
                return (EquipmentSetNameResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class EquipmentSetNameRequest
    {
        [SerializeInfo("character_id", false)]
        public int CharacterId { get; set; }

        [SerializeInfo("group_number", false)]
        public int GroupNumber { get; set; }

        /// <summary>
        /// Of the three equipment set requests, only this one adds a name to the character id and
        /// group number pair. The string goes to the serializer unchecked, so this class does not
        /// reject null or empty names.
        /// </summary>
        [SerializeInfo("name", false)]
        public string Name { get; set; }
    }

    /// <summary>
    /// Declares no members, so the decoded data object carries nothing of its own.
    /// </summary>
    [Serializable]
    public class EquipmentSetNameResponseData
    {
    }

    [Serializable]
    public class EquipmentSetNameResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public EquipmentSetNameResponseData Value { get; set; }
    }
}
