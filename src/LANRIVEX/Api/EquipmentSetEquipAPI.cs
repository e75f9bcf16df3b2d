/*
 * Calls equipment_set/equip with a character id and a group number packed by MessagePack.
 * Deserialize decodes an EquipmentSetEquipResponse whose data carries a Character, reached through
 * ApiResponse.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiEquipmentSetEquip : ApiBase
    {
        public ApiEquipmentSetEquip(EquipmentSetEquipRequest request)
        {
            Request = request;

            Url = "equipment_set/equip";

            IsMsgPack = true;
        }

        public EquipmentSetEquipRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var s = new MsgPackSerializer();

            return s.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            // Overwrites Response with the decoded EquipmentSetEquipResponse, which ApiResponse
            // then casts back.
            Response = s.Deserialize<EquipmentSetEquipResponse>(bytes);
        }

        public EquipmentSetEquipResponse ApiResponse
        {
            get
            {
                return (EquipmentSetEquipResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class EquipmentSetEquipRequest
    {
        /// <summary>
        /// The name and register requests in this namespace use the same character_id and
        /// group_number pair.
        /// </summary>
        [SerializeInfo("character_id", false)]
        public int CharacterId { get; set; }

        /// <summary>
        /// A non-nullable int, so an unset group number is sent as 0.
        /// </summary>
        [SerializeInfo("group_number", false)]
        public int GroupNumber { get; set; }
    }

    [Serializable]
    public class EquipmentSetEquipResponseData
    {
        /// <summary>
        /// Unlike the name and register calls, whose data classes are empty, this reply carries a
        /// Character object.
        /// </summary>
        [SerializeInfo("character", false)]
        public Character Character { get; set; }
    }

    [Serializable]
    public class EquipmentSetEquipResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public EquipmentSetEquipResponseData Value { get; set; }
    }
}
