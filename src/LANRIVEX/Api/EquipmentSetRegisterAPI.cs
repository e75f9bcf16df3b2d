/*
 * Posts to equipment_set/register with a character id and group number packed by MessagePack.
 * Deserialize decodes an EquipmentSetRegisterResponse whose data class is empty, so ApiResponse
 * yields only what ApiResponseBase holds.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiEquipmentSetRegister : ApiBase
    {
        public ApiEquipmentSetRegister(EquipmentSetRegisterRequest request)
        {
            Request = request;

            Url = "equipment_set/register";

            IsMsgPack = true;
        }

        public EquipmentSetRegisterRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var s = new MsgPackSerializer();

            // A new serializer is created for each call, so nothing is carried over between
            // Serialize and Deserialize.
            return s.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            Response = s.Deserialize<EquipmentSetRegisterResponse>(bytes);
        }

        public EquipmentSetRegisterResponse ApiResponse
        {
            get
            {
                // Throws InvalidCastException if Response holds anything other than an
                // EquipmentSetRegisterResponse.
                return (EquipmentSetRegisterResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class EquipmentSetRegisterRequest
    {
        /// <summary>
        /// Uses the same two fields as the equip request, but this reply returns no Character.
        /// </summary>
        [SerializeInfo("character_id", false)]
        public int CharacterId { get; set; }

        [SerializeInfo("group_number", false)]
        public int GroupNumber { get; set; }
    }

    /// <summary>
    /// Declares no members, so nothing is read into it from the response key.
    /// </summary>
    [Serializable]
    public class EquipmentSetRegisterResponseData
    {
    }

    [Serializable]
    public class EquipmentSetRegisterResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public EquipmentSetRegisterResponseData Value { get; set; }
    }
}
